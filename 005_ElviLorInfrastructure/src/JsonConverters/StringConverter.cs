/*
 * Lets string properties accept any JSON value during Json.NET deserialization by turning it into
 * text; writing emits the string unchanged.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Infrastructure.JsonConverters
{
    /// <summary>
    /// 把任意 JSON 值读成字符串（数字、布尔、对象、数组都按原文）
    /// </summary>
    public class StringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Object:
                case JTokenType.Array:
                    // Objects and arrays come back as compact JSON text, for example {"a":1}.
                    return token.ToString(Formatting.None);
                default:
                    // Invariant culture keeps a number like 1.5 as "1.5" whatever the machine's
                    // locale.
                    return ((JValue)token).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((string)value);
        }
    }
}
