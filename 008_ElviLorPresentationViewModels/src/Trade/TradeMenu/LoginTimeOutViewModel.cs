/*
 * Lets the user choose how long a login stays valid. The constructor asks TradeApi for the
 * options. The callback, on the UI thread, fills Data with label/value pairs and preselects the
 * entry at the server's default index. OK sends the chosen value; success closes the popup and
 * failure shows the server's error text.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Presentation.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Presentation.ViewModels.Trade.TradeMenu
{
    /// <summary>
    /// 登录有效期间
    /// </summary>
    public class LoginTimeOutViewModel : PopWinViewModel
    {
        public ElviLor.Infrastructure.Commands.Command OkCommand { get; set; }
        public LoginTimeOutViewModel()
        {
            WinTitle = "登录有效时间";
            OkCommand = new Command("修改登录有效时间", OnOkCommand);
            TradeApi.GetLoginTimeOutModel(OnGetLoginTimeOutBack);
        }
        private Tuple<string, int> _selectItemModel;
        public Tuple<string, int> SelectItemModel
        {
            get { return _selectItemModel; }
            set { _selectItemModel = value; AutoRaisePropertyChanged("SelectItemModel"); }
        }
        /// <summary>
        /// Plain auto-property without change notice, so the load callback raises "Data" itself.
        /// </summary>
        public List<Tuple<string, int>> Data { get; set; }

        private void OnGetLoginTimeOutBack(LoginTimeOutModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo == 0)
                {
                    Data = model.Data;
                    AutoRaisePropertyChanged("Data");
                    // Set after Data is announced, so the selector already has items when the
                    // default is picked.
                    SelectItemModel = Data[model.DefaultIndex];
                }
                else
                {
                    ErrorInfo = model.ErrorInfo;
                }
            }));
        }
        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();
            // With no selection, for example after a failed load, the click does nothing.
            if (SelectItemModel != null)
            {
                // Only the integer half of the pair is sent; the string is the label shown in the
                // list.
                int timeOut = SelectItemModel.Item2;
                TradeApi.SetLoginTimeOutModel(timeOut, OnSetLoginTimeOutBack);
            }
        }

        private void OnSetLoginTimeOutBack(WebResposeBaseModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                }
                else
                {
                    CloseAction();
                }
            }));
        }
    }
}
