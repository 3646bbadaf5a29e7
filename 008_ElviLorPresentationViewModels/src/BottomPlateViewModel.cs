/*
 * Drives a bottom status bar that shows sector quotes, a network signal level and a trading-state
 * background colour. Sector data comes from a shared cache, or from an asynchronous fetch when the
 * cache is empty. The list is split into two halves, and a 5-second timer flips IsShowFront to
 * alternate which half is visible. Push quote messages for the Navigation2 page update matching
 * items in either half in place. A 3-minute timer, network-change events and construction each
 * queue a latency measurement that sets SignalCount from 0 to 5, while login and skin events pick
 * the background brush.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.DataCache;
using ElviLor.DataManager.Msg;
using ElviLor.DataManager.TCP;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Core;
using Timer = System.Timers.Timer;


namespace ElviLor.Presentation.ViewModels
{
    public class BottomPlateViewModel : ViewModel
    {
        #region 变量

         /// <summary>
        /// 通知客户端服务连接成功与不成功的信息的时间间隔
        /// </summary>
        private DateTime _lastShowTipTime;

        /// <summary>
        /// 检测信号强度的时间间隔
        /// </summary>
        private readonly int SignalTimeInterval = 3 * 60 * 1000;

        /// <summary>
        /// 显示板块的时间间隔
        /// </summary>
        private readonly int PlateTimerInterval = 5 * 1000;

        /// <summary>
        /// 检测信号的时钟
        /// </summary>
        private readonly Timer SingalTimer;

        /// <summary>
        /// 显示板块的时钟
        /// </summary>
        private readonly Timer PlateTimer;

        /// <summary>
        /// Level shown until the first measurement posts its result; GetNetSingal only ever assigns
        /// values from 0 to 5.
        /// </summary>
        private int _signalCount = 3;

        /// <summary>
        /// 是否显示前边板块 在两个集合间的交替
        /// </summary>
        private bool _isShowFront = false;

        private SolidColorBrush _futureBackground;

        #endregion

        #region 属性 

        public Command SelectPlateCommand { get; set; }

        public Command TradeMainCommand { get; set; }

        public MainWindowLayoutRootViewModel Parent { get; set; }

        private ObservableCollection<SynIndustryData> _obsPlate;

        private ObservableCollection<SynIndustryData> _obsFrontPlate;

        private ObservableCollection<SynIndustryData> _obsBehindPlate;

        public bool IsShowFront
        {
            get { return _isShowFront; }
            set
            {
                _isShowFront = value;
                AutoRaisePropertyChanged("IsShowFront");
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// The push handlers are attached before any Subscribe call, so quotes for the subscribed
        /// contracts reach OnQuoteSubscribed from the start. If the shared plate list is already
        /// loaded, it is split and subscribed here; otherwise both steps happen in
        /// OnGetPlateDataBack when the fetch returns.
        /// </summary>
        public BottomPlateViewModel(MainWindowLayoutRootViewModel parent)
        {
            Parent = parent;
            // 1 初始化 ws需要的事件
            PushQuoteSubscriber.OnReceiveQuoteMsg += OnQuoteSubscribed;
            PushQuoteSubscriber.OnError += OnPushError;

            _obsFrontPlate = new ObservableCollection<SynIndustryData>();
            _obsBehindPlate = new ObservableCollection<SynIndustryData>();
            // 2 获取板块数据
            if (UserCommon.LstPlateData.Count == 0)
            {   
                UserCommon.GetPlateData(OnGetPlateDataBack);
            }
            else
            {

                SetDefaultPlateData();
                // 订阅 
                PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.Navigation2, UserCommon.LstPlateContractId.ToArray());
            }
            // 命令
            SelectPlateCommand = new Command("底部板块单击", OnSelectPlateCommand);
            TradeMainCommand = new Command("底部交易登录",OnTradeMainCommand);

            // 3 初始化 信号检测
            ThredGetNetSignal();
            SingalTimer = new Timer();
            SingalTimer.Interval = SignalTimeInterval;
            SingalTimer.Elapsed += SignalTimer_Elapsed;
            SingalTimer.Start();

            // 4 初始化 板块显示
            PlateTimer = new Timer();
            PlateTimer.Interval = PlateTimerInterval;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this toggle runs off
            // the UI thread.
            PlateTimer.Elapsed += PlateTimerTimer_Elapsed;
            PlateTimer.Start();

            //订阅网络变化事件
            EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Subscribe(OnNetworkChanged);
            //订阅交易账户登录事件
            EventAggregator.Instance.GetEvent<TradeLoginResultEvent>().Subscribe(OnTradeLoginChange);
           
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChanged);
            // Default brush at startup; the alternative brush is only chosen later by the login
            // and skin handlers.
            FutureBackground = (SolidColorBrush)Application.Current.FindResource("BottomPlateFutueBackground");
        }

        /// <summary>
        /// The skin number is not used. The brush is looked up again because FindResource resolves
        /// the key against the resources active after the skin change. Either a real or a virtual
        /// trade account selects the second brush.
        /// </summary>
        private void OnSetSkinChanged(int skin)
        {
            if (TradeApi.TradeAccount != null || TradeApi.VirtualTradeAccount != null)
            {
                FutureBackground = (SolidColorBrush)Application.Current.FindResource("BottomPlateFutueBackground2");
            }
            else
            {
                FutureBackground = (SolidColorBrush)Application.Current.FindResource("BottomPlateFutueBackground");
            }
        }

        public SolidColorBrush FutureBackground
        {
            get { return _futureBackground; }
            set
            {
                _futureBackground = value;
                AutoRaisePropertyChanged("FutureBackground");
            }
        }

        private void OnTradeMainCommand(object obj)
        {
            TradeApi.ShowTradeMainWidow();
        }

        /// <summary>
        /// A successful login selects the second brush, and a logout restores the default, matching
        /// the account test in OnSetSkinChanged.
        /// </summary>
        private void OnTradeLoginChange(bool isLogin)
        {
            //登录后变更背景色
            if(isLogin)
            {
                FutureBackground = (SolidColorBrush)Application.Current.FindResource("BottomPlateFutueBackground2");
            }
            else
            {
                FutureBackground = (SolidColorBrush)Application.Current.FindResource("BottomPlateFutueBackground");
            }
        }

        /// <summary>
        /// Disconnect tips are limited to one per 5 seconds, while a success tip is always shown.
        /// For example, a disconnect at 0 s shows a tip, another at 3 s returns early, and one at 6
        /// s shows again. Each shown tip resets the clock.
        /// </summary>
        private void OnNetworkChanged(bool flag)
        {
            const int minSeconds = 5;
            if ((DateTime.Now.Subtract(_lastShowTipTime)).TotalSeconds < minSeconds && !flag)
            {
                return;
            }

            _lastShowTipTime = DateTime.Now;
            var msg = flag ? "连接服务器成功！" : "自动重连服务器中....";
            // The tip box is posted to the UI dispatcher because this handler may run on any
            // thread.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                TradeApi.uiService.ShowAutoCloseBox(msg);
            }));
            // After a disconnect the measurement is passed 2000 as its state, so it waits 2
            // seconds before probing. A reconnect measures at once.
            if (!flag)
            {
                ThreadPool.QueueUserWorkItem(GetNetSingal, 2000);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(GetNetSingal);
            }

        }

        /// <summary>
        /// 设置当前Plate默认数据
        /// </summary>
        private void SetDefaultPlateData()
        {
            // An empty list leaves both halves empty and IsShowFront unchanged.
            if (UserCommon.LstPlateData.Count <= 0)
            {
                return;
            }

            // The front half takes the extra item when the count is odd. For example, 7 plates
            // give perCount 3, obsF 4 and obsB 3, so items 0–3 go in front and 4–6 behind. With
            // one plate, front holds 1 and behind holds 0.
            var perCount = UserCommon.LstPlateData.Count / 2;
            var obsF = UserCommon.LstPlateData.Count % 2 == 0 ? perCount : perCount + 1;
            var obsB = UserCommon.LstPlateData.Count - obsF;
            var arrF = new SynIndustryData[obsF];
            var arrB = new SynIndustryData[obsB];
            UserCommon.LstPlateData.CopyTo(0, arrF, 0, obsF);
            UserCommon.LstPlateData.CopyTo(obsF, arrB, 0, obsB);
            ObsFrontPlate.AddRange(arrF);
            ObsBehindPlate.AddRange(arrB);
            IsShowFront = true;

        }
        /// <summary>
        /// 板块定时切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlateTimerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Flips every 5 seconds. Whichever half IsShowFront selects is the one searched first
            // when quotes arrive.
            IsShowFront = !IsShowFront;
        }

        /// <summary>
        /// 定时检测信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ThredGetNetSignal();
        }

        private void ThredGetNetSignal()
        {
            // Queued with null state, so GetNetSingal starts probing without a delay.
            ThreadPool.QueueUserWorkItem(GetNetSingal);
        }
        
        /// <summary>
        /// 获取当前网络信号强度
        /// </summary>
        private void GetNetSingal(object obj)
        {
            // The state object is an optional delay in milliseconds. If the cast fails, the
            // exception is logged and the measurement still goes ahead.
            if (obj != null)
            {
                try
                {
                    var sleepTime = (int)obj;
                    if (sleepTime > 0)
                    {
                        Thread.Sleep(sleepTime);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
            }

            //通过检查是否能ping通服务器检查当前连接状态
            if (!Utility.CheckInternetAvailable("quote-server.example"))
            {
                // An unreachable host sets the level straight to 0 and skips latency sampling. The
                // property change is posted to the UI thread.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    SignalCount = 0;
                }));
                return;
            }

            // Takes ten samples 100 ms apart, so a measurement takes at least about one second
            // plus the response times on this pool thread.
            var nums = new List<int>();
            for (var i = 0; i < 10; i++)
            {
                var t = UsersApi.CheckNetResponseTime();
                nums.Add(t);
                Thread.Sleep(100);
            }

            // The mean of the ten samples decides the level in the branches below.
            var averageTime = nums.Average();    
            Application.Current.Dispatcher.BeginInvoke((Action) (() =>
            {
                // Bands of the average: ≤50 gives 5, ≤100 gives 4, ≤500 gives 3, ≤1000 gives 2,
                // ≤2000 gives 1, and anything higher gives 0. For example, an average of 230 falls
                // in the third branch and gives 3.
                if (averageTime <= 50)
                {
                    SignalCount = 5;
                }
                else if(averageTime > 50 && averageTime <= 100)
                {
                    SignalCount = 4;
                }
                else if (averageTime > 100 && averageTime <= 500)
                {
                    SignalCount = 3;
                }
                else if (averageTime > 500 && averageTime <= 1000)
                {
                    SignalCount = 2;
                }
                else if (averageTime > 1000 && averageTime <= 2000)
                {
                    SignalCount = 1;
                }
                else
                {
                    SignalCount = 0;
                }
            }));
        }

        /// <summary>
        /// 检测信号强度的级数
        /// </summary>
        public int SignalCount
        {
            get { return _signalCount; }
            set
            {
                _signalCount = value;
                AutoRaisePropertyChanged("SignalCount");
            }
        }

        /// <summary>
        /// 当点击板块时候，显示相应板块的走势图
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectPlateCommand(object obj)
        {
            // A command parameter that is not a SynIndustryData does nothing. The contract must be
            // found in the Index category of DataCache.ContractList, or no page opens.
            var plate = obj as SynIndustryData;
            if (plate != null)
            {
                var quot = Parent.QuotationsViewModel;
                var contract = DataCache.ContractList[BoardCategory.Index].FirstOrDefault(x => x.ContractId == plate.ContractId);
                if (contract != null)
                {
                    // Records the quotations view's tab command as the last command before the
                    // real-time page for the chosen contract is opened.
                    QuotationsViewModel.LastTimeCommmand = quot.UserSelectionTabCommand;
                    UserCommon.OpenRealTimePage(contract);
                }
            }
        }

        /// <summary>
        /// 获取当前板块数据回返回--同时订阅相关板块
        /// </summary>
        /// <param name="model"></param>
        private void OnGetPlateDataBack(SynthesisDataModel model)
        {
            // ErrorNo 0 means success. The data is stored in UserCommon so that a later
            // constructor finds a non-empty list and skips the fetch.
            if (model.ErrorNo == 0)
            {
                UserCommon.LstPlateData = model.IndusData;
                // Splitting is posted to the dispatcher because the front and behind collections
                // are bound to the view, and this callback may arrive on another thread.
                Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                {
                    SetDefaultPlateData();
                }));

                // 合约ID集合
                var lst = model.IndusData.Select(x => (long)x.ContractId).ToList();
                UserCommon.LstPlateContractId = lst;
                // ws订阅
                PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.Navigation2, lst.ToArray());
            }
            else
            {
                // On failure nothing is split or subscribed, so both halves stay empty.
                Logger.WriteLineError(model.ErrorInfo);
            }
        }

        /// <summary>
        /// 板块显示的集合数据
        /// </summary>
        public ObservableCollection<SynIndustryData> ObsPlate
        {
            get { return _obsPlate; }
            set
            {
                _obsPlate = value;
                AutoRaisePropertyChanged("ObsPlate");
            }
        }

        /// <summary>
        /// 显示板块的集合数据
        /// </summary>
        public ObservableCollection<SynIndustryData> ObsFrontPlate
        {
            get { return _obsFrontPlate; }
            set
            {
                _obsFrontPlate = value;
                AutoRaisePropertyChanged("ObsFrontPlate");
            }
        }

        /// <summary>
        /// 交替显示的板块集合数据
        /// </summary>
        public ObservableCollection<SynIndustryData> ObsBehindPlate
        {
            get { return _obsBehindPlate; }
            set
            {
                _obsBehindPlate = value;
                AutoRaisePropertyChanged("ObsBehindPlate");
            }
        }
        #endregion

        #region PushClient

        /// <summary>
        /// 推送的异常错误 写日志
        /// </summary>
        /// <param name="obj"></param>
        private void OnPushError(Exception obj)
        {
            // The full exception text, including the stack, goes to the error log. The push
            // subscription itself is not changed here.
            Logger.WriteLineError(obj.ToString());
        }

        private void OnQuoteSubscribed(IMsg obj)
        {
            var quote = obj as IQuoteMsg;
            // Only quote messages tagged for the Navigation2 page are handled; any other message
            // or page is ignored.
            if (quote == null || quote.PageID != PageID.Navigation2) return;

            var hq = quote as NavitagionQuoteMsg;
            if (hq != null)
            {
                // 底部板块代码
                SynIndustryData plateData;
                // The half currently on show is searched first, then the hidden half, so a sector
                // keeps current values while it is not visible.
                if (IsShowFront)
                {
                    plateData = ObsFrontPlate.FirstOrDefault(x => x.ContractId == hq.ContractId)
                                ?? ObsBehindPlate.FirstOrDefault(x => x.ContractId == hq.ContractId);
                }
                else
                {
                    plateData = ObsBehindPlate.FirstOrDefault(x => x.ContractId == hq.ContractId)
                                ?? ObsFrontPlate.FirstOrDefault(x => x.ContractId == hq.ContractId);
                }
                
                // A contract found in neither half is ignored. A match has its last price and
                // rise/fall rate written onto the shared item.
                if (plateData != null)
                {
                    plateData.NowV = hq.LastPx;
                    plateData.UpDownRate = hq.UpdownRate;
                }
            }
        }

        /// <summary>
        /// 订阅底部板块
        /// </summary>
        public void SubScribePlate()
        {
            // Re-sends the subscription for the cached contract IDs. Nothing is sent while the ID
            // list is still null before the plate data has loaded.
            if (UserCommon.LstPlateContractId != null)
            {
                PushQuoteSubscriber.Subscribe(TradeApi.uiService.LoginToken, PageID.Navigation2,
                                              UserCommon.LstPlateContractId.ToArray());
            }
        }

        #endregion

    }
}
