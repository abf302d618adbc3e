namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// There is the slight difference between engine and application, capitalisation, and case.
    /// </summary>
    public enum EngineManufacturerSetting
    {
        BFCEC,
        LORVATRO,
        All,
        XCEC
    }
}
