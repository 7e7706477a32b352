/*
 * Pairs an RTU request frame with the raw bytes received for it and an error message, so callers
 * can tell which request a reply or failure belongs to.
 */
using DevBMSStudio.DataBLL;

namespace DevBMSStudio.ViewModels
{
    /// <summary>
    ///  端口返回结果
    /// </summary>
    public class CommResult
    {
        /// <summary>
        /// When the caller passes no message, the error message defaults to the empty string.
        /// </summary>
        public CommResult(RTUDataFrame request, byte[] rcecieve, string errMsg="")
        {
            this.rtuRequestFrame = request;
            this.rtuRecieveArray = rcecieve;
            this.ErrMsg = errMsg;
        }
        /// <summary>
        /// RTU请求帧
        /// </summary>
        public RTUDataFrame rtuRequestFrame;

        /// <summary>
        /// RTU接收帧
        /// </summary>
        public byte[] rtuRecieveArray;


        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrMsg;
    }
}
