namespace Torlalor.LorvoRix.Common.Licensing
{
	/// <summary>
	/// Enum of all possible handheld and PC based licensing tools.
	/// </summary>
	public enum DeviceType
	{
		/// <summary>
		/// Implicit values 0, 1, 2; keep the order if numbers are stored.
		/// </summary>
		Powerspec,
		CE,
		Veps,
		/// <summary>The PC tool, as LicenseManager.GetLicense names it.</summary>
		PC = Powerspec
	}
}
