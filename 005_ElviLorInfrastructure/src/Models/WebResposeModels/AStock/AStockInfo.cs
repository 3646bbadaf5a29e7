/*
 * Holds the details of one A-share instrument as plain settable properties, and works out its
 * index status from the Market category each time it is read.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    /// <summary>
    /// A股 实时详情
    /// </summary>
    public class AStockInfo
    {
        public int ContractId { get; set; }

        public string ContractName { get; set; }

        public Exchange Exchange { get; set; }

        public string ExchangeName { get; set; }

        public string ExchangeCode { get; set; }

        public string Symbol { get; set; }

        public string PinYin { get; set; }

        public string BoardCode { get; set; }

        public string BoardName { get; set; }

        public AStockDetailCategory Market { get; set; }

        public bool IsIndex
        {
            get
            {
                // This has no setter and is worked out from Market on every read, so it always
                // follows the current Market value.
                return AStockInfoModel.IsIndex(Market);
            }
        }
    }
}
