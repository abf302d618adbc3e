namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// There are multiple possibilities for Marketing Settings.  The enum order represents the priority
    /// when the parameter is shared by multiple regions: The first region in the enum list UNLESS NONE, which
    /// takes the last.
    /// </summary>
    public enum MarketingSetting
    {
        //Added None for Gearings.
        None,
        East_Asia,
        Mexico,
        South_America,
        South_Pacific,
        South_Africa,
        US_Canada,        
    }
}
