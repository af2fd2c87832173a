/// <summary>
/// A council post.
/// </summary>
public class ParliamentInfo
{
    public string Name;
}
