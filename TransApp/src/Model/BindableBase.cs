using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TransApp.Model
{
    /// <summary>
    /// Base of the models that bindings watch: raises PropertyChanged when a value changes.
    /// </summary>
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies only when it differs from the stored one.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Called with no name (as lists do to refresh a whole item), it tells the bindings that
        /// every property may have changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
