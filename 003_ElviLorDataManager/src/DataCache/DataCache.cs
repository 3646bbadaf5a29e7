/*
 * Keeps process-wide contract lists grouped by board category, plus the user's selection groups,
 * in static members. Setting TradeContractList or AStockContractInfos with a non-empty collection
 * rebuilds both that bag and the matching list in ContractList, so the two views are filled in the
 * same call. An empty collection leaves everything unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;

namespace ElviLor.DataManager.DataCache
{
    public static class DataCache
    {

        static object _lockObj=new object();

        /// <summary>
        /// Static field initializers run before this body, so _contractList already exists even
        /// though it is declared below. Each BoardCategory value gets an empty list, so lookups by
        /// category find a key from the start.
        /// </summary>
        static DataCache()
        {
            foreach (BoardCategory category in Enum.GetValues(typeof(BoardCategory)))
            {
                _contractList.Add(category, new List<ContractInfo>());
            }
        }

        /// <summary> 合约信息 </summary>
        private static Dictionary<BoardCategory, List<ContractInfo>> _contractList = new Dictionary<BoardCategory, List<ContractInfo>>();
        /// <summary> 合约信息 </summary>
        public static Dictionary<BoardCategory, List<ContractInfo>> ContractList
        {
            get
            {
                // The lock covers only reading or swapping the dictionary reference; the returned
                // dictionary and its lists are then used without this lock.
                lock (_lockObj)
                {
                    return _contractList;
                }
            }
            set
            {
                lock (_lockObj)
                {
                    _contractList = value;
                }
            }

        }

        /// <summary> 合约信息期货 </summary>
        private static ConcurrentBag<ContractInfo> _tradeContractInfos = new ConcurrentBag<ContractInfo>();
        /// <summary> 合约信息期货 </summary>
        public static ConcurrentBag<ContractInfo> TradeContractList
        {
            get { return _tradeContractInfos; }
            set
            {
                // An empty collection is ignored, keeping the previous bag and the previous Future
                // list.
                if (value.Count > 0)
                {
                    // The key can only be missing if ContractList was replaced with a dictionary
                    // that lacks it.
                    if(ContractList.ContainsKey(BoardCategory.Future)) 
                    {
                        ContractList[BoardCategory.Future].Clear();
                    }
                   else
                    {
                        ContractList.Add(BoardCategory.Future, new List<ContractInfo>());
                    }

                    // A new bag replaces the old one, so a reference taken before this setter
                    // still sees the old contents.
                    _tradeContractInfos = new ConcurrentBag<ContractInfo>();
                    foreach (var item in value)
                    {
                        // Every item goes into the Future list, but only General contracts go into
                        // the bag: from 3 items with 1 General, the bag gets 1 and the list gets
                        // 3.
                        if (item.ContractType == ContractTypeEnum.General)
                        {
                            _tradeContractInfos.Add(item);
                        }
                        ContractList[BoardCategory.Future].Add(item);
                    }
                }
            }
        }




        /// <summary> 合约信息A股 </summary>
        private static ConcurrentBag<ContractInfo> _aStockContractInfos = new ConcurrentBag<ContractInfo>();
        /// <summary> 合约信息A股 </summary>
        public static ConcurrentBag<ContractInfo> AStockContractInfos
        {
            get { return _aStockContractInfos; }
            set
            {
                if (value.Count > 0)
                {
                    if (ContractList.ContainsKey(BoardCategory.AStock))
                    {
                        ContractList[BoardCategory.AStock].Clear();
                    }
                    else
                    {
                        ContractList.Add(BoardCategory.AStock, new List<ContractInfo>());
                    }
                    _aStockContractInfos = new ConcurrentBag<ContractInfo>();
                    foreach (var item in value)
                    {
                        // Unlike the futures setter, every AStock item goes into both the bag and
                        // the AStock list.
                        _aStockContractInfos.Add(item);
                        ContractList[BoardCategory.AStock].Add(item);
                    }
                }
            }
        }

        /// <summary>用户配置</summary>
        public static UserSelectionGroupList UserSelectionGroupList = new UserSelectionGroupList(); 
    }
}
