namespace  ElviLor.Infrastructure.Enums
{

    /// <summary>
    /// 顶部菜单标签切换类型
    /// </summary>
    public enum ActiveViewType
    {
        /// <summary>
        /// K线图
        /// </summary>
        StockChart=1,
        /// <summary>
        /// 实时
        /// </summary>
        RealTime=2,
        /// <summary>
        /// 期货行情
        /// </summary>
        FuturesQuotations=3,
        /// <summary>
        /// 自选
        /// </summary>
        UserSelection=4,
        /// <summary>
        /// F10
        /// </summary>
        FTen=5,
        /// <summary>
        /// 走势
        /// </summary>
        TrendView=6,
        /// <summary>
        /// 行情
        /// </summary>
        QuotationsView=7,
        /// <summary>
        /// 直播间
        /// </summary>
        LivePage=8,
        /// <summary>
        /// Values run 1 to 11 with no 0, so default(ActiveViewType) names no view.
        /// </summary>
        StrategyListPage=9,
        StrategyDetailPage=10,
        News=11,
        /// <summary>
        /// 个股
        /// </summary>
        Individual = 12,
        /// <summary>
        /// 群组
        /// </summary>
        Group = 13,
        /// <summary>
        /// 群组激活
        /// </summary>
        IsGroupActive = 14,
        /// <summary>
        /// 用户资金
        /// </summary>
        UserCapitalView = 15,
    }
}
