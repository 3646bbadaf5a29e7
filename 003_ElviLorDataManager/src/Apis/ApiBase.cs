/*
 * Holds the shared response pipeline for the API classes: completion callbacks read the HTTP body,
 * optionally decrypt it with dkey, wrap it as a JsonString in HttpResultInfo, and pass it to the
 * registered ParseManager or TupleParseManager parser for the target type. The callback then fires
 * the Action<T> stored in the request's Tag, passing the parsed model or null. The parsed callback
 * path first requires that Action<T> and a parser exist, so an unregistered type never reaches the
 * network read. It also builds error models from exceptions for callers that report failures
 * through the same action.
 */
using System;
using System.IO;
using System.Net;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.DataManager.Apis
{
    public abstract class ApiBase
    {
        /// <summary>
        /// One key serves both ways: callers encode request parameters with it and the encrypted
        /// callbacks decode responses with it.
        /// </summary>
        public static readonly string dkey = "<DKEY_PLACEHOLDER>";
        protected static readonly string ParamStr = "param";

        /// <summary>
        /// Fixed at 10000 and used by the asynchronous GET calls; the synchronous and POST calls
        /// pass 15000 instead.
        /// </summary>
        public static int DefualtTimeOut
        {
            get
            {
                return 10000;
            }
        }

        /// <summary>
        /// Each early exit returns null (T is a class), and the OnDataBack callbacks pass that null
        /// on to the action.
        /// </summary>
        protected static T Parse<T>(IAsyncResult ar, string dkey = null, bool encryption = false,
            HttpApiType apiType = HttpApiType.General)
            where T : class
        {
            var data = ar.AsyncState as IAsyncResultData;
            if (data == null)
            {
                return default(T);
            }

            // The action check runs before reading the response, so with no matching Action<T> in
            // Tag the body is never consumed here.
            var action = data.Tag as Action<T>;
            if (action == null || ParseManager<T, IHttpResultInfo>.Parser == null)
            {
                return default(T);
            }

            var jsonStrReposen = GetResponseJsonString(ar, dkey, encryption);//取出解密后解析成JsonString的结果
            if (jsonStrReposen == null)
            {
                return default(T);
            }

            //通过封装后的Model传递ApiType信息(为Api-CloudApiType_Cache做区分)
            var model = new HttpResultInfo
            {
                ApiType = apiType,
                JsonResponse = jsonStrReposen,
            };


            // The ApiType travels inside HttpResultInfo so the registered parser can tell API
            // kinds apart.
            return ParseManager<T, IHttpResultInfo>.Parser(model);
        }

        protected static T TupleParse<T>(IAsyncResult ar, string dkey = null, bool encryption = false)
            where T : class
        {
            var dataTuple = ar.AsyncState as TupleAsyncResultData;
            if (dataTuple == null)
            {
                return default(T);
            }

            var action = dataTuple.Tag as Action<T>;
            if (action == null ||
                TupleParseManager<T, IHttpResultInfo, TupleDataModelEnum>.Parser == null)
            {
                return default(T);
            }

            var jsonStrReposen = GetResponseJsonString(ar, dkey, encryption);
            if (jsonStrReposen == null)
            {
                return default(T);
            }

            var model = new HttpResultInfo
            {
                JsonResponse = jsonStrReposen,
            };


            // DataEnum from the tuple request data tells the parser which model shape to build
            // from the same JSON.
            return TupleParseManager<T, IHttpResultInfo, TupleDataModelEnum>.Parser(dataTuple.DataEnum, model);
        }

        protected static T LstTupleParse<T>(IAsyncResult ar, string dkey = null, bool encryption = false)
            where T : class
        {
            var dataTuple = ar.AsyncState as LstTupleAsyncResultData;
            if (dataTuple == null)
            {
                return default(T);
            }

            var action = dataTuple.Tag as Action<T>;
            if (action == null ||
                TupleParseManager<T, IHttpResultInfo, LstTupleDataModelEnum>.Parser == null)
            {
                return default(T);
            }

            var jsonStrReposen = GetResponseJsonString(ar, dkey, encryption);
            if (jsonStrReposen == null)
            {
                return default(T);
            }

            var model = new HttpResultInfo
            {
                JsonResponse = jsonStrReposen,
            };


            return TupleParseManager<T, IHttpResultInfo, LstTupleDataModelEnum>.Parser(dataTuple.DataEnum, model);
        }

        protected static T Parse<T>(string respone, string dkey = null,
            bool encryption = false)
            where T : class
        {
            // Empty or whitespace text, or no registered parser, returns null without decoding.
            if (!string.IsNullOrWhiteSpace(respone) && ParseManager<T, IHttpResultInfo>.Parser != null)
            {
                var finalStr = respone;
                // Decryption needs both the flag and a key; if either is missing the text is
                // parsed as received.
                if (encryption && dkey != null)
                {
                    finalStr = HttpUtility.DecodeParam(respone, dkey);
                }
                
                // 通过封装后的Model传递ApiType信息(为Api-CloudApiType_Cache做区分)
                var model = new HttpResultInfo
                {
                    ApiType = HttpApiType.General,
                    JsonResponse = new JsonString(finalStr),
                };

                return ParseManager<T, IHttpResultInfo>.Parser(model);
            }

            return default(T);
        }

        /// <summary>
        /// Returns null when the state is not IAsyncResultData or the body is empty; otherwise the
        /// body, decrypted when asked, wrapped as JsonString.
        /// </summary>
        protected static JsonString GetResponseJsonString(IAsyncResult ar, string dkey = null, bool encryption = false)
        {
            var asyncResult = ar.AsyncState as IAsyncResultData;
            if (asyncResult == null)
            {
                return null;
            }

            // This private overload ends the web request and reads the raw body text.
            var jsonStr = Parse(ar);
            if (string.IsNullOrWhiteSpace(jsonStr))
            {
                return null;
            }

            if (encryption && dkey != null)
            {
                jsonStr = HttpUtility.DecodeParam(jsonStr, dkey);
            }
            var jsonStrReposen = new JsonString(jsonStr);
            return jsonStrReposen;
        }
        /// <summary>
        /// EndGetResponse must be called on the same request that started the call. A network or
        /// I/O error is logged and treated as no data, so the callback still runs with null.
        /// </summary>
        private static string Parse(IAsyncResult ar)
        {
            var data = ar.AsyncState as IAsyncResultData;
            if (data == null)
            {
                return null;
            }

            var request = data.WebRequest;
            try
            {
                using (var response = request.EndGetResponse(ar) as HttpWebResponse)
                {
                    // Any status other than 200 is logged with the request URI and treated as no
                    // data.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Logger
                            .WriteLineError("{0}请求数据失败, 错误码:{1}", request.RequestUri, response.StatusCode);
                        return null;
                    }

                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new StreamReader(stream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException e)
            {
                Logger.WriteLineError("{0}请求数据失败:{1}", request.RequestUri, e);
                return null;
            }
            catch (IOException e)
            {
                Logger.WriteLineError("{0}请求数据失败:{1}", request.RequestUri, e);
                return null;
            }
        }

        public static void OnDataBackBase<T>(IAsyncResult ar,HttpApiType apiType)
            where T : class
        {
            // The apiType is forwarded into HttpResultInfo so the parser receives it.
            var p1 = Parse<T>(ar,apiType: apiType);
            var asyncResult = ar.AsyncState as IAsyncResultData;
            if (asyncResult != null)
            {
                var action = asyncResult.Tag as Action<T>;
                if (action != null)
                {
                    // BeginInvoke runs the action asynchronously on a pool thread, so it does not
                    // run on the thread that completed the request.
                    action.BeginInvoke(p1, null, null);
                }
            }
        }

        /// <summary>
        /// This overload has the AsyncCallback signature, so API methods can bind it directly, and
        /// it parses as General.
        /// </summary>
        public static void OnDataBackBase<T>(IAsyncResult ar)
            where T : class
        {
            OnDataBackBase<T>(ar, HttpApiType.General);
        }

        public static void OnDataBackBaseWithEncryption<T>(IAsyncResult ar)
            where T : class
        {
            // Responses to encrypted POSTs are decoded with dkey before parsing.
            var p1 = Parse<T>(ar, dkey, true);
            var asyncResult = ar.AsyncState as IAsyncResultData;
            if (asyncResult != null)
            {
                var action = asyncResult.Tag as Action<T>;
                if (action != null)
                {
                    action.BeginInvoke(p1, null, null);
                }
            }
        }

        public static void OnTupleDataBack<T>(IAsyncResult ar)
            where T : class
        {
            // State that is neither tuple kind leaves model null, but the action is still invoked
            // with that null.
            var asyncResult = ar.AsyncState as AsyncResultData;
            if (asyncResult != null)
            {
                T model = null;
                if (asyncResult is TupleAsyncResultData)
                {
                    model = TupleParse<T>(ar);
                }
                else if (asyncResult is LstTupleAsyncResultData)
                {
                    model = LstTupleParse<T>(ar);
                }
                var action = asyncResult.Tag as Action<T>;
                if (action != null)
                {
                    action.BeginInvoke(model, null, null);
                }
            }
        }

        public static void OnTupleDataBackWithEncryption<T>(IAsyncResult ar)
            where T : class
        {
            var asyncResult = ar.AsyncState as AsyncResultData;
            if (asyncResult != null)
            {
                T model = null;
                if (asyncResult is TupleAsyncResultData)
                {
                    model = TupleParse<T>(ar, dkey, true);
                }
                else if (asyncResult is LstTupleAsyncResultData)
                {
                    model = LstTupleParse<T>(ar);
                }
             
                var action = asyncResult.Tag as Action<T>;
                if (action != null)
                {
                    action.BeginInvoke(model, null, null);
                }
            }
        }

        protected static void ThrowCallBackInvoke<T>(Exception e, Action<T> action,
            string defaultMessage = "请求数据失败",
            int defaultErrorNo = -1,[System.Runtime.CompilerServices.CallerMemberName]string callName = null)
            where T : WebResposeBaseModel, new()
        {
            // A null exception or action returns quietly here, so ThrowErrorModel's null check is
            // never reached through this path.
            if (e == null || action == null) { return; }
            var model = ApiBase.ThrowErrorModel<T>(e, defaultMessage, defaultErrorNo, callName);
            action(model);
        }

        protected static T ThrowErrorModel<T>(Exception e, 
            string defaultMessage = "请求数据失败",
            int defaultErrorNo = -1, [System.Runtime.CompilerServices.CallerMemberName]string callName = null)
            where T : WebResposeBaseModel, new()
        {
            if (e == null)
            {
                throw new InvalidOperationException("异常不能为空");
            }
            // The hash code ties the logged exception to the ErrorInfo shown to the caller.
            var exceptionHashCode = e.GetHashCode();
            
            string message = defaultMessage;
            if (string.IsNullOrEmpty(e.Message) == false)
            {
                // A 150-character message is cut to its first 100 characters; shorter ones are
                // kept whole, and an empty one falls back to defaultMessage.
                message = e.Message.Length <= 100 ? e.Message : e.Message.Substring(0, 100);
            }
            Logger.WriteLineError("{0}[{1}]:{2}", callName, exceptionHashCode, e);
            // For message "timeout", caller "GetNotice" and hash 42, ErrorInfo becomes
            // "timeout\n->GetNotice[42]".
            var errorIdentity = string
                    .Format("{0}\n->{1}[{2}]", message, callName, exceptionHashCode);
            T resultModel = new T()
            {
                ErrorNo = defaultErrorNo,
                ErrorInfo = errorIdentity
            };
            return resultModel;
        }

        protected static string GetRequestIpUrl(
            string originUrl, 
            string site,
            out string host)
        {
            // The host output is always empty and the URL is returned unchanged, whatever site is
            // given.
            host = string.Empty;
            return originUrl;
        }

    }
}
