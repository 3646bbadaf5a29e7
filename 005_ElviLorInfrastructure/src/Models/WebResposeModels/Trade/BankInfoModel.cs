/*
 * Holds bank data for trading: a list of banks plus a numeric flag and three text fields, all
 * plain properties that raise no change notification, unlike the collection models beside it.
 */
using System.Collections.Generic;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class BankInfoModel : WebResposeBaseModel
    {
        private List<BankInfo> _bankInfo;
        public List<BankInfo> BankInfo
        {
            get => _bankInfo;
            set => _bankInfo = value;
        }
        /// <summary>
        /// Starts the list empty so callers can enumerate BankInfo without a null check, though the
        /// setter still accepts null.
        /// </summary>
        public BankInfoModel()
        {
            this.BankInfo = new List<BankInfo>();
        }

        private int _needFundPwd;
        public int NeedFundPwd
        {
            get => _needFundPwd;
            set => _needFundPwd = value;
        }

        private string _bankToFuture;
        public string BankToFuture
        {
            get => _bankToFuture;
            set => _bankToFuture = value;
        }

        private string _futureToBank;
        public string FutureToBank
        {
            get => _futureToBank;
            set => _futureToBank = value;
        }

        private string _withDrawDesc;
        public string WithDrawDesc
        {
            get => _withDrawDesc;
            set => _withDrawDesc = value;
        }
    }
}
