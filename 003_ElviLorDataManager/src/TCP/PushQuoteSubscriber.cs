/*
 * Keeps one long-lived TCP link to the push server, sends it JSON subscribe and unsubscribe
 * requests, and turns the frames it pushes back into typed messages. Init builds the client,
 * starts a heartbeat and hooks its receive, error and connect events, and it must run first: the
 * public send methods return false if called before it. Subscriptions are remembered per page in a
 * lock-guarded dictionary, and general requests as encoded text, so client_OnConnected can replay
 * both when the link comes back. Incoming frames are split on the NUL character, the first field
 * picks a parser, and the result goes to OnReceiveQuoteMsg for quote messages or to
 * OnReceiveInternalMsg for all others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Msg;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.TCP
{
    public static class PushQuoteSubscriber
    {
        #region 属性
        /// <summary>
        /// Field separator of an incoming frame. Client_OnReceive splits on it, so field 0 is the
        /// message type and every parser below reads its fields by position.
        /// </summary>
        private const char BREAK = '\0';
        /// <summary>
        /// Page number (PageID cast to int) mapped to the contract ids subscribed for it. Every
        /// read and write happens under subLock, because subscription calls and the reconnect
        /// replay can reach it from different callers. A set keeps each contract once per page,
        /// however often it is subscribed.
        /// </summary>
        private static readonly Dictionary<int, HashSet<long>> SubscriberDictionary = new Dictionary<int, HashSet<long>>();
        private static object subLock = new object();
        /// <summary>
        /// The single push client. Close, Subscribe, UnSubscribeAll and Unsubscribe test it for
        /// null to tell whether Init has run.
        /// </summary>
        private static LongTcpClient longTcplient;
        /// <summary>
        /// TCP长链接初始化失败，请检查！
        /// </summary>
        public static event Action<Exception> OnError;
        /// <summary>
        /// 收到行情推送
        /// </summary>
        public static event Action<IMsg> OnReceiveQuoteMsg;
        /// <summary>
        /// 收到系统推送
        /// </summary>
        public static event Action<IMsg> OnReceiveInternalMsg;
        /// <summary>
        /// Packet header handed to the LongTcpClient constructor. Host and port are read from
        /// ApiUrls once, when the class is first used, so later changes there do not move an
        /// existing link.
        /// </summary>
        private static readonly string PACKET_HEADER = "IQHQ";
        private static readonly string host = ApiUrls.Host;
        private static readonly int port = ApiUrls.Port;
        /// <summary>
        /// Set false before the client is built and true once the heartbeat and the receive and
        /// error handlers are in place, so an exception from Connect leaves it false.
        /// </summary>
        public static bool Initialized;
        #endregion
        #region 公共方法


        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            try
            {
                // A second call (the push feed is started once per login) keeps the client and
                // its state.
                if (longTcplient != null)
                {
                    return;
                }
                // Reset first so that a failure in any step below leaves the flag false.
                Initialized = false;

                longTcplient = new LongTcpClient(host, port, PACKET_HEADER);
                longTcplient.Connect();
                // The heartbeat is a msgType 0 request encoded the same way as the subscribe
                // requests, so the server receives it as one more JSON message.
                JsonString cinJson = new JsonString();
                cinJson.Set("msgType", "0");
                cinJson.Set("content", "heartbeat");
                string heartbeatInfo = Utility.EncodeResponse(cinJson.ToString());

                // Hands the encoded heartbeat and the interval argument to the client. Replies
                // typed HeartBeatType are dropped in Client_OnReceive before any parsing.
                longTcplient.StartHeartBeat(heartbeatInfo, 3000);

                longTcplient.OnReceive += Client_OnReceive;
                longTcplient.OnError += RaiseError;
                Initialized = true;

                // Hooked only after the first Connect call, so its replay work applies to later
                // connects of this client.
                longTcplient.OnConnected += client_OnConnected;
                // OnPushError logs every error that RaiseError forwards. It is attached only when
                // Init gets this far.
                OnError += OnPushError;
            }
            catch (Exception ex)
            {
                // Failures are only logged, not rethrown. Callers learn the outcome from
                // Initialized.
                Logger.WriteLineError(ex.ToString());
            }
        }

        private static void OnPushError(Exception obj)
        {
            Logger.WriteLineError(obj.ToString());
        }


        /// <summary>
        /// Restores server-side state after the link comes up. It first sends the stored general
        /// requests, then every page's contract list, and then announces that the network is up.
        /// </summary>
        private static void client_OnConnected(LongTcpClient client)
        {

            try
            {
                // If the client reports that it is not connected, nothing is replayed and no
                // network-up event is published.
                if (!client.Connected)
                {
                    return;
                }
                // Each stored request is resent unchanged, and its send result is logged with the
                // key cast to PushMsgType.
                foreach (var keyValue in MsgSubList)
                {
                    var sendRet = client.Send(keyValue.Value);

                    Logger.WriteLineError("Begin ReConnect Send PushMsgType={0}, Send result is {1} ", (PushMsgType)keyValue.Key, sendRet);
                }
                // The copy is taken under subLock so the replay loop works on a fixed list while
                // other callers may still change the sets. Subscribe then takes the lock again for
                // each page.
                List<KeyValuePair<int, long[]>> snapshot;
                lock (subLock)
                    snapshot = SubscriberDictionary.Select(x => new KeyValuePair<int, long[]>(x.Key, x.Value.ToArray())).ToList();
                foreach (var keyValue in snapshot)
                {
                    // Resubscribing goes through Subscribe with the current login token, so each
                    // request gets a fresh reqID and the current version and packType. Re-adding
                    // the same ids leaves the sets unchanged. A page whose set was cleared yields
                    // an empty array, for which Subscribe returns true without sending.
                    var ret = Subscribe(TradeApi.uiService.LoginToken,  (PageID) keyValue.Key, keyValue.Value);

                    Logger.WriteLineError("Begin ReConnect Send result is {0},pageId={1}, contracts={2} ", ret, (PageID)keyValue.Key, string.Join(",", keyValue.Value.Select(x => x.ToString())));
                }
                // True is published on NetworkChangedEvent only after both replays. RaiseError
                // publishes false when the link is down.
                EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Publish(true);


                // Reachability of the quote host and of a user host is only logged. It does not
                // change the outcome.
                Logger.WriteLineError("Begin ReConnect hqHost can ping={0}",Utility.CheckInternetAvailable(host));
                Logger.WriteLineError("Begin ReConnect userHost can ping={0}", Utility.CheckInternetAvailable("user.example"));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("client_OnConnected" + ex.ToString());
            }
        }

        /// <summary>
        /// 关闭 
        /// </summary>
        public static void Close()
        {
            // Does nothing before Init. The client is forced to disconnect but the reference is
            // kept, so a later Init returns early and reuses this client.
            if (longTcplient == null)
                return;
            longTcplient.ForceDisConnect(true);
        }
        /// <summary>
        /// 错误回调推送,该方法透传了module中的OnError事件
        /// </summary>
        /// <param name="obj"></param>
        private static void RaiseError(Exception obj)
        {
            // A null exception is ignored, so neither the network-down event nor OnError fires.
            if (obj == null)
                return;
            try
            {
                // A link error leaves the client disconnected until it reconnects by itself.
                if (longTcplient != null && !longTcplient.Connected)
                {
                    EventAggregator.Instance.GetEvent<NetworkChangedEvent>().Publish(false);
                }
                // Parse errors from Client_OnReceive also arrive here. A bad frame therefore
                // publishes network-down only if the client also happens to be disconnected.
                if (OnError != null)
                {
                    OnError(obj);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by subscribers are swallowed here, so they do not propagate
                // back into the client or Client_OnReceive.
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        ///  发送订阅合约列表
        /// </summary>
        /// <param name="pageID">页面编号</param>
        /// <param name="contracts">合约Id列表</param>
        public static bool Subscribe(string userToken, PageID pageID, params long[] contracts)
        {
            // Returns false before Init or on any exception. It returns true without sending for
            // an empty list, and otherwise returns the result of Send. The contracts are added to
            // the page's set before sending, so they are replayed on reconnect even when this send
            // fails.
            try
            {
                if (longTcplient == null)
                {
                    Logger.WriteLineError("Begin subscrebe longTcplient is null or not connected");
                    return false;
                }
                // An empty list sends nothing and creates no page entry. A null array throws on
                // Length and is caught below, returning false.
                if (contracts.Length <= 0)
                {
                    return true;
                }
                var pageId = (int)pageID;
                JsonString cinJson = new JsonString();
                cinJson.Set("msgType", "1");
                // Each request gets a new GUID as reqID. Format N writes it as 32 hex digits with
                // no dashes.
                cinJson.Set("reqID", Guid.NewGuid().ToString("N"));
                cinJson.Set("userToken", userToken);
                cinJson.Set("version", ApiUrls.GetVersion());
                cinJson.Set("packType", ApiUrls.GetPackType());
                // Ids are written as "id," and the trailing comma is trimmed afterwards, so
                // contracts 101 and 205 give "101,205". An id repeated in the argument is sent
                // twice, but the set keeps it once.
                var sb = new System.Text.StringBuilder();
                cinJson.Set("pageID", pageId);
                // Adding under subLock keeps the dictionary consistent with the reconnect snapshot
                // and with the unsubscribe methods.
                lock (subLock)
                {
                    if (!SubscriberDictionary.ContainsKey(pageId))
                    {
                        SubscriberDictionary.Add(pageId, new HashSet<long>());
                    }
                    foreach (long t in contracts)
                    {
                        sb.AppendFormat("{0},", t);
                        if (!SubscriberDictionary[pageId].Contains(t))
                        {
                            SubscriberDictionary[pageId].Add(t);
                        }                        
                    }                    
                }
                // Encoding and sending happen after the lock is released.
                cinJson.Set("contracts", sb.ToString().Trim(','));
                var msg = Utility.EncodeResponse(cinJson.ToString());
                return longTcplient.Send(msg);

            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// 取消全部订阅
        /// </summary>
        public static bool UnSubscribeAll(string userToken, PageID pageId)
        {
            // Sends a clear request (isClear 1, with no contract list and no page) and empties
            // only the local set for pageId. Sets of other pages stay and are replayed on the next
            // reconnect. Returns false before Init or on an exception.
            try
            {
                if (longTcplient == null) return false;

                JsonString cinJson = new JsonString();
                cinJson.Set("msgType", "2");
                cinJson.Set("reqID",  Guid.NewGuid().ToString("N"));
                cinJson.Set("userToken", userToken);
                cinJson.Set("isClear", 1);
                cinJson.Set("version", ApiUrls.GetVersion());
                cinJson.Set("packType", ApiUrls.GetPackType());
                var msg = Utility.EncodeResponse(cinJson.ToString());
                int pageIdTmp = (int)pageId;

                // The page entry is cleared, not removed, so its key remains and a reconnect
                // replays nothing for it.
                lock (subLock)
                    if (SubscriberDictionary.ContainsKey(pageIdTmp))
                    {
                        SubscriberDictionary[pageIdTmp].Clear();
                    }
                return longTcplient.Send(msg);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 取消pageId关联的所有订阅
        /// </summary>
        public static bool UnsubscribeAllByPageId(string userToken, PageID pageId)
        {
            // Takes the page's contracts out of the local set and sends one unsubscribe request
            // that lists them. Returns false without sending when the page has no entry or an
            // empty set.
            try
            {
                int pageId1 = (int)pageId;
                List<long> pageIdSubs = null;

                // The set is copied and cleared in one locked step, so a concurrent Subscribe
                // cannot add a contract in between that would then be cleared without being
                // unsubscribed.
                lock (subLock)
                    if (SubscriberDictionary.ContainsKey(pageId1))
                    {
                        pageIdSubs = SubscriberDictionary[pageId1].ToList();
                        SubscriberDictionary[pageId1].Clear();
                    }

                if (pageIdSubs == null || pageIdSubs.Count <= 0)
                {
                    return false;
                }

                // The local set is already empty here, so even a failed send leaves those
                // contracts out of the reconnect replay.
                return SendUnsubscribe(userToken, pageIdSubs);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds a msgType 2 request with the ids joined by commas (101 and 205 give "101,205")
        /// and no page id. Both callers run it inside their try blocks, so an exception here
        /// becomes false there.
        /// </summary>
        private static bool SendUnsubscribe(string userToken, IEnumerable<long> contracts)
        {
            JsonString cinJson = new JsonString();
            cinJson.Set("msgType", "2");
            cinJson.Set("reqID", Guid.NewGuid().ToString("N"));
            cinJson.Set("userToken", userToken);
            cinJson.Set("version", ApiUrls.GetVersion());
            cinJson.Set("packType", ApiUrls.GetPackType());
            cinJson.Set("contracts", string.Join(",", contracts));

            var msg = Utility.EncodeResponse(cinJson.ToString());
            return longTcplient.Send(msg);
        }

        /// <summary>
        /// 取消pageId下指定合约的订阅
        /// </summary>
        public static bool Unsubscribe(string userToken, PageID pageId, params long[] contracts)
        {
            try
            {
                // Returns false before Init or for a null or empty list, and in those cases the
                // sets are left untouched.
                if (longTcplient == null || contracts == null || contracts.Length <= 0)
                {
                    return false;
                }
                int pageId1 = (int)pageId;
                // The ids are removed from the page's set when the page is known. The request is
                // sent either way, and Remove ignores ids that are not in the set.
                lock (subLock)
                    if (SubscriberDictionary.ContainsKey(pageId1))
                    {
                        foreach (var contract in contracts)
                        {
                            SubscriberDictionary[pageId1].Remove(contract);
                        }
                    }

                // The request names contracts only, not a page. The same contract subscribed under
                // another page stays in that page's local set.
                return SendUnsubscribe(userToken, contracts);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }

        public static bool SubscribeGeneral(string userToken)
        {
            // Sends the general subscription, with msgType taken from PushMsgType.SubGeneralType
            // and a fixed reqID. It stores the encoded text for reconnect replay and returns the
            // send result, or false on an exception.
            try
            {
                JsonString cinJson = new JsonString();
                cinJson.Set("msgType", (int)PushMsgType.SubGeneralType);
                cinJson.Set("userToken", userToken);
                cinJson.Set("version", ApiUrls.GetVersion());
                cinJson.Set("packType", ApiUrls.GetPackType());
                cinJson.Set("reqID", 107);
                var msg = Utility.EncodeResponse(cinJson.ToString());
                // Only the latest request for type 8 is kept for replay. Later calls replace the
                // stored one.
                MsgSubList[(int)PushMsgType.SubGeneralType] = msg;
                // The request is stored before sending, so it is replayed on reconnect even if
                // this send fails.
                return longTcplient.Send(msg);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Message type mapped to its already encoded subscribe request. It is replayed as-is on
        /// reconnect, so the user token inside it is the one from the latest call.
        /// </summary>
        private static Dictionary<int, string> MsgSubList = new Dictionary<int, string>();
        #endregion
        #region 私有方法
        /// <summary>
        /// 接受数据
        /// </summary>
        /// <param name="obj"></param>
        private static void Client_OnReceive(string obj)
        {
            // Empty or whitespace-only frames are dropped before any parsing.
            if (string.IsNullOrWhiteSpace(obj))
                return;
            try
            {
                if (string.IsNullOrWhiteSpace(obj))
                {
                    return;
                }
                // Splitting "a\0b\0c" gives {"a","b","c"}. A first field that is not numeric makes
                // Convert.ToInt32 throw, and the catch below passes that to RaiseError.
                var arr = obj.Split(BREAK);
                var msgType = (PushMsgType)Convert.ToInt32(arr.FirstOrDefault());
                if (msgType == PushMsgType.HeartBeatType)
                    return;
                IMsg msg = null;
                // The types listed without a parser (TradeSubType and the two MatchRole cases)
                // leave msg null, and so does any value not listed, so the frame is dropped.
                // Parsers also return null when a frame has fewer fields than they read.
                switch (msgType)
                {
                    case PushMsgType.QuoteMsgType:
                        msg = ToQuoteMsg(arr);
                        break;
                    case PushMsgType.CloudStrategyType:
                    case PushMsgType.LiveStrategyType:
                        msg = ToStrategyMsg(arr);
                        break;
                    case PushMsgType.StrategySubType:
                        msg = ToStrategySubMsg(arr);
                        break;
                    case PushMsgType.MarketEarlyWarnType:
                        msg = ToMarketEarlyWarnMsg(arr);
                        break;
                    case PushMsgType.SystemType:
                        msg = ToSystemMsg(arr);
                        break;
                    case PushMsgType.StopOrderType:
                        msg = ToStopOrderPushMsg(arr);
                        break;
                    case PushMsgType.SubGeneralType:
                        msg = ToGeneralMsg(arr);
                        break;
                    case PushMsgType.ExecutionReportType:
                        msg = ToExecutionReportMsg(arr);
                        break;
                    case PushMsgType.CloudPushType:
                        msg = ToCloudPushMsg(arr);
                        break;
                    case PushMsgType.ConOrderTriggerType:
                        msg = ToConOrderTriggerMsg(arr);
                        break;
                    case PushMsgType.VirtualReportType:
                        msg = ToVirtualReportMsg(arr);
                        break;
                    case PushMsgType.TradeLogType:
                        msg = ToTradeLogMsg(arr);
                        break;
                    case PushMsgType.TradeSubType:
                        break;
                    case PushMsgType.MatchRoleExpired:
                        break;
                    case PushMsgType.MatchRoleExcuted:
                        break;
                }

                if (msg == null)
                {
                    return;
                }


                // Routing is by runtime type: quote messages go to OnReceiveQuoteMsg and every
                // other parsed message to OnReceiveInternalMsg. A message with no subscriber is
                // discarded.
                if (msg is IQuoteMsg)//quote push
                {
                    if (OnReceiveQuoteMsg != null)
                    {
                        OnReceiveQuoteMsg(msg);
                    }
                }
                else
                {
                    if (OnReceiveInternalMsg != null)
                    {
                        OnReceiveInternalMsg(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse failure, such as a non-numeric value in a numeric field, is handed to
                // RaiseError instead of being thrown back into the client.
                RaiseError(ex);
            }
        }

        private static IQuoteMsg ToQuoteMsg(string[] arr)
        {
            // Quote frames need at least three fields before arr[1], the page id, is read. The
            // page then picks the positional layout for the rest, and pages not listed give null.
            if (arr == null || arr.Length <= 2)
            {
                return null;
            }

            // Eight page values share the short navigation layout. PcHq and PcUserStock both build
            // HqUserTQuoteMsg from the same 19 fields.
            switch ((PageID)Convert.ToInt32(arr[1]))
            {
                case PageID.Default:
                    return ToDefault(arr);
                case PageID.ContractDetail:
                    return ToContractDetail(arr);
                case PageID.PcHq:
                    return ToHqStock(arr);
                case PageID.PcUserStock:
                    return ToHqUserStock(arr);
                case PageID.Navigation:
                case PageID.Navigation2:
                case PageID.News_JinshiCategory:
                case PageID.BuySellModify:
                case PageID.Trade_Position:
                case PageID.CommodityClass:
                case PageID.BreedMenuTick:
                case PageID.Trade:
                    return ToNavigationQuote(arr);
            }
            return null;
        }

        private static IQuoteMsg ToHqUserStock(string[] arr)
        {
            // Needs 19 fields (indexes 0 to 18). Prices and rates stay strings. Volumes, hands and
            // Masukura are parsed as numbers, so a non-numeric value in one of them throws to
            // Client_OnReceive.
            if (arr.Length < 19)
            {
                return null;
            }

            return new HqUserTQuoteMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                PageID = (PageID)Convert.ToInt32(arr[1]),
                ContractId = Convert.ToInt32(arr[2]),
                LastPx = arr[3],
                CurrHands = Convert.ToInt64(arr[4]),
                BidVol1 = Convert.ToInt32(arr[5]),
                AskVol1 = Convert.ToInt32(arr[6]),
                TotalVolume = Convert.ToInt64(arr[7]),
                Updown = arr[8],
                UpdownRate = arr[9],
                Masukura = Convert.ToInt64(arr[10]),
                OpenPx = arr[11],
                HighPx = arr[12],
                LowPx = arr[13],
                PrecipitationFunds = arr[14],
                FundFlow = arr[15],
                BidPx1 = arr[16],
                AskPx1 = arr[17],
                OpenInterest = arr[18]

            };
        }

        /// <summary>
        /// Reads the same 19-field layout into the same message type as ToHqUserStock. For
        /// receivers, only the page id in field 1 tells the two apart.
        /// </summary>
        private static IQuoteMsg ToHqStock(string[] arr)
        {
            if (arr.Length < 19)
            {
                return null;
            }

            return new HqUserTQuoteMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                PageID = (PageID)Convert.ToInt32(arr[1]),
                ContractId = Convert.ToInt32(arr[2]),
                LastPx = arr[3],
                CurrHands = Convert.ToInt64(arr[4]),
                BidVol1 = Convert.ToInt32(arr[5]),
                AskVol1 = Convert.ToInt32(arr[6]),
                TotalVolume = Convert.ToInt64(arr[7]),
                Updown = arr[8],
                UpdownRate = arr[9],
                Masukura = Convert.ToInt64(arr[10]),
                OpenPx = arr[11],
                HighPx = arr[12],
                LowPx = arr[13],
                PrecipitationFunds = arr[14],
                FundFlow = arr[15],
                BidPx1 = arr[16],
                AskPx1 = arr[17],
                OpenInterest = arr[18]

            };
        }

        private static IQuoteMsg ToContractDetail(string[] arr)
        {
            // Needs 28 fields (0 to 27). Unlike the HQ layouts, OpenInterest is parsed as a number
            // here while CurrHands stays a string, and TotalValue is parsed as a double.
            if (arr.Length < 28)
            {
                return null;
            }

            return new ContractDetailQuoteMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                PageID = (PageID) Convert.ToInt32(arr[1]),
                ContractId = Convert.ToInt32(arr[2]),
                LastPx = arr[3],
                Updown = arr[4],
                UpdownRate = arr[5],
                OpenInterest =Convert.ToInt64(arr[6]),
                Masukura = Convert.ToInt64(arr[7]),
                BidPx1 = arr[8],
                BidVol1 = Convert.ToInt32(arr[9]),
                BidVol1Rate = arr[10],
                AskPx1 = arr[11],
                AskVol1 = Convert.ToInt32(arr[12]),
                AskVol1Rate = arr[13],
                QuoteTime = arr[14],
                CurrHands = arr[15],
                AddPos= arr[16],
                Offset = arr[17],
                TotalVolume = Convert.ToInt64(arr[18]),
                TotalValue =Convert.ToDouble(arr[19]),
                TimeStamp = arr[20],
                TimeShareLastPx = arr[21],
                HighPx = arr[22],
                LowPx = arr[23],
                AvgPx = arr[24],
                SettlementPx = arr[25],
                InSize = Convert.ToInt64(arr[26]),
                OutSize = Convert.ToInt64(arr[27]),

            };
        }

        /// <summary>
        /// 推送回来pageId=1的必要行情参数
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        private static DefaultQuoteMsg ToDefault(string[] arr)
        {
            // Needs 26 fields. Every price, volume and interest field after the header is
            // converted to a number.
            if (arr.Length < 26)
            {
                return null;
            }
            var quoteMsg = new DefaultQuoteMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                PageID = (PageID)Convert.ToInt32(arr[1]),
                ContractId = Convert.ToInt32(arr[2]),
                Symbol = arr[3],
                Exchange = arr[4]
            };
            DateTime localTime;
            // Field 5 must match yyyyMMddHHmmss exactly. If it does not, LocalTime keeps its
            // default value and the rest of the frame is still parsed. A null provider means the
            // current culture.
            if (System.DateTime.TryParseExact(arr[5], "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None,
                out localTime))
            {
                quoteMsg.LocalTime = localTime;
            }
            quoteMsg.LastPx = Convert.ToDouble(arr[6]);
            quoteMsg.OpenPx = Convert.ToDouble(arr[7]);
            quoteMsg.HighPx = Convert.ToDouble(arr[8]);
            quoteMsg.LowPx = Convert.ToDouble(arr[9]);
            quoteMsg.TotalVolume = Convert.ToInt64(arr[10]);
            quoteMsg.TotalValue = Convert.ToDouble(arr[11]);
            quoteMsg.BidPx1 = Convert.ToDouble(arr[12]);
            quoteMsg.BidVol1 = Convert.ToInt32(arr[13]);
            quoteMsg.AskPx1 = Convert.ToDouble(arr[14]);
            quoteMsg.AskVol1 = Convert.ToInt32(arr[15]);
            quoteMsg.ClosePx = Convert.ToDouble(arr[16]);
            quoteMsg.SettlementPx = Convert.ToDouble(arr[17]);
            quoteMsg.OpenInterest = Convert.ToInt64(arr[18]);
            quoteMsg.PreClosePx = Convert.ToDouble(arr[19]);
            quoteMsg.PreSettlementPx = Convert.ToDouble(arr[20]);
            quoteMsg.PreOpenInterest = Convert.ToInt64(arr[21]);
            quoteMsg.UpLimitPx = Convert.ToDouble(arr[22]);
            quoteMsg.DownLimitPx = Convert.ToDouble(arr[23]);
            quoteMsg.AddPos = Convert.ToInt64(arr[24]);
            quoteMsg.CurrHands = Convert.ToInt64(arr[25]);
            return quoteMsg;
        }

        private static NavitagionQuoteMsg ToNavigationQuote(string[] arr)
        {

            // Needs five fields. Field 5 (Updown) is optional and stays unset when the frame has
            // only five fields.
            if (arr.Length < 5)
            {
                return null;
            }

            var quoteMsg = new NavitagionQuoteMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                PageID = (PageID)Convert.ToInt32(arr[1]),
                ContractId = Convert.ToInt32(arr[2]),
                LastPx = arr[3],
                UpdownRate = arr[4],
            };
            if(arr.Length>5)
            {
                quoteMsg.Updown = arr[5];
            } 
            return quoteMsg;
        }

        private static MarketEarlyWarnMsg ToMarketEarlyWarnMsg(string[] arr)
        {
            // There is no page field here, unlike quote frames: field 1 is already the contract
            // id.
            if (arr.Length < 4)
                return null;
            return new MarketEarlyWarnMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                ContractId = Convert.ToInt32(arr[1]),
                Title = arr[2],
                Content = arr[3]
            };
        }

        private static StrategyMsg ToStrategyMsg(string[] arr)
        {
            // Serves both CloudStrategyType and LiveStrategyType and needs five fields. StrategyId
            // stays a string here, while ToCloudPushMsg parses its StrategyId as an int.
            if (arr.Length < 5)
                return null;
            return new StrategyMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                StrategyId = arr[1],
                Title = arr[2],
                Content = arr[3],
                Symbol = arr[4]
            };
        }

        private static StrategySubMsg ToStrategySubMsg(string[] arr)
        {
            // Five fields, of which only ErrorNo (field 3) is parsed as an int.
            if (arr.Length < 5)
                return null;
            return new StrategySubMsg {
                MsgType = Convert.ToInt32(arr[0]),
                ReqID = arr[1],
                LiveToken = arr[2],
                ErrorNo = Convert.ToInt32(arr[3]),
                ErrorInfo = arr[4]
            };
        }

        private static GeneralMsg ToGeneralMsg(string[] arr)
        {
            // Six fields. PackType and ErrorNo must be integers.
            if (arr.Length < 6)
                return null;
            return new GeneralMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                ReqID = arr[1],
                UserToken = arr[2],
                PackType = Convert.ToInt32(arr[3]),
                ErrorNo = Convert.ToInt32(arr[4]),
                ErrorInfo = arr[5]
            };
        }

        private static StopOrderPushMsg ToStopOrderPushMsg(string[] arr)
        {
            // Six fields. OrderID is parsed as an int here, whereas the execution report and the
            // virtual report keep OrderId as a string.
            if (arr.Length < 6)
                return null;
            return new StopOrderPushMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                Content = arr[1],
                TradeToken = arr[2],
                OrderID = Convert.ToInt32(arr[3]),
                BrokerType = Convert.ToInt32(arr[4]),
                BrokerAccount = arr[5]
            };
        }

        private static SystemMsg ToSystemMsg(string[] arr)
        {
            // The shortest layout: type, title and content.
            if (arr.Length < 3)
                return null;
            return new SystemMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                Title = arr[1],
                Content = arr[2]
            };
        }

        private static ExecutionReportMsg ToExecutionReportMsg(string[] arr)
        {
            // Seven fields. Category and BrokerType must be integers.
            if (arr.Length < 7)
                return null;
            return new ExecutionReportMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                TradeToken = arr[1],
                Content = arr[2],
                OrderId = arr[3],
                Category = Convert.ToInt32(arr[4]),
                BrokerType = Convert.ToInt32(arr[5]),
                BrokerAccount = arr[6]
            };
        }

        private static CloudPushMsg ToCloudPushMsg(string[] arr)
        {
            // Eight fields. Category, StrategyId and BrokerType must be integers.
            if (arr.Length < 8)
                return null;
            return new CloudPushMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                FollowAccount = arr[1],
                Category = Convert.ToInt32(arr[2]),
                StrategyId = Convert.ToInt32(arr[3]),
                TradeToken = arr[4],
                Content = arr[5],
                BrokerType = Convert.ToInt32(arr[6]),
                BrokerAccount = arr[7]
            };
        }

        private static ConOrderTriggerMsg ToConOrderTriggerMsg(string[] arr)
        {
            // Four fields: type, content, an integer BrokerType and the account.
            if (arr.Length < 4)
                return null;
            return new ConOrderTriggerMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                Content = arr[1],
                BrokerType = Convert.ToInt32(arr[2]),
                BrokerAccount = arr[3]
            };
        }

        private static VirtualReportMsg ToVirtualReportMsg(string[] arr)
        {
            // Four fields. OrderId stays a string.
            if (arr.Length < 4)
                return null;
            return new VirtualReportMsg
            {
                MsgType = Convert.ToInt32(arr[0]),
                OrderId = arr[1],
                Title = arr[2],
                Content = arr[3]
            };
        }

        /// <summary>
        /// Public, unlike the other parsers. It expects an array already split on NUL, with the
        /// type in field 0, and needs six fields.
        /// </summary>
        public static TradeLogMsg ToTradeLogMsg(string[] arr)
        {
            if (arr.Length < 6)
                return null;
            return new TradeLogMsg()
            {
                MsgType = Convert.ToInt32(arr[0]),
                UserId = Convert.ToInt32(arr[1]),
                BrokerType = Convert.ToInt32(arr[2]),
                BrokerAccount = arr[3],
                LogInfo = arr[4],
                AddTime = arr[5],
            };
        }
        #endregion
    }
}
