/*
 * Lets the user choose one of the locally saved backup market-data sites and switch to it. At
 * construction InitData loads the saved BackupCentersModel, copies its Data into ObsMsgSet and
 * preselects the first entry flagged IsCheck. OkCommand first probes the selected URL. If the
 * probe succeeds, it replaces the market base URL, rewrites the IsCheck flags so only the chosen
 * entry is checked, saves the config and closes the window after a success message. Otherwise a
 * message names the failed site and nothing is changed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Views.ChangeSite
{
    public class ChangeSiteViewModel : PopWinViewModel
    {

        #region 命令

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        public Command OkCommand { get; set; }

        #endregion

        #region 属性
        
        private BackupUrls _selectItem;
        /// <summary>
        /// 选中项
        /// </summary>
        public BackupUrls SelectItem
        {
            get { return _selectItem; }
            set
            {
                // Null is ignored, so once a site has been selected SelectItem never goes back to
                // null.
                if (value == null)
                {
                    return;
                }
                _selectItem = value;
                RaisePropertyChanged(() => SelectItem);
            }
        }

        private ObservableCollection<BackupUrls> _obsMsgSet;
        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<BackupUrls> ObsMsgSet
        {
            get { return _obsMsgSet; }
            set
            {
                _obsMsgSet = value;
                RaisePropertyChanged("ObsMsgSet");
            }
        }
        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeSiteViewModel"/> class.
        /// </summary>
        public ChangeSiteViewModel()
        {

            WinTitle = "切换站点";

            OkCommand = new Command("保存设置", OnOkCommand);
           
            //初始化数据
            InitData();
        }

        /// <summary>
        /// 备用中心数据
        /// </summary>
        private BackupCentersModel backupCentersModel = new BackupCentersModel();

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            //获取本地站点配置
            backupCentersModel = ConfigManager.LoadBackupCenters();
            // If no config is loaded, ObsMsgSet and SelectItem stay null and OnOkCommand returns
            // at once.
            if (backupCentersModel != null)
            {
                //数据源
                ObsMsgSet=new ObservableCollection<BackupUrls>(backupCentersModel.Data);

                //获取当前选中项
                var currBackupUrl= ObsMsgSet.FirstOrDefault(a => a.IsCheck);
                // When no entry is flagged IsCheck, nothing is preselected and the user must pick
                // one before saving.
                if (currBackupUrl!=null)
                {
                    SelectItem = currBackupUrl;
                }
            }
        }

        /// <summary>
        /// 确定点击
        /// </summary>
        /// <param name="obj"></param>
        private void OnOkCommand(object obj)
        {
            if (SelectItem == null)
            {
                return;
            }
            //判断选中项是否可以正常访问接口
            if (HttpUtility.GetWebStatusCode(SelectItem.BackupUrl, 3000))
            {
                //替换行情地址
                ApiUrls.SetBaseHqUrl(SelectItem.BackupUrl);

                //设置选中项
                backupCentersModel.Data.ForEach(p => p.IsCheck = false);
                // The saved entry is matched by Name, so with duplicate names only the first match
                // is checked.
                backupCentersModel.Data.FirstOrDefault(p => p.Name == SelectItem.Name).IsCheck = true;

                //新的配置写入本地

                ConfigManager.SaveBackupCenters(backupCentersModel);

                //关闭窗口
                TradeApi.uiService.ShowEx("切换站点成功！", CyneVioMessageBoxButton.OK, null, "");
                // The window closes only after the new URL is applied and the config is saved.
                CloseAction.Invoke();

            }
            else
            {

                // On failure the base URL, the flags and the saved config are all left as they
                // were, and the window stays open for another choice.
                TradeApi.uiService.ShowEx(string.Format("切换的站点{0}访问失败，请选择其他站点。", SelectItem.Name), CyneVioMessageBoxButton.OK, null, "");


            }



        }



    }
}
