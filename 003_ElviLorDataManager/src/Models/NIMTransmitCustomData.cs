/*
 * Reads a forwarded-message record from a JsonString into six string properties. Parse returns
 * null for null input or any failure while reading.
 */
using ElviLor.Infrastructure.Utilities;
using System;

namespace ElviLor.DataManager.Models {
    public class NIMTransmitCustomData {
        public string Content { get; set; }
        public string ImgUrl { get; set; }
        public string Oid { get; set; }
        public string RoomId { get; set; }
        public string RoomName { get; set; }
        public string Type { get; set; }

        public static NIMTransmitCustomData Parse(JsonString js) {
            try {
 
                if (js != null)
                {
                    // Values are copied key by key with no checks, so Type and the other fields
                    // stay plain strings for callers to interpret.
                    var result = new NIMTransmitCustomData
                    {
                        Content = js.Get("content"),
                        ImgUrl = js.Get("imgUrl"),
                        RoomName = js.Get("roomName"),
                        RoomId = js.Get("roomId"),
                        Oid = js.Get("oid"),
                        Type = js.Get("type")
                    };
                    return result;
                }
            }
            catch (Exception ex) {
                // The exception is logged to the console and swallowed, and control reaches the
                // null return below.
                Console.WriteLine("NIMTransmitCustomData:" + ex);
            }

            return null;
        }
    }
}
