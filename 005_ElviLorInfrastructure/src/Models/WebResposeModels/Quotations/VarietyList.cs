/*
 * Pairs one exchange with the varieties traded there, as returned by a web request. The properties
 * are plain wrappers with no change notification.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Quotations
{
    /// <summary>
    /// 某个交易所的品种列表
    /// </summary>
    public class VarietyList : WebResposeBaseModel
    {
        private ExchangeTabs _exchange;
        /// <summary>
        /// Null until assigned, since no constructor creates it. Each item's own Exchange property
        /// uses a different enum type from the Exchange property here.
        /// </summary>
        private List<VarietyTypeInfo> _varietyTypeInfos;

        /// <summary>
        /// 交易所
        /// </summary>
        public ExchangeTabs Exchange
        {
            get { return _exchange; }
            set { _exchange = value; }
        }

        /// <summary>
        /// 交易所的品种列表
        /// </summary>
        public List<VarietyTypeInfo> VarietyTypeInfos
        {
            get { return _varietyTypeInfos; }
            set { _varietyTypeInfos = value; }
        }
    }
}
