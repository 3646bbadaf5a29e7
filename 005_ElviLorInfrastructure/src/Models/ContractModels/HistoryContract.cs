/*
 * Holds one contract's identity, board, contract type, latest price and change rate as a plain
 * data object. It is filled either property by property or by copying from any INavigationContract
 * through the second constructor. Every property reads and writes its backing field directly, with
 * no validation and no change notification. OldLastPrice is the only numeric price, while
 * LastPrice and UpDownRate stay as text exactly as supplied.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using System.Windows;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public class HistoryContract : INavigationContract, IContent
    {
        /// <summary>
        /// Starts at 0.0, and the copy constructor never sets it, so a freshly copied instance
        /// reports an OldLastPrice of 0.0 until a caller assigns one.
        /// </summary>
        double _oldLastPrice = 0.0;

        /// <summary>
        /// Index is not copied from the source contract either, so it stays 0 after the copying
        /// constructor.
        /// </summary>
        private int _Index;

        private int _ContractId;

        private string _Symbol;

        private string _ContractName;

        private BoardCategory _BoardCategory;

        private ContractTypeEnum _ContractType;

        private string _MainContinueFlag;

        private string _LastPrice;

        private string _upDownRate;

        /// <summary>
        /// Leaves every string null, both ints at 0 and both enums at their default values.
        /// </summary>
        public HistoryContract() { }

        public HistoryContract(INavigationContract contract)
        {
            // With a null contract nothing is copied, and the object matches one built by the
            // parameterless constructor.
            if (contract != null)
            {
                this.ContractId = contract.ContractId;
                this.ContractName = contract.ContractName;
                this.Symbol = contract.Symbol;
                this.BoardCategory = contract.BoardCategory;
                this.ContractType = contract.ContractType;
                this.MainContinueFlag = contract.MainContinueFlag;
                // Prices and rates are passed across as strings with no parsing or formatting, so
                // whatever text the source holds, including null, is kept unchanged.
                this.LastPrice = contract.LastPrice;
                this.UpDownRate = contract.UpDownRate;
            }
        }

        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }

        public int ContractId
        {
            get
            {
                return _ContractId;
            }
            set
            {
                _ContractId = value;
            }
        }

        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                _Symbol = value;
            }
        }

        public string ContractName
        {
            get
            {
                return _ContractName;
            }
            set
            {
                _ContractName = value;
            }
        }

        public BoardCategory BoardCategory
        {
            get
            {
                return _BoardCategory;
            }
            set
            {
                _BoardCategory = value;
            }
        }

        public ContractTypeEnum ContractType
        {
            get
            {
                return _ContractType;
            }
            set
            {
                _ContractType = value;
            }
        }

        public string MainContinueFlag
        {
            get
            {
                return _MainContinueFlag;
            }
            set
            {
                _MainContinueFlag = value;
            }
        }

        public string LastPrice
        {
            get
            {
                return _LastPrice;
            }
            set
            {
                _LastPrice = value;
            }
        }

        public string UpDownRate
        {
            get
            {
                return _upDownRate;
            }
            set
            {
                _upDownRate = value;
            }
        }


        public double OldLastPrice
        {
            get
            {
                return _oldLastPrice;
            }
            set
            {
                _oldLastPrice = value;
            }
        }
    }
}
