/*
 * Plain IMsg holder of a type, title and content; nothing is validated.
 */
namespace ElviLor.DataManager.Msg
{
    public class SystemMsg : IMsg
    {
        public int MsgType { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
