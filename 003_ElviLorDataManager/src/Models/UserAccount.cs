/*
 * Stores saved login details and a numeric remember-password setting.
 */
namespace ElviLor.DataManager.Models
{
    public class UserAccount
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int RememberPwd { get; set; }
    }
}
