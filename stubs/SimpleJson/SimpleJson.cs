// Stand-in for SimpleJson's static SimpleJson class (hands on to Newtonsoft.Json): JSON text to an object.
using Newtonsoft.Json;

namespace SimpleJson
{
    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
