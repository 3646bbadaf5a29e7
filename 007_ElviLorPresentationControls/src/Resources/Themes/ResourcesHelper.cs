/*
 * Loads the application's themes from pack resource dictionaries into
 * Application.Current.Resources, using a folder chosen by the client software. Static style files
 * are merged directly. Each skin's colour file is also merged, and its keys are copied into a
 * per-skin table. Subscribing to the skin-change event lets ApplySkin write the chosen skin's
 * colours straight into the application resources, both at startup from the saved user habit and
 * on every later change. Each call to LoadThemes merges every file again and subscribes again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.Controls.Resources.Themes
{
    public class ResourcesHelper
    {
        /// <summary>
        /// The software folder and then the relative file path are appended to this base.
        /// </summary>
        private const string Prefix = "pack://application:,,,/ElviLor.Presentation.Controls;component/Resources/Themes/";

        /// <summary>
        /// Maps a skin's integer value to the keys and values taken from that skin's colour file.
        /// </summary>
        private static readonly Dictionary<int, Dictionary<object, object>> DynamicDictionary;

        static ResourcesHelper()
        {
            DynamicDictionary = new Dictionary<int, Dictionary<object, object>>(4);
            Array ar = Enum.GetValues(typeof(SkinEnum));
            // The table holds one entry for each SkinEnum value; two names that share a value
            // would make Add throw.
            foreach (int i in ar)
            {
                DynamicDictionary.Add(i, new Dictionary<object, object>(128));
            }
        }

        /// <summary>
        /// Order matters: when merged dictionaries define the same key, WPF uses the one added
        /// last.
        /// </summary>
        private static void GetDefaultResourcePaths(out List<string> staticPaths, out List<KeyValuePair<SkinEnum,string>> dynamicPaths)
        {
            staticPaths = new List<string>
            {
                "Default/Color.xaml",
                "Default/ContextMenu.xaml",
                "Default/ScrollViewer.xaml",
                "Default/SearcherBox.xaml",
                "Default/Common.xaml",
                "Default/NumericUpDown.xaml",
                "Default/DataGrid.xaml",
                "Default/DataTemplates.xaml",
                "Default/TradeTemplates.xaml",
                "Default/TabControl.xaml",
                "Default/ToggleButton.xaml",
                "Default/Calendar.xaml",
                "Default/SciChart.xaml",
            };

            dynamicPaths = new List<KeyValuePair<SkinEnum, string>>
            {
                new KeyValuePair<SkinEnum, string>(SkinEnum.BlackSkin,"Black/Color.xaml"),
                new KeyValuePair<SkinEnum, string>(SkinEnum.WhiteSkin,"White/Color.xaml"),
            };
        }

        /// <summary>
        /// Example: CyneVioGeneral gives Prefix + "CyneVioGeneral/Default/Color.xaml"; every other
        /// software gives Prefix + "Base/…".
        /// </summary>
        private static string GetPreFix(Software software)
        {
            switch (software)
            {
                case Software.CyneVioGeneral:
                    return Prefix + "CyneVioGeneral/";
                default:
                    return Prefix + "Base/";
            }
        }

        public static void LoadThemes()
        {
            using (new Performance("LoadLayoutAndThemes"))
            {
                List<string> staticResourcePaths;
                List<KeyValuePair<SkinEnum, string>> dynamicResourcePaths;
                GetDefaultResourcePaths(out staticResourcePaths, out dynamicResourcePaths);

                string prefix = GetPreFix(ClientConfig.ClientSoftware);

                ResourceDictionary resource = Application.Current.Resources;
                // Exposes the per-skin table as an application resource under this key.
                resource["DynamicDictionary"] = DynamicDictionary;

                foreach (string path in staticResourcePaths)
                {
                    SetResources(resource, prefix + path);
                }

                // Merged in ascending skin order; the current skin's colours are then put over
                // them, at once and again on each change, before the views re-read their brushes.
                IOrderedEnumerable<KeyValuePair<SkinEnum, string>> sres = dynamicResourcePaths.OrderBy(x => (int)x.Key);

                foreach (KeyValuePair<SkinEnum, string> res in sres)
                {
                    SetDynamicResources(resource, (int)res.Key,prefix + res.Value);
                }

                EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(ApplySkin);

                // Starts from Black and switches only when the saved choice is White; a missing
                // record or any other value keeps it.
                UserHabit habit = UserHabitMap.GetHabitByType(UserHabitType.SkinInfo);
                if (habit != null)
                {
                    JsonString json = new JsonString(habit.HabitInfo);
                    // A missing "skin" entry yields the default int, which is not treated as White
                    // here.
                    int skin = json.TryGetValue<int>("skin");
                    if (skin == (int)SkinEnum.WhiteSkin)
                    {
                        ClientConfig.ChangeThemeSkin(SkinEnum.WhiteSkin);
                    }
                }
                ApplySkin(ClientConfig.CurrThemeSkin);
            }
        }

        /// <summary>
        /// Puts the skin's colours into the application's own resources, over the merged files.
        /// </summary>
        private static void ApplySkin(int skin)
        {
            // A skin number with no entry throws KeyNotFoundException. Keys are only written,
            // never removed, so a key that exists only in the previous skin keeps its old value.
            foreach (KeyValuePair<object, object> pair in DynamicDictionary[skin])
            {
                Application.Current.Resources[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Later files for the same skin overwrite earlier values for a shared key in that skin's
        /// table.
        /// </summary>
        private static void SetDynamicResources(ResourceDictionary resource, int skin, string path, UriKind kind= UriKind.RelativeOrAbsolute)
        {
            ResourceDictionary dic = SetResources(resource, path, kind);
            if (dic == null) return;

            foreach (object key in dic.Keys)
            {
                DynamicDictionary[skin][key] = dic[key];
            }
        }

        /// <summary>
        /// A dictionary that fails to load is not merged, and the null is returned so callers can
        /// skip it.
        /// </summary>
        private static ResourceDictionary SetResources(ResourceDictionary resource, string path, UriKind kind = UriKind.RelativeOrAbsolute)
        {
            ResourceDictionary dic = GetResourceDictionary(path, kind);
            if (dic != null) resource.MergedDictionaries.Add(dic);
            return dic;
        }

        /// <summary>
        /// Setting Source loads the file at once, so load errors surface here. An IOException is
        /// logged as not found, any other exception as an error, and both return null.
        /// </summary>
        private static ResourceDictionary GetResourceDictionary(string resourcePath, UriKind uriKind = UriKind.RelativeOrAbsolute)
        {
            try
            {
                return new ResourceDictionary
                {
                    Source = new Uri(resourcePath, uriKind)
                };
            }
            catch (System.IO.IOException)
            {
                Logger.WriteLineInfo("ResourceDictionary:{0} not found!", resourcePath);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Failed load ResourceDictionary from:{0} ,ex:{1}", resourcePath, ex);
            }
            return null;
        }
    }
}
