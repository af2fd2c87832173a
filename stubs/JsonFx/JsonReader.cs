// Replacement for JsonFx's JsonReader (stubs/JsonFx): hands the text on to Newtonsoft.Json, which fills public fields by name.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
