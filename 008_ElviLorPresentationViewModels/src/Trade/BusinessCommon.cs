using System;
using System.Globalization;
using System.Linq;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Trade figures worked out on the client between two server queries.
    /// </summary>
    public static class BusinessCommon
    {
        /// <summary>
        /// Re-prices a position at its last price (LastPx): the income against the holding
        /// average price (DropIncome, the figure the account's dynamic equity adds up), the
        /// floating profit against the open average price (DropIncomeFloat, also read as
        /// ProfitLoss), each as price difference x volume x contract multiplier (Lots), positive
        /// when a long position's price rises or a short position's price falls. A contract
        /// missing from the trade contract cache counts with a multiplier of 1.
        /// Example: long 2 lots of a 10-ton contract held at 3500, last 3520: income 400.
        /// </summary>
        public static void CalcPositionValue(PositionInfo pos)
        {
            var contracts = DataCache.TradeContractList;
            var contract = contracts == null ? null : contracts.FirstOrDefault(x => x.ContractId == pos.ContractId);
            int lots = contract == null || contract.Lots <= 0 ? 1 : contract.Lots;
            int direction = pos.PosSide == PosSide.Short ? -1 : 1;
            double quantity = (double)pos.Volume * lots * direction;

            double openAvgPx;
            if (!double.TryParse(pos.AvgPx, NumberStyles.Float, CultureInfo.InvariantCulture, out openAvgPx))
            {
                openAvgPx = pos.HoldAvgPx;
            }

            pos.DropIncome = Math.Round((pos.LastPx - pos.HoldAvgPx) * quantity, 2);
            pos.DropIncomeFloat = Math.Round((pos.LastPx - openAvgPx) * quantity, 2);
        }
    }
}
