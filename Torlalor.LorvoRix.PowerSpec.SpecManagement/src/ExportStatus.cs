/*
 * Outcome codes for a spec export, with explicit values zero through three.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public enum ExportStatus
    {
        ExportSpec_Success = 0,
        ExportSpec_Abort = 1,
        ExportSpec_Failed = 2,
        ExportSpec_Partially_Success = 3,
    }
}
