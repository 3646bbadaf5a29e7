/*
 * Shows one custom chat message as either a strategy card or a transmit card, chosen by the view
 * model's Type. The message body is parsed into the matching data object and bound to that card's
 * panel. A click on the card's button, image or text points the shared view model's live tab at a
 * URL built from NIMApi.Host and the parsed room id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Models;
using ElviLor.Presentation.ViewModels.CustomerService;
using NIM;

namespace ElviLor.Presentation.Controls.CustomerService.MessageItem
{
    /// <summary>
    /// NIMCustomStrategyMessage.xaml 的交互逻辑
    /// </summary>
    public partial class NIMCustomStrategyMessage : UserControl
    {
        public readonly NIMStrategyCustomData StrategyData;

        public readonly NIMTransmitCustomData TransmitData;

        private CustomMessageType msgType;

        public NIMCustomStrategyMessage(BasseNIMMsgViewModel customModel)
        {
            InitializeComponent();
            DataContext = customModel;

            // Any Type other than STRATEGY is treated as a transmit message. Only one of
            // StrategyData and TransmitData is set, and the other stays null.
            if (customModel.Type == (int)CustomMessageType.STRATEGY)
            {
                msgType = CustomMessageType.STRATEGY;
                StrategyData = NIMStrategyCustomData.Parse(customModel.Message);
                customModel.IsTopic = false;
                StrategyStackPanel.DataContext = StrategyData;
                HeaderBorder.DataContext = customModel.ImMessage;
            }
            else
            {
                msgType = CustomMessageType.TRANSMIT;
                TransmitData = NIMTransmitCustomData.Parse(customModel.Message);
                customModel.IsTopic = true;
                TransmitStackPanel.DataContext = TransmitData;
                HeaderBorder.DataContext = customModel.ImMessage;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Click();
        }

        private void Img_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Click();
        }

        private void Text_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Click();
        }

        /// <summary>
        /// Does nothing if the shared view model, its live tab or the parsed data is null.
        /// </summary>
        private void Click()
        {
            var vm = CustomerServiceViewModel.Instance;
            if (msgType == CustomMessageType.STRATEGY)
            {
                if (vm != null && vm.LiveTabViewModel != null && StrategyData != null)
                {
                    // Clearing first means the next assignment is a change from null even when the
                    // URL equals the one already shown.
                    vm.LiveTabViewModel.LiveUrl = null;
                    vm.LiveTabViewModel.LiveUrl =
                        $"{NIMApi.Host}/gaoshou/home/index#/liverooms/{StrategyData.RoomId}";
                }
            }
            if (msgType == CustomMessageType.TRANSMIT)
            {
                if (vm != null && vm.LiveTabViewModel != null && TransmitData != null)
                {
                    vm.LiveTabViewModel.LiveUrl = null;
                    // Unlike the strategy link, the transmit link also carries the post type and
                    // oid as query parameters.
                    vm.LiveTabViewModel.LiveUrl = $"{NIMApi.Host}/gaoshou/home/main?roomId={TransmitData.RoomId}&postType={TransmitData.Type}&oid={TransmitData.Oid}";
                }
            }
        }
    }
}
