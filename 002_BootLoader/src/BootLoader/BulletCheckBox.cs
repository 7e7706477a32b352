using System.Windows.Controls;

namespace BootLoader
{
    /// <summary>
    /// 日志暂停开关
    /// </summary>
    public class BulletCheckBox : CheckBox
    {
    }
}
