/*
 * Base for models that raise PropertyChanged from their setters through SetProperty. The event's
 * backing field is excluded from serialization, so subscribers are not serialized with the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MelmeLor.Training.App.Models
{
    /// <summary>
    /// 可通知属性改变的数据模型基类
    /// </summary>
    [Serializable]
    public class BindingBaseModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性改变事件
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性值改变
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // A value equal by the type's default comparer returns false and raises no event, so
            // bindings are not refreshed for a no-op set.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
