/*
 * Holds a trade log response, made of a total count and a list of string pairs, on top of the
 * shared web response base fields.
 */
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class TradeLogModel : WebResposeBaseModel
    {

        int _total;
        List<Tuple<string, string>> _data;

        public TradeLogModel():base()
        {
            // Data starts as an empty list rather than null, until a caller replaces it.
            Data = new List<Tuple<string, string>>();
        }

        public int Total
        {
            get { return _total; }
            set { _total = value; }
        }

        public List<Tuple<string, string>> Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
