/*
 * Holds a name, an image path and a USApplication for one entry, plus a collection of such
 * entries. A shared instance is created lazily on the first read of Instance, but the public
 * constructor still allows other instances, and each one starts with its own empty collection.
 */
using System.Collections.ObjectModel;
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class ApplicationEntity
    {

        #region Singleton
        static ApplicationEntity instance;

        public static ApplicationEntity Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ApplicationEntity();
                }
                return instance;
            }
        }
        #endregion


        public string ename { get; set; }
        public string epathImage { get; set; }
        public USApplication application { get; set; }

        // Data List
        ObservableCollection<ApplicationEntity> appList;

        public ApplicationEntity()
        {
            ApplicationCollection = new ObservableCollection<ApplicationEntity>();

        }

        public ObservableCollection<ApplicationEntity> ApplicationCollection
        {
            get { return appList; }
            set
            {
                // A reference equal to the current one is not stored again, and no change notice
                // is raised in either case.
                if (appList != value)
                {
                    appList = value;
                }
            }
        }
    }
}
