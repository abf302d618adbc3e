namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// A common strcture to serialize and use for the license.
    /// </summary>
    internal struct LicenseDetails
    {

        /// <summary>
        /// License start date determines from which date the license would apply. The start date would always be
        /// prior to the day of license generation.
        /// </summary>
        internal string StartDate;

        /// <summary>
        /// End date of the license for which the license would be valid.
        /// </summary>
        internal string EndDate;

        /// <summary>
        /// license type is a single character that determines whether the license file is
        /// original from Torlalor or copied in some way.
        /// </summary>
        internal string Authorization;

        /// <summary>
        /// Encrypted string that holds all the detail about the license. This raw format 
        /// is needed to generated license file for CE based tools. In future, PC based tools
        /// would generate this format in background and serialize this structure.
        /// </summary>
        internal string StringLicenseKey;
        ///<summary>
        ///Device identifier to verify if device identifier string embedded in license key doesnt match with the one generated on device.
        ///</summary>
        internal string DeviceID;
        /// <summary>
        /// UID property
        /// </summary>
        internal string UID;


    }
}
