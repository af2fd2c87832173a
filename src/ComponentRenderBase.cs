using UnityEngine;

/// <summary>
/// A list element drawn from its data: FeedData keeps the data and runs Init; Dispose lets go
/// of what Init took.
/// </summary>
public class ComponentRenderBase : MonoBehaviour
{
    public IComponentData data;

    public void FeedData(IComponentData data)
    {
        this.data = data;
        Init();
    }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }
}
