/*
 * Response model holding a list of AStockInfo records, with a static helper that says whether an
 * AStockDetailCategory counts as an index.
 */
using ElviLor.Infrastructure.Enums;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockInfoModel : WebResposeBaseModel
    {
        public List<AStockInfo> ContractInfo { get; set; }

        public AStockInfoModel()
        {
            // ContractInfo starts empty, so callers can iterate or add without a null check.
            ContractInfo = new List<AStockInfo>();
        }

        /// <summary>
        /// 是否为指数
        /// </summary>
        public static bool IsIndex(AStockDetailCategory market)
        {
            // Returns true for the four Index categories and also for MeiguoStock; every other
            // category returns false.
            return market == AStockDetailCategory.HuanqiuIndex
                    || market == AStockDetailCategory.ShanghaiIndex
                    || market == AStockDetailCategory.ShenzhenIndex
                    || market == AStockDetailCategory.XianggangIndex
                    || market == AStockDetailCategory.MeiguoStock;
        }
    }
}
