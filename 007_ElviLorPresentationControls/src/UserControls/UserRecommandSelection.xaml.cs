/*
 * Shows the user's recommended selections and opens the real-time quote page for a double-clicked
 * entry. This happens only when the top view's DataContext is a QuotationsViewModel. The selected
 * item's ContractId is matched against the cached future contracts. Any exception on the way is
 * logged, not thrown.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// 我的推荐选股
    /// </summary>
    public partial class UserRecommandSelection : UserControl
    {
        public UserRecommandSelection()
        {
            this.InitializeComponent();          
        }
        private void LstBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListBox listBox = sender as ListBox;
                if (listBox == null)
                    return;
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                if (uiService.Top.DataContext is QuotationsViewModel vm)
                {
                    // The selection tab command is recorded as the last command before the
                    // selected item is checked. So it is stored even when nothing is selected.
                    QuotationsViewModel.LastTimeCommmand = vm.UserSelectionTabCommand;
                    var selectItem = listBox.SelectedItem as UserRecommendSelectionData;
                    if (selectItem == null) return;

                    // Only the Future board's cached list is searched. If no contract has a
                    // matching ContractId, the double click does nothing more.
                    var content = DataCache.ContractList[BoardCategory.Future].FirstOrDefault(x => x.ContractId == selectItem.ContractId);
                    if (content != null)
                    {
                        UserCommon.OpenRealTimePage(content);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
