/*
 * Chooses a contract source for search by SerachEnum value. Trade search gets only ordinary
 * futures contracts, while quote, all and real-time searches get every contract in the cache. Both
 * sources read DataCache.ContractList on each call and return new lists.
 */
namespace ElviLor.Presentation.Controls.Common
{
    using ElviLor.DataManager.DataCache;
    using ElviLor.Infrastructure.Enums;
    using ElviLor.Infrastructure.Models.WebResposeModels;
    using ElviLor.Infrastructure.Utilities;

    using System.Collections.Generic;

    /// <summary>
    /// 工厂
    /// </summary>
    public class SerachFilterFactory
    {
        /// <summary>
        /// 创建实例
        /// </summary>
        /// <param name="searchType"></param>
        /// <returns></returns>
        public static ISearchContract Creator(SerachEnum searchType)
        {
            ISearchContract result = null;
            // Any other enum value leaves result null, so callers receive null.
            switch (searchType)
            {
                case SerachEnum.SerachTrade://交易
                    result = new SearchForTrade();
                    break;
                case SerachEnum.SerarchQuote://行情
                case SerachEnum.All://全局
                case SerachEnum.RealTime://分时
                    result = new SearchForQuote();
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// 交易
    /// </summary>
    public class SearchForTrade : ISearchContract
    {
        /// <summary>
        /// Only the futures board's ordinary contracts; throws KeyNotFoundException if the cache
        /// has no futures entry.
        /// </summary>
        public IEnumerable<ContractInfo> Serach()
        {
            // FindAll builds a new list, so callers may change it without touching the cache.
            List<ContractInfo> list =
                DataCache.ContractList[ElviLor.Infrastructure.Enums.BoardCategory.Future]
                    .FindAll(ci => ci.ContractType == ElviLor.Infrastructure.Enums.ContractTypeEnum.General);
                return list;
        }
    }

    /// <summary>
    /// 行情
    /// </summary>
    public class SearchForQuote : ISearchContract
    {
        public IEnumerable<ContractInfo> Serach()
        {
            List<ContractInfo> result = new List<ContractInfo>();
            // Concatenates every board's list in dictionary enumeration order; a contract listed
            // under two boards appears twice.
            foreach (List<ContractInfo> item in DataCache.ContractList.Values)
            {
                result.AddRange(item);
            }
            return result;
        }
    }
}
