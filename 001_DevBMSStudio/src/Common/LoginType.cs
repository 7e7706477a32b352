/*
 * Three login levels, with None as the zero and default value.
 */
namespace DevBMSStudio.Common
{
    public enum LoginType
    {
        None,
        User,
        Admin
    }
}
