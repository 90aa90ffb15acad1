// Replacement for the outside LitJson library (JsonData), written from the game's calls; hands on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    /// <summary>A JSON value: an object, an array or a plain value.</summary>
    public class JsonData
    {
        internal readonly JToken m_pToken;

        internal JsonData(JToken token) { m_pToken = token; }

        public int Count { get { return m_pToken is JContainer c ? c.Count : 0; } }
        public JsonData this[int index] { get { return new JsonData(((JArray)m_pToken)[index]); } }
        public JsonData this[string key]
        {
            get
            {
                // A missing key or a non-object gives null here, where LitJson throws.
                JToken t = (m_pToken as JObject)?[key];
                return t == null ? null : new JsonData(t);
            }
        }
        public ICollection<string> Keys
        {
            get { return m_pToken is JObject o ? o.Properties().Select(p => p.Name).ToList() : new List<string>(); }
        }

        public static implicit operator JsonData(int value) { return new JsonData(new JValue(value)); }
        public static implicit operator JsonData(string value) { return new JsonData(new JValue(value)); }
        public static explicit operator int(JsonData data) { return data.m_pToken.Value<int>(); }
        public static explicit operator string(JsonData data) { return data.m_pToken.Type == JTokenType.Null ? null : data.m_pToken.Value<string>(); }
        /// <summary>
        /// Gives compact JSON, so string values come quoted, where LitJson returns the bare string.
        /// </summary>
        public override string ToString() { return m_pToken.ToString(Newtonsoft.Json.Formatting.None); }
    }
}
