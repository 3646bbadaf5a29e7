/*
 * Carries the display data for one instrument on a condition-order page: symbol and name, price
 * step, last price, change rate, exchange, a close-today flag and a description link. Each value
 * sits in a private backing field behind a plain property. No property checks or converts its
 * value, so whatever a caller or deserializer assigns is returned unchanged.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder
{
    public class ConOrderPageModel:WebResposeBaseModel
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

        private string name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Stored as a number, unlike the price and rate below, so it can go straight into
        /// arithmetic; it stays 0 until set.
        /// </summary>
        private double priceStep;
        /// <summary>
        /// PriceStep
        /// </summary>
        public double PriceStep
        {
            get { return priceStep; }
            set { priceStep = value; }
        }

        /// <summary>
        /// Kept as text exactly as assigned, so a caller needing a number must parse it and must
        /// handle null, which is the value until set.
        /// </summary>
        private string lastPx;
        /// <summary>
        /// LastPx
        /// </summary>
        public string LastPx
        {
            get { return lastPx; }
            set { lastPx = value; }
        }

        private string upDownRate;
        /// <summary>
        /// UpDownRate
        /// </summary>
        public string UpDownRate
        {
            get { return upDownRate; }
            set { upDownRate = value; }
        }

        private Exchange exchange;
        /// <summary>
        /// Exchange
        /// </summary>
        public Exchange Exchange
        {
            get { return exchange; }
            set { exchange = value; }
        }

        /// <summary>
        /// False until assigned, so an unset flag reads the same as an explicit false.
        /// </summary>
        private bool hasCloseToday;
        /// <summary>
        /// HasCloseToday
        /// </summary>
        public bool HasCloseToday
        {
            get { return hasCloseToday; }
            set { hasCloseToday = value; }
        }

        private string descUrl;
        /// <summary>
        /// DescUrl
        /// </summary>
        public string DescUrl
        {
            get { return descUrl; }
            set { descUrl = value; }
        }

    }
}
