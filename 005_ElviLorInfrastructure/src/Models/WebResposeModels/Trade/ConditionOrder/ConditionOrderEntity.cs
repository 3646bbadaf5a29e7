/*
 * Holds one condition order as a flat record: ids, symbol and name, status, side, offset, order
 * type, price, quantity, expiry, trigger conditions, the resulting order number and outcome text,
 * and several times kept as strings. Several values come in pairs, a typed value plus a separate
 * string such as OrderSide and OrderSideStr. The pairs share no logic, so setting one never
 * updates the other, and a caller filling the record must set both. The constructor is the only
 * code here that does more than store a value: it starts the condition list empty.
 */
using ElviLor.Infrastructure.Enums;
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder
{
    public class ConditionOrderEntity
    {
        private Int32 conditionId;
        /// <summary>
        /// ConditionId
        /// </summary>
        public Int32 ConditionId
        {
            get { return conditionId; }
            set { conditionId = value; }
        }

        private String symbol;
        /// <summary>
        /// Symbol
        /// </summary>
        public String Symbol
        {
            get { return symbol; }
            set { symbol = value; }
        }

        private Int32 contractId;
        /// <summary>
        /// ContractId
        /// </summary>
        public Int32 ContractId
        {
            get { return contractId; }
            set { contractId = value; }
        }

        private String name;
        /// <summary>
        /// Name
        /// </summary>
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Plain integer with no range check; its readable form is held separately in StatusStr,
        /// and nothing keeps the two in step.
        /// </summary>
        private Int32 status;
        /// <summary>
        /// Status
        /// </summary>
        public Int32 Status
        {
            get { return status; }
            set { status = value; }
        }

        private String statusStr;
        /// <summary>
        /// StatusStr
        /// </summary>
        public String StatusStr
        {
            get { return statusStr; }
            set { statusStr = value; }
        }

        private OrderSide orderSide;
        /// <summary>
        /// OrderSide
        /// </summary>
        public OrderSide OrderSide
        {
            get { return orderSide; }
            set { orderSide = value; }
        }

        private String orderSideStr;
        /// <summary>
        /// OrderSideStr
        /// </summary>
        public String OrderSideStr
        {
            get { return orderSideStr; }
            set { orderSideStr = value; }
        }

        private OffSet offSet;
        /// <summary>
        /// OffSet
        /// </summary>
        public OffSet OffSet
        {
            get { return offSet; }
            set { offSet = value; }
        }

        private String offSetStr;
        /// <summary>
        /// OffSetStr
        /// </summary>
        public String OffSetStr
        {
            get { return offSetStr; }
            set { offSetStr = value; }
        }

        private OrderType orderType;
        /// <summary>
        /// OrderType
        /// </summary>
        public OrderType OrderType
        {
            get { return orderType; }
            set { orderType = value; }
        }

        private String orderTypeStr;
        /// <summary>
        /// OrderTypeStr
        /// </summary>
        public String OrderTypeStr
        {
            get { return orderTypeStr; }
            set { orderTypeStr = value; }
        }

        /// <summary>
        /// Price is text while Quantity below is an Int32, so the price passes through without
        /// numeric rounding and must be parsed before any calculation.
        /// </summary>
        private String price;
        /// <summary>
        /// Price
        /// </summary>
        public String Price
        {
            get { return price; }
            set { price = value; }
        }

        private Int32 quantity;
        /// <summary>
        /// Quantity
        /// </summary>
        public Int32 Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        /// <summary>
        /// The end time that goes with this type is kept only as text in ExpireTimeStr, and nothing
        /// here keeps the two consistent.
        /// </summary>
        private ConOrderTimeValidTypeEnum expireType;
        /// <summary>
        /// ExpireType
        /// </summary>
        public ConOrderTimeValidTypeEnum ExpireType
        {
            get { return expireType; }
            set { expireType = value; }
        }

        /// <summary>
        /// These time values are strings, so this class does no parsing, time zone or format
        /// handling.
        /// </summary>
        private String addTimeStr;
        /// <summary>
        /// AddTimeStr
        /// </summary>
        public String AddTimeStr
        {
            get { return addTimeStr; }
            set { addTimeStr = value; }
        }

        private String expireTimeStr;
        /// <summary>
        /// ExpireTimeStr
        /// </summary>
        public String ExpireTimeStr
        {
            get { return expireTimeStr; }
            set { expireTimeStr = value; }
        }


        /// <summary>
        /// Non-null after construction, but the setter accepts any list, including null. The getter
        /// hands out that same list, so changes made through it alter this entity's conditions.
        /// </summary>
        private List<ConOrderKv> condiValues;
        /// <summary>
        /// CondiValues
        /// </summary>
        public List<ConOrderKv> CondiValues
        {
            get { return condiValues; }
            set { condiValues = value; }
        }
        private String condiValueStr;
        /// <summary>
        /// CondiValueStr
        /// </summary>
        public String CondiValueStr
        {
            get { return condiValueStr; }
            set { condiValueStr = value; }
        }

        /// <summary>
        /// 0 is also the default, so a 0 here cannot be told apart from an order number that was
        /// never assigned.
        /// </summary>
        private Int32 orderNo;
        /// <summary>
        /// OrderNo
        /// </summary>
        public Int32 OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }

        private String orderRet;
        /// <summary>
        /// OrderRet
        /// </summary>
        public String OrderRet
        {
            get { return orderRet; }
            set { orderRet = value; }
        }


        private String orderNote;
        /// <summary>
        /// OrderNote
        /// </summary>
        public String OrderNote
        {
            get { return orderNote; }
            set { orderNote = value; }
        }

        private String triggerTimeStr;
        /// <summary>
        /// TriggerTimeStr
        /// </summary>
        public String TriggerTimeStr
        {
            get { return triggerTimeStr; }
            set { triggerTimeStr = value; }
        }

        /// <summary>
        /// Starting with an empty list lets callers add conditions or enumerate CondiValues at once
        /// without a null check, unless a later assignment replaces it.
        /// </summary>
        public ConditionOrderEntity()
        {
            this.CondiValues = new List<ConOrderKv>();
        }

    }
}
