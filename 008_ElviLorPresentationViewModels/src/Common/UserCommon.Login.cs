using System.Collections.Generic;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Models;
using ElviLor.DataManager.SQLiteMap;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.LocalConfig;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;

namespace ElviLor.Presentation.ViewModels.Common
{
    /// <summary>
    /// The login part of UserCommon: what happens once the user has logged in (the account is
    /// remembered, the user's address, profile and indicator rights are fetched, the login is
    /// counted). It sits in a file of its own so that the login panels build without the chart and
    /// trade view models the rest of UserCommon needs.
    /// </summary>
    public partial class UserCommon
    {
        public static UserAddressInfoModel UserAddress;
        public static UserInfoModel UserInfo;

        /// <summary>

        /// 指标权限

        /// </summary>
        public static Dictionary<int, IndicatorPermission> DicIndicatorPermisson = new Dictionary<int, IndicatorPermission>();

        public static void CheckUserIndicatorPermisssion(string userToken)
        {
            UsersApi.CheckIndicatorPermission(userToken, DicIndicatorPermisson.Keys.ToList(), OnCheckUserIndicatorPermisssionBack);
        }

        /// <summary>
        /// 添加用户登录相关的信息到统计系统
        /// </summary>
        public static void AddUserLoginInfo(string userToken, string userName,string tag)
        {

            var instance = SystemInfo.GetInstance();

            instance.UserToken = userToken;
            instance.Mobile = userName;
            UserCountPointMonitor.AddUserCountPoint((int)UserActionEventEnum.UserLoin, null, tag);
        }

        /// <summary>
        /// 用户登录成功的方法
        /// </summary>

        /// <param name="uiService"></param>

        /// <param name="userPwd"></param>

        public static void OnUserLoginSuccess(IUiService uiService, string userPwd, bool isRememberPassword)
        {
            var lstAccount = UserAccountMap.GetAllAccount();
            if (lstAccount != null && lstAccount.Count > 0)
            {
                var latestAccount = lstAccount.FirstOrDefault();
                //如果是最近登录的账户名不是本次登录的账户名,删除数据库中所有的交易账户，并下载新的交易账户
                if (!string.Equals(latestAccount.UserName, uiService.LogonUserName))
                {
                    TradeAccountMap.DeleteAllAccount();
                    TradeApi.GetAccountModel(OnGetAccountBack);
                }
            }

            //记录最近登录的用户名、密码

            UserAccountMap.AddOrUpdate(new UserAccount { UserName = uiService.LogonUserName, Password = isRememberPassword ? userPwd : string.Empty, RememberPwd = isRememberPassword ? 1 : 0 });

            UsersApi.GetUsualAddress(OnGetAddressBack);
            UsersApi.GetUserInfo(uiService.LoginToken, OnGetUserInfo);


            //在通道建立后,查询用户指标权限

            CheckUserIndicatorPermisssion(uiService.LoginToken);
        }

        #region Callback

        static void OnGetAccountBack(AccountModel model)
        {

            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError("OnGetAccountBack():" + model.ErrorInfo);
            }
            else
            {
                TradeAccountMap.BatchAddBrokeAccount(model.Data);
            }

        }

        static void OnGetUserInfo(UserInfoModel model)
        {
            if (model.ErrorNo == 0)
            {
                UserInfo = model;
            }
            else
            {
                Logger.WriteLineError("OnGetUserInfo Failed Error No:{0} Error Info:{1}", model.ErrorNo, model.ErrorInfo);
            }
        }

        static void OnGetAddressBack(UserAddressInfoModel model)
        {
            if (model.ErrorNo == 0)
            {
                UserAddress = model;
            }
            else
            {
                Logger.WriteLineError("OnGetAddressBack Failed Error No:{0} Error Info:{1}", model.ErrorNo, model.ErrorInfo);
            }
        }


        static void OnCheckUserIndicatorPermisssionBack(IndicatorPermissionModel model)
        {

            if (model == null)
            {
                Logger.WriteLineError("OnCheckUserIndicatorPermisssionBack():model is null");
                return;
            }
            if (model.ErrorNo == 0)
            {
                // Replaces the whole dictionary. Indicators missing from the server's reply are no
                // longer denied, because CheckIndicatorPermission allows keys it cannot find.
                DicIndicatorPermisson = model.DicIndicator;

            }
            else
            {
                Logger.WriteLineError(model.ErrorInfo);
            }

        }

        #endregion
    }
}
