using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J34: the About window's company, phone and website. UsersApi.AboutUs encrypts its request
    /// with the withheld key and sends nothing without it, so the reply is read from the reply
    /// step: the decrypted text through ParseAboutUs. The windows themselves are WPF.
    /// </summary>
    public class J34_AboutTests
    {
        [Fact]
        public void J34_AboutReplyGivesTheCompanyPhoneAndWebsite()
        {
            var about = DecryptedReply.Parse<AboutUs>("{\"error_no\":0,\"error_info\":\"\",\"companyName\":\"示例科技\"," +
                "\"customerPhone\":\"400-000-0034\",\"website\":\"http://www.example.com\"}");
            Assert.Equal(0, about.ErrorNo);
            Assert.Equal("示例科技", about.CompanyName);
            Assert.Equal("400-000-0034", about.CustomerPhonte);
            Assert.Equal("http://www.example.com", about.Website);
        }
    }
}
