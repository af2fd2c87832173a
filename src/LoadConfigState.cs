using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A stage of the start: loads every config table that ConfigManager knows from its data file,
/// the text asset Config/&lt;name&gt;, and builds it; a table with no file is handed null.
/// </summary>
public class LoadConfigState : LoadBaseState
{
    public const string ConfigRoot = "Config/";

    protected override void Prepare()
    {
        foreach (string name in ConfigManager.inst.TableNames)
        {
            TextAsset asset = AssetManager.Instance.Load(ConfigRoot + name) as TextAsset;
            ConfigManager.inst.BuildDB(name, asset == null ? null : ToTable(JToken.Parse(asset.text)));
            AssetManager.Instance.UnLoadAsset(ConfigRoot + name);
        }
        Finish();
    }

    protected override void Finish()
    {
        base.Finish();
        Preloader.OnConfigLoaded();
    }

    // Objects become Hashtables and arrays ArrayLists, the shapes the loaders read.
    private static object ToTable(JToken token)
    {
        if (token is JObject)
        {
            Hashtable table = new Hashtable();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                table[property.Name] = ToTable(property.Value);
            }
            return table;
        }
        if (token is JArray)
        {
            ArrayList list = new ArrayList();
            foreach (JToken item in (JArray)token)
            {
                list.Add(ToTable(item));
            }
            return list;
        }
        return ((JValue)token).Value;
    }
}
