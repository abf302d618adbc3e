/*
 * Unit system choice, passed to ChangeSpecDataToCurrentUOM when converting spec data.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public enum FeatureSpecUOM
    {
        English,
        Metric
    }
}
