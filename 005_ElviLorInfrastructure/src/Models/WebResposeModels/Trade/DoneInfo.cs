using ElviLor.Infrastructure.Enums;
 
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// 成交查询
    /// </summary>
    public class DoneInfo
    {
        /// <summary>
        /// 成交ID
        /// </summary>
        private string _executionId;

        /// <summary>
        /// 合约代码
        /// </summary>
        private string _symbol;

        /// <summary>
        /// 交易所
        /// </summary>
        private Exchange _exchange;

        /// <summary>
        /// 买卖标志
        /// </summary>
        private OrderSide _orderSide;

        /// <summary>
        /// 开平标志
        /// </summary>
        private OffSet _offSet;

        /// <summary>
        /// 成交量
        /// </summary>
        private int _volume;

        /// <summary>
        /// 成交价格
        /// </summary>
        private string _price;

        /// <summary>
        /// 成交时间
        /// </summary>
        private string _executionTime;

        /// <summary>
        /// 成交时间字符串
        /// </summary>
        private string _executionTimeStr;

        /// <summary>
        /// 平仓盘亏
        /// </summary>
        private string _closeProfit;

        /// <summary>
        /// 手续费
        /// </summary>
        private string _fee;

        /// <summary>
        /// 报表号
        /// </summary>
        private string _reportID;

        private string _confirmId;

        /// <summary>
        /// 成交ID
        /// </summary>
        public string ExecutionID
        {
            // Plain storage with no change notification, so a view bound to a DoneInfo will not
            // refresh if a property is changed later. A new instance is needed to show new values.
            get { return _executionId; }
            set { _executionId = value; }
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
        /// 交易所
        /// </summary>
        public Exchange Exchange
        {
            get { return _exchange; }
            set { _exchange = value; }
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
        /// 成交量
        /// </summary>
        public int Volume
        {
            // Volume is an int and stays 0 when never set, which looks the same as a trade of zero
            // lots.
            get { return _volume; }
            set { _volume = value; }
        }
 
        /// <summary>
        /// 成交价格
        /// </summary>
        public string Price
        {
            // Price, CloseProfit and Fee are kept as strings, and nothing here parses or checks
            // them. Any arithmetic must convert them first and handle an empty or null value.
            get { return _price; }
            set { _price = value; }
        }
 
        /// <summary>
        /// 成交时间
        /// </summary>
        public string ExecutionTime
        {
            // ExecutionTime and ExecutionTimeStr are set independently. Assigning one never
            // updates the other, so whoever fills this object must set both.
            get { return _executionTime; }
            set { _executionTime = value; }
        }
 
        /// <summary>
        /// 成交时间字符串
        /// </summary>
        public string ExecutionTimeStr
        {
            get { return _executionTimeStr; }
            set { _executionTimeStr = value; }
        }
 
        /// <summary>
        /// 平仓盘亏
        /// </summary>
        public string CloseProfit
        {
            get { return _closeProfit; }
            set { _closeProfit = value; }
        }
 
        /// <summary>
        /// 手续费
        /// </summary>
        public string Fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
 
        /// <summary>
        /// 报表号
        /// </summary>
        public string ReportID
        {
            get { return _reportID; }
            set { _reportID = value; }
        }

        public string ConfirmID
        {
            get { return _confirmId; }
            set { _confirmId = value; }
        }
    }
}
