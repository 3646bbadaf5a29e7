/*
 * Keeps one UserHabit per UserHabitType in a dictionary mirrored to UserHabit.json under
 * ServiceManager.UserDataRootPath. The dictionary is loaded lazily on first access through the
 * Habits property. Both public methods hold Locker while touching it, so loading, reading and
 * rewriting never overlap between threads. Each AddOrUpdate serializes the whole collection again
 * as a JSON list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 一条用户习惯
    /// </summary>
    public class UserHabit
    {
        /// <summary>
        /// 习惯类型
        /// </summary>
        public UserHabitType HabitType { get; set; }

        /// <summary>
        /// 习惯内容（多为 JSON）
        /// </summary>
        public string HabitInfo { get; set; }
    }

    /// <summary>
    /// 用户习惯的保存与读取，存于用户数据目录的 UserHabit.json
    /// </summary>
    public static class UserHabitMap
    {
        private static readonly object Locker = new object();
        private static Dictionary<UserHabitType, UserHabit> _habits;

        private static string CurrentFilePath
        {
            // Recomputed on every access, so it follows the current value of UserDataRootPath.
            get { return Path.Combine(ServiceManager.UserDataRootPath, "UserHabit.json"); }
        }

        private static Dictionary<UserHabitType, UserHabit> Habits
        {
            get
            {
                // _habits is assigned before the file is read, so a read or parse failure leaves
                // the map empty or partly filled and it is not reloaded later; the next successful
                // AddOrUpdate then writes only what is in memory.
                if (_habits == null)
                {
                    _habits = new Dictionary<UserHabitType, UserHabit>();
                    try
                    {
                        if (File.Exists(CurrentFilePath))
                        {
                            var list = JsonConvert.DeserializeObject<List<UserHabit>>(File.ReadAllText(CurrentFilePath));
                            foreach (var habit in list ?? new List<UserHabit>())
                            {
                                // If the file repeats a type, the later entry wins.
                                _habits[habit.HabitType] = habit;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLineError("UserHabitMap load failed:{0}", ex.Message);
                    }
                }
                return _habits;
            }
        }

        /// <summary>
        /// 读取某类习惯，没有时为 null
        /// </summary>
        public static UserHabit GetHabitByType(UserHabitType habitType)
        {
            lock (Locker)
            {
                UserHabit habit;
                // Returns the stored instance itself; changing it alters the in-memory map without
                // saving it.
                return Habits.TryGetValue(habitType, out habit) ? habit : null;
            }
        }

        /// <summary>
        /// 新增或更新某类习惯并保存，返回是否保存成功
        /// </summary>
        public static bool AddOrUpdate(UserHabitType habitType, string habitInfo)
        {
            lock (Locker)
            {
                // Memory is updated before the write, so after a false result the new value is
                // still returned by GetHabitByType for the rest of the process.
                Habits[habitType] = new UserHabit { HabitType = habitType, HabitInfo = habitInfo };
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(CurrentFilePath));
                    File.WriteAllText(CurrentFilePath, JsonConvert.SerializeObject(Habits.Values.ToList()));
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("UserHabitMap save failed:{0}", ex.Message);
                    return false;
                }
            }
        }
    }
}
