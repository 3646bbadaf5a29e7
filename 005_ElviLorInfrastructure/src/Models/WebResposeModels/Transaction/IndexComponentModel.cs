/*
 * Wraps a list of TransactionIndexDetail items on the shared response base; no constructor creates
 * it, so Data is null until assigned.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
    public class IndexComponentModel : WebResposeBaseModel
    {
        private List<TransactionIndexDetail> _data;
        public List<TransactionIndexDetail> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
