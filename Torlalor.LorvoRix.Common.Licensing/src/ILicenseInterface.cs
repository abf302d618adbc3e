using System.Security.Permissions;

namespace Torlalor.LorvoRix.Common.Licensing
{

	/// <summary>
	/// Interface to be implemented by all license classes.
	/// </summary>
	public interface ILicenseInterface
	{

		/// <summary>
		/// This event is fired when an updated license is successfully received.
		/// </summary>
		event System.EventHandler LicenseUpdatedEvent;

		/// <summary>
		/// Gets the license online. This call goes to Torlalor network and downloads the most upto date license file.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		void GetLicenseOnline();

		/// <summary>
		/// Applies license key manually by pasting it in 
		/// </summary>
		/// <param name="licenseKey"></param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		void GetLicenseManually(string licenseKey);

		/// <summary>
		/// Gets license for specific device type or system environment.
		/// </summary>
		/// <param name="deviceType"></param>
		/// <returns></returns>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		License GetLicense(DeviceType deviceType);

		/// <summary>
		/// Generates a random number.
		/// </summary>
		string GenerateRandomNumber();


	}
}
