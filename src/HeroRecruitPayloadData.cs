/// <summary>
/// One result of a hero recruitment: a hero ("hero"), shards ("chip"), a duplicate hero turned into
/// shards ("hero_to_chip") or an item ("item"), with its count.
/// </summary>
public class HeroRecruitPayloadData
{
    public string type;
    public long hero_id;
    public long item_id;
    public int num;
}
