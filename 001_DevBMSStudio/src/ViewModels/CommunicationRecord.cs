namespace DevBMSStudio.ViewModels
{
    /// <summary>
    /// 通讯帧记录：请求与应答
    /// </summary>
    public class CommunicationRecord
    {
        public string ReqInfoText { get; set; }
        public string RequestText { get; set; }
        public string ResponseText { get; set; }
        public string AckInfoText { get; set; }
        public bool IsAckError { get; set; }
    }
}
