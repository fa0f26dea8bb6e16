using System.ComponentModel;

namespace NordaRa.ViewModels
{
    /// <summary>
    /// Base class of the view models and bindable models: raises PropertyChanged.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // The event is read once by the null-conditional call, so no subscribers means no
            // call. Handlers run on the caller's thread, and the name must match the property
            // exactly for bindings to refresh.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
