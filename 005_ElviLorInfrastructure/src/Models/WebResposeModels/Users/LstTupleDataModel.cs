/*
 * Generic response model that carries plain strings as tuples of two to seven items. It holds them
 * either as lists (LstData2 to LstData7) or as single tuples (Data3 to Data6). Each property only
 * passes through to its backing field. No field is initialized, so any shape the response did not
 * fill stays null. Tuple positions have no names, so a caller must already know what Item1, Item2
 * and so on mean for the data it asked for.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    using System;
    using System.Collections.Generic;

    public class LstTupleDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// Seven strings is the widest shape here, which is also the most a Tuple can hold before
        /// it needs a nested TRest element.
        /// </summary>
        private List<Tuple<string, string, string, string, string, string, string>> _lstData7;

        private List<Tuple<string, string, string, string, string, string>> _lstData6;

        private List<Tuple<string, string, string, string, string>> _lstData5;

        private List<Tuple<string, string, string, string>> _lstData4;

        private List<Tuple<string, string, string>> _lstData3;

        private List<Tuple<string, string>> _lstData2;

        /// <summary>
        /// The single-tuple fields cover only three to six items; there is no single two-item or
        /// seven-item form.
        /// </summary>
        private Tuple<string, string, string> _data3;

        private Tuple<string, string, string, string> _data4;

        private Tuple<string, string, string, string, string> _data5;

        private Tuple<string, string, string, string, string, string> _data6;

        /// <summary>
        /// Each list property hands out the field itself, so edits through the getter change the
        /// stored list.
        /// </summary>
        public List<Tuple<string, string, string, string, string, string, string>> LstData7
        {
            get { return _lstData7; }
            set { _lstData7 = value; }
        }

        public List<Tuple<string, string, string, string, string, string>> LstData6
        {
            get { return _lstData6; }
            set { _lstData6 = value; }
        }

        public List<Tuple<string, string, string, string, string>> LstData5
        {
            get { return _lstData5; }
            set { _lstData5 = value; }
        }

        public List<Tuple<string, string, string, string>> LstData4
        {
            get { return _lstData4; }
            set { _lstData4 = value; }
        }

        public List<Tuple<string, string, string>> LstData3
        {
            get { return _lstData3; }
            set { _lstData3 = value; }
        }

        /// <summary>
        /// Pairs are the narrowest list shape, read as Item1 and Item2.
        /// </summary>
        public List<Tuple<string, string>> LstData2
        {
            get { return _lstData2; }
            set { _lstData2 = value; }
        }

        public Tuple<string, string, string> Data3
        {
            get { return _data3; }
            set { _data3 = value; }
        }

        public Tuple<string, string, string, string> Data4
        {
            get { return _data4; }
            set { _data4 = value; }
        }

        public Tuple<string, string, string, string, string> Data5
        {
            get { return _data5; }
            set { _data5 = value; }
        }

        public Tuple<string, string, string, string, string, string> Data6
        {
            get { return _data6; }
            set { _data6 = value; }
        }
    }
}
