/*
 * Base class for view models that raise change notifications. Subclass fields are set through
 * SetProperty, and other values live in an internal dictionary keyed by property name through
 * SetValue and GetValue. Every notification goes through OnPropertyChanged, which fires
 * PropertyChanged and then the parameterless OnChanged, so a listener can react to any change
 * without checking the name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace IXRITRA.Funktionen.MVVM
{
    [Serializable]
    public abstract class gsBindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for SetValue and GetValue; the keys are the caller's member names and the
        /// values are stored as object.
        /// </summary>
        Dictionary<string, object> _dictData = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        // Bei Property Changed auf dem oberen Layer auch auf den unteren Layern
        public event Action OnChanged;

        /// <summary>
        /// Returns false and raises nothing when the new value equals the stored one; object.Equals
        /// is used, so two nulls count as equal.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Works like the other overload, but onChanged runs after the field is written and before
        /// PropertyChanged, so handlers already see its effects.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] String propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            if (onChanged != null)
                onChanged();

            this.RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Unlike SetProperty, this raises the notification even when the value is unchanged.
        /// </summary>
        public void SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (_dictData.ContainsKey(propertyName))
                _dictData[propertyName] = value;
            else
                _dictData.Add(propertyName, value);

            this.RaisePropertyChanged(propertyName);
        }

        public T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            object val;
            if (_dictData.TryGetValue(propertyName, out val))
            {
                // Throws InvalidCastException if the stored value is not a T; a name that was
                // never set yields default(T).
                return (T)val;
            }
            else
            {
                return default(T);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            this.PropertyChanged?.Invoke(this, args);

            // eigene OnChanged
            OnChanged?.Invoke();
        }
    }
}
