/*
 * Root view model of the main window layout. It builds its four child view models once, in its
 * constructor, and exposes them as properties for the layout to bind to.
 */
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels
{
    /// <summary>
    /// 主窗体布局根viewModel
    /// 
    /// </summary>
    public class MainWindowLayoutRootViewModel:ViewModel
    {


        /// <summary>
        /// 标题栏
        /// </summary>
        public TitleBarViewModel TitleBarViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// K线图滚动试图
        /// </summary>
        public GuideView.KLineViewGuideViewModel KLineViewGuideViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// 底部策略按钮insqure条
        /// </summary>
        public BottomPlateViewModel BottomPlateViewModel
        {
            get;
            set;
        }

       
        /// <summary>
        /// 中间区域，行情相关图表
        /// </summary>
        public CenterContentViews.QuotationsViewModel QuotationsViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// QuotationsViewModel and BottomPlateViewModel receive this root while it is still being
        /// built. When each one is constructed, only the properties assigned above it are set:
        /// QuotationsViewModel sees only TitleBarViewModel, and BottomPlateViewModel sees all three
        /// others.
        /// </summary>
        public MainWindowLayoutRootViewModel()
        {
            this.TitleBarViewModel = new TitleBarViewModel();
            this.QuotationsViewModel = new CenterContentViews.QuotationsViewModel(this);
            this.KLineViewGuideViewModel = new GuideView.KLineViewGuideViewModel();
            this.BottomPlateViewModel = new BottomPlateViewModel(this);        
        }
    }
}
