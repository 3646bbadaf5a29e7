/*
 * Backs the window that sets a price warning on one contract. The constructor records the contract
 * id and requests the user's existing warning for it. The callback either fills code, name, price,
 * rate and EarlyWarnModel and then raises IsBeginDrawControl, or writes ErrorInfo. Separately, a
 * System.Timers.Timer polls the contract's quote, first after 1 ms and then every 500 ms, updating
 * LatestPrice and UpDownLimit. Nothing in this class calls StopTimer, so the owner must call it to
 * stop polling.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows.Media.Animation;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn
{
    public class SetEarlyWarnViewModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// Stays 0 when no IUiService is available; the polling ticks then return without a
        /// request.
        /// </summary>
        public int ContractId { get; set; }

        // 定时器
        private Timer timerContractDetail;

        /// <summary>
        /// Stops and disposes the timer so no further ticks fire; it does nothing while the timer
        /// is null.
        /// </summary>
        public void StopTimer()
        {
            if (timerContractDetail != null)
            {
                timerContractDetail.Stop();

                timerContractDetail.Dispose();
            }

        }
        #endregion

        //当控件数据更新之后再开始执行动画，防止视频两个介面同时动画，原由：控件刚刚实例化，就会默认执行动画。
        private bool _isBeginDrawControl;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="contractId"></param>
        public SetEarlyWarnViewModel(int contractId)
        {


            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null)
            {

                ContractId = contractId;

                // The response is handled in OnGetUserMarketEarlyWarnBack.
                CommunicationFactory.GetUserMarketEarlyWarn(uiService.LoginToken, contractId,
                    OnGetUserMarketEarlyWarnBack);
            }

            // A 1 ms first interval makes the first price poll run almost at once; the tick
            // handler then widens it.
            timerContractDetail = new Timer(1);
            timerContractDetail.Elapsed += TimerContractDetailElaped;
            timerContractDetail.Start();
        }

        /// <summary>
        /// 定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerContractDetailElaped(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Only the first tick sees interval 1, so from then on the timer fires every 500
                // ms.
                if (timerContractDetail.Interval == 1)
                {
                    timerContractDetail.Interval = 500;
                }

                if (ContractId == 0)
                {
                    return;
                }
                // This runs synchronously on the timer's thread on every tick, passing the id as a
                // string.
                var model = CommunicationFactory.TradeContractModelWithPrice(ContractId.ToString());
                if (model.ErrorNo != 0)
                {
                    Logger.WriteLineError("TimerContractDetailElaped():model.ErrorInfo=" + model.ErrorInfo);
                    // Each failed poll logs and overwrites ErrorInfo, and the last shown price is
                    // kept.
                    ErrorInfo = model.ErrorInfo;
                    return;
                }
                // Only the first record is used; if Data is empty, First throws, and the catch
                // below logs it.
                var ctInfo = model.Data.First();

                // The initial value comes from the warning's LastPx, and every later tick replaces
                // it with the polled price.
                LatestPrice = ctInfo.LastPrice.ToString();
                UpDownLimit = ctInfo.UpDownRate;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// 获取到预警详情回调
        /// </summary>
        /// <param name="model"></param>
        private void OnGetUserMarketEarlyWarnBack(GetEarlyWarnModel model)
        {
            // A null response is logged and surfaced through ErrorInfo, and IsBeginDrawControl
            // stays false.
            if (model == null)
            {
                var errInfo = "GetUserMarketEarlyWarn return is null";
                Logger.WriteLineError(errInfo);
                ErrorInfo = errInfo;
              
            }
            else
            {
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                }
                else
                {
                    ContractCode = model.Symbol;
                    ContractName = model.ContractName;
                    LatestPrice = model.LastPx;
                    UpDownLimit = model.UpDownRate;
                    EarlyWarnModel = model;
                    // Set last, so anything reacting to the flag already sees the filled contract
                    // fields and EarlyWarnModel.
                    IsBeginDrawControl = true;
                }
            }
        }
        /// <summary>
        /// This raises no change notification, so it is only read in response to IsBeginDrawControl
        /// turning true.
        /// </summary>
        public GetEarlyWarnModel EarlyWarnModel { get; set; }

        public bool IsBeginDrawControl
        {
            get
            {
                return _isBeginDrawControl;
            }

            set
            {
                _isBeginDrawControl = value;
                RaisePropertyChanged("IsBeginDrawControl");
            }
        }
        private string _errorInfo;
        /// <summary>
        /// Receives errors from both the initial request and every failed poll; the latest one
        /// wins, and this class never clears it.
        /// </summary>
        public string ErrorInfo
        {
            get
            {
                return _errorInfo;
            }

            set
            {
                _errorInfo = value;
                RaisePropertyChanged("ErrorInfo");
            }
        }
        private string _ctontractName;

        public string ContractName
        {
            get
            {
                return _ctontractName;
            }

            set
            {
                _ctontractName = value;
                RaisePropertyChanged("ContractName");
            }
        }
        private string _ctontractCode;

        public string ContractCode
        {
            get
            {
                return _ctontractCode;
            }

            set
            {
                _ctontractCode = value;
                RaisePropertyChanged("ContractCode");
            }
        }

        private string _upDownLimit;

        public string UpDownLimit
        {
            get
            {
                return _upDownLimit;
            }

            set
            {
                _upDownLimit = value;
                RaisePropertyChanged("UpDownLimit");
            }
        }

        private string _latestPrice;
        public string LatestPrice
        {
            get
            {
                return _latestPrice;
            }

            set
            {
                _latestPrice = value;
                RaisePropertyChanged("LatestPrice");
            }
        }



    }
}
