using System;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CustomerService;
using ElviLor.Presentation.ViewModels.Quant;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs
{
    /// <summary>
    /// 直播页签：直播网页和量化策略列表
    /// </summary>
    public class LiveTabViewModel : ActivableViewModel
    {
        /// <summary>
        /// The live home page on the H5 site (NIMApi.Host, where the chat's live rooms are too).
        /// Placeholders: host, live token, live type, agent id, skin and a per-load random value.
        /// </summary>
        private const string UrlFormat = @"{0}/gaoshou/home/index?liveToken={1}&liveType={2}&agentId={3}&skin={4}&useless={5}";

        private string _liveUrl;
        private bool _itemQuantIsSelected;

        /// <summary>
        /// 直播页面地址
        /// </summary>
        public string LiveUrl
        {
            get { return _liveUrl; }
            set
            {
                _liveUrl = value;
                RaisePropertyChanged(() => LiveUrl);
            }
        }

        /// <summary>
        /// 是否选中量化策略项
        /// </summary>
        public bool ItemQuantIsSelected
        {
            get { return _itemQuantIsSelected; }
            set
            {
                _itemQuantIsSelected = value;
                RaisePropertyChanged(() => ItemQuantIsSelected);
                // Each time the quant item is selected the list is asked for again.
                if (value)
                {
                    QuantStrategyListViewModel.QryStrategyList();
                }
            }
        }

        /// <summary>
        /// 量化策略列表
        /// </summary>
        public QuantStrategyListViewModel QuantStrategyListViewModel { get; private set; }

        /// <summary>
        /// 播放（true）、暂停（false）或停止（null）消息提示音
        /// </summary>
        public event Action<bool?> PlayImMessageSound;

        public LiveTabViewModel(ActivableViewModel parent)
        {
            QuantStrategyListViewModel = new QuantStrategyListViewModel();
            // Customer service messages open their strategies and topics here and ring here.
            CustomerServiceViewModel.Instance.LiveTabViewModel = this;
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
        }

        /// <summary>
        /// Builds the live address from the live login kept on the UI service.
        /// </summary>
        public void UpdateUrl()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService == null)
                return;
            LiveUrl = string.Format(UrlFormat, NIMApi.Host, uiService.LiveToken, uiService.LiveType, uiService.AgentID,
                ClientConfig.CurrThemeSkin, Guid.NewGuid());
        }

        /// <summary>
        /// 通知界面播放消息提示音
        /// </summary>
        public void RaisePlayImMessageSound(bool? play)
        {
            var handler = PlayImMessageSound;
            if (handler != null)
            {
                handler(play);
            }
        }

        private void OnSetSkinChangeEvent(int skin)
        {
            if (IsActive)
            {
                UpdateUrl();
            }
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            if (IsActive)
            {
                EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>().Publish(new CurrentActiveViewChangedArgs
                {
                    ViewType = ActiveViewType.LivePage
                });
            }
        }
    }
}
