/*
 * Base for models that notify WPF bindings: each property setter goes through Set, which stores
 * the value and raises PropertyChanged only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MagicMove.MVVM
{
    abstract class ModelBase : INotifyPropertyChanged
    {
        protected bool Set<T>(ref T backingField, T value,
            [CallerMemberName] string propertyName = null)
        {
            // The default equality comparer decides, so an equal value returns false and raises
            // nothing.
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return false;

            backingField = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
