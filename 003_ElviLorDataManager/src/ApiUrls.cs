/*
 * Builds, once per process, every HTTP endpoint string the client uses, inside the static
 * constructor. It reads the scheme, the host names and the push port from appSettings. It joins
 * them into user, trade, virtual-trade and quote base URLs, then appends a path and the shared
 * query string from PostFix to each. Trade-gateway and cloud endpoints hold only a relative path
 * with the query attached, while the rest are absolute. Most fields are readonly and fixed once
 * the type is initialized. The quote group filled by GetHqItem can be rebuilt later through
 * SetBaseHqUrl, which touches only that group.
 */
using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json.Linq;

namespace ElviLor.DataManager
{
    /// <summary>
    /// The class is static and all its state is set up in the static constructor. The first access
    /// to any member therefore runs every appSettings read and every URL concatenation. If that
    /// code throws, the type stays unusable for the rest of the process.
    /// </summary>
    public static class ApiUrls
    {
        #region 变量定义

        /// <summary>
        /// These are compile-time constants for the A-share push feed. Unlike Host and Port they
        /// are not read from appSettings, so changing them needs a rebuild, and each use inside the
        /// assembly has the value baked in.
        /// </summary>
        internal const int AStockPort = 8991;
        internal const string AStockHost = "subquote.equityfeed.example";

        /// <summary>
        /// Holds the system description with spaces turned into underscores. It is filled at the
        /// very start of the static constructor.
        /// </summary>
        private static string _systemInfo;

        /// <summary>
        /// Sent as the s query parameter by PostFix. It is assigned before any URL is built.
        /// PostFix reads it on every call, so if this assignment moved below the URL code, those
        /// URLs would carry an empty s value.
        /// </summary>
        public static readonly string SystemInfo;

        /// <summary>
        /// A format template with a {0} slot for a host name. It comes from the HttpDnsAddress
        /// setting when that key is present.
        /// </summary>
        internal static readonly string AliDnsAddress;

        #region 站点域名

        /// <summary>
        /// The four site bodies are bare host names, with no scheme and no trailing slash. The
        /// static constructor clears them and then fills them from appSettings before joining the
        /// base URLs. They are public and writable, but every endpoint is computed once. Writing
        /// them later therefore changes no endpoint.
        /// </summary>
        public static string UserSiteBody;

        public static string TradeSiteBody;

        public static string VirTradeSiteBody;

        public static string HqSiteBody;
        #endregion

        #region 根地址

        /// <summary>
        /// The quote base URL, always ending with '/'. It is not readonly because SetBaseHqUrl
        /// replaces it at run time and then regenerates the GetHqItem endpoints from it.
        /// </summary>
        internal static string BaseHqUrl;

        #endregion

        #endregion

        #region 公共配置项

        /// <summary>
        /// 订阅地址
        /// </summary>
        internal static readonly string Host;
        /// <summary>
        /// 订阅端口
        /// </summary>
        internal static readonly int Port;

        /// <summary>
        /// 用户中心地址
        /// </summary>
        internal static readonly string BaseUserUrl;

        /// <summary>
        /// 交易地址
        /// </summary>
        internal static readonly string BaseTradeUrl;

        /// <summary>
        /// 虚拟交易地址
        /// </summary>
        internal static readonly string BaseVirTradeUrl;


        #endregion
        #region 期货交易

        #region 网关地址接口

        /// <summary>
        /// Built on BaseTradeUrl, so this value is absolute. Most gateway and cloud entries below
        /// hold only a path and query string.
        /// </summary>
        internal static readonly string FutureCompayUrl;

        internal static readonly string QryOrderConfigUrl;
        /// <summary>
        /// Assigned in the stop-order part of the constructor, together with the other cloud/stop
        /// paths.
        /// </summary>
        internal static readonly string QryStopOrderNotTriggerUrl;

        #region 条件单

        /// <summary>
        /// Conditional-order endpoints. Every one is a relative cloud/condition path with PostFix
        /// attached and no host.
        /// </summary>
        internal static readonly string QryConOrder;
        internal static readonly string SetOrderConfigUrl;
        internal static readonly string QryOrderConfigByTypeUrl;
        internal static readonly string ModifyConOrder;

        internal static readonly string ModifyConOrderStatus;
        internal static readonly string ConOrderPage;
        internal static readonly string CreateConOrder;
        internal static readonly string DeleteConOrder;
        internal static readonly string QryHisConOrder1;
        internal static readonly string QryHisConOrder2;

        #endregion

        /// <summary>
        /// Relative cloud/stop path for stop orders that have already triggered. The untriggered
        /// list is QryStopOrderNotTriggerUrl.
        /// </summary>
        internal static readonly string QryStopOrderHasTriggerUrl;

        /// <summary>
        /// The login, fund, position, order, bank and history endpoints are relative gateway/ paths
        /// with the query already attached. A host must be put in front of them before a request is
        /// sent.
        /// </summary>
        internal static readonly string LoginUrl;

        internal static readonly string FundUrl;

        internal static readonly string PositionUrl;

        internal static readonly string QryEntrustUrl;
        /// <summary>
        /// 历史委托
        /// </summary>
        internal static readonly string HisEntrustUrl;

        /// <summary>
        /// 历史成交
        /// </summary>
        internal static readonly string HisDoneUrl;
        /// <summary>
        /// 结算单
        /// </summary>
        internal static readonly string QrySettleMentUrl;


        internal static readonly string DoneUrl;

        internal static readonly string LogoutUrl;

        internal static readonly string QryMarginMonitorUrl;

        internal static readonly string CancelOrderUrl;

        internal static readonly string QuickClose;

        internal static readonly string BackHandOrderUrl;

        internal static readonly string SetPwdUrl;

        internal static readonly string SendOrderUrl;

        internal static readonly string OrderPageUrl;

        internal static readonly string BankBalanceUrl;

        internal static readonly string BankSwitchUrl;
        /// <summary>
        /// 银期账号信息
        /// </summary>
        internal static readonly string BankInfoUrl;

        /// <summary>
        /// 银行转期货
        /// </summary>
        internal static readonly string BankToFutureUrl;

