using ElviLor.Infrastructure.Utilities;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J10: the keys the contract search ranks by (ContractSearch / SearchSourceModel) come from
    /// StringUtil: the name or code before the month, its pinyin, and the month number.
    /// </summary>
    public class J10_ContractSearchTests
    {
        [Fact]
        public void J10_SearchKeysOfANameAndACode()
        {
            // SearchSourceModel keeps these for each contract; the user's input goes through the
            // same calls, so "lwg", "luowengang", "螺纹钢" and "rb" all meet the contract.
            Assert.Equal("lwg2405", StringUtil.GetFirstPinyin("螺纹钢2405"));
            Assert.Equal("luowengang2405", StringUtil.GetFullPinyin("螺纹钢2405"));
            Assert.Equal("螺纹钢", StringUtil.GetStartChar("螺纹钢2405"));
            Assert.Equal("rb", StringUtil.GetStartChar("rb2405"));
            Assert.Equal(2405, StringUtil.GetLastInt("rb2405"));

            StringUtil.GetPinyin(StringUtil.GetStartChar("沪铜"), out var full, out var first);
            Assert.Equal("hutong", full);
            Assert.Equal("ht", first);
        }

        [Fact]
        public void J10_InputWithoutNameOrMonthGivesEmptyKeys()
        {
            // CalcMatchDegree falls back to GetFirstChar when the input starts with a digit, and a
            // name without a month must not be taken for month 0 of some year.
            Assert.Equal("", StringUtil.GetStartChar("2405"));
            Assert.Equal("2", StringUtil.GetFirstChar(" 2405"));
            Assert.Equal(0, StringUtil.GetLastInt("豆粕"));
            Assert.Equal(0, StringUtil.GetLastInt(null));
        }

        [Fact]
        public void J10_MatchDegreeIsOneForEqualTextAndFallsWithDistance()
        {
            Assert.Equal(1d, StringUtil.CalcMatchDegree("LWG", "lwg", true));
            Assert.True(StringUtil.CalcMatchDegree("lwg", "lwg", false) > StringUtil.CalcMatchDegree("LWG", "lwg", false));
            Assert.True(StringUtil.CalcMatchDegree("lwg", "lw", true) > StringUtil.CalcMatchDegree("lwg", "dp", true));
            Assert.Equal(0d, StringUtil.CalcMatchDegree("", "lwg", true));
        }
    }
}
