/*
 * Base for view models; OnPropertyChanged tells bound WPF controls which property to re-read, and
 * does nothing without subscribers.
 */
using System.ComponentModel;

namespace FenroTor.UI.Models
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