        /// <summary>
        /// 期货转银行
        /// </summary>
        internal static readonly string FutureToBankUrl;

        /// <summary>
        /// 设置登陆超时时间
        /// </summary>
        internal static readonly string SetLoginTimeOutUrl;
        /// <summary>
        /// 获取登陆超时时间
        /// </summary>
        internal static readonly string GetLoginTimeOutUrl;

        /// <summary>
        /// 获得交易账户信息
        /// </summary>
        internal static readonly string Url_GetTradeAccount;

        #endregion
        #region 云账户持仓止损单

        /// <summary>
        /// 添加持仓止损
        /// </summary>
        internal static readonly string AddPosStopOrder;
        /// <summary>
        /// 删除持仓止损
        /// </summary>
        internal static readonly string DeletePosStopOrder;
        /// <summary>
        /// 修改持仓止损
        /// </summary>
        internal static readonly string ModifyPosStopOrder;

        /// <summary>
        /// 持仓止损合计
        /// </summary>
        internal static readonly string QryPosStopOrderTotal;
        #endregion

		/// <summary>
        /// 控柜模式查询服务器地址
        /// </summary>
		internal static readonly string QryCounterUrl;

        /// <summary>
        /// 控柜模式查询是否连通接口地址
        /// </summary>
        internal static readonly string QryTestConnectUrl;
        /// <summary>
        /// 控柜模式保存登录地址
        /// </summary>
		internal static readonly string AddLoginUrl;

        /// <summary>
        /// 交易账户日志地址
        /// </summary>
        internal static readonly string QryTradeLogUrl;

        #region 用户中心

        #region 登录信息
        /// <summary>
        /// User-centre endpoints in this block are absolute, built on BaseUserUrl under userfut/.
        /// </summary>
        internal static readonly string Url_CheckVrifyCode;

        internal static readonly string Url_UserLogin;

        /// <summary>
        /// Built without PostFix, so it carries no packType, version or s parameters, unlike its
        /// neighbours. Any query a caller adds must therefore begin with '?' rather than '&amp;'.
        /// </summary>
        internal static readonly string Url_UserInfo;

        internal static readonly string Url_SetUserHead;
        /// <summary>
        /// 获取验证码
        /// </summary>
        internal static readonly string Url_GetVerifyCode;

        /// <summary>
        /// 修改密码
        /// </summary>
        internal static readonly string Url_ResetPassword;

        /// <summary>
        /// 添加自选股
        /// </summary>
        internal static readonly string Url_AddToSelection;
        /// <summary>
        /// 获取自选股
        /// </summary>
        internal static readonly string Url_GetUserSelection;
        /// <summary>
        /// 删除自选股
        /// </summary>
        internal static readonly string Url_DeleteUserSelection;
        /// <summary>
        /// 获取服务端配置的分组
        /// </summary>
        internal static readonly string Url_GetUserSelectionGroup;

        /// <summary>
        /// 错误日志上传地址
        /// </summary>
        internal static readonly string Url_Log;
        /// <summary>
        /// 关于我们
        /// </summary>
        internal static readonly string Url_AboutUs;

        /// <summary>
        /// 生成live登录地址
        /// </summary>
        internal static readonly string Url_LiveLogin;

        /// <summary>
        /// 是否显示虚拟交易标签
        /// </summary>
        internal static readonly string Url_VirIsShow;

        /// <summary>
        /// 用户注册
        /// </summary>
        internal static readonly string Url_UserRegister;
        /// <summary>
        /// 注册页面地址
        /// </summary>
        internal static readonly string Url_UserQryReaPage;
        #endregion

        #region 行情预警

        /// <summary>
        /// 配置行情预警地址
        /// </summary>
        internal static readonly string Url_SetMarketEarlyWarn;

        /// <summary>
        /// 获取行情预警详情地址
        /// </summary>
        internal static readonly string Url_GetMarketEarlyWarn;

        /// <summary>
        /// 获取所有行情预警地址
        /// </summary>
        internal static readonly string Url_GetAllMarketEarlyWarn;

        /// <summary>
        /// 删除行情预警地址
        /// </summary>
        internal static readonly string Url_DeleteMarketEarlyWarn;
        #endregion

        #region 消息管理
        /// <summary>
        /// Message-centre endpoints sit on the user host under msgcenter/msg. Url_GetAddrInfo is
        /// the exception: it lives under userfut/pc.
        /// </summary>
        internal static readonly string Url_SetMsgList;
        internal static readonly string Url_SetMsgSwitch;
        internal static readonly string Url_GetMsgList;
        internal static readonly string Url_RefreshUnReadCountMsg;
        internal static readonly string Url_GetMsgByCategoryId;
        internal static readonly string Url_GetAddrInfo;

        /// <summary>
        /// 客服聊天配置地址（路径为推测，源码中没有）
        /// </summary>
        internal static readonly string Url_GetNIMConfig;

        #endregion

        /// <summary>
        /// 用户反馈
        /// </summary>
        internal static readonly string UserFeedBackUrl;

        /// <summary>
        /// 检查网络状态
        /// </summary>
        internal static readonly string UserCheckNetUrl;

        /// <summary>
        /// Built on BaseUserUrl in the quote-trading part of the constructor, not the user-centre
        /// part.
        /// </summary>
        internal static readonly string URL_SetUserStockSeq;

        /// <summary>
        /// Its path has no .ashx suffix, unlike most user-host endpoints.
        /// </summary>
        internal static readonly string URL_UserActionAdd;
        #endregion

        #region 云策略

        /// <summary>
        /// 取消订阅策略
        /// </summary>
        internal static readonly string Url_UnSubcribeStrategy;

        /// <summary>
        /// 订阅策略
        /// </summary>
        internal static readonly string Url_SubscribeStrategy;

        /// <summary>
        /// 策略方案列表
        /// </summary>
        internal static readonly string Url_StrategyList;

        /// <summary>
        /// 策略方案详情
        /// </summary>
        internal static readonly string QryQuantStrategyDetail;

        /// <summary>
        /// 策略信号
        /// </summary>
        internal static readonly string QryQuantStrategySignal;

        /// <summary>
        /// 策略收益
        /// </summary>
        internal static readonly string QryQuantStrategyProfits;

