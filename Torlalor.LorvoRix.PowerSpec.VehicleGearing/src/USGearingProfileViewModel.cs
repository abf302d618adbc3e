/*
 * Holds the gearing profile model for binding and announces its replacement through
 * OnPropertyChanged.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USGearingProfileViewModel : BaseViewModel
    {
        #region Variables
        private USGearingProfileModel mGearingProfile;
        #endregion

        #region Properties
        public USGearingProfileModel GearingProfile
        {
            get { return mGearingProfile; }
            set
            {
                mGearingProfile = value;
                OnPropertyChanged("GearingProfile");
            }
        }
        #endregion

        #region Constructor
        public USGearingProfileViewModel()
        {
            // Assigns the field directly, so construction raises no GearingProfile change
            // notification.
            mGearingProfile = new USGearingProfileModel();
        }
        #endregion
    }
}
