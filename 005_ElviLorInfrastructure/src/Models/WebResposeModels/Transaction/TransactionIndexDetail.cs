/*
 * Describes one contract in a transaction index listing: its id, symbol, name, board category,
 * current price and change rate. Implementing IContent lets it be passed wherever that interface
 * is expected. All its state is set through plain properties that store values unchanged.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using System;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
    public class TransactionIndexDetail : IContent
    {
        private Int32 contractId;
        /// <summary>
        /// ContractId
        /// </summary>
        public Int32 ContractId
        {
            get { return contractId; }
            set { contractId = value; }
        }

        private string symbol;
        /// <summary>
        /// Symbol
        /// </summary>
        public string Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        private string contractName;
        /// <summary>
        /// ContractName
        /// </summary>
        public string ContractName
        {
            get { return contractName; }
            set { contractName = value; }
        }

        private BoardCategory boardCategory;
        /// <summary>
        /// BoardCategory
        /// </summary>
        public BoardCategory BoardCategory
        {
            get { return boardCategory; }
            set { boardCategory = value; }
        }

        /// <summary>
        /// Price and rate are strings, so they keep whatever format the caller supplies. Any
        /// sorting or arithmetic needs parsing first, and both are null until set.
        /// </summary>
        private string nowPrice;
        /// <summary>
        /// NowPrice
        /// </summary>
        public string NowPrice
        {
            get { return nowPrice; }
            set { nowPrice = value; }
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
    }
}
