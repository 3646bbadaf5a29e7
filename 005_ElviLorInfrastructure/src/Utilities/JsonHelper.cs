/*
 * Wraps Newtonsoft.Json. ParseJson turns JSON text into plain dictionaries, arrays and scalar
 * values by walking a JToken tree recursively through ToObject. The other methods pass straight to
 * JsonConvert with default settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// JSON 帮助类
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 解析 JSON 对象：嵌套对象为 Dictionary&lt;string, object&gt;，数组为 object[]，
        /// 其余为 string、long、decimal、bool 或 null
        /// </summary>
        public static IDictionary<string, object> ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                // Keeps date-looking strings as strings and reads fractions as decimal, so a value
                // like 0.1 keeps its exact decimal digits.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                var token = JToken.ReadFrom(reader);
                // A top level that is an array or scalar makes this cast throw, the literal null
                // returns null, and empty text already fails in ReadFrom.
                return (IDictionary<string, object>)ToObject(token);
            }
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    // Recursion converts nested objects and arrays at any depth.
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JTokenType.Array:
                    return token.Select(ToObject).ToArray();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        /// <summary>
        /// 对象转 JSON
        /// </summary>
        public static string ObjectToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 对象序列化为 JSON
        /// </summary>
        public static string SerializeJSON(object obj)
        {
            // Produces the same compact, unindented output as ObjectToJSON.
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// JSON 反序列化为对象
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
