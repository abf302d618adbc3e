/*
 * Wraps one BrazilGearingProfileModel for binding. The constructor creates it, so GearingProfile
 * starts non-null, and replacing it raises a change notification. BrazilListItem pairs display
 * text with a value.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilGearingProfileViewModel:BaseViewModel
    {
        private BrazilGearingProfileModel mGearingProfile;
        
        public BrazilGearingProfileModel GearingProfile
        {
            get
            {
                return mGearingProfile;
            }
            set
            {
                mGearingProfile = value;
                OnPropertyChanged("GearingProfile");
            }
        }

        public BrazilGearingProfileViewModel()
        {
            mGearingProfile = new BrazilGearingProfileModel();
        }
    }

    public class BrazilListItem
    {
        public string Display { get; set; }
        public string Value { get; set; }

        public BrazilListItem(string _display, string _value)
        {
            this.Display = _display;
            this.Value = _value;
        }

        /// <summary>
        /// This parameterless constructor lets XmlSerializer create items during deserialization.
        /// </summary>
        public BrazilListItem() { }
    }
}
