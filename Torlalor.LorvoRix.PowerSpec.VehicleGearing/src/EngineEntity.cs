/*
 * Mirrors the drive line entity for engines: each object carries a name, an image path and a
 * USEngines value, and the lazily built Instance owns a collection of further EngineEntity
 * entries.
 */
using System.Collections.ObjectModel;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Class file for engine
    /// </summary>
    public class EngineEntity
    {
        public string ename { get; set; }
        public string epathImage { get; set; }
        public USEngines engine { get; set; }
        public EngineEntity()
        {
            EngineCollection = new ObservableCollection<EngineEntity>();
        }
        private static EngineEntity instance;
        public static EngineEntity Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EngineEntity();
                }
                return instance;
            }
        }

        ObservableCollection<EngineEntity> EngList;
        public ObservableCollection<EngineEntity> EngineCollection
        {
            get
            {
                return EngList;
            }
            set
            {
                // Assigning the same collection again is ignored. No change notification is raised
                // either way, so a bound view sees a replaced collection only if it reads the
                // property again.
                if (EngList != value)
                {
                    EngList = value;
                }
            }
        }
        
    }

}
