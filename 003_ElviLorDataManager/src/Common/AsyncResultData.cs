/*
 * Pairs an HttpWebRequest with data attached by the caller. The base type stores the request and
 * an untyped Tag. Each subclass adds one typed key, either a contract id or a TupleDataModelEnum
 * or LstTupleDataModelEnum value, without changing how the request is stored.
 */
using System.Net;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.DataManager.Common
{
    public class AsyncResultData : IAsyncResultData
    {
        private HttpWebRequest _webRequest;
        /// <summary>
        /// Untyped, so readers must cast it back to whatever type the sender stored.
        /// </summary>
        private object _tag;

        public HttpWebRequest WebRequest
        {
            get { return _webRequest; }
            set { _webRequest = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
    }

    public class ContractAsyncResultData : AsyncResultData
    {
        private int _contractId;
        public int ContractId
        {
            get { return _contractId; }
            set { _contractId = value; }
        }
    }

    public class TupleAsyncResultData : AsyncResultData
    {
        private TupleDataModelEnum _dataEnum;
        public TupleDataModelEnum DataEnum
        {
            get { return _dataEnum; }
            set { _dataEnum = value; }
        }
    }

    public class LstTupleAsyncResultData : AsyncResultData
    {
        private LstTupleDataModelEnum _dataEnum;
        public LstTupleDataModelEnum DataEnum
        {
            get { return _dataEnum; }
            set { _dataEnum = value; }
        }
    }
}
