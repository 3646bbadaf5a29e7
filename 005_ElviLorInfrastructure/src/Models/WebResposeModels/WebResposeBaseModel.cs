/*
 * Base class for web API response models: an error number and an error message, plus the change
 * notification inherited from NotificationObject. These two setters raise no notification; ErrorNo
 * is 0 and ErrorInfo is null until set.
 */
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models;

namespace ElviLor.Infrastructure.Models.WebResposeModels
{
    ///<summary>
    ///用于接受接口返回数据的基类
    /// 所有接口返回数据都需要继承此基类
    ///</summary>
    public class WebResposeBaseModel : NotificationObject, IWebResposeBase
    {
        private int _errorNo;

        public int ErrorNo
        {
            get { return _errorNo; }
            set { _errorNo = value; }
        }
        private string _errorInfo;

        public string ErrorInfo
        {
            get { return _errorInfo; }
            set { _errorInfo = value; }
        }
    }
}
