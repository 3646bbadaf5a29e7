using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// supervise.
    /// </summary>
    public class SuperviseInfo
    {
        /// <summary>
        /// Trade COunter Type.
        /// </summary>
        public TradeCounterType TradeCounter { get; set; }

        /// <summary>
        /// SysInfo.
        /// </summary>
        public string SysInfo { get; set; }

        /// <summary>
        /// SysInfoIntegrity.
        /// </summary>
        public string SysInfoIntegrity { get; set; }

        /// <summary>
        /// EncrypKeyVersion.
        /// </summary>
        public string EncrypKeyVersion { get; set; }

        /// <summary>
        /// ExceptionType.
        /// </summary>
        public string ExceptionType { get; set; }
    }
}
