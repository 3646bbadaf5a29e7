/*
 * Default order-entry control that gives each of its four trade buttons a TradeBtn command
 * parameter once the control loads. Each parameter pairs a TradeBtnType with an OrderSide, and the
 * bound command reads that pair to tell the buttons apart.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    /// 默认下单组件
    /// </summary>
    public partial class DefaultEntrustControl : UserControl
    {
        public DefaultEntrustControl()
        {
            InitializeComponent();
            Loaded += DefaultEntrustControl_Loaded;
        }

        /// <summary>
        /// Loaded may fire more than once. Each time, fresh TradeBtn objects replace the earlier
        /// ones.
        /// </summary>
        private void DefaultEntrustControl_Loaded(object sender, RoutedEventArgs e)
        {
            BtnBuy.CommandParameter = new TradeBtn
            {
                BtnType = TradeBtnType.BuyMore,
                OrderSide = OrderSide.Buy
            };

            BtnSell.CommandParameter = new TradeBtn
            {
                BtnType = TradeBtnType.SellEmpty,
                OrderSide = OrderSide.Sell
            };

            // The two closing buttons take the opposite side: CloseMorePos sells, and
            // CloseEmptyPos buys.
            BtnCloseMore.CommandParameter = new TradeBtn
            {
                BtnType = TradeBtnType.CloseMorePos,
                OrderSide = OrderSide.Sell
            };

            BtnCloseEmpty.CommandParameter = new TradeBtn
            {
                BtnType = TradeBtnType.CloseEmptyPos,
                OrderSide = OrderSide.Buy
            };
        }
    }
}
