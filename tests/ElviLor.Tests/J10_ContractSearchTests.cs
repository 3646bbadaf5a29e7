using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.Controls.Common;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J10: the title bar's search box asks ContractSearch for the contracts that match the typed
    /// text, from the contract list the login loads.
    /// </summary>
    [Collection("LocalSites")]
    public class J10_ContractSearchTests
    {
        [Fact]
        public void J10_TypedTextGivesTheMatchingContractsAndNoMatchGivesAnEmptyList()
        {
            DataCache.ContractList = new Dictionary<BoardCategory, List<ContractInfo>>();
            ContractSearch.Init(new ConcurrentBag<ContractInfo>
            {
                Contract(1, "rb2410", "螺纹钢2410"),
                Contract(2, "rb2405", "螺纹钢2405"),
                Contract(3, "ru2405", "橡胶2405"),
                Contract(4, "cu2405", "沪铜2405")
            });

            Assert.Equal(new[] { 1, 2 }, ContractSearch.Search("rb", SerachEnum.All, 20).Select(x => x.ContractId).OrderBy(x => x));
            Assert.Equal(new[] { 1, 2 }, ContractSearch.Search("螺纹钢", SerachEnum.All, 20).Select(x => x.ContractId).OrderBy(x => x));
            Assert.Equal(1, ContractSearch.Search("rb2410", SerachEnum.All, 20).Single().ContractId);
            // The title bar shows this empty list, so Enter opens nothing.
            Assert.Empty(ContractSearch.Search("zz", SerachEnum.All, 20));
        }

        private static ContractInfo Contract(int id, string symbol, string name)
        {
            return new ContractInfo(BoardCategory.Future) { ContractId = id, Symbol = symbol, ContractName = name, ContractType = ContractTypeEnum.General };
        }
    }
}
