/*
 * Holds one watchlist stock's quote for display. Identity fields (Index, ContractId, ContractName,
 * Symbol) and the Old* and MainContinueFlag fields are plain properties that never notify. Every
 * quote field (NowV through OuterVol, plus Market) raises a change notification through
 * NotificationObject on each set, with no equality check, so assigning the same value still
 * notifies. BoardCategory is fixed to AStock. IsIndex is derived from Market on every read. Quote
 * values are stored as strings, while the previous-value fields are doubles, so moving data
 * between them needs parsing.
 */
using System;

using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockEntity : NotificationObject, IContent
    {
        /// <summary>
        /// Position of the stock on the watchlist board; it does not notify, so a bound view will
        /// not see reordering unless the object is replaced.
        /// </summary>
        private int _index;
        /// <summary>
        /// 自选板序号
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        private int _contractId;
        /// <summary>
        /// 自选股ID
        /// </summary>
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        /// <summary>
        /// Getter-only and always AStock; there is no setter, so object initializers and
        /// setter-based mapping cannot change it.
        /// </summary>
        public BoardCategory BoardCategory
        {
            get { return BoardCategory.AStock; }
        }

        private string _contractName;
        /// <summary>
        /// 自选股名称
        /// </summary>
        public string ContractName
        {
            get { return _contractName; }
            set { _contractName = value; }
        }

        private string _symbol;
        /// <summary>
        /// 代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        /// <summary>
        /// Latest price as a string; any comparison with OldLastPrice has to parse it first.
        /// </summary>
        private string _nowV;
        /// <summary>
        /// 最新价
        /// </summary>
        public string NowV
        {
            get { return _nowV; }
            set
            {
                _nowV = value;
                // Passes the property as an expression instead of a string literal, so the
                // notified name follows the property if it is renamed.
                RaisePropertyChanged(() => NowV);
            }
        }

        private string _upDown;
        /// <summary>
        /// 涨跌额
        /// </summary>
        public string UpDown
        {
            get { return _upDown; }
            set
            {
                _upDown = value;
                RaisePropertyChanged(() => UpDown);
            }
        }

        private string _upDownRate;
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public string UpDownRate
        {
            get { return _upDownRate; }
            set
            {
                _upDownRate = value;
                RaisePropertyChanged(() => UpDownRate);
            }
        }

        private string _ask1P;
        /// <summary>
        /// 卖盘
        /// </summary>
        public string Ask1P
        {
            get { return _ask1P; }
            set
            {
                _ask1P = value;
                RaisePropertyChanged(() => Ask1P);
            }
        }

        private string _bid1P;
        /// <summary>
        /// 买盘
        /// </summary>
        public string Bid1P
        {
            get { return _bid1P; }
            set
            {
                _bid1P = value;
                RaisePropertyChanged(() => Bid1P);
            }
        }

        /// <summary>
        /// Stored as text; the unit stated in the summary is not applied or converted here.
        /// </summary>
        private string _liTotalVolume;
        /// <summary>
        /// 成交量（手）
        /// </summary>
        public string LiTotalVolume
        {
            get { return _liTotalVolume; }
            set
            {
                _liTotalVolume = value;
                RaisePropertyChanged(() => LiTotalVolume);
            }
        }

        private string _liTotalValue;
        /// <summary>
        /// 成交额（元）
        /// </summary>
        public string LiTotalValue
        {
            get { return _liTotalValue; }
            set
            {
                _liTotalValue = value;
                RaisePropertyChanged(() => LiTotalValue);
            }
        }

        /// <summary>
        /// Besides notifying its own change, this value decides IsIndex through
        /// AStockInfoModel.IsIndex.
        /// </summary>
        private AStockDetailCategory _market;
        /// <summary>
        /// 市场名称
        /// </summary>
        public AStockDetailCategory Market
        {
            get { return _market; }
            set
            {
                _market = value;
                RaisePropertyChanged(() => Market);
            }
        }

        private string _highP;
        /// <summary>
        /// 最高价
        /// </summary>
        public string HighP
        {
            get { return _highP; }
            set
            {
                _highP = value;
                RaisePropertyChanged(() => HighP);
            }
        }

        private string _lowP;
        /// <summary>
        /// 最低价
        /// </summary>
        public string LowP
        {
            get { return _lowP; }
            set
            {
                _lowP = value;
                RaisePropertyChanged(() => LowP);
            }
        }

        private string _openP;
        /// <summary>
        /// 开盘价
        /// </summary>
        public string OpenP
        {
            get { return _openP; }
            set
            {
                _openP = value;
                RaisePropertyChanged(() => OpenP);
            }
        }

        private string _preClose;
        /// <summary>
        /// 昨日收盘价
        /// </summary>
        public string PreClose
        {
            get { return _preClose; }
            set
            {
                _preClose = value;
                RaisePropertyChanged(() => PreClose);
            }
        }

        private string _turnOverRate;
        /// <summary>
        /// 换手率
        /// </summary>
        public string TurnOverRate
        {
            get { return _turnOverRate; }
            set
            {
                _turnOverRate = value;
                RaisePropertyChanged(() => TurnOverRate);
            }
        }

        private string _qratio;
        /// <summary>
        /// 量比
        /// </summary>
        public string Qratio
        {
            get { return _qratio; }
            set
            {
                _qratio = value;
                RaisePropertyChanged(() => Qratio);
            }
        }

        private string _innerVol;
        /// <summary>
        /// 买入手数
        /// </summary>
        public string InnerVol
        {
            get { return _innerVol; }
            set
            {
                _innerVol = value;
                RaisePropertyChanged(() => InnerVol);
            }
        }

        private string _outerVol;
        /// <summary>
        /// 卖出手数
        /// </summary>
        public string OuterVol
        {
            get { return _outerVol; }
            set
            {
                _outerVol = value;
                RaisePropertyChanged(() => OuterVol);
            }
        }

        /// <summary>
        /// 是否为指数
        /// </summary>
        public bool IsIndex
        {
            // Recomputed from Market on each read. Market's setter raises only "Market", so a
            // binding on IsIndex is not told when Market changes.
            get { return AStockInfoModel.IsIndex(Market); }
        }

        /// <summary>
        /// A double, unlike the string quote fields, with no notification; nothing in this class
        /// writes it, so it stays 0 until a caller stores a previous price.
        /// </summary>
        private double _oldLastPrice;
        /// <summary>
        /// 上次价格
        /// </summary>
        public double OldLastPrice
        {
            get { return _oldLastPrice; }
            set { _oldLastPrice = value; }
        }

        /// <summary>
        /// Same pattern as OldLastPrice: a plain double snapshot that defaults to 0 and is written
        /// only by callers.
        /// </summary>
        private double _oldUpDown;
        public double OldUpDown
        {
            get { return _oldUpDown; }
            set { _oldUpDown = value; }
        }

        /// <summary>
        /// Plain double paired with UpDownRate, as OldUpDown is paired with UpDown; it never
        /// notifies.
        /// </summary>
        private double _oldUpDownRate;
        public double OldUpDownRate
        {
            get { return _oldUpDownRate; }
            set { _oldUpDownRate = value; }
        }

        /// <summary>
        /// Documented as "Y" or "N", which differs from the "是"/"非" documented on
        /// AStockComponentEntity; it is a plain string with no validation.
        /// </summary>
        private string _mainContinueFlag;
        /// <summary>
        /// 是否主力合约 ： "Y" or "N"
        /// </summary>
        public string MainContinueFlag
        {
            get { return _mainContinueFlag; }
            set { _mainContinueFlag = value; }
        }
    }
}
