/*
 * Builds a strategy record from a JsonString by reading six keys into string properties. Parse is
 * the only construction path shown, and it returns null rather than throwing.
 */
using ElviLor.Infrastructure.Utilities;
using System;

namespace ElviLor.DataManager.Models
{
    public class NIMStrategyCustomData
    {
        public string StrategyName { get; set; }
        public string UpdateTime { get; set; }
        public string RoomName { get; set; }
        public string RoomId { get; set; }
        public string StrategyId { get; set; }

        public string SymbolName { get; set; }

        /// <summary>
        /// Each property takes whatever js.Get returns for its key. With a key such as "roomId"
        /// absent, that property holds the lookup's result as is, with no default filled in.
        /// </summary>
        public static NIMStrategyCustomData Parse(JsonString js)
        {
            try
            {

                // A null input skips construction and falls through to the final null return.
                if (js != null)
                {
                    var result = new NIMStrategyCustomData
                    {
                        StrategyName = js.Get("strategyName"),
                        UpdateTime = js.Get("updateTime"),
                        RoomName = js.Get("roomName"),
                        RoomId = js.Get("roomId"),
                        StrategyId = js.Get("strategyId"),
                        SymbolName = js.Get("symbolName")
                    };
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading keys is printed to the console and swallowed, so
                // callers cannot tell a failed parse from a null input.
                Console.WriteLine("NIMStrategyCustomData:" + ex);
            }

            return null;
        }
    }
}
