/*
 * Summarises the stop orders for one position: the symbol, the position side, and how many
 * stop-profit and stop-loss orders it has, each held in a plain property with no checks.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder
{
    public class StopOrderPosTotal
    {
        private string symbol;
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        /// <summary>
        /// long/short
        /// </summary>
        private int posSide;
        /// <summary>
        /// An int with no range check, so any value is accepted, not only the two sides named
        /// above.
        /// </summary>
        public int PosSide
        {
            get { return posSide; }
            set { posSide = value; }
        }

        /// <summary>
        /// Both counts start at 0 and accept negative values; nothing ties them to an actual list
        /// of orders.
        /// </summary>
        private int stopProfitCount;
        /// <summary>
        /// StopProfitCount
        /// </summary>
        public int StopProfitCount
        {
            get { return stopProfitCount; }
            set { stopProfitCount = value; }
        }

        private int stopLossCount;
        /// <summary>
        /// StopLossCount
        /// </summary>
        public int StopLossCount
        {
            get { return stopLossCount; }
            set { stopLossCount = value; }
        }
    }
}
