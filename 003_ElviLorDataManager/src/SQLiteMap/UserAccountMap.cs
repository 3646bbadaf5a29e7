/*
 * Stores locally remembered login accounts in the SQLite table UserAccount through SqliteHelper.
 * Both public methods call Init first, which creates the table once per process. They then either
 * read all rows newest first or upsert one row keyed by UserName. Errors are logged and turned
 * into an empty or partial list or a false result, so callers never see an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ElviLor.Core;
using ElviLor.Core.SQLite;
using ElviLor.DataManager.Models;

namespace ElviLor.DataManager.SQLiteMap
{
    /// <summary>
    /// 本地保存的登录用户（表UserAccount），最近登录的在前
    /// </summary>
    public static class UserAccountMap
    {
        private const string CreateSql =
            "CREATE TABLE IF NOT EXISTS UserAccount (UserName TEXT PRIMARY KEY NOT NULL, Password TEXT, RememberPwd INTEGER, UpdateTime INTEGER)";

        /// <summary>
        /// Set only after CREATE succeeds, so a failed create is retried on the next call.
        /// </summary>
        private static bool initialized;

        private static void Init()
        {
            if (initialized)
                return;
            SqliteHelper.ExecuteNonQuery(CreateSql);
            initialized = true;
        }

        /// <summary>
        /// 全部登录过的用户，最近登录的在前
        /// </summary>
        public static List<UserAccount> GetAllAccount()
        {
            var list = new List<UserAccount>();
            try
            {
                Init();
                // UpdateTime holds DateTime.Now.Ticks, and a later login has larger ticks, so
                // descending order puts the most recent login first.
                var table = SqliteHelper.Get("SELECT UserName, Password, RememberPwd FROM UserAccount ORDER BY UpdateTime DESC");
                foreach (DataRow row in table.Rows)
                {
                    list.Add(new UserAccount
                    {
                        UserName = Convert.ToString(row["UserName"]),
                        Password = Convert.ToString(row["Password"]),
                        RememberPwd = Convert.ToInt32(row["RememberPwd"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Rows added before the exception stay in the returned list.
                Logger.WriteLineError("UserAccountMap.GetAllAccount:" + ex);
            }
            return list;
        }

        /// <summary>
        /// 记录本次登录的用户（已有则更新）
        /// </summary>
        public static bool AddOrUpdate(UserAccount account)
        {
            if (account == null || string.IsNullOrEmpty(account.UserName))
                return false;
            try
            {
                Init();
                // UserName is the primary key, so INSERT OR REPLACE overwrites the whole row of a
                // returning user, including the timestamp that moves it to the front; the result
                // is true when the helper reports a positive count.
                return SqliteHelper.ExecuteNonQuery(
                    "INSERT OR REPLACE INTO UserAccount (UserName, Password, RememberPwd, UpdateTime) VALUES (@UserName, @Password, @RememberPwd, @UpdateTime)",
                    new[]
                    {
                        new SQLiteParameter("@UserName", account.UserName),
                        new SQLiteParameter("@Password", account.Password ?? string.Empty),
                        new SQLiteParameter("@RememberPwd", account.RememberPwd),
                        new SQLiteParameter("@UpdateTime", DateTime.Now.Ticks)
                    }) > 0;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("UserAccountMap.AddOrUpdate:" + ex);
                return false;
            }
        }
    }
}
