using System;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.DataManager.Models
{
    /// <summary>
    /// 委托下单请求
    /// </summary>
    public class SendOrder
    {
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 交易所
        /// </summary>
        public Exchange Exchange { get; set; }
        /// <summary>
        /// 买卖方向
        /// </summary>
        public OrderSide OrderSide { get; set; }
        /// <summary>
        /// 开平
        /// </summary>
        public OffSet OffSet { get; set; }
        /// <summary>
        /// 价格类型
        /// </summary>
        public OrderType OrderType { get; set; }
        /// <summary>
        /// 委托价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 委托数量
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// 客户端委托编号，每个委托一个
        /// </summary>
        public string ClientOrderID { get; } = Guid.NewGuid().ToString("N");
    }
}
