using UnityEngine;

/// <summary>
/// An effect object: the renderer is not rebuilt, so the effect is a blank object named by its
/// path; Play puts it under the parent at the offset and shows it, Stop hides it.
/// </summary>
public class SimpleVfx : IVfx
{
    public Vector3 offset;

    public SimpleVfx(string path)
    {
        gameObject = new GameObject(path);
        gameObject.SetActive(false);
    }

    public GameObject gameObject { get; private set; }

    public void Play(Transform parent)
    {
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = offset;
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }
}
