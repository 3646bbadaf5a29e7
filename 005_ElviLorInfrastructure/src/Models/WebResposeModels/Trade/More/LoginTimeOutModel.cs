/*
 * Holds a list of string–integer pairs and a selected index on the shared response base. Only
 * DefaultIndex's setter calls AutoRaisePropertyChanged with its own name; Data's setter does not.
 */
using System;
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade.More
{
    public class LoginTimeOutModel : WebResposeBaseModel
    {
        public LoginTimeOutModel()
        {
            Data = new List<Tuple<string, int>>();
        }

        private int _defaultIndex;

        public int DefaultIndex
        {
            get { return _defaultIndex; }
            set { _defaultIndex = value; AutoRaisePropertyChanged("DefaultIndex"); }
        }

        private List<Tuple<string, int>> _data;

        public List<Tuple<string, int>> Data
        {
            get { return _data; }
            set { _data = value; }
        }

    }
}
