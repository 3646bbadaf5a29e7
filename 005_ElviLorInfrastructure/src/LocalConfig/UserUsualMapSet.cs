/*
 * Pairs a UserHabitType with an on/off flag; both are set by the constructor and stay changeable
 * through public setters.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.LocalConfig
{
    /// <summary>
    /// 用户常见次序表
    /// </summary>
    public class UserUsualMapSet
    {
        public UserHabitType HabitType { get; set; }
        public bool IsOn { get; set; }
        public UserUsualMapSet(UserHabitType habitType, bool isOn)
        {
            HabitType = habitType;
            IsOn = isOn;
        }
    }
}
