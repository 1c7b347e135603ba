using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GEOwert.Projekt;

namespace GEOwert.Mvvm
{
    /// <summary>
    /// Base of the project model: change notification, and every change marks the open project
    /// file dirty.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field only when the value differs, raises PropertyChanged and marks the
        /// project file dirty; true when the value changed.
        /// </summary>
        protected bool SetDirtyProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            Datei.SetDirty();
            return true;
        }

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
