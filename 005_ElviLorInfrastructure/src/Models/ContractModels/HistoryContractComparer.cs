/*
 * Treats two HistoryContract objects as equal when both ContractId and BoardCategory match, and
 * exposes one shared Instance.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public class HistoryContractComparer : IEqualityComparer<HistoryContract>
    {
        //static
        public static readonly HistoryContractComparer Instance = new HistoryContractComparer();

        public bool Equals(HistoryContract x, HistoryContract y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return x.ContractId == y.ContractId && x.BoardCategory == y.BoardCategory;
        }

        public int GetHashCode(HistoryContract obj)
        {
            // The hash is built from the same two fields that Equals compares, so equal objects
            // hash alike; obj must not be null.
            return (obj.BoardCategory + obj.ContractId).GetHashCode();
        }
    }
}
