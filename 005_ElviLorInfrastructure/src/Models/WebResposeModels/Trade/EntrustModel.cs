/*
 * Holds entrust records together with a refresh interval that defaults to 30.
 */
using System.Collections.Generic;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class EntrustModel : WebResposeBaseModel
    {
        /// <summary>
        /// A plain List, so adding or removing items raises nothing; only assigning a new list
        /// through the setter raises PropertyChanged.
        /// </summary>
        private List<EntrustInfo> _entrustInfos;
        public List<EntrustInfo> EntrustInfos
        {
            get { return _entrustInfos; }
            set 
            { 
                _entrustInfos = value;
                this.RaisePropertyChanged(() => EntrustInfos);
            }
        }

        public EntrustModel()
        {
            _entrustInfos = new List<EntrustInfo>();
        }
        private int refreshInterval = 30;

        public int RefreshInterval
        {
            get { return refreshInterval; }
            set { refreshInterval = value; }
        }
    }
}