        /// <summary>
        /// 账户列表
        /// </summary>
        internal static readonly string QryAccountsUrl;

        /// <summary>
        /// 历史账户列表
        /// </summary>
        internal static readonly string QryHisAccountsUrl;
        /// <summary>
        /// 历史账户详情
        /// </summary>
        internal static readonly string QryHisAccountDetail;

        /// <summary>
        /// 查询账户持仓
        /// </summary>
        internal static readonly string QryCloudPosition;

        /// <summary>
        /// 查询账户今日委托
        /// </summary>
        internal static readonly string QryCloudEntrust;

        /// <summary>
        /// 跟单止损设置
        /// </summary>
        internal static readonly string StrategySetStopLoss;

        /// <summary>
        /// 操作详情
        /// </summary>
        internal static readonly string QryOperateDetail;

        /// <summary>
        /// 跟随地址
        /// </summary>
        internal static readonly string CreateFollow;
        /// <summary>
        /// 跟随设置页面
        /// </summary>
        internal static readonly string CreateFollowPage;

        /// <summary>
        /// 取消跟随
        /// </summary>
        internal static readonly string CloseFolow;

        /// <summary>
        /// 修改跟随
        /// </summary>
        internal static readonly string ModifyFollow;
        /// <summary>
        /// 修改跟随设置页面
        /// </summary>
        internal static readonly string ModifyFollowPage;

        /// <summary>
        /// 账户详情
        /// </summary>
        internal static readonly string QryAccountDetail;
        #endregion


        #endregion

        #region 行情交易

        #region 用户中心
        /// <summary>
        /// Placed in the quote region, but built on the user host.
        /// </summary>
        internal static readonly string Url_CheckIndictorsPermissons;


        /// <summary>
        /// 交易明细
        /// </summary>
        internal static string Url_TransactionDetail;
        /// <summary>
        /// 挂买盘
        /// </summary>
        internal static string Url_TransactionPostion;

        /// <summary>
        /// 即时行情
        /// </summary>
        internal static string Url_RealTime;

        /// <summary>
        /// 行情k线
        /// </summary>
        internal static string Url_StockChart;

        /// <summary>
        /// 品种信息列表
        /// </summary>
        internal static string Url_VarietyType;

        /// <summary>
        /// 外盘期货
        /// </summary>
        internal static string Url_ForeignFutures;

        /// <summary>
        /// 指数
        /// </summary>
        internal static string Url_IndexFutures;

        /// <summary>
        /// 指数数据
        /// </summary>
        internal static string Url_IndexComponent;
        /// <summary>
        /// 获取指定品种代码下交易代码状态
        /// </summary>
        internal static string TradeContractListUrl;

        /// <summary>
        /// 交易代码带盘口价格
        /// </summary>
        internal static string TradeContractWihtPriceUrl;
        /// <summary>
        /// 品种下合约接口
        /// </summary>
        internal static string Url_ContractDataPrice;

        /// <summary>
        /// 根据策略查询主力合约
        /// </summary>
        internal static string Url_MainContractBySortId;
        /// <summary>
        /// 获取历史即时快照
        /// </summary>
        internal static string Url_HisRealTime;
        /// <summary>
        /// 逐笔分笔成交
        /// </summary>
        internal static string Url_TranscationFenBi;
        /// <summary>
        /// 分价统计
        /// </summary>
        internal static string Url_TranscationFenJia;

        //成交统计
        internal static string Url_TranscationCount;

        /// <summary>
        /// Fields in this block are not readonly because GetHqItem rewrites them each time
        /// SetBaseHqUrl runs. A caller that copied one of these strings earlier keeps the old host.
        /// </summary>
        internal static string Url_TranscationCountLatest;

        internal static string Url_DealDetailAnalyze;
        internal static string Url_DealDetailAnalyzeLatest;

        /// <summary>
        /// Set by GetHqItem from the current quote base, like its neighbours.
        /// </summary>
        internal static string Url_BackupCenters;

        /// <summary>
        /// The only entry in the GetHqItem group built without PostFix.
        /// </summary>
        internal static string Url_HealthCheck;

        /// <summary>
        /// 新闻列表
        /// </summary>
        internal static string Url_NewsList;

        //研报
        internal static string Url_ReportList;
        //行情代理
        internal static string Url_GetProxyList;
        #endregion

        #region 持仓单

        /// <summary>
        /// 持仓单行情和单子集合地址
        /// </summary>
        internal static readonly string GetSynDataListUrl;

        /// <summary>
        /// 实时（模拟交易行情）
        /// </summary>
        internal static readonly string GetSysChartDataUrl;

        /// <summary>
        /// 持仓单列表数据查询地址
        /// </summary>
        internal static readonly string GetPosBillListUrl;

        /// <summary>
        /// 仓单详情列表数据查询接口
        /// </summary>
        internal static readonly string GetPosBillDetailUrl;

        /// <summary>
        /// 单个仓单详情K 线数据
        /// </summary>
        internal static readonly string GetPosBillChartDataUrl;

        /// <summary>
        /// 获取仓单套利标签
        /// </summary>
        internal static readonly string GetArbitrageLabel;

        /// <summary>
        /// 现期套利数据
        /// </summary>
        internal static readonly string GetQixianData;

        /// <summary>
        /// 现期套利K线
        /// </summary>
        internal static readonly string GetQixianChart;

        /// <summary>
        /// 现期套利统计
        /// </summary>
        internal static readonly string GetQixianStatistics;

        /// <summary>
        /// 跨品种套利数据
        /// </summary>
        internal static readonly string GetKuapinzhongData;

        /// <summary>
        /// 跨品种套利K线
        /// </summary>
        internal static readonly string GetKuapinzhongChart;

        /// <summary>
        /// 跨品种套利统计
        /// </summary>
        internal static readonly string GetKuapinzhongStatistics;

        /// <summary>
        /// 现货套利K线
        /// </summary>
        internal static readonly string GetXianhuoChart;

        /// <summary>
        /// 现货套利统计
        /// </summary>
        internal static readonly string GetXianhuoStatistics;


