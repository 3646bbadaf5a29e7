/*
 * Keeps one shared converter instance per converter type in a static thread-safe dictionary that
 * the static constructor fills, and hands them out by type through GetConverter. A null type, or a
 * type never registered, yields null rather than an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Data;

namespace ElviLor.Infrastructure.Extensions
{
    /// <summary>
    /// Converter缓存类
    /// </summary>
    public class ConverterCache
    {
        private static readonly ConcurrentDictionary<Type, IValueConverter> ConverterCollection =
            new ConcurrentDictionary<Type, IValueConverter>();
        /// <summary>
        /// 获取Covnerter
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IValueConverter GetConverter(Type type)
        {
            if (type == null)
            {
                return null;
            }
            IValueConverter converter;
            // On a miss TryGetValue leaves converter at its default, so unregistered types return
            // null.
            ConverterCollection.TryGetValue(type, out converter);
            return converter;
        }

        /// <summary>
        /// Runs before the first use of GetConverter, so all six converters are already present
        /// when the first lookup happens; TryAdd skips a type that is already present.
        /// </summary>
        static ConverterCache()
        {
            //将Covnerter加进 ConverterCollection ，没有则添加，具备锁作用
            ConverterCollection.TryAdd(typeof(FuturesQuotationsCellConverter), new FuturesQuotationsCellConverter());
            ConverterCollection.TryAdd(typeof(EnumCellConverter), new EnumCellConverter());
            ConverterCollection.TryAdd(typeof(EnumCellColorConverter), new EnumCellColorConverter());
            ConverterCollection.TryAdd(typeof(WhitePriceNotTrimColorConverter), new WhitePriceNotTrimColorConverter());
            ConverterCollection.TryAdd(typeof(WhitePriceTrimColorConverter), new WhitePriceTrimColorConverter());
            ConverterCollection.TryAdd(typeof(PriceTrimColorConverter), new PriceTrimColorConverter());
        }
    }
}
