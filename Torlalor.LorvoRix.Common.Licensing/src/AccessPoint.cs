namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// AccessPoint enum to switch between DMPS and Dataserver.
    /// </summary>
    public enum AccessPoint
    {
        /// <summary>
        /// Selects which back end serves the calls listed in AccessPointConfiguration.
        /// </summary>
        OracleAccessConfiguration,
        WebAccessConfiguration
    }
}
