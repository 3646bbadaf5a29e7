using System;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.AutoUpdate;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.UserLogin;
using ElviLor.Presentation.ViewModels.Views.ChangeSite;

namespace ElviLor.Presentation.ViewModels
{
    /// <summary>
    /// 标题栏ViewModel: the contract search box, the user menu (head picture, server site), the
    /// skin switch and the update check.
    /// </summary>
    public class TitleBarViewModel : ViewModel
    {
        private ContractInfo _currentSelectedItem;

        public TitleBarViewModel()
        {
            UpdaterViewModel = AutoUpdaterViewModel.FirstInstance;
            ChangeSkinCommand = new Command("切换皮肤", OnChangeSkinCommand);
            SetUserHeadCommand = new Command("设置头像", obj => UserCommon.CreatePopWindow(new SetUserHeadViewModel()));
            ChangeSiteCommand = new Command("切换站点", obj => UserCommon.CreatePopWindow(new ChangeSiteViewModel()));
        }

        /// <summary>
        /// While the search box has the keyboard, the chart and trade views leave the keys to it.
        /// </summary>
        public static bool IsSerachBoxFocus { get; set; }

        /// <summary>
        /// 程序启动时创建的更新器
        /// </summary>
        public AutoUpdaterViewModel UpdaterViewModel { get; private set; }

        public Command ChangeSkinCommand { get; set; }

        public Command SetUserHeadCommand { get; set; }

        public Command ChangeSiteCommand { get; set; }

        /// <summary>
        /// The contract picked in the search box; the chart and the trade panel follow it.
        /// </summary>
        public ContractInfo CurrentSelectedItem
        {
            get { return _currentSelectedItem; }
            set
            {
                _currentSelectedItem = value;
                RaisePropertyChanged(() => CurrentSelectedItem);
                if (value != null)
                {
                    EventAggregator.Instance.GetEvent<SearchBoxItemSelectedEvent>().Publish(value);
                }
            }
        }

        /// <summary>
        /// The command parameter is the skin's number (SkinEnum). ClientConfig applies the skin,
        /// saves it as the user's choice (read again at the next start) and tells the views that
        /// colour themselves by code.
        /// </summary>
        private void OnChangeSkinCommand(object obj)
        {
            var skin = (SkinEnum)Convert.ToInt32(obj);
            if ((int)skin != ClientConfig.CurrThemeSkin)
            {
                ClientConfig.ChangeThemeSkin(skin);
            }
        }
    }
}
