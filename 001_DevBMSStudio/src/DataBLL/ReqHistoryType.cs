/*
 * Picks the first or next history read, which GetRTUFrameClass maps to a fixed pattern.
 */
namespace DevBMSStudio.DataBLL
{
    public enum ReqHistoryType { First, Next };
}
