/*
 * Holds one stock contract's identity and latest quote for code that uses the IWithPriceEntity
 * interface. Every property is a plain get/set over its own private field, with no validation,
 * defaults beyond the type's own, or change notification. A caller sets the fields once per
 * snapshot and reads them back unchanged; a later quote must be assigned through the setters
 * again.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using Newtonsoft.Json;
using ElviLor.Infrastructure.JsonConverters;
namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockWithPriceEntity : IWithPriceEntity
    {
        private int _contractId;

        private string _symbol;

        private string _contractName;

        /// <summary>
        /// A double, so it can hold NaN or infinities if a caller assigns them; nothing here
        /// rejects such values.
        /// </summary>
        private double _lastPrice;

        /// <summary>
        /// The change rate and the change amount below are strings, so any percent sign, plus sign
        /// or rounding is applied before assignment and kept exactly as given.
        /// </summary>
        private string _upDownRate;

        private string _upDown;

        /// <summary>
        /// Holds whatever ContractTypeEnum value is assigned; an unset instance keeps the enum's
        /// zero value.
        /// </summary>
        private ContractTypeEnum _contractType;

        private string _contractFlag;

        public int ContractId
        {
            get
            {
                return this._contractId;
            }
            set
            {
                this._contractId = value;
            }
        }

        public string Symbol
        {
            get
            {
                return this._symbol;
            }
            set
            {
                this._symbol = value;
            }
        }

        public string ContractName
        {
            get
            {
                return this._contractName;
            }
            set
            {
                this._contractName = value;
            }
        }

        public double LastPrice
        {
            get
            {
                return this._lastPrice;
            }
            set
            {
                this._lastPrice = value;
            }
        }

        public string UpDownRate
        {
            get
            {
                return this._upDownRate;
            }
            set
            {
                this._upDownRate = value;
            }
        }

        public string UpDown
        {
            get
            {
                return this._upDown;
            }
            set
            {
                this._upDown = value;
            }
        }

        public ContractTypeEnum ContractType
        {
            get
            {
                return this._contractType;
            }
            set
            {
                this._contractType = value;
            }
        }

        public string ContractFlag
        {
            get
            {
                return this._contractFlag;
            }
            set
            {
                this._contractFlag = value;
            }
        }
    }
}
