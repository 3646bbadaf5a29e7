/*
 * Keeps one long-lived TCP connection to an A-share quote push server. Over it, the class sends
 * JSON subscribe and unsubscribe requests for contract ids, and turns NUL-separated pushed frames
 * into quote message objects raised through OnReceiveQuoteMsg. The static constructor runs Init,
 * which creates the LongTcpClient, starts a heartbeat and wires the client's receive, error and
 * connected events. Subscribe and Unsubscribe turn contract ids into symbol.market strings through
 * the contract cache and keep SubscriberDictionary in step under subLock. The connected handler
 * replays that dictionary so recorded subscriptions are sent again after a connect.
 * Client_OnReceive hands each frame to a parser chosen by its first field, and any exception there
 * goes to OnError, which Init also hooks to the logger.
 */
using ElviLor.Core;
using ElviLor.DataManager.DataCache;
using ElviLor.DataManager.Msg.AStock;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviLor.DataManager.TCP
{
    public static partial class AStockPushQuoteSubscriber
    {
        /// <summary>
        /// Separator between fields of a received frame; Client_OnReceive splits on it, so field 0
        /// is the message type and the parsers read fixed positions after it.
        /// </summary>
        private const char BREAK = '\0';
        /// <summary>
        /// Passed to LongTcpClient together with host and port; any framing it implies is handled
        /// inside that client.
        /// </summary>
        private const string PACKET_HEADER = "HQSR";
        private static readonly string Host = ServiceManager.AppSettings("AStockPushHost", "subquote.quotes.example");
        /// <summary>
        /// int.Parse throws on a non-numeric setting, and because this runs during type
        /// initialization, the first use of the class then fails.
        /// </summary>
        private static readonly int Port = int.Parse(ServiceManager.AppSettings("AStockPushPort", "8991"));

        /// <summary>
        /// Sent as niuguToken in the heartbeat and in every subscribe and unsubscribe request.
        /// </summary>
        private static readonly string token = "YOUR_QUOTE_TOKEN";

        /// <summary>
        /// Single shared connection, null until Init creates it; Subscribe, Unsubscribe,
        /// SendFixedSubscription and Close each check it before use.
        /// </summary>
        private static LongTcpClient _client;

        /// <summary>
        /// Maps a page type to the set of subscribed contract ids. Subscribe, Unsubscribe and
        /// UnSubscribeAll change it under subLock, and client_OnConnected reads it to resend
        /// subscriptions. 16 is only the initial capacity.
        /// </summary>
        private static readonly Dictionary<AStockPushMsgType, HashSet<long>> SubscriberDictionary =
            new Dictionary<AStockPushMsgType, HashSet<long>>(16);

        /// <summary>
        /// 订阅
        /// </summary>
        private static object subLock = new object();

        /// <summary>
        /// Init adds OnPushError to this event, so errors are logged even when no outside handler
        /// is attached.
        /// </summary>
        public static event Action<Exception> OnError; //socket错误

        /// <summary>
        /// Raised once per parsed frame; heartbeats and frames whose parser returns null are not
        /// raised.
        /// </summary>
        public static event Action<IAStockMsg> OnReceiveQuoteMsg;//接受报价

        public static bool Initialized { get; private set; }

        static AStockPushQuoteSubscriber()
        {
            // Any first access to the class connects, so callers do not need to call Init before
            // subscribing.
            Init();
        }

        public static void Init()
        {
            try
            {
                // Returns early once a full Init has succeeded, so repeated calls do not create a
                // second client.
                if (Initialized) return;

                Initialized = false;
                if (_client != null)
                {
                    return;
                }

                _client = new LongTcpClient(Host, Port, PACKET_HEADER);
                _client.Connect();
                var obj = new JsonString();
                obj.Set("msgType", "0");
                obj.Set("niuguToken", token);
                // The heartbeat is msgType 0 with the token, and 3000 is handed to LongTcpClient
                // as the interval argument. Heartbeat replies are dropped in Client_OnReceive.
                _client.StartHeartBeat(obj.ToString(), 3000);

                _client.OnReceive += Client_OnReceive;
                _client.OnError += RaiseError;
                Initialized = true;

                // On each connect, client_OnConnected resends every subscription recorded in
                // SubscriberDictionary.
                _client.OnConnected += client_OnConnected;
                OnError += OnPushError;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the static constructor does not fail
                // from here.
                Logger.WriteLineError(ex.ToString());
            }
        }

        private static void OnPushError(Exception obj)
        {
            Logger.WriteLineError(obj.ToString());
        }

        /// <summary>
        /// Subscribes the fixed symbol 600000.SH on the RealTimePageEx page. Unlike Subscribe, it
        /// records nothing in SubscriberDictionary, so client_OnConnected does not resend it after
        /// a reconnect. The result is whatever LongTcpClient.Send returns.
        /// </summary>
        public static bool SendFixedSubscription()
        {
            if (_client == null)
            {
                return false;
            }

            var obj = new JsonString();
            obj.Set("msgType", "1");
            // A fresh GUID in its 32-hex-digit "N" form is generated for every request, so
            // deviceID is not reused between requests.
            obj.Set("deviceID", Guid.NewGuid().ToString("N"));
            obj.Set("niuguToken", token);
            obj.Set("version",  ApiUrls.GetVersion());
            obj.Set("packType", ApiUrls.GetPackType());
            obj.Set("packettype", 1);
            obj.Set("symbols", "600000.SH");
            obj.Set("pageID", (int)AStockPushMsgType.RealTimePageEx);
            var msg = obj.ToString();
            return _client.Send(msg);
        }

        private static void client_OnConnected(LongTcpClient client)
        {
            try
            {
                // Only a live connection gets the replay; otherwise nothing is sent.
                if(client.Connected==false)
                {
                    return;
                }

                foreach (var pair in SubscriberDictionary)
                {
                    // The array is copied from the set first, and Subscribe then finds every id
                    // already recorded, so the dictionary content stays the same; each page goes
                    // out as one request holding all its ids.
                    Subscribe(pair.Key, pair.Value.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("AStock_client_OnConnected" + ex.ToString());
            }
        }

        public static void Close()
        {
            if (_client == null)
            {
                return;
            }
            // Drops the connection but keeps _client and Initialized, so a later Init returns
            // early and does not build a new client.
            _client.ForceDisConnect(false);
        }

        /// <summary>
        /// Bridges LongTcpClient errors and parse errors to OnError. A null error is ignored, and
        /// an exception thrown by a handler is logged here instead of going back to the caller.
        /// </summary>
        private static void RaiseError(Exception obj)
        {
            if (obj == null)
                return;

            try
            {
                if (OnError != null)
                {
                    OnError(obj);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a msgType 1 request for the given ids, records them under pageID, then sends it.
        /// An empty array returns true without sending, and a null array throws inside the try and
        /// returns false. Ids are recorded before Send, so they are resent on the next connect even
        /// if this Send fails. Ids missing from the contract cache are left out of the symbols
        /// string but are still recorded.
        /// </summary>
        public static bool Subscribe(AStockPushMsgType pageID, params long[] contracts)
        {
            try
            {
                if (_client == null)
                {
                    return false;
                }

                if (contracts.Length <= 0)
                {
                    return true;
                }

                var obj = new JsonString();
                obj.Set("msgType", "1");
                obj.Set("deviceID", Guid.NewGuid().ToString("N"));
                obj.Set("niuguToken", token);
                obj.Set("version", ApiUrls.GetVersion());
                obj.Set("packType", ApiUrls.GetPackType());
                obj.Set("packettype", 1);
                // For ids 5 and 8 where only 5 is cached, with Symbol S and market M, this yields
                // "S.M".
                var symbol = GetSymbolsFormIds(contracts);
                obj.Set("symbols",symbol);
                obj.Set("pageID", (int)pageID);
                var msg = obj.ToString();
                // Changes to the shared sets happen under the same lock that Unsubscribe and
                // UnSubscribeAll take.
                lock (subLock)
                {
                    if (SubscriberDictionary.ContainsKey(pageID) == false)
                    {
                        SubscriberDictionary.Add(pageID, new HashSet<long>());
                    }
                    foreach (var contractCode in contracts)
                    {
                        if (SubscriberDictionary[pageID].Contains(contractCode) == false)
                        {
                            SubscriberDictionary[pageID].Add(contractCode);
                        }
                    }
                }

                return _client.Send(msg);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 取消pageID下指定合约的订阅
        /// </summary>
        public static bool Unsubscribe(AStockPushMsgType pageID, params long[] contracts)
        {
            try
            {
                // Unlike Subscribe, a null or empty id list returns false and sends nothing.
                if (_client == null || contracts == null || contracts.Length <= 0)
                {
                    return false;
                }

                var obj = new JsonString();
                obj.Set("msgType", "2");
                obj.Set("deviceID", Guid.NewGuid().ToString("N"));
                obj.Set("niuguToken", token);
                obj.Set("version", ApiUrls.GetVersion());
                obj.Set("packType", ApiUrls.GetPackType());
                obj.Set("packettype", 1);
                obj.Set("symbols", GetSymbolsFormIds(contracts));
                obj.Set("pageID", (int)pageID);
                // Ids are removed from the record even if the Send below fails, so they are not
                // resent on reconnect. A pageID that was never subscribed skips this step and
                // still sends the request.
                lock (subLock)
                {
                    if (SubscriberDictionary.ContainsKey(pageID))
                    {
                        foreach (var contractCode in contracts)
                        {
                            SubscriberDictionary[pageID].Remove(contractCode);
                        }
                    }
                }

                return _client.Send(obj.ToString());
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends one unsubscribe per recorded page and empties each set. The keys stay, so every
        /// page remains in the dictionary with an empty set.
        /// </summary>
        public static bool UnSubscribeAll()
        {
            try
            {
                lock (subLock)
                {
                    var keys = SubscriberDictionary.Keys.ToArray();
                    foreach (var key in keys)
                    {
                        if (SubscriberDictionary.ContainsKey(key))
                        {
                            // Unsubscribe takes subLock again on the same thread, which a C# lock
                            // allows, so this nested call does not deadlock. A page whose set is
                            // already empty makes Unsubscribe return false without sending.
                            Unsubscribe(key, SubscriberDictionary[key].ToArray());
                            SubscriberDictionary[key].Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return false;
        }


        private static void Client_OnReceive(string obj)
        {
            try
            {
                if (String.IsNullOrEmpty(obj) || String.IsNullOrWhiteSpace(obj))
                {
                    return;
                }
                // Trailing newlines are stripped before splitting, so the last field carries no
                // line ending.
                var tmpMsg = obj.TrimEnd('\n');
                if (String.IsNullOrEmpty(tmpMsg) || String.IsNullOrWhiteSpace(tmpMsg))
                {
                    return;
                }
                var aStockRspMsgArr = tmpMsg.Split(BREAK);
                // Field 0 must be an integer; text such as "abc" makes Convert.ToInt32 throw, and
                // the catch passes that to RaiseError. An integer with no matching case falls
                // through the switch, and nothing is raised.
                var msgTytype = (AStockPushMsgType)Convert.ToInt32(aStockRspMsgArr.FirstOrDefault());
                if (msgTytype == AStockPushMsgType.HeartBeatType)
                {
                    return;
                }


                IAStockMsg msg = null;
                switch (msgTytype)
                {
                    case AStockPushMsgType.TradePage://交易报价
                        msg = ToQuoteMsg(aStockRspMsgArr, msgTytype);
                        break;
                    case AStockPushMsgType.RealTimePageEx://Level2报价
                        msg = ToRealTimePageEx(aStockRspMsgArr, msgTytype);
                        break;
                    case AStockPushMsgType.MasterListQuote://特用报价
                        msg = ToMasterListPage(aStockRspMsgArr, msgTytype);
                        break;
                    // Index page frames are recognized but not parsed, so msg stays null and
                    // nothing is raised.
                    case AStockPushMsgType.IndexPage://板块指数报价
                        break;
                }

                if (msg != null && OnReceiveQuoteMsg != null)
                {
                    OnReceiveQuoteMsg(msg);
                }
            }
            catch (Exception ex)
            {
                // Parse failures reach OnError, which by default logs them, and the frame is
                // dropped.
                RaiseError(ex);
            }
        }

        /// <summary>
        /// 转化为交易报价
        /// </summary>
        private static IAStockMsg ToQuoteMsg(string[] arr,AStockPushMsgType messageType)
        {
            // Needs at least 7 fields; it reads fields 1, 2, 4 and 6 and skips 3 and 5.
            if (arr == null || arr.Length < 7)
            {
                return null;
            }
            var msg = new AStockNavitagionQuoteMsg
                      {
                          ResponseType = messageType,
                          Symbol = arr[1],
                          Market = Utility.ParseEnum<Market>(arr[2], Market.SZ, false),
                          LastPx = arr[4],
                          UpdownRate = arr[6],
                      };
            return msg;
        }

        /// <summary>
        /// Builds the detail message from a frame of at least 15 fields, reading fields 1 to 13:
        /// field 12 holds trades and field 13 holds depth levels.
        /// </summary>
        private static IAStockMsg ToRealTimePageEx(string[] arr,AStockPushMsgType messageType)
        {
            if (arr == null || arr.Length < 15)
            {
                return null;
            }

            AStockTranscationModel transcation = null;
            var tranStr = arr[12]; //成功明细
            // Trades arrive as records separated by ';', each made of comma fields. A record needs
            // at least 5 fields, and field 0 is not used: "a,09:30:01,10.50,200,B" gives Time
            // 09:30:01, Price 10.50, Vol 200 and Bs B. Records without a comma, or with fewer
            // fields, are skipped, and the model is created only when at least one record
            // survives.
            if (tranStr.Contains(","))
            {
                var entityArr = tranStr.Split(';');
                var list = new List<AStockTranscationEntity>(entityArr.Length);
                foreach (var str in entityArr)
                {
                    if (str.Contains(","))
                    {
                        var subArr = str.Split(',');
                        if (subArr.Length < 5)
                        {
                            continue;
                        }
                        list.Add(new AStockTranscationEntity
                        {
                            Time = subArr[1],
                            Price = subArr[2],
                            Vol = subArr[3],
                            Bs = subArr[4],
                        });
                    }
                }
                if (list.Count > 0)
                {
                    transcation = new AStockTranscationModel
                                  {
                                      Data = list
                                  };
                }
            }

            var fiveMarketStr = arr[13]; //五档行情
            // Depth levels use the same ';' and ',' layout as label,price,volume, for example
            // "bid0,10.49,300". The label picks which price and volume pair of properties is set,
            // and unknown labels are ignored.
            if (fiveMarketStr.Contains(","))
            {
                var fiveMarketArr = fiveMarketStr.Split(';');
                foreach (var str in fiveMarketArr)
                {
                    if (str.Contains(","))
                    {
                        var subArr = str.Split(',');
                        if (subArr.Length < 3)
                        {
                            continue;
                        }
                        // Created here when no trade survived, so depth data alone still yields a
                        // transaction model.
                        if (transcation == null)
                        {
                            transcation = new AStockTranscationModel();
                        }
                        switch (subArr[0])
                        {
                            case "ask0":
                                transcation.Bid1P = subArr[1];
                                transcation.Bid1V = subArr[2];
                                break;
                            case "ask1":
                                transcation.Bid2P = subArr[1];
                                transcation.Bid2V = subArr[2];
                                break;
                            case "ask2":
                                transcation.Bid3P = subArr[1];
                                transcation.Bid3V = subArr[2];
                                break;
                            case "ask3":
                                transcation.Bid4P = subArr[1];
                                transcation.Bid4V = subArr[2];
                                break;
                            case "ask4":
                                transcation.Bid5P = subArr[1];
                                transcation.Bid5V = subArr[2];
                                break;
                            case "bid0":
                                transcation.Ask1P = subArr[1];
                                transcation.Ask1V = subArr[2];
                                break;
                            case "bid1":
                                transcation.Ask2P = subArr[1];
                                transcation.Ask2V = subArr[2];
                                break;
                            case "bid2":
                                transcation.Ask3P = subArr[1];
                                transcation.Ask3V = subArr[2];
                                break;
                            case "bid3":
                                transcation.Ask4P = subArr[1];
                                transcation.Ask4V = subArr[2];
                                break;
                            case "bid4":
                                transcation.Ask5P = subArr[1];
                                transcation.Ask5V = subArr[2];
                                break;
                        }
                    }
                }
            }
            // The previous close from field 9 is passed to GetColorString with the last, open,
            // high and low prices; volume, change and change rate are copied as text.
            var preClose = arr[9];
            var retMsg = new AStockDetailMsg
                      {
                          ResponseType = messageType,
                          Symbol = arr[1],
                          Market = Utility.ParseEnum<Market>(arr[2], Market.SZ, false),
                          DateTime = arr[3],
                          LastPx = Utility.GetColorString(arr[4], preClose), //当前价
                          LiTotalVolume = arr[5], //当前总手
                          OpenP = Utility.GetColorString(arr[6], preClose), //今开
                          HighP = Utility.GetColorString(arr[7], preClose),
                          LowP = Utility.GetColorString(arr[8], preClose),
                          PreClose = preClose,
                          Updown = arr[10],
                          UpdownRate = arr[11],
                      };
            // AStockTransaction is left unset when neither trades nor depth produced anything.
            if (transcation!=null)
            {
                retMsg.AStockTransaction = transcation;
            }
            return retMsg;
        }

        /// <summary>
        /// Joins symbol.market pairs for the ids with commas. Ids not found in the cache are
        /// skipped, and if none are found the result is an empty string.
        /// </summary>
        private static string GetSymbolsFormIds(params long[] contracts)
        {
            if (contracts == null || contracts.Length <= 0)
            {
                return String.Empty;
            }
            var sb = new StringBuilder();
            foreach (var id in contracts)
            {
                var contract = GetAStockInfo(id);
                if (contract != null)
                {
                    var market = Utility.GetMarket(contract.DetailCategory);
                    sb.AppendFormat("{0}.{1},", contract.Symbol, market);
                }
            }
            // Ids 1 and 2 resolving to S1/M1 and S2/M2 build "S1.M1,S2.M2,", and Trim removes the
            // trailing comma to give "S1.M1,S2.M2".
            return sb.ToString().Trim(',');
        }

        private static IAStockMsg ToMasterListPage(string[] arr, AStockPushMsgType msgType)
        {
            // Needs at least 19 fields. Fields 1, 2 and 4 to 18 map in order to the message
            // properties, field 3 is skipped, and the prices stay as plain strings.
            if (arr == null || arr.Length < 19)
            {
                return null;
            }
            var msg = new AStockHqUserTQuoteMsg
                      {
                          ResponseType = msgType,
                          Symbol = arr[1],
                          Market = Utility.ParseEnum<Market>(arr[2], Market.SZ, false),
                          LastPx = arr[4],
                          LiTotalVolume = arr[5],
                          LiTotalValue = arr[6],
                          OpenP = arr[7],
                          HighP = arr[8],
                          LowP = arr[9],
                          PreClose = arr[10],
                          Updown = arr[11],
                          UpdownRate = arr[12],
                          Bid1P = arr[13],
                          Ask1P = arr[14],
                          TurnOverRate = arr[15],
                          Qratio = arr[16],
                          InnerVol = arr[17],
                          OuterVol = arr[18],
                      };
            return msg;
        }

        private static ContractInfo GetAStockInfo(long contractId)
        {
            var bag = DataCache.DataCache.AStockContractInfos;
            // A null cache returns null. Otherwise Any checks for a match and SingleOrDefault
            // returns it. Two cached entries with the same ContractId make SingleOrDefault throw,
            // and Subscribe or Unsubscribe then catch that and return false.
            if (bag != null && bag.Any(x => x.ContractId == contractId))
            {
                return bag.SingleOrDefault(x => x.ContractId == contractId);
            }
            return null;
        }
    }
}
