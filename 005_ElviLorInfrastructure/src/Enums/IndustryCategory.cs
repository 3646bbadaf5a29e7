namespace ElviLor.Infrastructure.Enums
{
    using System.ComponentModel;
    /// <summary>
    /// 行业类别
    /// </summary>
///期货一级分类
    public enum IndustryCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        None = -1,
        /// <summary>
        /// 贵金属
        /// </summary>
        [Description("贵金属")]
        PreciousMetals = 1,
        /// <summary>
        /// 有色金属
        /// </summary>
        [Description("有色金属")]
        NonferrousMetals =  2,
        /// <summary>
        /// 煤炭
        /// </summary>
        [Description("煤炭")]
        Coal =3  ,
        /// <summary>
        /// 矿产
        /// </summary>
        [Description("矿产")]
        Mineral = 4,
        /// <summary>
        /// 钢铁
        /// </summary>
        [Description("钢铁")]
        Steel =5  ,
        /// <summary>
        /// 建材
        /// </summary>
        [Description("建材")]
        BuildingMaterial =6  ,
        /// <summary>
        /// 能源
        /// </summary>
        [Description("能源")]
        Energy =7  ,
        /// <summary>
        /// 化工
        /// </summary>
        [Description("化工")]
        Chemical = 8 ,
        /// <summary>
        /// 谷物
        /// </summary>
        [Description("谷物")]
        Cereal =9  ,
        /// <summary>
        /// 饲料
        /// </summary>
        [Description("饲料")]
        Fodder =10  ,
        /// <summary>
        /// 食用油脂
        /// </summary>
        [Description("食用油脂")]
        EdibleOil =11  ,
        /// <summary>
        /// 软商品
        /// </summary>
        [Description("软商品")]
        SoftCommodity =12  ,
        /// <summary>
        /// 农副
        /// </summary>
        [Description("农副")]
        AgriculturalProduct =13  ,
        /// <summary>
        /// 林木
        /// </summary>
        [Description("林木")]
        Forests =14  ,
        /// <summary>
        /// 金融期货
        /// </summary>
        [Description("金融期货")]
        FinacialFutures =15  ,
        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 0,

    }
}
