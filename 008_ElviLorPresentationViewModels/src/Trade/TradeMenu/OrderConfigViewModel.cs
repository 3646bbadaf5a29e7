/*
 * A popup view model for editing the order configuration entries. The constructor requests the
 * current entries, and the reply fills the bound collection on the UI thread. OK sends the whole
 * list back. After a successful save, each entry's DefaultOrderType is copied into the shared
 * DicOrderConfig dictionary and the window closes.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Presentation.ViewModels.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade.TradeMenu
{
	public class OrderConfigViewModel : PopWinViewModel
	{
		private ObservableCollection<OrderConfigEntity> _obsOrderConfig;

        private Command _okCommand;

		public Command OkCommand
		{
			get{return _okCommand;}
			set{_okCommand = value;}
		}

		public ObservableCollection<OrderConfigEntity> ObsOrderConfig
		{
			get
			{
				return _obsOrderConfig;
			}
			set
			{
				_obsOrderConfig = value;
				base.RaisePropertyChanged("ObsOrderConfig");
			}
		}

		public OrderConfigViewModel()
		{
			WinTitle = "交易委托设置";
			OkCommand = new Command("交易委托设置确定", this.OnOkCommand, null, true);
			ObsOrderConfig = new ObservableCollection<OrderConfigEntity>();
			// The collection is created first, so the reply always has a list to add to.
			DataManager.CommunicationFactory.QryOrderConfig(this.OnQryOrderConfigBack);
		}

		private void OnQryOrderConfigBack(OrderConfigModel model)
		{
			if (model.ErrorNo != 0)
			{
				ErrorInfo = model.ErrorInfo;
			}
			else
			{
				// On a nonzero error number nothing is added, so the grid stays empty and OK
				// refuses to save. The bound list may only change on the UI thread.
				Application.Current.Dispatcher.BeginInvoke(new System.Action(() => ObsOrderConfig.AddRange(model.Data)));
			}
		}

		private void OnOkCommand(object obj)
		{
			ResetErrorEmpty();
			// An empty or missing list is reported as an error, and no request is sent.
			if (ObsOrderConfig == null || ObsOrderConfig.Count <= 0)
			{
				ErrorInfo = "ObsOrderConfig is null or count<=0";
				return;
			}
			var list = ObsOrderConfig.ToList<OrderConfigEntity>();
			DataManager.CommunicationFactory.SetOrderConfig(list, this.OnSetOrderConfigBack);
		}

		private void OnSetOrderConfigBack(WebResposeBaseModel model)
		{
            // The whole reply runs on the UI thread because it sets ErrorInfo, reads the bound
            // collection and closes the window.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                if (model.ErrorNo != 0) {
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                foreach (var current in ObsOrderConfig) {
                    // Only keys already in the dictionary are updated. An entry whose ConfigType
                    // is absent is skipped, not added.
                    if (DataManager.Apis.TradeApi.DicOrderConfig.ContainsKey(current.ConfigType)) {
                        DataManager.Apis.TradeApi.DicOrderConfig[current.ConfigType] = current.DefaultOrderType;
                    }
                }
                // The window closes only after a successful save. On error it stays open and shows
                // ErrorInfo.
                CloseAction.Invoke();
            }
            ));
		}
	}
}
