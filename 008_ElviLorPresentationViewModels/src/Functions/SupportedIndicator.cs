/*
 * Lists which indicator names are offered for the main chart and for other panes, in normal and
 * futures mode. LoadSetting fills it by deserializing the JSON file at
 * ServiceManager.IndicatorSupportedPath.
 */
namespace ElviLor.Presentation.ViewModels.Functions
{
    using System.Collections.Generic;

    public class SupportedIndicator
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        public List<string> MainIndicators
        {
            get;
            set;
        }

        /// <summary>
        /// 期货模式下的主窗口指数
        /// </summary>
        public List<string> FutureMainIndicators
        {
            get;
            set;
        }

        /// <summary>
        /// 其他
        /// </summary>
        public List<string> OtherIndicators
        {
            get;
            set;
        }

        /// <summary>
        /// 期货模式下其他指数
        /// </summary>
        public List<string> FutureOtherIndicators
        {
            get;
            set;
        }
    }
}
