/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class ChinaCalculationDataDef
    {

        #region Constructors

        public ChinaCalculationDataDef()
        {

        }

        #endregion
    }
}
