/*
 * Shows the news tab: it holds a futures calendar view model next to the inherited news list, and
 * each time the tab becomes active it announces the news view as the current one and, if no news
 * is held yet, loads page one of contract 0 through the base class.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs
{
    /// <summary>
    /// 资讯页签：平台推荐资讯（合约 0）的分页列表
    /// </summary>
    public class NewsTabViewModel : NewsPageViewModel
    {
        /// <summary>
        /// 期货日历（资讯页签下的页签）
        /// </summary>
        public FutureCalendarViewModel FutureCalendarViewModel { get; private set; }

        public NewsTabViewModel(ActivableViewModel parent)
        {
            FutureCalendarViewModel = new FutureCalendarViewModel();
        }

        /// <summary>
        /// The first activation loads page one; later activations keep the pages already read.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            if (IsActive)
            {
                EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>().Publish(new CurrentActiveViewChangedArgs
                {
                    ViewType = ActiveViewType.News
                });
                // An empty list, whether never loaded or left empty by a failed first reply,
                // starts again from page one, since LoadNews resets the page and total.
                if (ObsNews.Count == 0)
                {
                    LoadNews(0);
                }
            }
        }
    }
}
