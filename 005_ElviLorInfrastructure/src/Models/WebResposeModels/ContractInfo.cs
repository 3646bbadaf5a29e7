/*
 * Represents one tradable contract's reference data for a given board category: symbol, name,
 * exchange, lots, trading unit, minimum price step, contract type and detail category. The public
 * constructor is the only one that sets the board category, whose setter is private, and it also
 * seeds PriceStep at 0.01 and ContractType at General. The protected parameterless constructor
 * skips all three and is reachable only from derived classes. Six properties carry ColumnGenerator
 * attributes with their header text. The setters store values directly and raise no notification
 * of their own.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Utilities;
using System;

namespace ElviLor.Infrastructure.Models.WebResposeModels
{
    /// <summary>
    /// 智能合约信息实体
    /// </summary>
    public class ContractInfo : NotificationObject,IContent
    {
        /// <summary>
        /// Assigned only inside this class through the private setter, so the category must be
        /// chosen when the object is created and cannot be changed from outside afterwards.
        /// </summary>
        private BoardCategory _BoardCategory;

        private int _Lots;

        private int _ContractId;

        private string _Symbol;

        private string _ContractName;

        private Exchange _Exchange;

        private string _Type;

        private string _TradingUnit;

        /// <summary>
        /// Stays 0 when the protected constructor is used, since only the public constructor
        /// applies the 0.01 default.
        /// </summary>
        private double _PriceStep;

        private ContractTypeEnum _ContractType;

        private string _MainContinueFlag;

        private AStockDetailCategory _DetailCategory;

        /// <summary>
        /// 【构造函数】初始化_BoardCategory
        /// </summary>
        /// <param name="category"></param>
        public ContractInfo(BoardCategory category)
            : base()
        {
            // These are starting values only; a contract with a different tick, for example 0.2,
            // must have PriceStep set after construction.
            this.PriceStep = 0.01;
            this.ContractType = ContractTypeEnum.General;
            this.BoardCategory = category;
        }

        protected ContractInfo()
        {
        }

        /// <summary>
        /// 板块类别
        /// </summary>
        public BoardCategory BoardCategory
        {
            get
            {
                return _BoardCategory;
            }
            private set
            {
                _BoardCategory = value;
            }
        }


        /// <summary>
        /// 交易数量
        /// </summary>
        public int Lots
        {
            get
            {
                return _Lots;
            }
            set
            {
                _Lots = value;
            }
        }

        /// <summary>
        /// 合约ID
        /// </summary>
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

        /// <summary>
        /// 合约代码
        /// </summary>
        [ColumnGenerator("合约代码")]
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

        /// <summary>
        /// 合约名称
        /// </summary>
        [ColumnGenerator("合约名称")]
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

        /// <summary>
        /// 市场
        /// </summary>
        [ColumnGenerator("市场", null, true, true, true, false, null)]
        public Exchange Exchange
        {
            get
            {
                return _Exchange;
            }
            set
            {
                _Exchange = value;
            }
        }

        /// <summary>
        /// This free-text Type is kept separately from the ContractType enum, and neither value is
        /// derived from the other here.
        /// </summary>
        [ColumnGenerator("类别", null, true, true, true, false, null)]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// 交易单位
        /// </summary>
        [ColumnGenerator("交易单位")]
        public string TradingUnit
        {
            get
            {
                return _TradingUnit;
            }
            set
            {
                _TradingUnit = value;
            }
        }

        /// <summary>
        /// 最小变动价位
        /// </summary>
        [ColumnGenerator("最小变动价位", null, true, true, true, false, null)]
        public double PriceStep
        {
            get
            {
                return _PriceStep;
            }
            set
            {
                _PriceStep = value;
            }
        }

        /// <summary>
        /// 合约类型
        /// </summary>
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

        /// <summary>
        /// 是否属于连续合约标志 "1":主力连续合约
        /// </summary>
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


        /// <summary>
        /// Neither constructor sets DetailCategory, so it keeps its enum default until assigned.
        /// </summary>
        public AStockDetailCategory DetailCategory
        {
            get
            {
                return _DetailCategory;
            }
            set
            {
                _DetailCategory = value;
            }
        }
    }
}
