/*
 * Request model for creating a condition order: it adds a symbol to what ConOrderBase supplies.
 */
using ElviLor.Infrastructure.Enums;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder
{
    public class CreateConOrder:ConOrderBase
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
        /// Starts the inherited ConditionValues as an empty list so conditions can be added without
        /// a null check.
        /// </summary>
        public CreateConOrder()
        {
            this.ConditionValues = new List<ConOrderKv>();
        }

    }
}
