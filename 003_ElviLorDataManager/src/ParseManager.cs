using System;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using Newtonsoft.Json;

namespace ElviLor.DataManager
{
    /// <summary>
    /// Json解析方法类
    /// </summary>
    public static partial class ParseManager<T, TResult>
    {
        /// <summary>
        /// Fourteen-digit timestamp, such as 20240115093000.
        /// </summary>
        private const string LongDateTimeFormate = "yyyyMMddHHmmss";

        /// <summary>
        /// 解析方法
        /// </summary>
        public static Func<TResult, T> Parser = ParseString;

        #region 使用JSON.NET解析字符串数据

        /// <summary>
        /// Default parser of a pair that has no registered parser: the reply text (the string itself,
        /// or the JSON of an <see cref="IHttpResultInfo"/>) is deserialized into <typeparamref name="T"/>
        /// with JSON.NET. A reply that is not valid JSON for T gives default(T).
        /// </summary>
        private static T ParseString(TResult result)
        {
            if (result == null)
                return default(T);
            var text = result is IHttpResultInfo info ? info.JsonResponse?.ToString() : result.ToString();
            if (string.IsNullOrEmpty(text))
                return default(T);
            if (typeof(T) == typeof(string))
                return (T)(object)text;
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException ex)
            {
                Logger.WriteLineError("ParseString<{0}> failed: {1}", typeof(T).Name, ex.Message);
                return default(T);
            }
        }
        #endregion
    }
}
