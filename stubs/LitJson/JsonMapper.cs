// Replacement for the outside LitJson library (JsonMapper), written from the game's calls; hands on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json) { return new JsonData(JToken.Parse(json)); }
    }
}
