/*
 * Backs the community tab, which shows a web page whose address carries the current login token
 * and theme skin. Skin changes and explicit opening raise a change notification for Url so the
 * bound view reloads it. Opening the tab also publishes which view is active.
 */
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using System;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs
{
    public class GroupTabViewModel : ActivableViewModel
    {

        private const string UrlFormat = @"http://h5.example/future/qhsq_pc/?sq_token={0}&skin={1}&useless={2}#/community";

        public ActivableViewModel Parent { get; private set; }

        public string Url
        {
            get
            {
                // Returns an empty string when no UI service is registered.
                var canlendarService = ServiceManager.Instance.GetService<IUiService>();
                if (canlendarService != null)
                {
                    // A new Guid is appended on every read, so each notification yields a
                    // different address.
                    return string.Format(UrlFormat, canlendarService.LoginToken,
                        ClientConfig.CurrThemeSkin, Guid.NewGuid());

                }
                return string.Empty;
            }
        }

        public GroupTabViewModel(ActivableViewModel parent)
        {
            Parent = parent;
            // Removes any earlier registration of this handler before adding it, so the handler is
            // registered only once.
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Unsubscribe(OnSetSkinChangeEvent);
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
        }

        private void OnSetSkinChangeEvent(int obj)
        {
            // Skin changes refresh the page only while the tab is active; OpenGroupUrl refreshes
            // it when the tab is opened later.
            if (IsActive)
            {
                RaisePropertyChanged(() => Url);
            }
        }

        public void OpenGroupUrl()
        {
            EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>()
                      .Publish(new CurrentActiveViewChangedArgs
                      {
                          ViewType = ActiveViewType.IsGroupActive
                      });

            RaisePropertyChanged(() => Url);
        }
    }
}
