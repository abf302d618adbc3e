/*
 * Transmission kinds with NONE first, so NONE is the default at 0.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Different Transmission Types.
    /// </summary>
    public enum Transmission_Type
    {
        NONE,
        Manual,
        Partialy_Automated_Manual,
        Fully_Automated_Manual,
        Automatic
    }
}
