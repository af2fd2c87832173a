/// <summary>
/// The data a ComponentRenderBase is fed with.
/// </summary>
public interface IComponentData
{
}
