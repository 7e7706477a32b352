/*
 * Four link states in order: off, linking, on, breaking; LINK_OFF is the default.
 */
namespace DevBMSStudio.DataBLL
{
    public enum LinkStatusEnum
    {
        LINK_OFF, LINKING, LINK_ON, BREAKING
    }
}
