/*
 * Supplies the property change event that the Brazil models raise when their setters run.
 */
using System.ComponentModel;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilBaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
