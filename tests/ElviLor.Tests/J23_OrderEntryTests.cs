using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Trade;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J23: the order panel's inputs. The contract's order page (the counter's reply, encrypted with
    /// the withheld key, handed in from the reply step) fills the price box, its step and decimals;
    /// the order type chosen decides the price an order goes out at and whether the price box is
    /// open. The send itself shows its box over a WPF window, so it is not run here.
    /// </summary>
    public class J23_OrderEntryTests
    {
        [Fact]
        public void J23_OrderPageFillsThePriceInputsAndTheTypeChoosesThePrice()
        {
            var left = new TradeLeftViewModel(null);
            try
            {
                UserSite.Back(left, "OnTradeOrderPageBack", DecryptedReply.Parse<OrderPageModel>(
                    "{\"error_no\":0,\"error_info\":\"\",\"symbol\":\"cu2401\",\"name\":\"沪铜2401\",\"exchange\":\"SHFE\",\"priceStep\":10," +
                    "\"lastPx\":68010,\"upLimitPx\":71400,\"lowLimitPx\":64600,\"bidPx\":68000,\"askPx\":68020,\"btnList\":[]}"));
                Assert.Equal(68010, left.LastPrice);
                Assert.Equal(10, left.StepPrice);
                Assert.Equal(0, left.DecimalPlaces);
                Assert.Equal(Exchange.SHFE, left.Exchange);
                Assert.True(left.IsLMTPrice);

                left.OrderTypeValue = (int)OrderType.UpLimit;
                Assert.False(left.IsLMTPrice);
                Assert.Equal(71400, left.UpBoardPrice);
                Assert.Equal(64600, left.DownBoardPrice);
            }
            finally
            {
                left.UnInitialize();
            }
        }
    }
}
