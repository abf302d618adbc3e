/*
 * Describes one drive line choice (a name, an image path and a USDriveLines value) and offers a
 * lazily created shared instance whose collection holds further entries of the same type, so a
 * list can be built on Instance.DriveLineCollection.
 */
using System.Collections.ObjectModel;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Class file for drive lines
    /// </summary>
   public class DriveLineEntity
    {
        public string dname { get; set; }
        public string dpathImage { get; set; }
        public USDriveLines driveline { get; set; }

        public DriveLineEntity()
        {
            DriveLineCollection = new ObservableCollection<DriveLineEntity>();
        }
        private static DriveLineEntity instance;
        /// <summary>
        /// The object is created on first read and reused afterwards. Objects made with the
        /// constructor are separate, and each gets its own empty collection.
        /// </summary>
        public static DriveLineEntity Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DriveLineEntity();
                }
                return instance;
            }
        }

        ObservableCollection<DriveLineEntity> DrivelineList;
        public ObservableCollection<DriveLineEntity> DriveLineCollection
        {
            get
            {
                return DrivelineList;
            }
            set
            {
                if (DrivelineList != value)
                {
                    DrivelineList = value;
                }
            }
        }


    }
   
}
