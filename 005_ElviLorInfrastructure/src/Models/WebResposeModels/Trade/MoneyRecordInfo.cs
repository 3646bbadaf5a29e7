/*
 * Holds one transfer of money between a bank account and the trading account as a plain data
 * object, where each public property reads and writes its own private field with no checks,
 * conversion or change notification.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// Unlike FundInfo and PositionInfo, this class does not derive from NotificationObject, so
    /// bound views are not told when a value changes.
    /// </summary>
    public class MoneyRecordInfo
    {

        /// <summary>
        /// Backs the property spelled TrandeCode, so code that finds the value by property name
        /// must use that spelling.
        /// </summary>
        private string _tradeCode;
        /// <summary>
        /// 交易码
        /// </summary>
        public string TrandeCode
        {
            get { return _tradeCode; }
            set { _tradeCode = value; }
        }


        private string _bankID;
        /// <summary>
        /// 银行ID
        /// </summary>
        public string BankID
        {
            get { return _bankID; }
            set { _bankID = value; }
        }

        private string _bankAccount;
        /// <summary>
        /// 银行账号
        /// </summary>
        public string BankAccount
        {
            get { return _bankAccount; }
            set { _bankAccount = value; }
        }

        private string _tradeTime;
        /// <summary>
        /// 交易时间
        /// </summary>
        public string TradeTime
        {
            get { return _tradeTime; }
            set { _tradeTime = value; }
        }

        /// <summary>
        /// A record whose TransType was never set holds the zero value of MoneyInOut.
        /// </summary>
        private MoneyInOut _transType;
        /// <summary>
        /// 出入金标志，TransType==0转入，TransType==1转出
        /// </summary>
        public MoneyInOut TransType
        {
            get { return _transType; }
            set { _transType = value; }
        }

        /// <summary>
        /// The amount is kept as text and must be parsed before any sum or comparison.
        /// </summary>
        private string _tradeAmount;
        /// <summary>
        /// 交易金额
        /// </summary>
        public string TradeAmount
        {
            get { return _tradeAmount; }
            set { _tradeAmount = value; }
        }

        /// <summary>
        /// Status is free text rather than an enum, so callers compare strings.
        /// </summary>
        private string _status;
        /// <summary>
        /// 出入金标状态
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private string _note;
        /// <summary>
        /// 提醒
        /// </summary>
        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }
    }
}
