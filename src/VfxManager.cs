using UnityEngine;

/// <summary>
/// Makes the effect of a path and deletes it when its user is done.
/// </summary>
public class VfxManager
{
    private static VfxManager _instance;

    public static VfxManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VfxManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The effect of that path; null when no path is given.
    /// </summary>
    public IVfx Create(string path)
    {
        return string.IsNullOrEmpty(path) ? null : new SimpleVfx(path);
    }

    public void Delete(IVfx vfx)
    {
        if (vfx != null)
        {
            Object.Destroy(vfx.gameObject);
        }
    }
}
