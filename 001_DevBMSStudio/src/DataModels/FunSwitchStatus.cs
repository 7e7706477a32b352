/*
 * Switch state where ON is 0 in the enum but is written as bit 1.
 */
namespace DevBMSStudio.DataModels
{
    public enum FunSwitchStatus
    {
        ON,
        OFF
    }
}
