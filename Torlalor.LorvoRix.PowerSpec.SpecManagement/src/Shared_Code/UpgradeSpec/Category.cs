namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Unique identitifier of a parameter's FeatureID category.
    /// </summary>
    public enum Category
    {
        ASSET_MANAGEMENT = 0x0000,
        ASSET_PROTECTION = 0x0001,
        ASSET_UTILIZATION = 0x0002,
        DRIVER_SATISFACTION = 0x0003,
        FUEL_ECONOMY = 0x0004,
        VEHICLE_SETUP = 0x0005,
        NONE = 0x0006,
    }
}
