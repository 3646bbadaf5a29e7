/*
 * Carries a list of company records that raises a property change when the whole list is replaced,
 * together with four string properties that are plain get/set and raise no notification.
 */
using System.Collections.Generic;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class FuturesCompanysModel : WebResposeBaseModel
    {
        private List<CompanyInfo> _comapyInfos;
        /// <summary>
        /// A plain List: adding or removing items raises no notification, only replacing the whole
        /// list does.
        /// </summary>
        public List<CompanyInfo> ComapyInfos
        {
            get { return _comapyInfos; }
            set 
            {
                _comapyInfos = value;
                this.RaisePropertyChanged(() => ComapyInfos);
            }
        }

        public FuturesCompanysModel()
        {
            // Starts empty so the list is not null right after construction.
            _comapyInfos = new List<CompanyInfo>();
        }

        private string _argeementHerfText;
        public string ArgeementHerfText
        {
            get => _argeementHerfText;
            set => _argeementHerfText = value;
        }

        private string _argeementHerf;
        public string ArgeementHerf
        {
            get => _argeementHerf;
            set => _argeementHerf = value;
        }

        private string _argeementTip;
        public string ArgeementTip
        {
            get => _argeementTip;
            set => _argeementTip = value;
        }

        private string _appQRImage;
        public string AppQRImage
        {
            get => _appQRImage;
            set => _appQRImage = value;
        }
    }
}