        #region 持仓排名
        /// <summary>
        /// 查询品种条件
        /// </summary>
        internal static readonly string GetPosRankingVarietyDataUrl;

        /// <summary>
        /// 获取持仓排名图表数据
        /// </summary>
        internal static readonly string GetPosChartDataUrl;

        /// <summary>
        /// 获取持仓排名排行数据
        /// </summary>
        internal static readonly string GetPosRankDataUrl;

        /// <summary>
        /// 获取最近的交易日
        /// </summary>
        internal static readonly string GetLatestTradingDayUrl;

        #endregion
        #endregion

        #region 虚拟交易

        /// <summary>
        /// Virtual-trade endpoints, all absolute on BaseVirTradeUrl. The ten from login to position
        /// are .ashx pages. Back-hand and the six stop-order entries use paths without an
        /// extension.
        /// </summary>
        internal static readonly string Url_VirLogin;

        internal static readonly string Url_VirOpen;


        internal static readonly string Url_VirFund;

        internal static readonly string Url_VirSendOrder;


        internal static readonly string Url_VirOrderPage;


        internal static readonly string Url_VirQuickClose;

        internal static readonly string Url_VirCancelOrder;

        internal static readonly string Url_VirQryOrder;

        internal static readonly string Url_VirQryTrade;

        internal static readonly string Url_VirQryPosition;

        internal static readonly string Url_VirBackHand;

        internal static readonly string Url_VirAddStopOrder;
        internal static readonly string Url_VirDeleteStopOrder;
        internal static readonly string Url_VirChangeStopOrder;
        internal static readonly string Url_VirQryStopOrder;
        internal static readonly string Url_VirStopOrderTriggerDetail;
        internal static readonly string Url_VirQryPosStopOrderTotal;
        #endregion


        #region 最新版本查询接口
        /// <summary>
        /// Absolute on the user host, as is PostLogUrl below.
        /// </summary>
        internal static readonly string GetPcUpdateInfoUrl;

        /// <summary>
        /// 上报pc端启动日志地址
        /// </summary>
        internal static readonly string PostLogUrl;
        #endregion

        /// <summary>
        /// 财经日历
        /// </summary>
        internal static readonly string GetFutureCalendarList;

        /// <summary>
        /// 财经日历展开
        /// </summary>
        internal static readonly string GetFutureCalendarDetail;

        #region A股行情

        /// <summary>
        /// A股板块列表地址
        /// </summary>
        internal static readonly string GetAStocksByCategoryUrl;

        /// <summary>
        /// A股k线行情数据
        /// </summary>
        internal static readonly string GetAStocksKLineUrl;

        /// <summary>
        /// A股实时行情数据
        /// </summary>
        internal static readonly string GetAStocksRealTimeUrl;

        /// <summary>
        /// A股成交数据
        /// </summary>
        internal static readonly string GetAStocksTransactionUrl;

        /// <summary>
        /// 一级子板块
        /// </summary>
        internal static readonly string GetAStocksMarkComponentUrl;

        /// <summary>
        /// A股详细信息
        /// </summary>
        internal static readonly string GetAStockAllInfoUrl;

        /// <summary>
        /// A股详细信息
        /// </summary>
        internal static readonly string GetAStockWithPriceModelUrl;

        /// <summary>
        /// A股公告
        /// </summary>
        internal static readonly string GetAStockNoticeUrl;

        /// <summary>
        /// A股指数
        /// </summary>
        internal static readonly string GetAStockIndexRealTimeUrl;

        /// <summary>
        /// A股自选股
        /// </summary>
        internal static readonly string GetAStockUserSelectionUrl;

        /// <summary>
        /// 添加A股自选股
        /// </summary>
        internal static readonly string AddAStockUserSelectionUrl;

        /// <summary>
        /// 删除A股自选股
        /// </summary>
        internal static readonly string DeleteAStockUserSelectionUrl;
        #endregion

        /// <summary>
        /// 检测当前是否是自选股
        /// </summary>
        internal static readonly string Url_IsUserStock;


        #region 研报模块

        /// <summary>
        /// 研报讨论基本接口地址
        /// </summary>
        internal static readonly string BaseDiscuss;

        /// <summary>
        /// 根据合约ID获取讨论
        /// </summary>
        internal static readonly string GetDisscussByContractId;

        /// <summary>
        /// 讨论点赞
        /// </summary>
        internal static readonly string UpdateLieked;

        #endregion
        #endregion

        #region 接口参数

        /// <summary>
        /// Always returns the text "1002", which PostFix and H5PostFix both send as the pack type.
        /// </summary>
        public static string GetPackType()
        {
            return 1002.ToString();
        }

        public static string PostFix
        {
            get { return string.Format("?packType={0}&version={1}&s={2}", GetPackType(), GetVersion(), SystemInfo); }
        }

        public static string H5PostFix
        {
            get { return string.Format("?packtype={0}&version={1}", GetPackType(), GetVersion()); }
        }
        #endregion

        #region 开放方法
        /// <summary>
        /// Replaces the quote base and rebuilds only the fields that GetHqItem sets. The readonly
        /// quote-host endpoints built in the static constructor keep the old base: A-share,
        /// arbitrage, position ranking, calendar and discussion. baseUrl should end with '/',
        /// because every path is appended directly. If this is the first member touched, the static
        /// constructor runs first and its GetHqItem results are then overwritten.
        /// </summary>
        public static void SetBaseHqUrl(string baseUrl)
        {
            BaseHqUrl = baseUrl;
            GetHqItem();
        }

        public static string GetHealthUrl(string baseUrl)
        {
            return baseUrl + "hqfut/healthcheck.ashx";

        }
        #endregion

