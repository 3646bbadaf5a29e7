/*
 * Turns an update-check JsonString into nullable ints and strings, using GetInt for numeric
 * fields, and formats all fields back as text.
 */
using ElviLor.Infrastructure.Utilities;
using System;

namespace ElviLor.DataManager.Models {
    public class UpdateInfo {
        public Int32? Error_No { get; set; }  //0成功
        public String Error_Info { get; set; }  //提示信息
        public Int32? FroceUpdate { get; set; } //是否强制更新
        public String UpdateUrl { get; set; }
        public Int32? HasUpdate { get; set; }  //是否有新版本
        public String UpdateTip { get; set; }  //更新提
        public String LastestVer { get; set; } //最新版本
        public Int32? UpdateType { get; set; } //更新持续

        /// <summary>
        /// Unlike the other Parse methods, this has no try/catch, so an exception from js.Get
        /// propagates to the caller.
        /// </summary>
        public static UpdateInfo Parse(JsonString js) {
            if (js == null) return null;

            return new UpdateInfo {
                Error_No = GetInt(js.Get("error_no")),
                Error_Info = js.Get("error_info"),
                FroceUpdate = GetInt(js.Get("froceUpdate")),
                UpdateUrl = js.Get("updateUrl"),
                HasUpdate = GetInt(js.Get("hasUpdate")),
                UpdateTip = js.Get("updateTip"),
                LastestVer = js.Get("lastestVer"),
                UpdateType = GetInt(js.Get("updateType"))
            };
        }

        /// <summary>
        /// Returns null rather than zero for unusable input. For example, "12" gives 12, while "",
        /// "abc" and "99999999999" (which overflows Int32 and fails TryParse) all give null.
        /// </summary>
        public static Int32? GetInt(String str) {
            if (!String.IsNullOrEmpty(str)) {
                Int32 val;
                if (Int32.TryParse(str, out val)) {
                    return val;
                }
            }

            return null;
        }

        /// <summary>
        /// Null fields print as empty text, since String.Format writes null arguments as empty
        /// strings.
        /// </summary>
        public override string ToString() {
            return String.Format("error_no:{0}, error_info:{1}, froceUpdate:{2}, updateUrl:{3}, hasUpdate:{4}, updateTip:{5}, lastestVer:{6}, updateType:{7}"
                   , Error_No, Error_Info, FroceUpdate, UpdateUrl, HasUpdate, UpdateTip, LastestVer, UpdateType);
        }
    }
}
