/*
 * Base class supplying INotifyPropertyChanged: RaisePropertyChanged sends the given name to
 * subscribers and does nothing when none are attached.
 */
using System.ComponentModel;

namespace ValriVia
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
