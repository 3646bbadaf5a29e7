using System;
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
            // Of two months the nearer one ranks first.
            var near = DateTime.Now.AddMonths(1).ToString("yyMM");
            var far = DateTime.Now.AddMonths(11).ToString("yyMM");
            DataCache.ContractList = new Dictionary<BoardCategory, List<ContractInfo>>();
            ContractSearch.Init(new ConcurrentBag<ContractInfo>
            {
                Contract(1, "rb" + far, "螺纹钢" + far),
                Contract(2, "rb" + near, "螺纹钢" + near),
                Contract(3, "ru" + near, "橡胶" + near),
                Contract(4, "cu" + near, "沪铜" + near)
            });

            Assert.Equal(new[] { 2, 1 }, ContractSearch.Search("rb", SerachEnum.All, 20).Select(x => x.ContractId));
            Assert.Equal(new[] { 1, 2 }, ContractSearch.Search("螺纹钢", SerachEnum.All, 20).Select(x => x.ContractId).OrderBy(x => x));
            Assert.Equal(1, ContractSearch.Search("rb" + far, SerachEnum.All, 20).Single().ContractId);
            // The title bar shows this empty list, so Enter opens nothing.
            Assert.Empty(ContractSearch.Search("zz", SerachEnum.All, 20));
        }

        [Fact]
        public void J10_ANewContractListReplacesTheOneSearchedBefore()
        {
            var near = DateTime.Now.AddMonths(1).ToString("yyMM");
            DataCache.ContractList = new Dictionary<BoardCategory, List<ContractInfo>>();
            ContractSearch.Init(new ConcurrentBag<ContractInfo> { Contract(1, "rb" + near, "螺纹钢" + near) });
            Assert.Empty(ContractSearch.Search("ag", SerachEnum.All, 20));

            ContractSearch.Init(new ConcurrentBag<ContractInfo> { Contract(5, "ag" + near, "白银" + near) });
            Assert.Equal(5, ContractSearch.Search("ag", SerachEnum.All, 20).Single().ContractId);
        }

        private static ContractInfo Contract(int id, string symbol, string name)
        {
            return new ContractInfo(BoardCategory.Future) { ContractId = id, Symbol = symbol, ContractName = name, ContractType = ContractTypeEnum.General };
        }
    }
}
