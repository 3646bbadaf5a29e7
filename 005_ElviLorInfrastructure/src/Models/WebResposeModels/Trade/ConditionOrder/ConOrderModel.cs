/*
 * Response and request shapes for conditional orders. ConOrderModel carries a list of
 * ConditionOrderEntity items on top of the shared response base. ConOrderBase and its subclass
 * ModifyConOrder hold the order fields and a list of integer-keyed string pairs. ConOrderBase
 * leaves that list null, so only ModifyConOrder starts with an empty one. Code that builds a plain
 * ConOrderBase must assign ConditionValues before adding pairs.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder
{
    // 条件单查询
    public class ConOrderModel : WebResposeBaseModel
    {
        private List<ConditionOrderEntity> _data;

        public List<ConditionOrderEntity> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// The constructor sets Data to an empty list, so callers can enumerate or add without a
        /// null check; the setter still accepts any value, including null.
        /// </summary>
        public ConOrderModel()
        {
            Data = new List<ConditionOrderEntity>();
        }
    }
    /// <summary>
    /// 键值对
    /// </summary>
    public class ConOrderKv
    {
        /// <summary>
        /// Each pair keeps an integer key k and a string value v with no validation, and a list of
        /// pairs does not reject repeated keys.
        /// </summary>
        private int _k;

        public int k
        {
            get { return _k; }
            set { _k = value; }
        }

        private string _v;

        public string v
        {
            get { return _v; }
            set { _v = value; }
        }
    }

    public class ConOrderBase
    {
        private int _orderSide;

        public int OrderSide
        {
            get { return _orderSide; }
            set { _orderSide = value; }
        }

        private double _price;

        public double Price
        {
            get { return _price; }
            set { _price = value; }
        }

        private int _quantity;

        public int Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        private int _orderType;

        public int OrderType
        {
            get { return _orderType; }
            set { _orderType = value; }
        }

        private int _offSet;

        public int OffSet
        {
            get { return _offSet; }
            set { _offSet = value; }
        }

        private int _expireType;

        public int ExpireType
        {
            get { return _expireType; }
            set { _expireType = value; }
        }

        /// <summary>
        /// No initializer here, so this is null on a new ConOrderBase until assigned.
        /// </summary>
        private List<ConOrderKv> _conditionValues;

        public List<ConOrderKv> ConditionValues
        {
            get { return _conditionValues; }
            set { _conditionValues = value; }
        }

        private int _skipWarn;

        public int SkipWarn
        {
            get { return _skipWarn; }
            set { _skipWarn = value; }
        }

    }
    /// <summary>
    /// 条件单修改
    /// </summary>
    public class ModifyConOrder : ConOrderBase
    {
        public ModifyConOrder()
        {
            // Fills the inherited list so a modify request starts with zero condition pairs rather
            // than null.
            ConditionValues = new List<ConOrderKv>();
        }

        /// <summary>
        /// This is the only field ModifyConOrder adds to the base fields, and it stays 0 until set.
        /// </summary>
        private int _conditionId;

        public int ConditionId
        {
            get { return _conditionId; }
            set { _conditionId = value; }
        }

    }
}
