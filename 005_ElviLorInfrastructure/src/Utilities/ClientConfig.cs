/*
 * Holds client-wide runtime settings as static state: the product read once from configuration,
 * the current skin, and stored switch-type user habits. Changing the skin first updates the static
 * value, then stores it through UserHabitMap, and then publishes SetSkinChangeEvent through the
 * global EventAggregator.
 */
using System;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.LocalConfig;
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    /// 客户端运行时配置：产品、皮肤、开关类用户习惯
    /// </summary>
    public static class ClientConfig
    {
        /// <summary>
        /// Evaluated once on first access, so a later change to the Software setting has no effect
        /// in this process. CyneVioCloud is passed both as the default text and as the fallback
        /// value.
        /// </summary>
        private static readonly Lazy<Software> Software = new Lazy<Software>(() =>
            Utility.ParseEnum(ServiceManager.AppSettings("Software", Enums.Software.CyneVioCloud.ToString()), Enums.Software.CyneVioCloud, true));

        /// <summary>
        /// 当前产品，取自配置项 Software（默认 CyneVioCloud）
        /// </summary>
        public static Software ClientSoftware
        {
            get { return Software.Value; }
        }

        /// <summary>
        /// 当前皮肤（SkinEnum 的值）
        /// </summary>
        public static int CurrThemeSkin { get; private set; }

        /// <summary>
        /// 皮肤资源名前缀：Black 或 White
        /// </summary>
        public static string GetThemeHeader(int skin)
        {
            // Every skin value other than WhiteSkin gives "Black".
            return skin == (int)SkinEnum.WhiteSkin ? "White" : "Black";
        }

        /// <summary>
        /// 换肤：记下当前皮肤，保存为用户习惯，并发布 SetSkinChangeEvent
        /// </summary>
        public static void ChangeThemeSkin(SkinEnum skin)
        {
            // The value is set before publishing, so subscribers that read CurrThemeSkin already
            // see the new skin.
            CurrThemeSkin = (int)skin;
            // Saved as JSON such as {"skin":1}.
            UserHabitMap.AddOrUpdate(UserHabitType.SkinInfo, JsonConvert.SerializeObject(new { skin = (int)skin }));
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Publish(CurrThemeSkin);
        }

        /// <summary>
        /// 开关类用户习惯；没有保存过时为 null
        /// </summary>
        public static UserUsualMapSet GetBoolMapSet(UserHabitType habitType)
        {
            UserHabit habit = UserHabitMap.GetHabitByType(habitType);
            if (habit == null || string.IsNullOrEmpty(habit.HabitInfo))
            {
                return null;
            }
            // Malformed stored JSON makes Json.NET throw here.
            return JsonConvert.DeserializeObject<UserUsualMapSet>(habit.HabitInfo);
        }
    }
}
