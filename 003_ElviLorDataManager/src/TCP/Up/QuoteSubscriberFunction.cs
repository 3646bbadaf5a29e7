/*
 * Thin facade for upward requests: Unsubscribe hands the token, page and contract ids unchanged to
 * PushQuoteSubscriber and returns its result.
 */
namespace ElviLor.DataManager.TCP.Up
{
    /// <summary>
    /// 行情订阅的上行请求
    /// </summary>
    public static class QuoteSubscriberFunction
    {
        /// <summary>
        /// 取消pageId下指定合约的订阅
        /// </summary>
        public static bool Unsubscribe(string userToken, PageID pageId, params long[] contracts)
        {
            return PushQuoteSubscriber.Unsubscribe(userToken, pageId, contracts);
        }
    }
}
