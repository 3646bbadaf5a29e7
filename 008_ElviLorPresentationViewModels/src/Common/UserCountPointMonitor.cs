/*
 * Collects user action events in a static concurrent queue and uploads them in batches. A timer
 * created by the static constructor fires every five seconds. When the queue holds anything, it is
 * drained into a list and handed to a thread-pool work item that posts the list through UsersApi.
 * AddApplicationExitEvent enqueues its final events and drains at once instead of waiting for the
 * next tick. Errors are logged, never rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.LocalConfig;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Common
{
    public class UserCountPointMonitor
    {
        private static readonly ConcurrentQueue<UserCountPoint> QueueUserCount = new ConcurrentQueue<UserCountPoint>();
        /// <summary>
        /// Held in a static field so the timer stays referenced; if construction throws, it stays
        /// null and nothing is sent by the timer.
        /// </summary>
        private static readonly Timer Timer;

        static UserCountPointMonitor()
        {
            try
            {
                // First tick after 5000 ms, then every 5000 ms.
                Timer =new Timer(TimeCallBack, null, 5000, 5000);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private static void TimeCallBack(object state)
        {
            try
            {
                if (QueueUserCount.IsEmpty)
                    return;
                ThreadSendCountData();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private static void ThreadSendCountData()
        {
            List<UserCountPoint> list=new List<UserCountPoint>();
            // Loops until empty, so points added by other threads during the drain join this
            // batch; a failed TryDequeue means another drain took that item.
            while (!QueueUserCount.IsEmpty)
            {
                UserCountPoint point;
                if(QueueUserCount.TryDequeue(out point))
                    list.Add(point);
            }
            ThreadPool.QueueUserWorkItem(SendUserPoint, list);
        }

        /// <summary>
        /// Builds one point from SystemInfo and, when an account is given, its broker type, account
        /// ID and counter ID; the point is sent only with the next drain.
        /// </summary>
        public static void AddUserCountPoint(int action, Account tradeAccount = null,string tag="")
        {
            try
            {
                var point = new UserCountPoint(SystemInfo.GetInstance());
                point.Tag = tag;
                if (tradeAccount != null)
                {
                    point.BrokeType = tradeAccount.BrokerType;
                    point.BrokerAcct = tradeAccount.AccountID;
                    point.CompCounter = tradeAccount.CounterID;
                }
                point.EventType = action;
                QueueUserCount.Enqueue(point);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
           
        }

        private static void SendUserPoint(object obj)
        {
            var queueUserCount = obj as List<UserCountPoint>;
            if (queueUserCount != null)
                UsersApi.SendUserActionEvent(queueUserCount, OnSendPointBack);
        }

        public static void AddApplicationExitEvent()
        {
            try
            {
                if (TradeApi.TradeAccount != null)
                {
                    // Enqueued before event 2, so it comes first in the same batch.
                    AddUserCountPoint(11, TradeApi.TradeAccount);
                }
                AddUserCountPoint(2);
                // Drains now rather than waiting up to five seconds; the upload itself still runs
                // on the thread pool.
                ThreadSendCountData();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private static void OnSendPointBack(WebResposeBaseModel model)
        {
            // A nonzero ErrorNo marks a failed upload; the points are only logged, not requeued.
            if (model.ErrorNo != 0)
            {
                Logger.WriteLineError(model.ErrorInfo);
            }
        }
    }
}