        /// <summary>
        /// Reads the version of the assembly that contains ApiUrls, not that of the host
        /// executable. Version.ToString prints its defined parts, for example 1.2.3.4. The
        /// reflection runs on every call, and PostFix calls this once for each endpoint it helps
        /// build.
        /// </summary>
        public static string GetVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The order of steps matters. SystemInfo comes first because PostFix embeds it. Next come
        /// the scheme and host bodies, then the base URLs, then the endpoints that join onto those
        /// bases. Readonly fields can only be assigned here. Any exception from appSettings or
        /// int.Parse aborts type initialization, and every later access to ApiUrls then throws
        /// TypeInitializationException.
        /// </summary>
        static ApiUrls()
        {
            // Spaces become underscores so the s query value contains no spaces.
            _systemInfo = Utility.GetSystemInfo().Replace(" ", "_");
            SystemInfo = _systemInfo ?? (_systemInfo = Utility.GetSystemInfo().Replace(" ", "_"));

            // Every host below can be overridden in the appSettings (keys SiteScheme, HttpDnsAddress,
            // HqSiteBody, PushHost, PushPort, UserSiteBody, TradeSiteBody, VirTradeSiteBody); a
            // missing or empty key keeps the value written here.
            var scheme = ServiceManager.AppSettings("SiteScheme", "https") + "://";
            AliDnsAddress = ServiceManager.AppSettings("HttpDnsAddress", "http://203.107.1.33/YOUR_ACCOUNT_ID/d?host={0}");
            UserSiteBody = string.Empty;
            TradeSiteBody = string.Empty;
            VirTradeSiteBody = string.Empty;
            HqSiteBody = ServiceManager.AppSettings("HqSiteBody", "hq.futuresdesk.example");
           

            BaseHqUrl = scheme + HqSiteBody + "/";

            //框架代码不要动
            #region 初始化地址变量

            #region 订阅配置项
            Host = ServiceManager.AppSettings("PushHost", "subpush.futuresdesk.example");
            // int.Parse throws FormatException for a non-numeric PushPort, which fails the whole
            // static constructor.
            Port = int.Parse(ServiceManager.AppSettings("PushPort", "8982"));
            #endregion
            #region 
            UserSiteBody = ServiceManager.AppSettings("UserSiteBody", "user.futuresdesk.example");//切换这里更改生产地址与正式地址

            TradeSiteBody = ServiceManager.AppSettings("TradeSiteBody", "trade.futuresdesk.example");//切换这里更改生产地址与正式地址
            VirTradeSiteBody = ServiceManager.AppSettings("VirTradeSiteBody", "vir.futuresdesk.example");//虚拟交易
            #endregion

            #region 基地址
            BaseUserUrl = scheme + UserSiteBody + "/";
            BaseTradeUrl = scheme + TradeSiteBody + "/";
            BaseVirTradeUrl = scheme + VirTradeSiteBody + "/";
            #region 期货交易

            #region 网关地址接口
            // These three endpoints are absolute on the trade host. The gateway/ and cloud/
            // entries after them are relative.
            FutureCompayUrl = BaseTradeUrl + "tradeAcc/allbroker/qrybrokerinfo.ashx" + PostFix;

            QryCounterUrl = BaseTradeUrl + "tradeAcc/allbroker/qrycounterapi.ashx" + PostFix;

            AddLoginUrl = BaseTradeUrl + "tradeAcc/account/addlogin.ashx" + PostFix;

            // No base is prefixed, so the value is only the path plus PostFix:
            // gateway/system/testconnect.ashx?packType=1002&version=...&s=... The sender supplies
            // the host.
            QryTestConnectUrl = "gateway/system/testconnect.ashx" + PostFix;

            QryOrderConfigUrl = "cloud/account/qryorderconfig.ashx" + PostFix;

            QryConOrder = "cloud/condition/qryorder.ashx" + PostFix;
            SetOrderConfigUrl = "cloud/account/setordertypebatch.ashx" + PostFix;
            QryOrderConfigByTypeUrl = "cloud/account/qryordertype.ashx" + PostFix;
            ModifyConOrder = "cloud/condition/modifyorder.ashx" + PostFix;
            ModifyConOrderStatus = "cloud/condition/changestatus.ashx" + PostFix;
            ConOrderPage = "cloud/condition/orderpage.ashx" + PostFix;
            CreateConOrder = "cloud/condition/createorder.ashx" + PostFix;
            DeleteConOrder = "cloud/condition/deleteorder.ashx" + PostFix;
            QryHisConOrder1 = "cloud/condition/qrytrigger.ashx" + PostFix;
            // Same path as QryConOrder, so the two fields hold identical strings.
            QryHisConOrder2 = "cloud/condition/qryorder.ashx" + PostFix;
            QryStopOrderHasTriggerUrl = "cloud/stop/qryordertrigger.ashx" + PostFix;

            LoginUrl = "gateway/login.ashx" + PostFix;

            FundUrl = "gateway/qryasset.ashx" + PostFix;

            PositionUrl = "gateway/qryposition.ashx" + PostFix;

            QryEntrustUrl = "gateway/qryorder.ashx" + PostFix;

            DoneUrl = "gateway/qrytrade.ashx" + PostFix;

            LogoutUrl = "gateway/logout.ashx" + PostFix;

            QryMarginMonitorUrl = "gateway/morepage.ashx" + PostFix;

            CancelOrderUrl = "gateway/cancelorder.ashx" + PostFix;

            QuickClose = "gateway/quickclosev1.ashx" + PostFix;

            BackHandOrderUrl = "gateway/reverseorder.ashx" + PostFix;

            SetPwdUrl = "gateway/setpassword.ashx" + PostFix;

            SendOrderUrl = "gateway/sendorder.ashx" + PostFix;

            OrderPageUrl = "gateway/orderpage.ashx" + PostFix;

            BankBalanceUrl = "gateway/bank/qrybankbalance.ashx" + PostFix;

            BankSwitchUrl = "gateway/bank/qrytransfer.ashx" + PostFix;

            BankInfoUrl = "gateway/bank/contractbanklist.ashx" + PostFix;

            BankToFutureUrl = "gateway/bank/banktobroker.ashx" + PostFix;

            FutureToBankUrl = "gateway/bank/brokertobank.ashx" + PostFix;

            HisEntrustUrl = "gateway/more/qryhisorder.ashx" + PostFix;

            HisDoneUrl = "gateway/more/qryhistrade.ashx" + PostFix;

            QrySettleMentUrl = "gateway/more/qrysettlementinfo.ashx" + PostFix;

            QryTradeLogUrl = "gateway/more/qrytradelog.ashx" + PostFix;
            #endregion
            #region 持仓止损单
            // The cloud stop-order endpoints are relative too, with no host prefix.
            AddPosStopOrder = "cloud/stop/addstoporder.ashx" + PostFix;
            DeletePosStopOrder = "cloud/stop/delstoporder.ashx" + PostFix;
            ModifyPosStopOrder = "cloud/stop/setstoporder.ashx" + PostFix;
            QryStopOrderNotTriggerUrl = "cloud/stop/qrystoporder.ashx" + PostFix;
            QryPosStopOrderTotal = "cloud/stop/qrystopordertotal.ashx" + PostFix;
            #endregion

            SetLoginTimeOutUrl = "cloud/account/setloginlength.ashx" + PostFix;

            GetLoginTimeOutUrl = "cloud/account/qryloginlength.ashx" + PostFix;

            // A relative tradeAcc path, even though FutureCompayUrl and AddLoginUrl, also under
            // tradeAcc, are prefixed with BaseTradeUrl.
            Url_GetTradeAccount = "tradeAcc/account/qrylogin.ashx" + PostFix;

            #endregion

            #region 用户中心

            Url_UserInfo = BaseUserUrl + "userfut/client/persionalprofile.ashx";

            Url_SetUserHead = BaseUserUrl + "userfut/client/setuserhead.ashx" + PostFix;

            Url_CheckVrifyCode = BaseUserUrl + "userfut/client/checkverifycode.ashx" + PostFix;

            Url_UserLogin = BaseUserUrl + "userfut/clientv1/login.ashx" + PostFix;

            Url_GetVerifyCode = BaseUserUrl + "userfut/client/getverifycode.ashx" + PostFix;

            Url_ResetPassword = BaseUserUrl + "userfut/client/resetpwd.ashx" + PostFix;

            Url_AddToSelection = BaseUserUrl + "userfut/userstock/adduserstock.ashx" + PostFix;

            Url_GetUserSelection = BaseUserUrl + "userfut/userstock/getuserstock.ashx" + PostFix;

            Url_DeleteUserSelection = BaseUserUrl + "userfut/userstock/deluserstock.ashx" + PostFix;

            Url_GetUserSelectionGroup = BaseUserUrl + "userfut/userstock/getgroupinfo.ashx" + PostFix;

            Url_Log = BaseUserUrl + "userfut/pc/uploaderrorlog.ashx" + PostFix;

            Url_AboutUs = BaseUserUrl + "userfut/pc/aboutus.ashx" + PostFix;

            Url_LiveLogin = BaseUserUrl + "userfut/live/livelogin.ashx" + PostFix;

            Url_VirIsShow = BaseUserUrl + "userfut/client/showvirtrade.ashx" + PostFix;

            Url_UserRegister = BaseUserUrl + "userfut/clientV1/reg.ashx" + PostFix;

            Url_UserQryReaPage = BaseUserUrl + "userfut/clientv1/qryregpage.ashx" + PostFix;

            //行情预警
            Url_SetMarketEarlyWarn = BaseUserUrl + "userfut/prewarning/setUserSetting.ashx" + PostFix;

            Url_GetMarketEarlyWarn = BaseUserUrl + "userfut/prewarning/getSettingDetail.ashx" + PostFix;

            Url_GetAllMarketEarlyWarn = BaseUserUrl + "userfut/prewarning/pcgetallsettings.ashx" + PostFix;

            Url_DeleteMarketEarlyWarn = BaseUserUrl + "userfut/prewarning/delusersetting.ashx" + PostFix;


            //消息管理
            Url_SetMsgList = BaseUserUrl + "msgcenter/msg/msgsettinglist.ashx" + PostFix;

            Url_SetMsgSwitch = BaseUserUrl + "msgcenter/msg/msgsetting.ashx" + PostFix;

            Url_GetMsgList = BaseUserUrl + "msgcenter/msg/getmessagelist.ashx" + PostFix;

            Url_RefreshUnReadCountMsg = BaseUserUrl + "msgcenter/msg/refreshunreadcount.ashx" + PostFix;

            Url_GetMsgByCategoryId = BaseUserUrl + "msgcenter/msg/getmsgdetail.ashx" + PostFix;

            Url_GetAddrInfo = BaseUserUrl + "userfut/pc/getaddrinfo.ashx" + PostFix;


            UserFeedBackUrl = BaseUserUrl + "userfut/client/userfeedback.ashx" + PostFix;

            UserCheckNetUrl = BaseUserUrl + "userfut/pc/checknetwork.ashx" + PostFix;

            Url_GetNIMConfig = BaseUserUrl + "userfut/pc/getimconfig.ashx" + PostFix;

            #endregion

            #region 策略设置

            Url_UnSubcribeStrategy = BaseUserUrl + "strategy/quantv1/unsubscribe.ashx" + PostFix;

            Url_SubscribeStrategy = BaseUserUrl + "strategy/quantv1/subscribe.ashx" + PostFix;

            Url_StrategyList = BaseUserUrl + "strategy/quantv1/qrystgylist.ashx" + PostFix;
            QryQuantStrategyDetail = BaseUserUrl + "strategy/quantv1/qrystgydetail.ashx" + PostFix;
            QryQuantStrategySignal = BaseUserUrl + "strategy/quantv1/qrystgysignal.ashx" + PostFix;
            QryQuantStrategyProfits = BaseUserUrl + "strategy/quantv1/qrycurves.ashx" + PostFix;
            //跟单
            QryAccountsUrl = BaseUserUrl + "strategy/follow/qryaccounts.ashx" + PostFix;
            QryHisAccountsUrl = BaseUserUrl + "strategy/follow/qryhisacctbyrange.ashx" + PostFix;
            QryHisAccountDetail = BaseUserUrl + "strategy/follow/qryhisaccountdetail.ashx" + PostFix;
            QryCloudPosition = BaseUserUrl + "strategy/follow/qrypositions.ashx" + PostFix;
            QryCloudEntrust = BaseUserUrl + "strategy/follow/qrytodayorders.ashx" + PostFix;
            StrategySetStopLoss = BaseUserUrl + "strategy/follow/setstoploss.ashx" + PostFix;
            QryOperateDetail = BaseUserUrl + "strategy/follow/qryoperatedetailforpc.ashx" + PostFix;
            CreateFollow = BaseUserUrl + "strategy/follow/createfollow.ashx" + PostFix;
            CreateFollowPage = BaseUserUrl + "strategy/follow/createfollowpage.ashx" + PostFix;
            CloseFolow = BaseUserUrl + "strategy/follow/closefollow.ashx" + PostFix;
            ModifyFollow = BaseUserUrl + "strategy/follow/modifyfollow.ashx" + PostFix;
            ModifyFollowPage = BaseUserUrl + "strategy/follow/modifyfollowpage.ashx" + PostFix;
            QryAccountDetail = BaseUserUrl + "strategy/follow/qryaccountdetail.ashx" + PostFix;
            


            #endregion



            #endregion

            #region 行情交易
            Url_CheckIndictorsPermissons = BaseUserUrl + "indicator/checkindicatorstatus.ashx" + PostFix;

            Url_IsUserStock = BaseUserUrl + "userfut/userstock/isuserstock.ashx" + PostFix;

            #region A股
            // A-share quote endpoints use the hqstock area of the quote host. Being readonly, they
            // are not rebuilt by SetBaseHqUrl.
            GetAStocksByCategoryUrl = BaseHqUrl + "hqstock/MktData/categoryList.ashx" + PostFix;
            GetAStocksKLineUrl = BaseHqUrl + "hqstock/MktData/kLine.ashx" + PostFix;
            GetAStocksRealTimeUrl = BaseHqUrl + "hqstock/MktData/share.ashx" + PostFix;
            GetAStocksTransactionUrl = BaseHqUrl + "hqstock/MktData/transactionDetail.ashx" + PostFix;
            GetAStocksMarkComponentUrl = BaseHqUrl + "hqstock/MktData/markComponent.ashx" + PostFix;
            GetAStockAllInfoUrl = BaseHqUrl + "hqstock/MktData/stockList.ashx" + PostFix;
            GetAStockWithPriceModelUrl = BaseHqUrl + "hqstock/MktData/stockPrice.ashx" + PostFix;
            GetAStockNoticeUrl = BaseHqUrl + "hqstock/news/noticeList.ashx" + PostFix;
            GetAStockIndexRealTimeUrl = BaseHqUrl + "hqstock/MktData/indexShare.ashx" + PostFix;
            // The A-share watch-list endpoints live on the user host under userstock/userstock.
            // This is separate from the futures watch list under userfut/userstock.
            GetAStockUserSelectionUrl = BaseUserUrl + "userstock/userstock/getuserstock.ashx" + PostFix;
            AddAStockUserSelectionUrl = BaseUserUrl + "userstock/userstock/adduserstock.ashx" + PostFix;
            DeleteAStockUserSelectionUrl = BaseUserUrl + "userstock/userstock/deluserstock.ashx" + PostFix;
            #endregion

            #region 研报讨论
            // Kept as a field with a trailing '/' so that the two discussion endpoints can append
            // action names, which have no .ashx suffix.
            BaseDiscuss = BaseHqUrl + "info/discuss/";
            GetDisscussByContractId = BaseDiscuss + "getlistbycontract" + PostFix;
            UpdateLieked = BaseDiscuss + "updateliked" + PostFix;
            #endregion
            URL_SetUserStockSeq = BaseUserUrl + "userfut/userstock/setuserstockseq.ashx" + PostFix;
            URL_UserActionAdd = BaseUserUrl + "fullsearch/useraction/addaction" + PostFix;

            #region 持仓单
            GetSynDataListUrl = BaseHqUrl + "hqfut/mktdata/clientIndexContractDataList.ashx" + PostFix;

            // Same path as GetSynDataListUrl, but on the virtual-trade host.
            GetSysChartDataUrl = BaseVirTradeUrl + "hqfut/mktdata/clientIndexContractDataList.ashx" + PostFix;

            GetPosBillListUrl = BaseHqUrl + "arbitrage/dailyStock/dailyStockList.ashx" + PostFix;

            GetPosBillDetailUrl = BaseHqUrl + "arbitrage/dailyStock/warehouseDetail.ashx" + PostFix;

            GetPosBillChartDataUrl = BaseHqUrl + "arbitrage/dailyStock/dailyStockDetail.ashx" + PostFix;

            GetArbitrageLabel = BaseHqUrl + "arbitrage/arbitrageLable.ashx" + PostFix;

            GetQixianData = BaseHqUrl + "arbitrage/futureSpotApi/clientContractDataList.ashx" + PostFix;

            GetQixianChart = BaseHqUrl + "arbitrage/futureSpotApi/futureSpotDetails.ashx" + PostFix;

            GetQixianStatistics = BaseHqUrl + "arbitrage/futureSpotApi/baseDifferenceStatistics.ashx" + PostFix;

            GetKuapinzhongData = BaseHqUrl + "arbitrage/ArbitrageVariety/clinetContractDataList.ashx" + PostFix;

            GetKuapinzhongChart = BaseHqUrl + "arbitrage/ArbitrageVariety/arbitrageVarietyDetails.ashx" + PostFix;

            GetKuapinzhongStatistics = BaseHqUrl + "arbitrage/ArbitrageVariety/arbitrageVarietyStatistics.ashx" + PostFix;

            GetXianhuoChart = BaseHqUrl + "arbitrage/futureSpotApi/spotDetails.ashx" + PostFix;

            GetXianhuoStatistics = BaseHqUrl + "arbitrage/futureSpotApi/spotStatistics.ashx" + PostFix;


            #region 持仓排名
            // Position-ranking endpoints are extension-less info/positiondata paths on the quote
            // host.
            GetPosRankingVarietyDataUrl = BaseHqUrl + "info/positiondata/filtercriteria" + PostFix;

            GetPosChartDataUrl = BaseHqUrl + "info/positiondata/rankingshare" + PostFix;

            GetPosRankDataUrl = BaseHqUrl + "info/positiondata/rankinfo" + PostFix;

            GetLatestTradingDayUrl = BaseHqUrl + "info/positiondata/LastTradingDay" + PostFix;

            #endregion

            #endregion

            // Fills the mutable quote fields from the BaseHqUrl set above. SetBaseHqUrl repeats
            // this step later with a new base.
            GetHqItem();

            #endregion

            #region 虚拟交易模块
            Url_VirLogin = BaseVirTradeUrl + "pc_default.ashx" + PostFix;
            Url_VirOpen = BaseVirTradeUrl + "open.ashx" + PostFix;

            Url_VirFund = BaseVirTradeUrl + "qryasset.ashx" + PostFix;

            Url_VirSendOrder = BaseVirTradeUrl + "sendorder.ashx" + PostFix;

            Url_VirOrderPage = BaseVirTradeUrl + "orderpage.ashx" + PostFix;

            Url_VirQuickClose = BaseVirTradeUrl + "quickclose.ashx" + PostFix;

            Url_VirCancelOrder = BaseVirTradeUrl + "cancelorder.ashx" + PostFix;

            Url_VirQryOrder = BaseVirTradeUrl + "qryorder.ashx" + PostFix;

            Url_VirQryTrade = BaseVirTradeUrl + "qrytrade.ashx" + PostFix;

            Url_VirQryPosition = BaseVirTradeUrl + "qryposition.ashx" + PostFix;

            Url_VirBackHand = BaseVirTradeUrl + "orderinfo/reverseorder" + PostFix;

            //止损单
            Url_VirAddStopOrder = BaseVirTradeUrl + "stoporder/addstoporder" + PostFix;
            Url_VirDeleteStopOrder = BaseVirTradeUrl + "stoporder/delstoporder" + PostFix;
            Url_VirChangeStopOrder = BaseVirTradeUrl + "stoporder/changestoporder" + PostFix;
            Url_VirQryStopOrder = BaseVirTradeUrl + "stoporder/getstoporder" + PostFix;
            Url_VirStopOrderTriggerDetail = BaseVirTradeUrl + "stoporder/getorderTrigger" + PostFix;
            Url_VirQryPosStopOrderTotal = BaseVirTradeUrl + "stoporder/getstopordersum" + PostFix;
            #endregion

            #region 最新版本查询接口
            GetPcUpdateInfoUrl = BaseUserUrl + "userfut/pc/qryupdateinfo.ashx" + PostFix;
            #endregion

            #region 启动pc端日志

            PostLogUrl = BaseUserUrl + "userfut/clientv1/addupdatelog.ashx" + PostFix;

            #endregion

            #region 财经日历
            // Calendar endpoints on the quote host. SetBaseHqUrl does not refresh them.
            GetFutureCalendarList = BaseHqUrl + "newsfut/Api/GetTradingCalendarListPC.ashx" + PostFix;
            GetFutureCalendarDetail = BaseHqUrl + "newsfut/Api/GetTradingCalendarDetail.ashx" + PostFix;

            #endregion
            #endregion
        }

