using UnityEngine;

/// <summary>
/// A visual effect made by VfxManager, played under a parent.
/// </summary>
public interface IVfx
{
    GameObject gameObject { get; }

    void Play(Transform parent);
}
