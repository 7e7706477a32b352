/*
 * Five history request modes, with First as the zero and default value.
 */
namespace DevBMSStudio.Common
{
    public enum RequestHistoryWarnType
    {
        First,
        Next,
        All,
        Range,
        Closing
    }

}
