/*
 * Shows a read-only summary of an order before it is sent and returns the user's choice. Both
 * buttons set DialogResult and then call CloseAction, so the caller reads DialogResult after the
 * window closes.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade
{
    public class EntrustConfirmBoxViewModel : PopWinViewModel
    {
        public EntrustConfirmBoxViewModel(OrderSide orderSide,OffSet offSet, string contractName, string price, int quantity)
            
        {
            OrderSide = orderSide;
            OffSet = offSet;
            ContractName = contractName;
            Price = price;
            Quantity = quantity;
            OkCommand = new Command("委托确定", OnOkCommand);
            CancelCommand = new Command("委托取消", OnCancelCommand);

            WinTitle = "确认委托";
        }

        /// <summary>
        /// 取消
        /// </summary>
        public Command CancelCommand { get; set; }

        /// <summary>
        /// 确认
        /// </summary>
        public Command OkCommand { get; set; }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancelCommand(object obj)
        {
            // false tells the caller not to send the order.
            DialogResult = false;
            CloseAction();
        }

        private void OnOkCommand(object obj)
        {
            // true tells the caller to go ahead with the order.
            DialogResult = true;
            CloseAction();
        }

        /// <summary>
        /// 买卖方向
        /// </summary>
        public OrderSide OrderSide { get; set; }

        /// <summary>
        /// 委托类型
        /// </summary>
        public OffSet OffSet { get; set; }

        /// <summary>
        /// 合约名称
        /// </summary>
        public string ContractName { get; set; }

        /// <summary>
        /// 委托价格
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 委托数量
        /// </summary>
        public int Quantity { get; set; }
    }
}
