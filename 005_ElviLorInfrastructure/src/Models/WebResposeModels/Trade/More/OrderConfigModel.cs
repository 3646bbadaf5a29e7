/*
 * Order configuration response shapes. OrderConfigModel returns OrderConfigEntity items, each
 * pairing a config type and its text with a default order type and a list of OrderTypeEntity
 * choices. OrderConfigByTypeModel returns OrderTypeEntity items directly. Each constructor of a
 * class that owns a list creates an empty one, so a fresh object has no null collections until a
 * setter replaces them.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.More
{
    /// <summary>
    /// 委托配置信息
    /// </summary>
    public class OrderConfigEntity
    {
        private int _configType;

        /// <summary>
        /// 配置类型
        /// </summary>
        public int ConfigType
        {
            get { return _configType; }
            set { _configType = value; }
        }

        /// <summary>
        /// The text is set separately from ConfigType, and nothing keeps the two in step.
        /// </summary>
        private string _configTypeStr;

        public string ConfigTypeStr
        {
            get { return _configTypeStr; }
            set { _configTypeStr = value; }
        }

        /// <summary>
        /// Nothing here checks that this value appears among the OrderType values in LstOrderType.
        /// </summary>
        private int _defaultOrderType;

        public int DefaultOrderType
        {
            get { return _defaultOrderType; }
            set { _defaultOrderType = value; }
        }

        private List<OrderTypeEntity> _lstOrderType;

        public List<OrderTypeEntity> LstOrderType
        {
            get { return _lstOrderType; }
            set { _lstOrderType = value; }
        }

        public OrderConfigEntity()
        {
            LstOrderType = new List<OrderTypeEntity>();
        }
    }

    public class OrderConfigModel : WebResposeBaseModel
    {
        public OrderConfigModel()
        {
            Data = new List<OrderConfigEntity>();
        }

        private List<OrderConfigEntity> _data;

        public List<OrderConfigEntity> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    public class OrderConfigByTypeModel : WebResposeBaseModel
    {
        public OrderConfigByTypeModel()
        {
            Data = new List<OrderTypeEntity>();
        }

        private List<OrderTypeEntity> _data;

        public List<OrderTypeEntity> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
    /// <summary>
    /// 委托类型及委托类型Str
    /// </summary>
    public class OrderTypeEntity
    {
        public OrderTypeEntity() { }
        /// <summary>
        /// Assigns both values through the properties: new OrderTypeEntity(2, "abc") gives
        /// OrderType 2 and OrderTypeStr "abc". The parameterless constructor leaves 0 and null.
        /// </summary>
        public OrderTypeEntity(int orderType,string orderTypeStr)
        {
            this.OrderType = orderType;
            this.OrderTypeStr = orderTypeStr;
        }
        private int _orderType;

        public int OrderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }
        private string _orderTypeStr;

        public string OrderTypeStr
        {
            get { return _orderTypeStr; }
            set { _orderTypeStr = value; }
        }
    }
}
