/*
 * FenBiData keeps long and short volumes, ratio text for each side, and per-side lists of
 * string–double pairs. It also keeps two WPF GridLength values, the type a Grid uses for row and
 * column sizes. FenBiDataModel wraps one FenBiData on the shared response base. Nothing here
 * derives the ratios or lengths from the volumes, so whoever fills the object must keep them
 * consistent.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
    public class FenBiData
    {
        /// <summary>
        /// Both lists start empty; the volumes start at 0, the ratios at null and the lengths at
        /// default(GridLength).
        /// </summary>
        public FenBiData()
        {
            LongList = new List<Tuple<string, double>>();
            ShortList = new List<Tuple<string, double>>();
        }
        /// <summary>
        /// Volumes are long, so counts beyond the int range fit.
        /// </summary>
        private long _longVol;
        public long LongVol
        {
            get { return _longVol; }
            set { _longVol = value; }
        }

        private long _shortVol;
        public long ShortVol
        {
            get { return _shortVol; }
            set { _shortVol = value; }
        }

        private string _longRatio;
        public string LongRatio
        {
            get { return _longRatio; }
            set { _longRatio = value; }
        }

        private string _shortRatio;
        public string ShortRatio
        {
            get { return _shortRatio; }
            set { _shortRatio = value; }
        }

        /// <summary>
        /// With star lengths such as new GridLength(3, GridUnitType.Star) for the long side and new
        /// GridLength(1, GridUnitType.Star) for the short side, a Grid splits the space 3:1.
        /// </summary>
        private GridLength _longGridLength;
        public GridLength LongGridLength
        {
            get { return _longGridLength; }
            set { _longGridLength = value; }
        }

        private GridLength _shortGridLength;
        public GridLength ShortGridLength
        {
            get { return _shortGridLength; }
            set { _shortGridLength = value; }
        }

        private List<Tuple<string, double>> _longList;
        public List<Tuple<string, double>> LongList
        {
            get { return _longList; }
            set { _longList = value; }
        }

        private List<Tuple<string, double>> _shortList;
        public List<Tuple<string, double>> ShortList
        {
            get { return _shortList; }
            set { _shortList = value; }
        }
    }

    public class FenBiDataModel : WebResposeBaseModel
    {
        /// <summary>
        /// No constructor creates this, so Data is null until assigned, unlike the lists inside
        /// FenBiData.
        /// </summary>
        private FenBiData _data;
        public FenBiData Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
