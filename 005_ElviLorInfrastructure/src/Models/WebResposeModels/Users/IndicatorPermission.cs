/*
 * IndicatorPermission records, for one indicator id, whether the permission is held and the
 * message for when it is not. IndicatorPermissionModel keys these records by int.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    using System.Collections.Generic;

    /// <summary>
    /// 交易指标权限
    /// </summary>
    public class IndicatorPermission
    {
        /// <summary>
        /// 指标版Id
        /// </summary>
        public int IndicatorId { get; set; }

        /// <summary>
        /// 有还是没有指标权限
        /// </summary>
        public bool HasPermission { get; set; }

        /// <summary>
        /// 没有指标权限的错误信息
        /// </summary>
        public string NoPermissionMsg { get; set; }
    }

    public class IndicatorPermissionModel : WebResposeBaseModel
    {
        /// <summary>
        /// No constructor creates this dictionary, so DicIndicator stays null until something
        /// assigns it.
        /// </summary>
        private Dictionary<int, IndicatorPermission> _dicIndicator;

        public Dictionary<int, IndicatorPermission> DicIndicator
        {
            get { return _dicIndicator; }
            set { _dicIndicator = value; }
        }
    }
}
