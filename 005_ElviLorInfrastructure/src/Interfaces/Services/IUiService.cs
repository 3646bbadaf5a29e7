/*
 * Central UI service contract. It tracks center-area user controls per LayoutCenterView through
 * register, unregister and open checks, declares a CenterContentChanged event, and has members to
 * create or get windows by type name and to show message boxes. It also keeps undo entries of
 * IUnDoAware through push, pop and clear, and holds session data such as tokens, user name, live
 * type, agent id and the backup server list.
 */
using System;
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;
using System.Windows.Controls;

namespace ElviLor.Infrastructure.Interfaces.Services
{
    using System.Windows;

    public interface IUiService
    {
        UserControl Top { get; }

        event EventHandler CenterContentChanged;


        void CacheWindows();

        bool CheckCenterControlIsOpen(LayoutCenterView centerContent);
        void RegisterWindow(LayoutCenterView centerContent, UserControl centerControl);
        void UnRegisterWindow(LayoutCenterView centerContent, UserControl centerControl);

        /// <summary>
        /// The collection is read-only, so callers cannot change it directly; any changes go
        /// through RegisterWindow and UnRegisterWindow.
        /// </summary>
        ReadOnlyCollection<UserControl> CenterConrolList { get; }

        IWindow OwnerWindow { get; set; }


        ActiveViewType CurrentActiveView { get; }
        #region 撤销命令

        void PushAction(IUnDoAware unDoAware);

        IUnDoAware PopAction();

        IUnDoAware UnDoHome { get; set; }

        void ClearAction();

        #endregion


        IWindow CreateOrGetWindow(string uiTypeName, object dataContext = null);
        /// <summary>
        /// Only msg is required: the defaults are an OK button, no owner window, empty titles and
        /// no next-tip option.
        /// </summary>
        CyneVioMessageBoxResult ShowEx(string msg,
            CyneVioMessageBoxButton button = CyneVioMessageBoxButton.OK, 
            Window owner = null, string msgTitle = "", string title = "",bool ShowNextTip = false);

        /// <summary>
        /// 自动关闭的提示对话框
        /// </summary>
        /// <param name="msg"></param>
        void ShowAutoCloseBox(string msg);

        void SetUserInfo(string token, string userName);
        void SetServerList(BackupCentersModel mdoel);

        string LiveToken { get; set; }

        string LogonUserName { get; set; }

        #region 模拟相关的动态属性

        /// <summary>
        /// 登录的token
        /// </summary>
        string LoginToken { get; set; }
        /// <summary>
        /// 模拟盘还是实盘 1为实盘，2为模拟盘
        /// </summary>
        int LiveType { get; set; }
        /// <summary>
        /// 经纪人
        /// </summary>
        int AgentID { get; set; }      

        #endregion

        BackupCentersModel BackupCenters { get; set; }
    }
}
