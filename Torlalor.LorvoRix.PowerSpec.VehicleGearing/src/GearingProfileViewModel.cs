/*
 * Wraps one GearingProfileModel for binding. The constructor creates it, so the property is set
 * from the start, and replacing it raises GearingProfile so views rebind to the new model's
 * properties.
 */
using MultilingualFramework.ViewModels;


namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// This will act as a view model class for UI to interact with.
    /// </summary>
    public class GearingProfileViewModel : BaseViewModel
    {
        #region Class Scope Variables

        private GearingProfileModel mGearingProfile;
        #endregion
        #region Data For Bindings

        public GearingProfileModel GearingProfile
        {
            get
            {
                return mGearingProfile;
            }
            set
            {
                mGearingProfile = value;
                // Raised after the swap so listeners read the new instance.
                OnPropertyChanged("GearingProfile");
            }
        }

      
        #endregion
        #region Constructor
        public GearingProfileViewModel()
        {
            mGearingProfile = new GearingProfileModel();
        }
        #endregion
    }
}
