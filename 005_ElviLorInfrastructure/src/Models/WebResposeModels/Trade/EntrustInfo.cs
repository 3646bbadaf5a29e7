using System;
using ElviLor.Infrastructure.Enums;
 
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 委托查询
    /// </summary>
    public class EntrustInfo
    {
        #region Fields

        /// <summary>
        /// 委托号
        /// </summary>
        private string _orderId;

        /// <summary>
        /// 合约代码
        /// </summary>
        private string _symbol;

        /// <summary>
        /// 合约名称
        /// </summary>
        private string _name;

        /// <summary>
        /// 交易所
        /// </summary>
        private Exchange _exchange;

        /// <summary>
        /// 委托状态
        /// </summary>
        private Enum _orderStatus;

        /// <summary>
        /// 委托状态字符串
        /// </summary>
        private string _orderStatusStr;

        /// <summary>
        /// 买卖标志
        /// </summary>
        private OrderSide _orderSide;

        /// <summary>
        /// 开平标志
        /// </summary>
        private OffSet _offSet;

        /// <summary>
        /// 委托量
        /// </summary>
        private int _quantity;

        /// <summary>
        /// 委托价格
        /// </summary>
        private string _price;

        /// <summary>
        /// 委托时间
        /// </summary>
        private string _orderTime;

        /// <summary>
        /// 委托时间字符串
        /// </summary>
        private string _orderTimeStr;

        /// <summary>
        /// 已成交量
        /// </summary>
        private int _filled;

        /// <summary>
        /// 最新成交价格
        /// </summary>
        private string _lastPx;

        /// <summary>
        /// 0 不可以撤单, 非0 可以撤单
        /// </summary>
        private int _canCancel;

        /// <summary>
        /// 报单编号
        /// </summary>
        private string _reportId;

        private string _confirmId;

        /// <summary>
        /// 0, 0 委托中, 1 委托结束
        /// </summary>
        private int _canceled;

        private string _errorMsg;

        #endregion

        /// <summary>
        /// 委托号
        /// </summary>
        public string OrderId
        {
            // Plain storage with no change notification, so a bound view will not see later
            // changes to an existing instance.
            get { return _orderId; }
            set { _orderId = value; }
        }

        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 交易所
        /// </summary>
        public Exchange Exchange
        {
            get { return _exchange; }
            set { _exchange = value; }
        }

        /// <summary>
        /// 委托状态
        /// </summary>
        public Enum OrderStatus
        {
            // Typed as System.Enum, so it accepts a value of any enum type and is null until set.
            // Callers must check for null and for the concrete enum type before switching on it.
            get { return _orderStatus; }
            set { _orderStatus = value; }
        }

        /// <summary>
        /// 委托状态字符串
        /// </summary>
        public string OrderStatusStr
        {
            // OrderStatusStr is stored separately and is not derived from OrderStatus. Changing
            // one leaves the other as it was.
            get { return _orderStatusStr; }
            set { _orderStatusStr = value; }
        }

        /// <summary>
        /// 买卖标志
        /// </summary>
        public OrderSide OrderSide
        {
            get { return _orderSide; }
            set { _orderSide = value; }
        }

        /// <summary>
        /// 开平标志
        /// </summary>
        public OffSet OffSet
        {
            get { return _offSet; }
            set { _offSet = value; }
        }

        /// <summary>
        /// 委托量
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        /// <summary>
        /// 委托价格
        /// </summary>
        public string Price
        {
            // Price and LastPx are strings with no parsing or validation here.
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        /// 委托时间
        /// </summary>
        public string OrderTime
        {
            get { return _orderTime; }
            set { _orderTime = value; }
        }

        /// <summary>
        /// 委托时间字符串
        /// </summary>
        public string OrderTimeStr
        {
            // Like OrderStatusStr, OrderTimeStr is not computed from OrderTime, so both must be
            // set.
            get { return _orderTimeStr; }
            set { _orderTimeStr = value; }
        }

        /// <summary>
        /// 已成交量
        /// </summary>
        public int Filled
        {
            // Filled and Quantity are not checked against each other here. The remaining amount is
            // Quantity - Filled: 10 ordered with 3 filled leaves 7.
            get { return _filled; }
            set { _filled = value; }
        }

        /// <summary>
        /// 最新成交价格
        /// </summary>
        public string LastPx
        {
            get { return _lastPx; }
            set { _lastPx = value; }
        }

        /// <summary>
        /// 0 不可以撤单, 非0 可以撤单
        /// </summary>
        public int CanCancel
        {
            // Test against 0, not against 1, because every nonzero value means the order can be
            // cancelled.
            get { return _canCancel; }
            set { _canCancel = value; }
        }

        /// <summary>
        /// 报单编号
        /// </summary>
        public string ReportId
        {
            get { return _reportId; }
            set { _reportId = value; }
        }

        public string ConfirmId
        {
            get { return _confirmId; }
            set { _confirmId = value; }
        }

        /// <summary>
        /// 0, 0 委托中, 1 委托结束
        /// </summary>
        public int Canceled
        {
            // Canceled and CanCancel are set separately and nothing here ties them together, so
            // each must be read on its own.
            get { return _canceled; }
            set { _canceled = value; }
        }

        /// <summary>
        /// 出错原因描述, 如果status 是Error
        /// </summary>
        public string ErrorMsg
        {
            get { return _errorMsg; }
            set { _errorMsg = value; }
        }
    }

}
