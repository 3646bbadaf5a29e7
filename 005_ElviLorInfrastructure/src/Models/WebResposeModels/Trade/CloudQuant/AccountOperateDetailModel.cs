/*
 * Response models for account operation records. AccountOperateDetailModel carries an observable
 * collection of AccountLog entries. Each AccountLog is a time string and a description string,
 * both tagged with ColumnGenerator attributes. HisAccountDetail groups a list of such logs under
 * one date string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant
{
    /// <summary>
    /// 操作记录
    /// </summary>
    public class AccountOperateDetailModel : WebResposeBaseModel
    {
        private ObservableCollection<AccountLog> _data;

        public AccountOperateDetailModel()
        {
            // Starting with an empty collection keeps Data non-null unless a caller later assigns
            // null through the setter.
            Data = new ObservableCollection<AccountLog>();
        }

        public ObservableCollection<AccountLog> Data
        {
            get { return _data; }
            // The setter swaps in the whole collection with no null check.
            set { _data = value; }
        }
    }

    public class AccountLog
    {
        /// <summary>
        /// 时间
        /// </summary>
        [ColumnGenerator("时间", null, true, true, true, false, null)]
        public string Time { get; set; }

        /// <summary>
        /// 操作描述
        /// </summary>
        [ColumnGenerator("操作", null, true, true, true, false, null)]
        public string Desc { get; set; }
    }

    /// <summary>
    /// The date is kept as a plain string, and no parsing or format check is done here.
    /// </summary>
    public class HisAccountDetail { 
        public string Date { get; set; }
        public List<AccountLog> Logs { get; set; }
        public HisAccountDetail()
        {
            // An empty list lets callers add logs straight away without a null check.
            Logs = new List<AccountLog>();
        }
    }
}