        /// <summary>
        /// Builds every non-readonly quote endpoint from the current BaseHqUrl. Both the static
        /// constructor and SetBaseHqUrl call it, so the two produce identical paths. PostFix is
        /// read again on each call, so the version and s values are recomputed too.
        /// </summary>
        private static void GetHqItem()
        {
            Url_TransactionDetail = BaseHqUrl + "hqfut/MktData/transactionDetail.ashx" + PostFix;
            Url_TransactionPostion = BaseHqUrl + "hqfut/MktData/pcHandicap.ashx" + PostFix;
            Url_RealTime = BaseHqUrl + "hqfut/MktData/share.ashx" + PostFix;
            Url_StockChart = BaseHqUrl + "hqfut/MktData/kLine.ashx" + PostFix;
            Url_VarietyType = BaseHqUrl + "hqfut/MktData/varietiesInfos.ashx" + PostFix;
            Url_ForeignFutures = BaseHqUrl + "hqfut/MktData/outFutureDataList.ashx" + PostFix;
            Url_IndexFutures = BaseHqUrl + "hqfut/MktData/indexContractDataList.ashx" + PostFix;
            Url_IndexComponent = BaseHqUrl + "hqfut/MktData/indexcomponent.ashx" + PostFix;
            TradeContractListUrl = BaseHqUrl + "hqfut/MktData/contractList.ashx" + PostFix;
            TradeContractWihtPriceUrl = BaseHqUrl + "hqfut/MktData/contractPrice.ashx" + PostFix;
            Url_ContractDataPrice = BaseHqUrl + "hqfut/MktData/contractDataList.ashx" + PostFix;
            Url_MainContractBySortId = BaseHqUrl + "hqfut/summary/contractDataList.ashx" + PostFix;
            Url_HisRealTime = BaseHqUrl + "hqfut/MktData/hisshare.ashx" + PostFix;
            Url_TranscationFenBi = BaseHqUrl + "hqfut/Summary/transactionstatistics.ashx" + PostFix;
            Url_TranscationFenJia = BaseHqUrl + "hqfut/Summary/transactionbyprice.ashx" + PostFix;
            // hqext entries use extension-less paths, unlike the hqfut .ashx ones.
            Url_TranscationCount = BaseHqUrl + "hqext/Transaction/GetTodayTrans" + PostFix;
            Url_TranscationCountLatest = BaseHqUrl + "hqext/Transaction/GetLastTrans" + PostFix;
            Url_DealDetailAnalyze = BaseHqUrl + "hqext/Tick/GetTodayTicks" + PostFix;
            Url_DealDetailAnalyzeLatest = BaseHqUrl + "hqext/Tick/GetLastTicks" + PostFix;
            Url_BackupCenters = BaseHqUrl + "hqext/HqCenter/GetBackupCenters" + PostFix;
            // The path starts with '/' and carries no PostFix, unlike the rest of this group.
            // GetHealthUrl builds the same path without the leading slash.
            Url_HealthCheck = BaseHqUrl + "/hqfut/healthcheck.ashx";
            Url_NewsList = BaseHqUrl + "newsfut/Api/getnewsList.ashx" + PostFix;
            Url_ReportList = BaseHqUrl + "info/research/getlistpager" + PostFix;
            Url_GetProxyList = BaseHqUrl + "hqext/ProxyServer/GetProxyServers" + PostFix;
        }
    }
}
