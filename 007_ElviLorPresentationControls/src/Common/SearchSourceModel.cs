/*
 * Wraps a contract for fuzzy search and caches pinyin forms of its name, computed whenever
 * ContractDetail is assigned.
 */
namespace ElviLor.Presentation.Controls.Common
{
    using ElviLor.Infrastructure.Models.WebResposeModels;
    using ElviLor.Infrastructure.Utilities;

    /// <summary>
    /// 模糊匹配数据源模型
    /// </summary>
    public class SearchSourceModel
    {
        private ContractInfo contract = null;

        public ContractInfo ContractDetail
        {
            get
            {
                return contract;
            }
            set
            {
                contract = value;
                // Assigning null clears both pinyin values, so they never describe a previous
                // contract.
                if (contract == null)
                {
                    nameFirstPinyin = null;
                    nameFullPinyin = null;
                }
                else
                {
                    // Both forms are computed once here, so later changes to ContractName on the
                    // same object are not reflected until ContractDetail is set again.
                    nameFirstPinyin = StringUtil.GetFirstPinyin(contract.ContractName);
                    nameFullPinyin = StringUtil.GetFullPinyin(contract.ContractName);
                }
            }
        }

        private string nameFullPinyin = null;
        public string NameFirstPinyin { get { return nameFirstPinyin; } }
        private string nameFirstPinyin = null;
        public string NameFullPinyin { get { return nameFullPinyin; } }

    }

}
