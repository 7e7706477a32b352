// Stand-in for DevExpress.Mvvm.ViewModelBase: property change notification with SetProperty.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DevExpress.Mvvm
{
    [Serializable]
    public class ViewModelBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged with the name of the property the
        /// expression names, only when the value differs; returns whether it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            return true;
        }
    }
}
