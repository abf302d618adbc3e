/*
 * Declares what a licensing data store must provide: listing, counting, inserting, updating,
 * deleting, searching and transferring licenses, plus looking up administrators. Most calls report
 * success as a bool and return data through UserInfo arrays or ref parameters.
 */
using System.Collections;
using System.Security.Permissions;

namespace Torlalor.LorvoRix.Common.Licensing
{
	/// <summary>
	/// All methods that a data access point must implement.
	/// </summary>
	public interface IDataAccessPoint
	{

		/// <summary>
		/// LinkDemand requires the immediate caller to hold SecurityPermission when the call is
		/// linked; GetGlobalAdminList, SearchLicense, SearchPcidData and TransferLicense carry no
		/// such demand.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand)]
		UserInfo[] SelectLicensesForAdmin(string adminId);

		[SecurityPermission(SecurityAction.LinkDemand)]
		int NumberOfLicenses(string adminId);

		/// <summary>
		/// duplicateLicenses is passed by ref, so an implementation may replace the caller's list,
		/// not only add to it.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand)]
		bool UpdateLicense(UserInfo uiOld, UserInfo uiNew, ref ArrayList duplicateLicenses);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool InsertNewLicense(string adminId, UserInfo licenseInfo, ref ArrayList duplicateLicenses);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool IsUserAdmin(string adminId, string pcid, ref UserInfo adminInfo);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool GetAdminInfo(string firstName, string lastName, string pcid, ref UserInfo adminInfo);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool GetAdminInfo(string firstName, string lastName, ref UserInfo adminInfo);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool DeleteLicense(UserInfo license);
		UserInfo[] GetGlobalAdminList();

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool GetLicensesUnderSameRegion(string distributorCode, ref ArrayList licensesUnderSameRegion, ref ArrayList distributorList);

		[SecurityPermission(SecurityAction.LinkDemand)]
		bool GetAdminContactDetails(string adminId, ref UserInfo adminInfo);

		UserInfo[] SearchLicense(SearchCriteria searchCriteria, string searchText);

		PcidDataList SearchPcidData(string pcid);
		int TransferLicense(string sourceOwner, string TargetOwner);
	}
}
