/*
 * Carries the user profile and platform status returned after logging in to the virtual trade
 * platform, on top of the shared web response fields. Each property reads and writes its backing
 * field without any checks.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.VirtualTrade
{
    /// <summary>
    /// 美股深度虚拟交易平台登录后的数据
    /// </summary>
    public class VirtualTradeLoginModel : WebResposeBaseModel
    {
        /// <summary>
        /// 用户名
        /// </summary>
        string _name;

        /// <summary>
        /// 备注
        /// </summary>
        string _description;

        /// <summary>
        /// 用户头像地址
        /// </summary>
        string _iconUrl;

        /// <summary>
        /// 用户头像地址(高清版)
        /// </summary>
        string _imageUrl;

        /// <summary>
        /// 交易平台开放的标志, true, 开放, false, 关闭.
        /// </summary>
        bool _isOpen;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string IconUrl
        {
            get { return _iconUrl; }
            set { _iconUrl = value; }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }


        /// <summary>
        /// IsOpen is false until it is set, because the backing bool defaults to false.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }

        /// <summary>
        /// Only runs the base constructor, so every field here starts as null or false.
        /// </summary>
        public VirtualTradeLoginModel()
            : base()
        {

        }
    }
}
