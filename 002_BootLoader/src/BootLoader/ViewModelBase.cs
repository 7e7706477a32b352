using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BootLoader {
    /// <summary>
    ///   ViewMode 基类
    /// </summary>
    [Serializable]
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        ///  在具有绑定的属性中 存在该属性更改事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///  属性更改后实时提示前端 更新数值
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged!=null)
            {
                PropertyChanged(this,e);
            }
        }

        /// <summary>
        ///  抽象类属性设置 数值更改之后 调用动作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
         protected virtual void SetProperty<T>(ref T item, T value, string propertyName)
        {
            // Raise PropertyChanged only when EqualityComparer<T>.Default reports a real
            // difference, so assigning the same value again triggers no binding refresh.
            if (!EqualityComparer<T>.Default.Equals(item, value))
            {
                // Assign the field before raising the event, so handlers that read the property
                // already see the new value.
                item = value;
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
