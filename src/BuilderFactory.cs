using UnityEngine;

/// <summary>
/// Puts the texture named by a path on a UITexture; with no art at the path, a blank texture
/// that carries the path as its name.
/// </summary>
public class BuilderFactory
{
    private static BuilderFactory _instance;

    public static BuilderFactory Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuilderFactory();
            }
            return _instance;
        }
    }

    public void HandyBuild(UITexture texture, string path, object callback = null, bool a = true, bool b = false, string c = null)
    {
        Build(texture, path, callback, a, b, false, c);
    }

    public void Build(UITexture texture, string path, object callback, bool a, bool b, bool c, string d)
    {
        if (texture == null)
        {
            return;
        }
        Texture art = Resources.Load(path) as Texture;
        if (art == null)
        {
            art = new Texture2D(1, 1);
            art.name = path;
        }
        texture.mainTexture = art;
    }

    public void Release(UITexture texture)
    {
        if (texture != null)
        {
            texture.mainTexture = null;
        }
    }
}
