/*
 * Plain IMsg holder of a title and content; OrderId is a string here and unvalidated.
 */
namespace ElviLor.DataManager.Msg
{
    public class VirtualReportMsg : IMsg
    {
        public int MsgType { get; set; }
        public string OrderId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
