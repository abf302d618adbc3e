namespace Torlalor.LorvoRix.Common.Licensing
{
	/// <summary>
	/// Identifies different handheld devices compatible with the current tool.
	/// </summary>
	public enum WinCEDeviceType
	{
		/// <summary>
		/// Values start at 1, so 0 is not a valid device.
		/// </summary>
		QC5100 = 0x1,
		QC5200 = 0x2,
		QC5600 = 0x3,
	}
}
