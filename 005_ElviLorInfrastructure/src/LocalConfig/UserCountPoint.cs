using System;

namespace ElviLor.Infrastructure.LocalConfig
{
    /// <summary>
    /// One usage-tracking event record. Device and user fields are copied once from SystemInfo
    /// here; event-specific fields are set by the caller.
    /// </summary>
    public class UserCountPoint
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="info"></param>
        public UserCountPoint(SystemInfo info)
        {
            // A null info leaves every copied field null, but EventTime is still stamped.
            if(info!=null)
            {
                DeviceId = info.DeviceId;
                DeviceName = info.DeviceName;
                Version = info.Version;
                PackType = info.PackType;
                Mobile = info.Mobile;
                OsName = info.OsName;
                UserToken = info.UserToken;
            }
            // Local clock time when the record is built, not when it is sent. Fourteen digits from
            // year down to seconds, so the strings sort in time order.
            EventTime =DateTime.Now.ToString("yyyyMMddHHmmss");

        }

        /// <summary>
        /// 事件类型 1：退出，2：登录
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// 设备id
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// 用户token
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 安装包类型
        /// </summary>
        public string PackType { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 操作系统
        /// </summary>
        public string OsName { get; set; }
        /// <summary>
        /// 券商类型ID			
        /// </summary>
        public int BrokeType { get; set; }
        /// <summary>
        /// 下单张数	
        /// </summary>
        public int CompCounter { get; set; }
        /// <summary>
        /// 交易账号	
        /// </summary>
        public string BrokerAcct { get; set; }
        /// <summary>
        /// 事件时间
        /// </summary>
        public string EventTime { get; set; }

        /// <summary>
        /// 标示字段
        /// 1）首次打开软件的经纪商id
        /// 2）高级模式下打开的交易账户类型
        /// </summary>
        public string Tag { get; set; }
    }
}
