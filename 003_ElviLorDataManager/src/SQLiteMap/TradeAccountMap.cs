/*
 * Saves and loads trade accounts in the SQLite table TradeAccount, keyed by account ID and broker
 * type. Each batch write stamps every row with the same tick count, and reads sort by that stamp,
 * newest first, then by rowid. So the latest batch comes first, in its own list order. Every
 * public method creates the table first. The read and write methods catch and log their errors;
 * Init does not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using ElviLor.Core;
using ElviLor.Core.SQLite;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.DataManager.SQLiteMap
{
    /// <summary>
    /// 本地保存的交易账户（表TradeAccount），按最近写入时间排序
    /// </summary>
    public static class TradeAccountMap
    {
        /// <summary>
        /// The key is the pair (AccountID, BrokerType), so one ID may appear once for each broker
        /// type.
        /// </summary>
        private const string CreateSql =
            "CREATE TABLE IF NOT EXISTS TradeAccount (AccountID TEXT NOT NULL, BrokerType INTEGER NOT NULL, PassWord TEXT, RememberPwd INTEGER, " +
            "CounterID INTEGER, CounterAddr TEXT, TradeAccount INTEGER, ApiInfoId INTEGER, UpdateTime INTEGER, PRIMARY KEY (AccountID, BrokerType))";

        /// <summary>
        /// Rows of one batch share UpdateTime, so rowid ascending keeps them in insertion order.
        /// For example, batch [A, B] at T1 and later [C] at T2 read back as C, A, B.
        /// </summary>
        private const string SelectSql =
            "SELECT AccountID, BrokerType, PassWord, RememberPwd, CounterID, CounterAddr, TradeAccount, ApiInfoId FROM TradeAccount ORDER BY UpdateTime DESC, rowid ASC";

        /// <summary>
        /// OR REPLACE overwrites a row with the same key; the replacement is inserted as a new row,
        /// so it takes its place in the new batch's order.
        /// </summary>
        private const string InsertSql =
            "INSERT OR REPLACE INTO TradeAccount (AccountID, BrokerType, PassWord, RememberPwd, CounterID, CounterAddr, TradeAccount, ApiInfoId, UpdateTime) " +
            "VALUES (@AccountID, @BrokerType, @PassWord, @RememberPwd, @CounterID, @CounterAddr, @TradeAccount, @ApiInfoId, @UpdateTime)";

        /// <summary>
        /// Set only after CREATE succeeds, so a failed Init is tried again on the next call.
        /// </summary>
        private static bool initialized;

        /// <summary>
        /// 建表
        /// </summary>
        public static void Init()
        {
            if (initialized)
                return;
            SqliteHelper.ExecuteNonQuery(CreateSql);
            initialized = true;
        }

        /// <summary>
        /// 最近写入的账户；没有时返回null
        /// </summary>
        public static Account GetFirstAccountByTime()
        {
            // Null both when the table is empty and when reading failed, because GetAllAccount
            // returns an empty list then.
            return GetAllAccount().FirstOrDefault();
        }

        /// <summary>
        /// 全部账户，最近写入的在前
        /// </summary>
        public static List<Account> GetAllAccount()
        {
            // Never null; on an error, the accounts read before it are returned.
            var list = new List<Account>();
            try
            {
                Init();
                var table = SqliteHelper.Get(SelectSql);
                foreach (DataRow row in table.Rows)
                {
                    // Text columns holding NULL come back as empty strings through
                    // Convert.ToString. A NULL in an integer column cannot be converted and stops
                    // the read at that row.
                    list.Add(new Account
                    {
                        AccountID = Convert.ToString(row["AccountID"]),
                        BrokerType = Convert.ToInt32(row["BrokerType"]),
                        PassWord = Convert.ToString(row["PassWord"]),
                        RememberPwd = Convert.ToInt32(row["RememberPwd"]),
                        CounterID = Convert.ToInt32(row["CounterID"]),
                        CounterAddr = Convert.ToString(row["CounterAddr"]),
                        TradeAccount = Convert.ToInt32(row["TradeAccount"]),
                        ApiInfoId = Convert.ToInt32(row["ApiInfoId"])
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeAccountMap.GetAllAccount:" + ex);
            }
            return list;
        }

        /// <summary>
        /// 删除全部账户
        /// </summary>
        public static void DeleteAllAccount()
        {
            try
            {
                Init();
                // Init runs first so that deleting before anything was saved does not fail on a
                // missing table.
                SqliteHelper.ExecuteNonQuery("DELETE FROM TradeAccount");
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeAccountMap.DeleteAllAccount:" + ex);
            }
        }

        /// <summary>
        /// 批量写入（同一账户覆盖），列表顺序即读取顺序
        /// </summary>
        public static void BatchAddBrokeAccount(List<Account> accounts)
        {
            // A null or empty list writes nothing and does not create the table.
            if (accounts == null || accounts.Count == 0)
                return;
            try
            {
                Init();
                // One timestamp for the whole batch, so list order alone, through rowid, decides
                // the order within it.
                var now = DateTime.Now.Ticks;
                var batch = accounts.Select(a => new KeyValuePair<string, SQLiteParameter[]>(InsertSql, new[]
                {
                    new SQLiteParameter("@AccountID", a.AccountID ?? string.Empty),
                    new SQLiteParameter("@BrokerType", a.BrokerType),
                    new SQLiteParameter("@PassWord", a.PassWord),
                    new SQLiteParameter("@RememberPwd", a.RememberPwd),
                    new SQLiteParameter("@CounterID", a.CounterID),
                    new SQLiteParameter("@CounterAddr", a.CounterAddr),
                    new SQLiteParameter("@TradeAccount", a.TradeAccount),
                    new SQLiteParameter("@ApiInfoId", a.ApiInfoId),
                    new SQLiteParameter("@UpdateTime", now)
                })).ToList();
                SqliteHelper.ExecuteBatchNonQuery(batch);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeAccountMap.BatchAddBrokeAccount:" + ex);
            }
        }
    }
}
