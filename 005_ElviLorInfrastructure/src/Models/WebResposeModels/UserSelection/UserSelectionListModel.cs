using System.Collections.ObjectModel;

namespace ElviLor.Infrastructure.Models.WebResposeModels.UserSelection
{
    /// <summary>
    /// 用户自选合约列表返回
    /// </summary>
    public class UserSelectionListModel : WebResposeBaseModel
    {
        /// <summary>
        /// 自选合约
        /// </summary>
        public ObservableCollection<UserSelectionContract> ContractInfoCollection { get; set; }
    }
}
