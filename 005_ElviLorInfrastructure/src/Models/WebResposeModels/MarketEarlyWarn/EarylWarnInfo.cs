/*
 * Defines the shapes used for market early-warning data: a contract's warning thresholds, a user's
 * settings for each condition, and a response model that bundles both. None carries JSON
 * attributes, so keys bind by property name, including the misspelled ContratctId and
 * CondititonValue.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn
{
    public class EarylWarnInfo
    {
        public string Symbol { get; set; }

        public int ContratctId { get; set; }
        public string ContractName { get; set; }

        /// <summary>
        /// Price and rate thresholds are strings, while UserEarlyWarnSetting.CondititonValue is a
        /// double, so callers convert between them.
        /// </summary>
        public string HighestPrice { get; set; }

        public string LowestPrice { get; set; }

        public string UpRate { get; set; }

        public string DownRate { get; set; }
        public string Smart { get; set; }
    }

    public class UserEarlyWarnSetting
    {
        public int ConditionId { get; set; }

        public double CondititonValue { get; set; }

        public int Status { get; set; }

        public string ConditionName { get; set; }
        public string Unit { get; set; }
    }

   

    /// <summary>
    /// Inherits the common response fields from WebResposeBaseModel.
    /// </summary>
    public class GetEarlyWarnModel : WebResposeBaseModel
    {
        public string Symbol { get; set; }
        public int ContratctId { get; set; }
        public string Doc { get; set; }

        public string ContractName { get; set; }
        public string LastPx { get; set; }

        public string UpDownRate { get; set; }
        public double UpDownRateLimit { get; set; }
        public double PriceStep { get; set; }
        public List<UserEarlyWarnSetting> UserSetting { get; set; }
        /// <summary>
        /// Starts UserSetting as an empty list so callers can iterate or add without a null check,
        /// until a deserializer or caller replaces it.
        /// </summary>
        public GetEarlyWarnModel()
        {
            UserSetting = new List<UserEarlyWarnSetting>();
        }

    
    }

}
