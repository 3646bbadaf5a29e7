/*
 * Queries historical condition orders by date range and status, and shows them in a grid. The
 * status list has two values, triggered (1) and expired (2). Assigning the list selects the first
 * value. The query runs on a thread-pool thread, and its callback is marshalled to the dispatcher,
 * where the rows are replaced.
 */
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.Trade.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Trade.ConditionOrder
{
    /// <summary>
    /// 历史条件单查询视图模型
    /// </summary>
    public class HisConOrderViewModel : HisBaseViewModel   
    {
        private ObservableCollection<ConditionOrderEntity>  _obsData;
        private List<EnumCombox> _cboStatusList;
        private int _cboSelectValue;
        
        public ObservableCollection<ConditionOrderEntity> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value; 
                RaisePropertyChanged(() => ObsData);
            } 
        }

        public HisConOrderViewModel()
        {
            WinTitle = "历史条件单";
            _obsData = new ObservableCollection<ConditionOrderEntity>();

            QryCommand = new Command("查询历史条件单", OnQryCommand);

            // Assigning through the property runs the setter, which sets CboSelectValue to 1
            // before any query.
            CboStatusList = new List<EnumCombox>
            {
                new EnumCombox{Text="已触发",Value=1},
                new EnumCombox{Text="已过期",Value=2}
            };
        }

        
        
        #region 查询按钮事件

        private void OnQryCommand(object obj)
        {
            // The request is started from a thread-pool thread, not from the UI thread.
            ThreadPool.QueueUserWorkItem(QryData);
        }

        private void QryData(object obj)
        {
            //提示信息初始化
            if (IsShowEmptyMsg)
            {
                IsShowEmptyMsg = false;
            }
            IsShowLoading = true;
            // The selected status value is sent with the dates, so only one status is returned per
            // query.
            CommunicationFactory.QryHisConOrder(BeginDate ,EndDate, CboSelectValue, OnQryDataBack);
        }

        private void OnQryDataBack(ConOrderModel model)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)delegate()
            {
                if (IsShowLoading)
                {
                    IsShowLoading = false;
                }
                // For a null reply, the loading flag is still cleared first, and the old rows stay
                // on screen.
                if (model == null)
                {
                    TradeApi.uiService.ShowEx("返回内容为空");
                    return;
                }


                // The empty-message flag follows the returned count. Clear then AddRange keeps the
                // same collection instance, so repeated queries do not add up.
                IsShowEmptyMsg = model.Data.Count == 0;

                ObsData.Clear();

                ObsData.AddRange(model.Data);

            });
        }

        #endregion


        /// <summary>
        /// 状态下拉
        /// </summary>
        public List<EnumCombox> CboStatusList
        {
            get { return _cboStatusList; }
            set
            {
                _cboStatusList = value;
                // An empty list leaves CboSelectValue at its previous value.
                if (value.Count>0)
                {
                    CboSelectValue = value.First().Value;
                }
                RaisePropertyChanged("CboStatusList");
            }
        }

        public int CboSelectValue
        {
            get { return _cboSelectValue; }
            set
            {
                _cboSelectValue = value;
                RaisePropertyChanged("CboSelectValue");
            }
        }
    }
}
