/*
 * Describes one navigation entry whose contract id and board category are given at construction,
 * though public setters can change both later. UpDown, LastPrice and UpDownRate keep values in
 * backing fields and raise a notification on every set, identified by a name string. The remaining
 * members are auto-properties that raise nothing, so listeners learn nothing when they change.
 */
using ElviLor.Infrastructure.Enums;


namespace ElviLor.Infrastructure.Models.ContractModels
{
    /// <summary>
    /// 合约导航
    /// </summary>
    public class NavigationContract : NotificationObject , INavigationContract, IContent
    {
        private string _lastPrice = default(string);
        private string _upDownRate = default(string);
        private string _upDown = default(string);

        /// <summary>
        /// The navigation item contract.
        /// </summary>
        /// <param name="contractId">The contract id</param>
        /// <param name="category">The contract category</param>
        public NavigationContract(int contractId, BoardCategory category)
        {
            // Because this is the only constructor, callers must supply both the id and the
            // category to create an entry.
            this.ContractId = contractId;
            this.BoardCategory = category;
        }

        /// <summary>
        /// 合约Id
        /// </summary>
        public int ContractId { get; set; }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName { get; set; }


        public string UpDown {
            get { return this._upDown; }
            set {
                this._upDown = value;
                // This setter calls AutoRaisePropertyChanged, while the two price setters below
                // call RaisePropertyChanged. Each string must match its property name exactly, or
                // listeners watching that property are not told.
                this.AutoRaisePropertyChanged("UpDown");
            }
        }

        /// <summary>
        /// 最新价
        /// </summary>
        public string LastPrice
        {
            get { return this._lastPrice; }
            set
            {
                this._lastPrice = value;
                // A plain string is used here, so renaming LastPrice also requires updating this
                // literal.
                this.RaisePropertyChanged("LastPrice");
            }
        }

        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpDownRate
        {
            get { return this._upDownRate; }
            set
            {
                this._upDownRate = value;
                this.RaisePropertyChanged("UpDownRate");
            }
        }

        /// <summary>
        /// 上次最新价
        /// </summary>
        public double OldLastPrice
        {
            get;
            set;
        }

        /// <summary>
        /// 合约类型
        /// </summary>
        public ContractTypeEnum ContractType { get; set; }

        /// <summary>
        /// 连主标记，是否是连主合约
        /// </summary>
        public string MainContinueFlag { get; set; }

        /// <summary>
        /// 导航类型
        /// </summary>
        public BoardCategory BoardCategory { get; set; }
    }
}
