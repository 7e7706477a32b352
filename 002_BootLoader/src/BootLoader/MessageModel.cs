using DevBMSStudio.Common;

namespace BootLoader
{
    /// <summary>
    /// One logged frame of the message window.
    /// </summary>
    public class MessageModel
    {
        public Direction MessageDirection { get; set; }
        public string MessageTime { get; set; }
        public int DataLen { get; set; }
        public string Data { get; set; }
        public string Mark { get; set; }
    }
}
