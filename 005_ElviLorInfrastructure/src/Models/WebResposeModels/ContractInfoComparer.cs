/*
 * Treats two contract records as equal when ContractId and BoardCategory both match, so separate
 * objects for the same contract collapse into one in sets, dictionaries or Distinct calls.
 */
using System.Collections.Generic;
namespace ElviLor.Infrastructure.Models.WebResposeModels
{
    public class ContractInfoComparer : IEqualityComparer<ContractInfo>
    {
        public static readonly ContractInfoComparer Instance = new ContractInfoComparer();

        public bool Equals(ContractInfo x, ContractInfo y)
        {
            // Two nulls count as equal; a null against an object does not.
            if (x == null && y == null)
            {
                return true;
            }
            else if (x == null || y == null)
            {
                return false;
            }
            else
            {
                return x.ContractId == y.ContractId
                    && x.BoardCategory == y.BoardCategory;
            }
        }

        public int GetHashCode(ContractInfo obj)
        {
            // Builds the hash from the same two fields Equals compares, so contracts that compare
            // equal always produce the same hash.
            return (obj.BoardCategory.ToString() + obj.ContractId).GetHashCode();
        }
    }
}
