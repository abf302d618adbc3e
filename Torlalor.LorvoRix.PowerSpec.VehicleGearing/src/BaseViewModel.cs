/*
 * Gives view models INotifyPropertyChanged support; derived classes call OnPropertyChanged with a
 * property name after changing a value, and nothing happens when nobody has subscribed.
 */
using System.ComponentModel;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
