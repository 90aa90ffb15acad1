// Stand-in for SimpleJson's JsonObject: a JSON object as a dictionary of names to values; ToString gives its JSON text.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return JsonConvert.SerializeObject(this); }
    }
}
