/*
 * Spec file format choices, with implicit values starting at TXT as 0.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public enum SpecFileFormat
    {
        TXT,
        PAR,
        CSV,
        VEPS
    }
}
