/*
 * Shows the user's market early warnings in a popup and lets the user edit or delete the selected
 * one. GetAllEarlyData runs on a thread-pool thread: it sets IsShowLoading and requests every
 * warning. The callback runs on the UI thread, hides the loading flag, and then either shows an
 * error or refills ObsEarlyWarn and toggles IsShowEmptyMsg. The list reloads at construction,
 * after a successful delete, and whenever EarlyWarnChangeEvent is published with true.
 * UnInitialize must run on close to drop that subscription. Editing opens the detail window for
 * the selected contract.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using System.Threading;
using ElviLor.Core;
using ElviLor.Infrastructure.Extensions;

namespace ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn
{
    public class GetAllEarlyWarnViewModel : PopWinViewModel
    {

        #region 命令

        /// <summary>
        /// 修改预警
        /// </summary>
        public Command ModifyCommand { get; set; }

        /// <summary>
        /// 删除预警
        /// </summary>
        public Command DeleteCommand { get; set; }

        #endregion

        #region 属性


        /// <summary>
        /// The instance is created once in the constructor and afterwards only cleared and
        /// refilled, so bindings keep the same collection.
        /// </summary>
        private ObservableCollection<EarylWarnInfo> _obsEarlyWarn;
        /// <summary>
        /// 预警数据
        /// </summary>
        public ObservableCollection<EarylWarnInfo> ObsEarlyWarn
        {
            get { return _obsEarlyWarn; }
            set
            {
                _obsEarlyWarn = value;
                RaisePropertyChanged(() => ObsEarlyWarn);
            }
        }

        private EarylWarnInfo _selectItem;
        /// <summary>
        /// 选中项
        /// </summary>
        public EarylWarnInfo SelectItem
        {
            get { return _selectItem; }
            set
            {
                // Null is ignored, so after the first selection the edit and delete commands
                // always have an item to act on.
                if (value == null)
                {
                    return;
                }
                _selectItem = value;
                RaisePropertyChanged(() => SelectItem);
            }
        }

        /// <summary>
        /// Starts true so the loading indicator shows before the first response; it stays true if
        /// uiService is null or the request throws.
        /// </summary>
        private bool _isShowLoading = true;

        /// <summary>
        /// 是否显示加载信息
        /// </summary>
        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set
            {
                _isShowLoading = value;
                RaisePropertyChanged("IsShowLoading");
            }
        }

        private bool _isShowEmptyMsg;

        /// <summary>
        /// 是否显示空提示
        /// </summary>
        public bool IsShowEmptyMsg
        {
            get { return _isShowEmptyMsg; }
            set
            {
                _isShowEmptyMsg = value;
                RaisePropertyChanged("IsShowEmptyMsg");
            }
        }

        #endregion

        /// <summary>
        /// Resolved once when the object is built; if it is null, loading and deleting silently do
        /// nothing.
        /// </summary>
        private readonly IUiService uiService = ServiceManager.Instance.GetService<IUiService>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GetAllEarlyWarnViewModel"/> class.
        /// </summary>
        public GetAllEarlyWarnViewModel()
        {
            WinTitle = "我的预警";

            //修改预警
            ModifyCommand = new Command("更改预警", OnModifyCommand);

            //删除预警
            DeleteCommand = new Command("删除预警", OnDeleteCommand);

            // Created before the load is queued, so the callback's Clear and AddRange always have
            // a collection.
            ObsEarlyWarn = new ObservableCollection<EarylWarnInfo>();
            ThreadPool.QueueUserWorkItem(GetAllEarlyData);

            // Must be matched by the Unsubscribe in UnInitialize; otherwise the handler keeps
            // queuing reloads after the window closes.
            EventAggregator.Instance.GetEvent<EarlyWarnChangeEvent>().Subscribe(OnEarlyWarnChangeEvent);
        }
        public override void UnInitialize()
        {
            base.UnInitialize();
            EventAggregator.Instance.GetEvent<EarlyWarnChangeEvent>().Unsubscribe(OnEarlyWarnChangeEvent);
        }

        private void OnEarlyWarnChangeEvent(bool flag)
        {
            //true 表示修改了预警
            if (flag)
            {
                // A false flag is ignored; only true triggers a full reload on the thread pool.
                ThreadPool.QueueUserWorkItem(GetAllEarlyData);
            }
        }

        /// <summary>
        /// 删除预警
        /// </summary>
        /// <param name="obj"></param>
        private void OnDeleteCommand(object obj)
        {
            if (SelectItem == null || uiService == null)
            {
                return;
            }
            // The warning is identified by the selected item's contract id; the result goes to
            // OnDeleteBack.
            CommunicationFactory.DeleteUserMarketEarlyWarn(uiService.LoginToken, SelectItem.ContratctId,
                OnDeleteBack);
        }

        private void OnDeleteBack(WebResposeBaseModel model)
        {
            // A failed delete shows the error on the UI thread and leaves the list as it is,
            // without reloading.
            if (model.ErrorNo != 0)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    uiService.ShowEx(string.Format("删除预警列表失败,错误信息:{0}", model.ErrorInfo),
                                         CyneVioMessageBoxButton.OK, null, "");

                }));
                return;
            }
            // After a successful delete the whole list is fetched again instead of removing the
            // item locally, so it matches the server.
            ThreadPool.QueueUserWorkItem(GetAllEarlyData);
        }
        /// <summary>
        /// 修改预警
        /// </summary>
        /// <param name="obj"></param>
        private void OnModifyCommand(object obj)
        {
            if (SelectItem == null)
            {
                return;
            }

            // This method does not reload the list itself; it refreshes only when an
            // EarlyWarnChangeEvent with true arrives.
            UserCommon.OpenMarketEarlyDetailWarnWin(SelectItem.ContratctId);
        }

        /// <summary>
        /// 获取所有预警数据
        /// </summary>
        /// <param name="obj"></param>
        public void GetAllEarlyData(Object obj)
        {
            if (uiService != null)
            {
                try
                {
                    // This is set on the calling thread-pool thread before the request;
                    // OnGetAllEarlyDataBack clears it.
                    IsShowLoading = true;

                    CommunicationFactory.GetUserAllMarketEarlyWarn(uiService.LoginToken, OnGetAllEarlyDataBack);
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while sending the request are logged and swallowed, which
                    // leaves the loading indicator on.
                    Logger.WriteLineError(ex.ToString());
                }
            }
        }
        /// <summary>
        /// 获取到预警数据
        /// </summary>
        /// <param name="model"></param>
        private void OnGetAllEarlyDataBack(GetAllEarlyWranModel model)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {


                // Cleared before the error check, so the indicator hides on both the error path
                // and the success path.
                IsShowLoading = false;

                // On error the current list and the empty-message flag are left unchanged.
                if (model.ErrorNo != 0)
                {
                    uiService.ShowEx(string.Format("获取用户预警信息失败,错误信息:{0}", model.ErrorInfo), CyneVioMessageBoxButton.OK, null, "");
                    return;
                }

                // Contents are replaced rather than appended, so repeated reloads never duplicate
                // rows.
                ObsEarlyWarn.Clear();

                // For example, three warnings fill three rows and hide the empty message, while
                // zero warnings leave the list empty and show it.
                if (model.Data.Count > 0)
                {
                    IsShowEmptyMsg = false;

                    ObsEarlyWarn.AddRange(model.Data);
                }
                else
                {
                    IsShowEmptyMsg = true;
                }





            }));
        }
    }
}
