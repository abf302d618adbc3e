namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// This enum holds all the xml files that are used by Powerspec datasever. Based on the enviornment
    /// that gets set in the codebase, the appropriate file will be read and used used to make the connection.
    /// </summary>
    public enum PowerspecStringType
    {
        ///<summary>
        /// Connection string to Oracle development DMPS
        ///</summary>
        DevelopmentServerConnectionString,
        ///<summary>
        /// Connection string to Oracle staging DMPS
        ///</summary>
        StagingServerConnectionString,
        ///<summary>
        /// Connection string to Oracle production DMPS
        ///</summary>
        ProductionServerConnectionString,
        ///<summary>
        /// LDAP username to connect to development DMPS
        ///</summary>
        DevelopmentServerLdapUserName,
        ///<summary>
        /// LDAP username to connect to Staging DMPS
        ///</summary>
        StagingServerLdapUserName,
        ///<summary>
        /// LDAP password to connect to development DMPS
        ///</summary>
        DevelopmentServerLdapPassword,
        ///<summary>
        /// LDAP password to connect to Staging DMPS
        ///</summary>
        StagingServerLdapPassword,
        ///<summary>
        /// LDAP Username to connect to production DMPS
        ///</summary>
        ProductionServerLdapUserName,
        ///<summary>
        /// LDAP Password to connect to production DMPS
        ///</summary>
        ProductionServerLdapPassword,
        /// <summary>
        /// These two have no description; being last, their values follow the nine connection and
        /// LDAP entries.
        /// </summary>
        EcmConfigDatabase,
        ProgramDatabase,
        /// <summary>
        /// Names other parts use: the EcmConfig.sdf suffix, the PowerSpec_Program_Data.sdf suffix,
        /// and COMMON_Q, which part 003 appends to both databases.
        /// </summary>
        COMMON_Q,
        ECMDatabasePassword = EcmConfigDatabase,
        ProductData_Database_Encode = EcmConfigDatabase,
        MachinePasswordForHashing = EcmConfigDatabase,
        DatabasePassword = EcmConfigDatabase,
        ECM_EDIT_CONNECT_OPTIONS = EcmConfigDatabase,
        ProgramDataPassword = ProgramDatabase,
        EcmManager_License_Key = ProgramDatabase,
        ProgramDataPath = ProgramDatabase
    }
}
