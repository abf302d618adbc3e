/*
 * Raises PropertyChanged for a named property so bound views refresh; with no subscribers, nothing
 * happens.
 */
using System.ComponentModel;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the event to a local stops a handler that unsubscribes between the null
            // check and the call from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
