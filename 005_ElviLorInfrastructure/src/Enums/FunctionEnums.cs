namespace  ElviLor.Infrastructure.Enums
{

    /// <summary>
    /// 顶部按钮功能模块枚举类型
    /// </summary>
    public enum FunctionEnums
    {   
        /// <summary>
        /// 无
        /// </summary>
        UnDo = 1,

        /// <summary>
        /// 主界面
        /// </summary>
        Main = 2,
       
        /// <summary>
        /// 分笔成交
        /// </summary>
        Tick = 3,

        /// <summary>
        /// 实时图表
        /// </summary>
        RealTimeChart = 4,

        /// <summary>
        /// 单标的K线
        /// </summary>
        StockChartPerOne = 5,


        /// <summary>
        /// 放大
        /// </summary>
        ZoomIn = 14,

        /// <summary>
        /// 缩小
        /// </summary>
        ZoomOut = 15,

        /// <summary>
        /// 向左还原
        /// </summary>
        Previous = 16,

        /// <summary>
        /// 向右还原
        /// </summary>
        Next = 17,

        /// <summary>
        /// 左移
        /// </summary>
        MoveLeft = 18,




        /// <summary>
        /// 右移
        /// </summary>
        MoveRight = 19,

        /// <summary>
        /// 交易
        /// </summary>
        Trade = 21,

        /// <summary>
        /// 设置
        /// </summary>
        Setting = 22,

        /// <summary>
        /// 帮助
        /// </summary>
        Help = 23

    }
}
