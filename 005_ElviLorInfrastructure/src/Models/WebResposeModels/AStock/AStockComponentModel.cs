/*
 * Holds three lists of AStockComponentEntity items from a web response, under up, down and
 * turnover-rate headings. The constructor creates each list empty, so callers can add to them
 * without a null check.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.AStock
{
    public class AStockComponentModel : WebResposeBaseModel
    {
        private List<AStockComponentEntity> _upRaiseList;
        private List<AStockComponentEntity> _downRaiseList;
        private List<AStockComponentEntity> _turnoverRateList;

        public List<AStockComponentEntity> UpRaiseList
        {
            get { return _upRaiseList; }
            set { _upRaiseList = value; }
        }

        public List<AStockComponentEntity> DownRaiseList
        {
            get { return _downRaiseList; }
            set { _downRaiseList = value; }
        }

        public List<AStockComponentEntity> TurnoverRateList
        {
            get { return _turnoverRateList; }
            set { _turnoverRateList = value; }
        }

        public AStockComponentModel()
        {
            // 16 is only an initial capacity; each list grows past it as needed.
            UpRaiseList = new List<AStockComponentEntity>(16);
            DownRaiseList = new List<AStockComponentEntity>(16);
            TurnoverRateList = new List<AStockComponentEntity>(16);
        }
    }
}
