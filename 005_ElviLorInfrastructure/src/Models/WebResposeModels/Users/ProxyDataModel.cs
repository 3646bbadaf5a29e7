/*
 * Response model wrapping a list of ProxyData entries; no constructor runs, so Data starts null.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    using System.Collections.Generic;

    public class ProxyDataModel : WebResposeBaseModel
    {
        private List<ProxyData> _data;

        public List<ProxyData> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
