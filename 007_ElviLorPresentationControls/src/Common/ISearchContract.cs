/*
 * Contract for a search source that returns a sequence of ContractInfo results.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Presentation.Controls.Common
{
    public interface ISearchContract
    {
        IEnumerable<ContractInfo> Serach();
    }
}
