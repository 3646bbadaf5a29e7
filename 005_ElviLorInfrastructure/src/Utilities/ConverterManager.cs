/*
 * Supplies a string parser per type. The generic ConverterManager<T> copies its Convert delegate
 * from the non-generic Defaults table the first time that closed type is used, and leaves it null
 * for types not in the table.
 */
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 字符串到 T 的转换方法，JsonString.GetValue 使用；没有转换方法的类型为 null
    /// </summary>
    public static class ConverterManager<T>
    {
        /// <summary>
        /// Runs once per T, before any static member is used, so a value assigned through the
        /// Convert setter always replaces the default rather than being overwritten by it.
        /// </summary>
        static ConverterManager()
        {
            Delegate converter;
            if (ConverterManager.Defaults.TryGetValue(typeof(T), out converter))
            {
                Convert = (Func<string, T>)converter;
            }
        }

        /// <summary>
        /// 转换方法
        /// </summary>
        public static Func<string, T> Convert { get; set; }
    }

    /// <summary>
    /// 默认的字符串转换方法（按当前区域解析，与 JsonString.GetInt/GetDouble 一致）
    /// </summary>
    internal static class ConverterManager
    {
        internal static readonly Dictionary<Type, Delegate> Defaults = new Dictionary<Type, Delegate>
        {
            { typeof(string), new Func<string, string>(s => s) },
            { typeof(int), new Func<string, int>(int.Parse) },
            { typeof(long), new Func<string, long>(long.Parse) },
            { typeof(double), new Func<string, double>(double.Parse) },
            { typeof(int?), new Func<string, int?>(s => string.IsNullOrEmpty(s) ? (int?)null : int.Parse(s)) },
            { typeof(double?), new Func<string, double?>(s => string.IsNullOrEmpty(s) ? (double?)null : double.Parse(s)) },
        };
    }
}
