namespace Torlalor.LorvoRix.UpdateRemoteDevice
{
    /// <summary>
    /// The kinds of handheld the sync host connects to.
    /// </summary>
    public enum HandEraDeviceType
    {
        QC5200,
        QC5300,
        QC5600,
        HasForsklift
    }
}
