using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace ElviLor.Core.SQLite
{
    /// <summary>
    /// Sqlite数据库辅助操作类
    /// </summary>
    public static class SqliteHelper
    {
        /// <summary>
        /// 数据库联接字符串
        /// 采用连接池,不指定连接池大小时默认时100.
        /// 即最多有100个打开的数据库句柄
        /// </summary>
        private static readonly string ConnectionStr;

        /// <summary>
        /// 数据库文件存放目录
        /// </summary>
        private static readonly string BasePath;
        /// <summary>
        /// Sqlite数据文件完整路径
        /// </summary>
        private static readonly string FilePath;

        /// <summary>
        /// 初始密码
        /// </summary>
        private static readonly string dataBasePwd;

        /// <summary>
        /// 读写锁:写模式时只允许同一应用程序进程中的一个线程访问并写入SQLite数据库.
        /// 读写锁相比互斥锁锁的更细,这样可以具有更高的效率
        /// </summary>
        private static readonly ReaderWriterLockSlim DbLock;

        #region 初始化
        /// <summary>
        /// 静态初始化
        /// </summary>
        static SqliteHelper()
        {
            BasePath = ServiceManager.UserDataRootPath;
            FilePath = Path.Combine(BasePath, "cynevio.db");
            dataBasePwd = "<database-password>";
            DbLock = new ReaderWriterLockSlim();
            // The folder is created before any connection opens, because SQLite creates a missing
            // database file but not its parent directories.
            if (!Directory.Exists(BasePath))
            {
                Directory.CreateDirectory(BasePath);
            }

            //设置数据库联接字符串
            ConnectionStr = string.Format(@"Data Source={0};Version=3;Pooling=True;Max Pool Size=100;Page Size=5120;Default IsolationLevel=ReadCommitted;DateTimeFormat=InvariantCulture;Password={1};", 
                FilePath, dataBasePwd);

            //判断数据库文件方法损坏,如果已损坏则删除损坏文件
            try
            {
                // Runs once per process, when the class is first touched. It returns false when
                // encryption could not be applied or the integrity check did not yield a single ok
                // cell.
                if (!InitDatabase())
                {
                    // A missing file is created again, empty, by the next connection, so every
                    // table and row in the deleted file is lost.
                    File.Delete(FilePath);
                }
            }
            catch (Exception ex)
            {
                // A check that cannot run (a busy file, an I/O error) keeps the file; escaping
                // here would make each later use throw TypeInitializationException.
                Logger.WriteLineError(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 初始化,实现加密及损坏文件判断等
        /// </summary>
        /// <returns>初始化完成则返回true</returns>
        private static bool InitDatabase()
        {
            //如果加密出错则返回false
            if (!TryEncrypt())
            {
                // Any SQLiteException other than not-a-database ends up here, so the static
                // constructor deletes the file.
                return false;
            }

            //判断数据库文件是否损坏
            //采用sqlite数据库提供的语句PRAGMA integrity_check;
            //此语句不是操作数据的语句,所以将ConnPooling设置为false.
            //如果每次都从连接池取连接则会报错(db locked)
            DataTable dt = GetByNoPool("PRAGMA integrity_check;");

            //加密后的数据库文件第一次访问时会抛出异常
            if (dt == null || dt.Rows.Count != 1 || dt.Columns.Count != 1 || dt.Rows[0][0].ToString() != "ok")
            {
                if (dt != null && dt.Columns.Count > 0 && dt.Rows.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr == null)
                        {
                            continue;
                        }
                        sb.AppendLine(dr[0].ToString());
                    }
                }

                //删除损坏的文件
                return false;
            }

            // Reached only when the check produced exactly one cell whose text is ok, so the file
            // is kept.
            return true;
        }

        /// <summary>
        /// Runs one query on a fresh unpooled connection that carries the password and returns the
        /// whole result. SQLiteDataAdapter.Fill opens and closes a closed connection itself, so
        /// there is no explicit Open. Exceptions from Fill, such as the not-a-database error
        /// TryEncrypt looks for, reach the caller after the read lock is released.
        /// </summary>
        private static DataTable GetByNoPool(string sql)
        {
            // Uses the same settings as ConnectionStr except Pooling=False and no pool size, so
            // disposing the connection really closes the file handle instead of parking it in the
            // pool.
            var myconnectionStr = string.Format(@"Data Source={0};Version=3;Pooling=False;Page Size=5120;Default IsolationLevel=ReadCommitted;DateTimeFormat=InvariantCulture;Password={1};", FilePath, dataBasePwd);

            using (SQLiteConnection connection = new SQLiteConnection(myconnectionStr))
            {
                using (SQLiteCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                    {
                        // Taken only after the adapter is built, and released in finally even when
                        // Fill throws.
                        DbLock.EnterReadLock();
                        try
                        {
                            DataTable dt = new DataTable();
                            adapter.Fill(dt);
                            return dt;
                        }
                        finally
                        {
                            DbLock.ExitReadLock();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 尝试加密
        /// </summary>
        /// <returns>加密过则不处理,返回true,没加密则加密,成功则返回true,失败则返回false</returns>
        private static bool TryEncrypt()
        {
            try
            {
                // Opening an unencrypted file with a password fails with error 26, which is how a
                // plain file is detected. With an already encrypted file and the right password
                // the query succeeds and its result is discarded.
                GetByNoPool("select count(*) from sqlite_master;");
            }
            catch (SQLiteException ex)
            {
                //26 = not a database
                if (ex.ErrorCode != 26)
                {
                    //233=数据库应用程序已从失败的事务回滚
                    return false;
                }

                // ReSharper disable once LocalizableElement
                var myconnectionStr = @"Data Source=" + FilePath +
                                      @";Version=3;Pooling=False;Page Size=5120;Default IsolationLevel=ReadCommitted;DateTimeFormat=InvariantCulture;";

                // This connection string has no Password, so the plain file opens. ChangePassword
                // then encrypts it in place with dataBasePwd, after which ConnectionStr can open
                // it. If either call throws, the exception passes through InitDatabase to the
                // static constructor, where it is logged and the file is kept.
                using (SQLiteConnection connection = new SQLiteConnection(myconnectionStr))
                {
                    connection.Open();
                    connection.ChangePassword(dataBasePwd);
                }
            }

            // Also returned after a successful encryption, so InitDatabase goes on to the
            // integrity check.
            return true;
        }

        #region 公用方法
        /// <summary>
        /// 判断数据集是否有数据
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public static bool Exist(string sql)
        {
            // Blank or null sql throws here, whereas Get returns an empty table for it.
            if (string.IsNullOrWhiteSpace(sql))
            {
                throw new ArgumentNullException();
            }

            // Get returns a table or throws, never null. Any row at all counts as existing: select
            // count(*) on an empty table returns one row holding 0 and still gives true.
            DataTable dt = Get(sql);

            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 执行查询语句，返回Dataset
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>Dataset</returns>
        public static DataTable Get(string sql)
        {
            return Get(sql, null);
        }

        /// <summary>
        /// 执行带参数的查询脚本
        /// </summary>
        /// <param name="sql">查询脚本</param>
        /// <param name="parameters">参数集合</param>
        /// <returns>返回Dataset</returns>
        public static DataTable Get(string sql, IList<SQLiteParameter> parameters)
        {
            // Null or whitespace sql returns an empty table with no columns and never touches the
            // database.
            if (string.IsNullOrWhiteSpace(sql))
            {
                return new DataTable();
            }

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionStr))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
                {
                    if (parameters != null && parameters.Count > 0)
                    {
                        foreach (SQLiteParameter parameter in parameters)
                        {
                            // The caller's parameter objects are attached directly to this
                            // command, so their names must match the placeholders in sql.
                            cmd.Parameters.Add(parameter);
                        }
                    }
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                    {
                        try
                        {
                            // Many Get calls can hold the read lock together. They wait only while
                            // ExecuteNonQuery or ExecuteBatchNonQuery holds the write lock. The
                            // connection itself opens inside Fill, after the lock is held.
                            DbLock.EnterReadLock();
                            DataTable dt = new DataTable();
                            adapter.Fill(dt);
                            return dt;
                        }
                        finally
                        {
                            DbLock.ExitReadLock();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行单条sql语句
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>返回受影响的行数</returns>
        public static int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// 执行带参的单条sql语句
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回受影响的行数</returns>
        public static int ExecuteNonQuery(string sql, IList<SQLiteParameter> parameters)
        {
            // Blank sql is not executed and reports 0 affected rows.
            if (string.IsNullOrWhiteSpace(sql))
            {
                return 0;
            }

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionStr))
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    if (parameters != null && parameters.Count > 0)
                    {
                        foreach (SQLiteParameter parameter in parameters)
                        {
                            // Null entries in the list are skipped instead of being added.
                            if (parameter == null)
                            {
                                continue;
                            }
                            command.Parameters.Add(parameter);
                        }
                    }
                    // The connection is opened before the write lock is taken, so only the
                    // statement itself runs under the exclusive lock.
                    connection.Open();
                    try
                    {
                        DbLock.EnterWriteLock();

                        // Returns the count SQLite reports for this statement; for example, an
                        // UPDATE that matched three rows returns 3.
                        return command.ExecuteNonQuery();
                    }
                    finally
                    {
                        DbLock.ExitWriteLock();
                    }
                }
            }
        }

        /// <summary>
        /// 批量执行带参数的sql语句
        /// </summary>
        /// <param name="batchSqlList">带参数的sql语句数组</param>
        /// <returns></returns>
        public static int ExecuteBatchNonQuery(IList<KeyValuePair<string, SQLiteParameter[]>> batchSqlList)
        {
            // A null or empty batch returns 0 without opening a connection.
            if (batchSqlList == null || batchSqlList.Count == 0)
            {
                return 0;
            }

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionStr))
            {
                connection.Open();

                try
                {
                    // The write lock covers the whole transaction, so no Get or other locked write
                    // in this process runs between the batch's statements.
                    DbLock.EnterWriteLock();
                    // All entries share one transaction. If any ExecuteNonQuery throws, Commit is
                    // skipped, disposing the transaction rolls back the earlier statements, and
                    // the exception reaches the caller.
                    using (SQLiteTransaction tr = connection.BeginTransaction())
                    {
                        //这个事务返回值不太总体描述insert update delete的个数,只能做个参数
                        int retVal = 0;
                        using (SQLiteCommand command = connection.CreateCommand())
                        {
                            foreach (KeyValuePair<string, SQLiteParameter[]> kv in batchSqlList)
                            {
                                //建议直接在调用的地方以parameter.ParameterName = "@参数名称"
                                //的方式设置参数
                                if (kv.Key == null)
                                {
                                    continue;
                                }
                                // One command object is reused for every entry, and its text is
                                // replaced each time; entries with a null key are skipped before
                                // this point.
                                command.CommandText = kv.Key;
                                if (kv.Value != null && kv.Value.Length > 0)
                                {
                                    command.Parameters.AddRange(kv.Value);
                                }
                                // Counts add up across entries: an insert of 1 row followed by an
                                // update of 2 rows gives 3.
                                retVal += command.ExecuteNonQuery();
                                // Cleared after each entry so that one statement's parameters are
                                // not bound to the next.
                                command.Parameters.Clear();
                            }
                        }
                        tr.Commit();
                        return retVal;
                    }
                }
                finally
                {
                    DbLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 批量执行sql语句
        /// </summary>
        /// <param name="lstSql">sql语句列表</param>
        public static int ExcuteBatchSql(List<string> lstSql)
        {
            // Unlike the other write helpers, this one takes no DbLock and binds no parameters;
            // the statements run as plain text.
            SQLiteConnection connection = new SQLiteConnection(ConnectionStr);
            connection.Open();
            SQLiteCommand command = new SQLiteCommand(connection);
            SQLiteTransaction transaction = connection.BeginTransaction();
            int i = 0;
            try
            {
                // A null lstSql throws inside the try, so it is logged and 0 is returned. Any
                // failing statement stops the loop and jumps to the catch before Commit.
                foreach (var sql in lstSql)
                {
                    command.CommandText = sql;
                    i += command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is rolled back, so no rows were changed.
                i = 0;
                Logger.WriteLineError(ex.ToString());
            }
            finally
            {
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            // On success this is the sum of every statement's affected rows: two deletes removing
            // 4 and 1 rows return 5.
            return i;
        }
        #endregion
    }
}
