/*
 * Holds one component-stock row read from a JSON response. Parse is the only code here that fills
 * it, reading the keys "innercode", "stockname", "stockcode", "market" and "nowpx" through
 * TryGetValue, with 0 or an empty string as the default. BoardCategory, MainContinueFlag and Value
 * are not read by Parse, so they keep their C# defaults (null strings, the enum's zero value)
 * until a caller sets them.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.Models.ContractModels;


namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockComponentEntity : IContent
    {
        #region 属性

        private int _contractId;
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }

        private string _symbol;
        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        private string _contractName;
        public string ContractName
        {
            get { return _contractName; }
            set { _contractName = value; }
        }

        /// <summary>
        /// Settable here, unlike AStockEntity, whose BoardCategory is fixed; Parse does not set it,
        /// so a parsed row carries the enum's zero value.
        /// </summary>
        private BoardCategory _boardCategory;
        public BoardCategory BoardCategory
        {
            get { return _boardCategory; }
            set { _boardCategory = value; }
        }

        /// <summary>
        /// Kept as the raw string from the "market" key; nothing here parses it into a number, so
        /// callers must convert it before doing arithmetic.
        /// </summary>
        private string _marketPrice;
        /// <summary>
        /// 价格 ：“10.08”
        /// </summary>
        public string MarketPrice
        {
            get { return _marketPrice; }
            set { _marketPrice = value; }
        }

        private string _nowPrice;
        /// <summary>
        /// 当前价格 ：“10.08”
        /// </summary>
        public string NowPrice
        {
            get { return _nowPrice; }
            set { _nowPrice = value; }
        }

        /// <summary>
        /// Documented as "是" or "非", while AStockEntity documents "Y" or "N"; nothing shown
        /// converts between the two, so comparisons must use the convention of the class being
        /// read.
        /// </summary>
        private string _mainContinueFlag;
        /// <summary>
        /// 是否主力合约 ： "是" or "非"
        /// </summary>
        public string MainContinueFlag
        {
            get { return _mainContinueFlag; }
            set { _mainContinueFlag = value; }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion

        /// <summary>
        /// 解析JSON字符串
        /// </summary>
        /// <param name="js"></param>
        /// <returns></returns>
        public static AStockComponentEntity Parse(JsonString js)
        {
            // Builds a new entity with an object initializer, so every call returns a separate
            // instance. For a missing "nowpx" key, NowPrice gets the passed default "" rather than
            // null.
            return new AStockComponentEntity()
            {
                ContractId = js.TryGetValue<int>("innercode", 0),
                ContractName = js.TryGetValue<string>("stockname", ""),
                Symbol = js.TryGetValue<string>("stockcode", ""),
                MarketPrice = js.TryGetValue<string>("market", ""),
                NowPrice = js.TryGetValue<string>("nowpx", "")
            };
        }

    }
}
