/*
 * Holds MIME type strings as constants; HttpUtility uses WwwFormUrlencoded as its POST default and
 * ApplicationJson when PostAsyncOther sends JSON.
 */
namespace ElviLor.DataManager.Common
{
    public class HttpContentType
    {
        public const string
            TextPlain = "text/plain",
            ApplicationJson = "application/json",
            ApplicationOctetStream = "application/octet-stream",
            WwwFormUrlencoded = "application/x-www-form-urlencoded",
            WwwFormUrlencodedGb2312 = "application/x-www-form-urlencoded;charset=gb2312",
            WwwFormUrlencodedUtf8 = "application/x-www-form-urlencoded;charset=utf-8",
            MultipartFormData = "multipart/form-data";

        public HttpContentType()
        { }
    }
}
