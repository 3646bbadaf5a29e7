namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 图标枚举
    /// </summary>
    public enum IconEnum
    {
        /// <summary>
        /// 没有图标
        /// </summary>
        None,
        /// <summary>
        /// 登录窗口背景图
        /// </summary>
        [DifferIconAttr(true, ".png")]
        LoginBackground,
        /// <summary>
        /// 公司欢迎窗口背景图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Welcome,
        /// <summary>
        ///  期金社背景Logo
        /// </summary>
        [DifferIconAttr(true, ".png")]
        Logo,
        /// <summary>
        /// 任务栏的Logo
        /// </summary>
        [DifferIconAttr(true, ".png")]
        TaskBarLogo,

        /// <summary>
        /// 默认主题策略详情模版背景图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Default_StrategyDefaultPageBackgourd,
        /// <summary>
        /// 黑色主题策略详情模版背景图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Black_StrategyDefaultPageBackgourd,
         /// <summary>
        /// 白色主题策略详情模版背景图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        White_StrategyDefaultPageBackgourd,
        /// <summary>
        /// 默认主题策略详情模版中间图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Default_StrategyDefaultPageCenter,
        /// <summary>
        /// 黑色主题策略详情模版中间图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Black_StrategyDefaultPageCenter,
        /// <summary>
        /// 白色主题策略详情模版中间图
        /// </summary>
        [DifferIconAttr(false, ".png")]
        White_StrategyDefaultPageCenter,
        /// <summary>
        /// 公司策略客户异动指数未登陆时图片
        /// </summary>
        [DifferIconAttr(false, ".png")]
        CompanyUnLogin,
        /// <summary>
        /// K线图新手引导
        /// </summary>
        [DifferIconAttr(false, ".png")]
        KLineGuide,
        /// <summary>
        /// 策略历史云回测详情
        /// </summary>
        [DifferIconAttr(false, ".png")]
        HisCloudStrategyDetail,
        /// <summary>
        /// 老师在线时的图标
        /// </summary>
        [DifferIconAttr(false, ".ico")]
        Chat_Icon_Ico,
        /// <summary>
        /// 服务人员在线时图标
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Staff_Head,
        /// <summary>
        /// IM客户头像
        /// </summary>
        [DifferIconAttr(false, ".png")]
        IM_User_Head,
        /// <summary>
        /// 默认主题默认头像
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Default_UserDefaultHead,
        /// <summary>
        /// 黑色皮肤默认头像
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Black_UserDefaultHead,
        /// <summary>
        /// 白色皮肤默认头像
        /// </summary>
        [DifferIconAttr(false, ".png")]
        White_UserDefaultHead,
        /// <summary>
        /// 一图模式默认主题默认图片
        /// </summary>
        [DifferIconAttr(true, ".png")]
        Default_MultiMapIcon,
        /// <summary>
        /// 一图模式黑色主题默认图片
        /// </summary>
        [DifferIconAttr(true, ".png")]
        Black_MultiMapIcon,
        /// <summary>
        /// 一图模式白色主题默认图片
        /// </summary>
        [DifferIconAttr(true, ".png")]
        White_MultiMapIcon,
        /// <summary>
        /// 提问图标
        /// </summary>
        [DifferIconAttr(false, ".png")]
        Question,
        /// <summary>
        /// 产品普通图标
        /// </summary>
        [DifferIconAttr(true, ".png")]
        Normal,
        /// <summary>
        /// 公司头像
        /// </summary>
        [DifferIconAttr(true, ".png")]
        ic_lendan,
    }


}
