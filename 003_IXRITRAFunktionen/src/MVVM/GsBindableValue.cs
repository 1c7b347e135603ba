using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IXRITRA.Funktionen.MVVM
{
    /// <summary>
    /// Carries the value after the change.
    /// </summary>
    public class GsBindableValueChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>The new value.</value>
        public T NewValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GsBindableValueChangedEventArgs{T}"/> class.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public GsBindableValueChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Wraps a single value for binding. Both events fire only when the value really changes.
    /// </summary>
    public class GsBindableValue<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Event for property change notifications
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event raised when the Value changes.
        /// </summary>
        public event EventHandler<GsBindableValueChangedEventArgs<T>> ValueChanged;

        private T _value;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>

        public T Value
        {
            get { return _value; }
            set
            {
                // Compared with EqualityComparer<T>.Default, so setting an equal value raises
                // nothing. PropertyChanged, with the name "Value", fires before ValueChanged.
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    OnPropertyChanged();
                    OnValueChanged(value);
                }
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected virtual void OnValueChanged(T newValue)
        {
            ValueChanged?.Invoke(this, new GsBindableValueChangedEventArgs<T>(newValue));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GsBindableValue{T}"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public GsBindableValue(T defaultValue = default)
        {
            // The start value is set without raising any event.
            _value = defaultValue;
        }
    }
}
