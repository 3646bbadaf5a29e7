/*
 * Holds one process-wide set of device, package, version, phone, token and OS strings, reached
 * only through GetInstance because the constructor is private. Every property starts null and
 * stays so until some caller assigns it.
 */
using System;

namespace ElviLor.Infrastructure.LocalConfig
{
    public class SystemInfo
    {
        private static SystemInfo _instance;
        static object _lock = new object();//线程锁 
        private SystemInfo() { }
        public static SystemInfo GetInstance()
        {
            //先判断实例是否存在，不存在在加锁处理  
            if (_instance == null)
            {
                // The outer null check skips the lock once the instance exists. The inner check
                // under _lock stops two threads that both saw null from each creating an instance.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new SystemInfo();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// 设备id
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 安装包类型
        /// </summary>
        public string PackType { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 用户token
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 系统名
        /// </summary>
        public string OsName { get; set; }
    }

}
