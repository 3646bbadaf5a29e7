namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 消息记录类型
    /// </summary>
    public enum UserActionEventEnum
    {
        //错误消息
        Error = 0,
        //期金社登录
        UserLoin = 1,
        //期金社退出
        UserLogOut = 2,

        //自选
        UserSelectionTab = 3,
        //期货
        FutureTab = 4,
        //单股票
        SingleStockTab = 5,
        //资讯
        InfromationTab = 6,
        //资讯_24小时
        InfromationTab1 = 601,
        /// <summary>
        /// Values 601 to 604 are sub-events of InfromationTab (6), each 600 plus an index.
        /// </summary>
        SevenTwentyHour = 602,
        //资讯_期货日历
        FutureCalendar = 603,
        //资讯_期货日历机构研报
        ResearchReport = 604,


        //圈子
        CommunityTab = 7,
        //策略
        StrategyTab = 8,
        //圈子
        CircleTab = 9,

        //期货账户登陆
        TradeLogin = 10,
        //交易委托发送
        TradeSendOrder = 101,
        //交易退出
        TradeLogOut = 11,
    }
}
