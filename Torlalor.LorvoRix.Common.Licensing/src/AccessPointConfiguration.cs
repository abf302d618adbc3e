namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// List of service actions to be interacted upon configured Access Point.
    /// </summary>
    public enum AccessPointConfiguration
    {
        /// <summary>
        /// Members have no explicit values, so inserting one in the middle renumbers all later
        /// members.
        /// </summary>
        AdminPage,
        AdminAddLicense,
        AdminGetUserInfo,
        AdminUpdateLicense,
        AdminGetLicenses,
        AdminValidate,
        AdminDeleteLicense,

        // New license table design implemented in Oracle and SQL Ce.
        AdminGetInformation,
        AdminGetAccountInformation,
        AdminGetPcidInformation,
        AdminGetLicensesUnderSameRegion,
        AdminGetDistributorInformation,
        AdminSearchAndGetLicenseInformation,
        SearchPcid,
        RequestWebToAddHotSpecPCID,
        ChangePCID,
        AdminAddDeletedLicense,
        RemovePcidFromHotSpec,
        GetAdminContactDetails,

        // Methods added for OHPLM Registration form
        AddRegistrationDetails,
        UpdateRegistrationDetails,
        UpdateRegistrationDetailsByPC_Identifier,
        CheckForDuplicateUserId,
        CheckForDuplicatePCIDId,
        UpdateRegistrationDetailsWithPC_Identifer,
        GetValidGlobalAdminInfo,
        SendEmailToUser,

        // Method added for DO options for GE Engines.
        GetEngineDoOption
    }
}
