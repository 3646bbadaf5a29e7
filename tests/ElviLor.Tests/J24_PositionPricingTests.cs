/*
 * Swaps in a one-contract cache, prices a long and a short position of that contract at the same
 * last price, and restores the cache before checking the results. The expected numbers follow from
 * the price gaps times the volume times the contract's Lots.
 */
using System.Collections.Concurrent;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J24: a pushed last price re-prices a position (PositionViewModel calls
    /// BusinessCommon.CalcPositionValue); the trade window adds the DropIncome of all positions
    /// into the account's dynamic equity.
    /// </summary>
    public class J24_PositionPricingTests
    {
        [Fact]
        public void J24_LongAndShortPositionsArePricedWithTheContractMultiplier()
        {
            // DataCache.TradeContractList is shared static state, so the original bag is kept here
            // and put back in the finally block, even if a calculation throws.
            var cached = DataCache.TradeContractList;
            // The only cached contract, 24001 with Lots 10, is the one both positions name, so
            // this is where the multiplier comes from.
            DataCache.TradeContractList = new ConcurrentBag<ContractInfo>
            {
                new ContractInfo(BoardCategory.Future) { ContractId = 24001, Symbol = "rb2410", Lots = 10 }
            };
            var longPos = new PositionInfo { ContractId = 24001, PosSide = PosSide.Long, Volume = 2, HoldAvgPx = 3500, AvgPx = "3490", LastPx = 3520 };
            var shortPos = new PositionInfo { ContractId = 24001, PosSide = PosSide.Short, Volume = 2, HoldAvgPx = 3500, AvgPx = "3490", LastPx = 3520 };

            try
            {
                BusinessCommon.CalcPositionValue(longPos);
                BusinessCommon.CalcPositionValue(shortPos);
            }
            finally
            {
                DataCache.TradeContractList = cached;
            }

            // Long against the hold price: (3520 − 3500) × 2 volume × 10 Lots = 400.
            Assert.Equal(400, longPos.DropIncome);
            // Long against AvgPx: (3520 − 3490) × 2 × 10 = 600.
            Assert.Equal(600, longPos.DropIncomeFloat);
            // The same gap and volume on a short side are expected with the opposite sign.
            Assert.Equal(-400, shortPos.DropIncome);
            Assert.Equal(-600, shortPos.ProfitLoss);
        }
    }
}
