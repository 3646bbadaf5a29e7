/*
 * Wraps a string-keyed dictionary of parsed JSON values with typed read helpers. An instance is
 * built from JSON text via JsonHelper.ParseJson, from an existing dictionary, or empty and filled
 * with Set, and ToString serializes the dictionary back through JsonHelper. GetJson and GetArray
 * expose nested objects and arrays as new instances, and GetValue converts the text form of a
 * value through ConverterManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace ElviLor.Infrastructure.Utilities
{
    public class JsonString
    {    
        private Dictionary<string, object> resultDic = new Dictionary<string, object>();

        public JsonString()
        {
        }
        public JsonString(string json)
        {
            var dic = JsonHelper.ParseJson(json);

            foreach (var ele in dic)
            {
                // Set overwrites, so a key appearing more than once keeps its last value.
                this.Set(ele.Key, ele.Value);
            }
        }

        public JsonString(IDictionary<string, object> dic)
        {
            resultDic = new Dictionary<string, object>();
            foreach (var ele in dic)
            {
                this.Set(ele.Key, ele.Value);
            }
        }

        /// <summary>
        /// Inserts a new key or replaces the value of an existing one; a null key throws from
        /// Dictionary.
        /// </summary>
        public void Set(string key, object value)
        {
            if (resultDic.ContainsKey(key))
            {
                resultDic[key] = value;
            }
            else
            {
                resultDic.Add(key, value);
            }
        }


        public bool ContainsKey(string key)
        {
            return resultDic.ContainsKey(key);
        }

        public override string ToString()
        {
            return JsonHelper.ObjectToJSON(resultDic);
        }

        public Dictionary<string, object> ToDic()
        {
            // Returns the internal dictionary itself, so changes made through it affect this
            // instance and its ToString output.
            return resultDic;
        }

        public string Get(string key)
        {
            if (resultDic.ContainsKey(key))
            {
                // Three outcomes: a missing key gives null, a null value gives an empty string,
                // any other value gives its ToString.
                return resultDic[key] != null ? resultDic[key].ToString() : "";
            }
            else
            {
                return null;
            }
        }


        public JsonString GetJson(string key)
        {
            if (resultDic.ContainsKey(key))
            {
                return resultDic[key] != null ? new JsonString(resultDic[key] as IDictionary<string, object>) : null;
            }
            else
            {
                return null;
            }

     
        }

        public int GetInt(string key)
        {
            // Parses with the current culture; a missing key passes null and throws
            // ArgumentNullException, a null value passes an empty string and throws
            // FormatException.
            int rt = int.Parse(this.Get(key));
            return rt;
        }

        public double GetDouble(string key)
        {
            double rt = double.Parse(this.Get(key));
            return rt;
        }

        public DateTime GetDateTime(string key, string formate, CultureInfo cultureInfo)
        {
            DateTime rt = DateTime.ParseExact(this.Get(key), formate, cultureInfo);
            return rt;
        }

        public object GetObject(string key)
        {
            if (resultDic.ContainsKey(key))
            {
                return resultDic[key];
            }
            else
            {
                return null;
            }
        }

        public JsonString[] GetArray(string key, bool reverse = false)
        {
            // The value must be an object[] of Dictionary elements, otherwise the casts throw
            // InvalidCastException; a missing key gives an empty array.
            object[] arr = (object[])(this.GetObject(key));
            if (arr == null)
            {
                return new JsonString[0];
            }
            else if (arr.Length == 0)
            {
                return new JsonString[0];
            }
            else
            {
                JsonString[] rt = new JsonString[arr.Length];

                if (reverse)
                {
                    // Reversed fill: e.g. with length 3, arr[2] lands in rt[0] and arr[0] in
                    // rt[2].
                    for (int i = arr.Length - 1; i >= 0; i--)
                    {
                        var ele = (Dictionary<string, object>)arr[i];
                        rt[arr.Length - 1 - i] = new JsonString(ele);
                    }
                }
                else
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        var ele = (Dictionary<string, object>)arr[i];
                        rt[i] = new JsonString(ele);
                    }
                }

                return rt;
            }
           
        }

        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            var result = defaultValue;
            // When ConverterManager has no Convert for T, defaultValue is returned without reading
            // the key.
            if (ConverterManager<T>.Convert != null)
            {
                string text = this.Get(key);

                if (text == null)
                {
                    return result;
                }

                result = ConverterManager<T>.Convert(text);
            }
            return result;
        }

        public T TryGetValue<T>(string key, T defaultValue = default(T))
        {
            try
            {
                return GetValue(key, defaultValue);
            }
            catch (Exception)
            {
                // Any failure, such as a parse error inside the converter, falls back to
                // defaultValue.
                return defaultValue;
            }
        }
	}
}
