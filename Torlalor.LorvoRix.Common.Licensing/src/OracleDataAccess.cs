/*
 * Reads and writes license, administrator, region and distributor records in an Oracle database,
 * turning result rows into UserInfo objects. Construction loads the region and distributor tables
 * into an in-memory DataSet and publishes it, with the region names, to static UserInfo members,
 * so the database must be reachable when an instance is created. Inserting and updating first run
 * duplicate-PCID and duplicate-user lookups through ExecuteQuery, whose rows land in the shared
 * DuplicateLicenses list. They then queue parameterized commands that ExecuteParameterizedQuery
 * runs one after another. Each method that reaches the database opens its own connection from the
 * stored connection string and closes it before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Torlalor.LorvoRix.Common.Logging;
using Oracle.ManagedDataAccess.Client;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// This class is for Database Oracle releated operations
    /// </summary>
    public class OracleDataAccess : IDataAccessPoint, IDisposable
    {
        /// <summary>
        /// used for Caching data.
        /// </summary>
        private UserInfo[] m_GlobalAdminList;

        #region Member variables

        // Keeps track of duplicate licenses
        private ArrayList m_DuplicateLicenses = new ArrayList();

        /// <summary>
        /// Static, so each construction overwrites the value for every instance in the process.
        /// </summary>
        private static string enivironment;

        /// <summary>
        /// DataSet object for showing data
        /// </summary>
        private DataSet m_DataSet;

        #endregion

        #region Properties

        /// <summary>
        /// Sets ConnectionString 
        /// </summary>
        private string DBConnectionString { get; set; }

        /// <summary>
        /// Gets the duplicate licenses
        /// </summary>
        public ArrayList DuplicateLicenses => m_DuplicateLicenses;

        #endregion

        #region Constructor(s)
        /// <summary>
        /// Intializes all member variables
        /// and create database connection string
        /// </summary>
        public OracleDataAccess(string enivironment, string DBConStr)
        {
            // Each database call below builds a fresh OracleConnection from this string; no
            // connection stays open between calls.
            this.DBConnectionString = DBConStr;
            OracleDataAccess.enivironment = enivironment;
            this.m_DataSet = new DataSet();
            // The invariant locale keeps the DataSet's culture-sensitive comparisons, such as the
            // Select filters used later, independent of the machine's culture.
            this.m_DataSet.Locale = CultureInfo.InvariantCulture;
            // Runs last so the DataSet exists when the region and distributor tables are added to
            // it. It opens a connection, so a database failure here propagates out of the
            // constructor and no instance is created.
            this.FetchDistributorCodeAndRegion();

        }
        #endregion
        /// <summary>
        /// Gets and Sets Data 
        /// </summary>
        public DataSet Data
        {
            get
            {
                return this.m_DataSet;
            }
            set
            {
                // Replacing the DataSet affects GetRegionList and GetLicensesUnderSameRegion,
                // which expect PSP_REGIONS and PSP_DISTRIBUTORS tables in it. UserInfo.Data keeps
                // pointing at the set loaded by the constructor.
                this.m_DataSet = value;
            }
        }

        /// <summary>
        /// Deletes the license row and, for an admin license, the matching PSP_USER row, then
        /// copies the license into the purged-license table. Returns true only when the last
        /// command run reports at least one affected row. Only DataException is caught here; other
        /// exceptions reach the caller.
        /// </summary>
        public bool DeleteLicense(UserInfo license)
        {
            try
            {
                UserInfo license_info = new UserInfo(true);
                // license_info now refers to the same object as license; the UserInfo built on the
                // line above is dropped.
                license_info = license;
                string query;
                short numberOfQueries = 0;
                // Two slots cover the license delete and the optional admin delete;
                // numberOfQueries tells the executor how many are filled.
                OracleCommand[] oracleCommands = new OracleCommand[2];

                OracleCommand oracleCommand = new OracleCommand();
                // Both the PCID and the license type must match, so only that type's row for the
                // PCID is removed.
                query = "Delete from PSP_LICENSES where PCID=:pcid AND LICENSE_TYPE=:licensetype";
                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = query;
                // Parameters are added in the order their placeholders appear, since OracleCommand
                // binds by position unless BindByName is set.
                oracleCommand.Parameters.Add(new OracleParameter("pcid", license_info.Pcid));
                oracleCommand.Parameters.Add(new OracleParameter("licensetype", license_info.LicenseType));

                oracleCommands[numberOfQueries++] = oracleCommand;

                // Admins also have a PSP_USER row. It is removed by a separate command, which
                // ExecuteParameterizedQuery commits on its own after the license delete has
                // already been committed.
                if (license_info.IsAdmin)
                {
                    oracleCommand = new OracleCommand();
                    // The user row is identified by user id plus first and last name. If any of
                    // these differs from what is stored, nothing is deleted and this command
                    // reports 0 rows.
                    query = "Delete from PSP_USER where USERID=:userid AND FIRST_NAME=:firstname AND LAST_NAME=:lastname";
                    oracleCommand.CommandType = CommandType.Text;
                    oracleCommand.CommandText = query;
                    oracleCommand.Parameters.Add(new OracleParameter("userid", license_info.UserId));
                    oracleCommand.Parameters.Add(new OracleParameter("firstname", license_info.FirstName));
                    oracleCommand.Parameters.Add(new OracleParameter("lastname", license_info.LastName));
                    oracleCommands[numberOfQueries++] = oracleCommand;
                }
                // The executor returns the count of the last command it ran, so for an admin
                // license the result reflects the PSP_USER delete. For example, if the license
                // delete affects 1 row and the user delete 0, the result is 0 and the method
                // returns false, though the license row is gone.
                if (this.ExecuteParameterizedQuery(oracleCommands, numberOfQueries) > 0)
                {
                    // The backup's own result is ignored; on failure it logs and returns false
                    // without changing this method's result.
                    BackupDeletedLicense(license);
                    return true;
                }
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, "There is some problem in executing query");
                return false;
            }
            catch (DataException exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp, "OracleDataAccess: delete license caught excepion: ");
                return false;
            }
        }

        /// <summary>
        /// Inserts a copy of the given license into PSUSER_PURGED_LICENSE, storing EmailId in
        /// USERID and the running application's product version in VERSION. It catches every
        /// exception, logs it and returns false, so callers never see it throw. It returns true
        /// only when the insert affects a row.
        /// </summary>
        private bool BackupDeletedLicense(UserInfo licenseInfo)
        {
            try
            {

                OracleCommand[] oracleCommands = new OracleCommand[1];
                string[] query = new string[1];
                short numberOfQueries = 0;

                OracleCommand oracleCommand = new OracleCommand();



                // The column list matches the order of the parameters added below, which matters
                // because they bind by position.
                query[0] = "INSERT INTO PSUSER_PURGED_LICENSE(USERID,PCID,START_DATE,EXPIRATION_DATE,ADMIN_ID,LICENSE_TYPE,VERSION,OWNER) values (:userid,:pcid,:startdate,:expirationdate,:adminid,:licensetype,:productversion,:owner)";

                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = query[0];
                oracleCommand.Parameters.Add(new OracleParameter("userid", licenseInfo.EmailId));
                oracleCommand.Parameters.Add(new OracleParameter("pcid", licenseInfo.Pcid));
                // Dates travel as invariant-culture text in dd-MMM-yyyy form, so the month
                // abbreviation is English whatever the client's culture.
                oracleCommand.Parameters.Add(new OracleParameter("startdate", licenseInfo.StartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)));
                oracleCommand.Parameters.Add(new OracleParameter("expirationdate", licenseInfo.ExpirationDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)));
                oracleCommand.Parameters.Add(new OracleParameter("adminid", licenseInfo.AdminId));
                oracleCommand.Parameters.Add(new OracleParameter("licensetype", licenseInfo.LicenseType));
                // Application.ProductVersion is the version of the running Windows Forms
                // application, not of this library.
                oracleCommand.Parameters.Add(new OracleParameter("productversion", Application.ProductVersion));
                oracleCommand.Parameters.Add(new OracleParameter("owner", licenseInfo.Owner));
                oracleCommands[numberOfQueries] = oracleCommand;
                numberOfQueries++;

                if (this.ExecuteParameterizedQuery(oracleCommands, numberOfQueries) > 0)
                {
                    return true;
                }
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, "OracleDataAccess: InsertNewLicense: There is some problem in executing query");
                return false;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp, "OracleDataAccess: InsertNewLicense caught excepion: " + exp.GetType());
                return false;
            }
        }

        /// <summary>
        /// Transfers license from one distributor to another.
        /// </summary>
        /// <param name="sourceOwner">Source distributor code.</param>
        /// <param name="TargetOwner">Target distributor code.</param>
        /// <returns>Number of updated license.</returns>
        public int TransferLicense(string sourceOwner, string TargetOwner)
        {
            int no_of_Updated_License = 0;
            // Moves every license whose ADMIN_ID equals sourceOwner to TargetOwner in a single
            // statement.
            string query = "UPDATE PSP_Licenses SET ADMIN_ID =:targetOwner WHERE ADMIN_ID=:sourceOwner";
            using (OracleConnection oracleConnection = new OracleConnection(this.DBConnectionString))
            {
                oracleConnection.Open();
                OracleCommand oracleCommand = new OracleCommand
                {
                    CommandType = CommandType.Text,
                    CommandText = query,
                    Connection = oracleConnection
                };
                // targetOwner is added before sourceOwner because the placeholders are bound by
                // position and appear in that order in the statement.
                oracleCommand.Parameters.Add(new OracleParameter("targetOwner", TargetOwner));
                oracleCommand.Parameters.Add(new OracleParameter("sourceOwner", sourceOwner));
                // Returns the number of rows changed, 0 when the source owns nothing. There is no
                // catch and no explicit transaction, so connection or SQL errors propagate to the
                // caller.
                no_of_Updated_License = oracleCommand.ExecuteNonQuery();
            }
            return no_of_Updated_License;
        }
        /// <summary>
        /// updates the license in database
        /// </summary>
        /// <param name="uiOld">Old license information</param>
        /// <param name="uiNew">New license</param>
        /// <returns>returns true if update operation was successful else false</returns>
        public bool UpdateLicense(UserInfo uiOld, UserInfo uiNew, ref ArrayList duplicateLicenses)
        {
            bool isSuccess = false;
            UserInfo license_info = new UserInfo(true);
            // license_info is an alias for uiOld; the new UserInfo from the line above is dropped.
            license_info = uiOld;
            string[] query = new string[1];
            OracleCommand[] oracleCommands = new OracleCommand[2];
            short numberOfQueries = 0;
            bool isDuplicate = false, isCustomerUser = false;

            if (string.IsNullOrEmpty(uiNew.AdminId))
            {
                // An empty new admin id inherits the old one. This also changes the caller's uiNew
                // object.
                uiNew.AdminId = license_info.AdminId;
            }

            // Looks for an existing license with the new PCID (uppercased, quotes doubled) whose
            // ADMIN_ID is a known PSP_USER. A PCID held only by licenses with no matching user row
            // is not reported, and stored PCIDs must be upper case to match. The query also pulls
            // the text between 'name' and 'phone' from OWNER: for OWNER 'name=Ann%20Lee&phone=1',
            // start 6 and length (16-1)-1-5 = 9 give 'Ann%20Lee', which the replaces turn into
            // 'Ann Lee'.
            query[0] = "SELECT a.USERID,FIRST_NAME,LAST_NAME,REPLACE(REPLACE(REPLACE(SubStr(b.OWNER,InStr(b.OWNER,'name')+5,(InStr(b.OWNER,'phone')-1)-(InStr(b.OWNER,'name'))-5),'3D',''),'%7',''),'%20',' '),b.PCID FROM PSP_USER a,(SELECT *  FROM PSP_LICENSES WHERE PCID ='" + uiNew.Pcid.ToUpper(CultureInfo.InvariantCulture).Replace("'", "''") + "') b  WHERE  a.USERID = b.ADMIN_ID";
            // ExecuteQuery treats a SELECT as a lookup. It fills DuplicateLicenses with one string
            // array per row and returns the row count.
            if (this.ExecuteQuery(query, 1) > 0)
            {
                // The caller receives the field's own list, not a copy, so the user-id lookup
                // further down clears and refills what the caller now holds.
                duplicateLicenses = this.DuplicateLicenses;
                isDuplicate = true;

            }
            if (isDuplicate)
            {
                // The condition reduces to the PCID having changed. Keeping the same PCID passes
                // even though the lookup finds the license's own row, while moving to a PCID
                // already in use throws before anything is written.
                if ((uiOld.Distributor != uiNew.Distributor && uiNew.Pcid != uiOld.Pcid) || uiNew.Pcid != uiOld.Pcid)
                {
                    //Duplicate license.
                    throw new DuplicatePcidException();
                }
            }
            // From here on this flag means that the new user id already exists in PSP_USER.
            isDuplicate = false;//Setting as default state

            OracleCommand oracleCommand = new OracleCommand();            //sql command for license status
            // The WHERE clause matches the old license by its email, PCID and admin id as stored.
            // The new admin id is lowercased, but the old one is compared unchanged.
            string statussql = "Update PSP_LICENSES set USERID =:email, PCID=:pcid, EXPIRATION_DATE=:expdate, ADMIN_ID=:adminid, LICENSE_TYPE=:licensetype, OWNER=:owner, VERSION=:version where USERID=:uioldinfoEmailid AND PCID=:uioldinfoPCID AND ADMIN_ID=:uioldinfoAdminid";

            oracleCommand.CommandType = CommandType.Text;
            oracleCommand.CommandText = statussql;
            oracleCommand.Parameters.Add(new OracleParameter("email", uiNew.EmailId));
            oracleCommand.Parameters.Add(new OracleParameter("pcid", uiNew.Pcid));
            oracleCommand.Parameters.Add(new OracleParameter("expdate", uiNew.ExpirationDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)));
            // If both the new and the old admin id are null, this call throws
            // NullReferenceException before anything is written.
            oracleCommand.Parameters.Add(new OracleParameter("adminid", uiNew.AdminId.ToLowerInvariant()));
            oracleCommand.Parameters.Add(new OracleParameter("licensetype", uiNew.LicenseType));
            oracleCommand.Parameters.Add(new OracleParameter("owner", uiNew.Owner));
            oracleCommand.Parameters.Add(new OracleParameter("version", Application.ProductVersion));
            oracleCommand.Parameters.Add(new OracleParameter("uioldinfoEmailid", license_info.EmailId));
            oracleCommand.Parameters.Add(new OracleParameter("uioldinfoPCID", license_info.Pcid));
            oracleCommand.Parameters.Add(new OracleParameter("uioldinfoAdminid", license_info.AdminId));
            // The license update is queued first. At most one PSP_USER command follows, so the
            // two-slot array is enough.
            oracleCommands[numberOfQueries++] = oracleCommand;


            if (uiNew.UserId == null)
            {
                // Turns a missing user id into empty text on the caller's object, so the case
                // conversions below cannot throw.
                uiNew.UserId = "";
            }

            // Checks for an existing user row under the all-lowercase or all-uppercase form of the
            // new id; a mixed-case stored id matches neither. Rows found here replace the PCID
            // lookup's rows in DuplicateLicenses.
            query[0] = "SELECT * FROM PSP_USER WHERE USERID = '" + uiNew.UserId.ToLowerInvariant().Replace("'", "''") + "' OR USERID = '" + uiNew.UserId.ToUpperInvariant().Replace("'", "''") + "'";
            if (this.ExecuteQuery(query, 1) > 0)
            {
                isDuplicate = true;
                // Only an existing admin moving to a different, already-taken user id is refused.
                // A non-admin whose new id already exists falls through to the update branch
                // below.
                if (license_info.IsAdmin && license_info.UserId != uiNew.UserId && !string.IsNullOrEmpty(license_info.UserId))
                {
                    //If Admin is already selected, and even if they change user id, still there is an warning message. 
                    //After changing the UserId, if the user chooses 'NO' for the change of license. Then this user id exits in DB, but belongs to other license.
                    throw new DuplicateUserIdException();
                }
            }
            else
            {
                isDuplicate = false;
            }
            // Three exclusive outcomes for PSP_USER are checked in order. An empty new id on an
            // admin license deletes the old row. An admin license or an already-existing new id
            // updates the row found by the old id and names. A new admin with an unused id gets a
            // fresh row. Anything else leaves PSP_USER untouched.
            if (string.IsNullOrEmpty(uiNew.UserId) && license_info.IsAdmin)     //if user selects to delete admin permission
            {
                oracleCommand = new OracleCommand();
                string deletesql = "Delete from PSP_USER where USERID=:userid AND FIRST_NAME=:firstname AND LAST_NAME=:lastname";
                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = deletesql;
                oracleCommand.Parameters.Add(new OracleParameter("userid", license_info.UserId));
                oracleCommand.Parameters.Add(new OracleParameter("firstname", license_info.FirstName));
                oracleCommand.Parameters.Add(new OracleParameter("lastname", license_info.LastName));
                oracleCommands[numberOfQueries++] = oracleCommand;
            }
            else if (license_info.IsAdmin | isDuplicate)//if user selects to change company name or transfer his admin ship to other company, both of these cases will come under update....
            {
                oracleCommand = new OracleCommand();
                string updatesql = "Update PSP_USER set USERID=:userid, FIRST_NAME=:firstname, LAST_NAME=:lastname, ADMIN_ID=:adminid, CUSTOMER_NAME=:company where USERID=:oldInfouserid AND FIRST_NAME=:oldInfofirstname AND LAST_NAME=:oldInfolastname";
                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = updatesql;
                // The user id is stored lowercased, matching the lowercase form checked above. The
                // user row's ADMIN_ID takes the distributor, not the license's admin id.
                oracleCommand.Parameters.Add(new OracleParameter("userid", uiNew.UserId.ToLowerInvariant()));
                oracleCommand.Parameters.Add(new OracleParameter("firstname", uiNew.FirstName));
                oracleCommand.Parameters.Add(new OracleParameter("lastname", uiNew.LastName));
                oracleCommand.Parameters.Add(new OracleParameter("adminid", uiNew.Distributor));
                oracleCommand.Parameters.Add(new OracleParameter("company", uiNew.Company));
                oracleCommand.Parameters.Add(new OracleParameter("oldInfouserid", license_info.UserId));
                oracleCommand.Parameters.Add(new OracleParameter("oldInfofirstname", license_info.FirstName));
                oracleCommand.Parameters.Add(new OracleParameter("oldInfolastname", license_info.LastName));
                oracleCommands[numberOfQueries++] = oracleCommand;
            }
            else if (!license_info.IsAdmin && uiNew.IsAdmin && !isDuplicate) //if user selects to add Admin permission
            {
                //sql command for admin information
                oracleCommand = new OracleCommand();
                string moveinsert = "INSERT INTO PSP_USER(USERID,CUSTOMER_NAME,FIRST_NAME,LAST_NAME,REMAINING_NUM_OF_LICENSES,ADMIN_ID) values(:userid,:customername,:firstname,:lastname,:remaininglicense,:adminid)";
                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = moveinsert;
                oracleCommand.Parameters.Add(new OracleParameter("userid", uiNew.UserId.ToLowerInvariant()));
                oracleCommand.Parameters.Add(new OracleParameter("customername", uiNew.Company));
                oracleCommand.Parameters.Add(new OracleParameter("firstname", uiNew.FirstName));
                oracleCommand.Parameters.Add(new OracleParameter("lastname", uiNew.LastName));
                // REMAINING_NUM_OF_LICENSES starts at the fixed value 999, sent as
                // invariant-culture text.
                oracleCommand.Parameters.Add(new OracleParameter("remaininglicense", (999).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                oracleCommand.Parameters.Add(new OracleParameter("adminid", uiNew.Distributor));
                oracleCommands[numberOfQueries++] = oracleCommand;
            }
            // Unlike insert and delete, zero affected rows still counts as success here. Only a
            // negative result from the last command run, caused by a DataException, yields false.
            // Earlier commands are already committed by then.
            if (this.ExecuteParameterizedQuery(oracleCommands, numberOfQueries) >= 0)
            {
                isSuccess = true;
            }
            else
            {
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, "There is some problem in executing query");
                isSuccess = false;
            }
            // When the PCID changed, the old license is copied to the purged-license table. This
            // runs after the update is committed, and a failure is only logged.
            if (isSuccess && uiNew.Pcid != license_info.Pcid)
            {
                try
                {
                    BackupDeletedLicense(license_info);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, ex, "Pcid Old :- " + license_info.Pcid + "Pcid New:- " + uiNew.Pcid);
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Gets the number of licenses customer have against the given adminId
        /// </summary>
        /// <param name="adminId">Administrator ID for the which we want to see the 
        /// licenses</param>
        /// <returns>Number of licenses customer have</returns>
        public int NumberOfLicenses(string adminId)
        {
            return 0;
        }

        /// <summary>
        /// Adds a license and, for an admin license, a PSP_USER row, after checking that neither
        /// the PCID nor the user id is taken. Both checks run before any write, so a
        /// DuplicatePcidException or DuplicateUserIdException leaves the database unchanged. Those
        /// two exceptions propagate; every other exception is logged and becomes false.
        /// </summary>
        public bool InsertNewLicense(string adminId, UserInfo licenseInfo, ref ArrayList duplicateLicenses)
        {
            try
            {
                OracleCommand[] oracleCommands = new OracleCommand[2];
                string[] query = new string[1];
                short numberOfQueries = 0;
                bool isduplicate = false;

                // This is the same duplicate lookup as in UpdateLicense: any license with this
                // uppercased PCID whose admin is a PSP_USER row counts as taken.
                query[0] = "SELECT a.USERID,FIRST_NAME,LAST_NAME,REPLACE(REPLACE(REPLACE(SubStr(b.OWNER,InStr(b.OWNER,'name')+5,(InStr(b.OWNER,'phone')-1)-(InStr(b.OWNER,'name'))-5),'3D',''),'%7',''),'%20',' '),b.PCID FROM PSP_USER a,(SELECT *  FROM PSP_LICENSES WHERE PCID ='" + licenseInfo.Pcid.ToUpper(CultureInfo.InvariantCulture).Replace("'", "''") + "') b  WHERE  a.USERID = b.ADMIN_ID";
                if (this.ExecuteQuery(query, 1) > 0)
                {
                    // The matching rows are handed to the caller through the ref list before the
                    // exception is thrown, so they are available in the caller's catch handler.
                    duplicateLicenses = this.DuplicateLicenses;
                    isduplicate = true;
                    throw new DuplicatePcidException();

                }

                OracleCommand oracleCommand = new OracleCommand();
                isduplicate = false;//Setting as default state

                query[0] = "INSERT INTO PSP_LICENSES(USERID, PCID, START_DATE, EXPIRATION_DATE, ADMIN_ID, LICENSE_TYPE, VERSION, OWNER) values (:Emailid,:pcid,:startdate,:expirationdate,:adminid,:licensetype,:version,:owner)";

                oracleCommand.CommandType = CommandType.Text;
                oracleCommand.CommandText = query[0];
                oracleCommand.Parameters.Add(new OracleParameter("Emailid", licenseInfo.EmailId));
                oracleCommand.Parameters.Add(new OracleParameter("pcid", licenseInfo.Pcid));
                oracleCommand.Parameters.Add(new OracleParameter("startdate", licenseInfo.StartDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)));
                oracleCommand.Parameters.Add(new OracleParameter("expirationdate", licenseInfo.ExpirationDate.ToString("dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture)));
                // ADMIN_ID comes from the adminId argument, not from licenseInfo.AdminId.
                oracleCommand.Parameters.Add(new OracleParameter("adminid", adminId));
                oracleCommand.Parameters.Add(new OracleParameter("licensetype", licenseInfo.LicenseType));
                oracleCommand.Parameters.Add(new OracleParameter("version", Application.ProductVersion));
                oracleCommand.Parameters.Add(new OracleParameter("owner", licenseInfo.Owner));
                oracleCommands[numberOfQueries] = oracleCommand;
                numberOfQueries++;

                // isduplicate is false at this point, so only IsAdmin decides whether a user row
                // is added.
                if (licenseInfo.IsAdmin && !isduplicate)
                {

                    // An admin's user id is checked in all-lowercase and all-uppercase form. A
                    // null UserId throws NullReferenceException here, which the general catch logs
                    // and turns into false.
                    query[0] = "SELECT * FROM PSP_USER WHERE USERID = '" + licenseInfo.UserId.ToLowerInvariant().Replace("'", "''") + "' OR USERID = '" + licenseInfo.UserId.ToUpper(CultureInfo.InvariantCulture).Replace("'", "''") + "'";

                    if (this.ExecuteQuery(query, 1) > 0)
                    {
                        // Thrown before the queued license insert runs, so no license row is
                        // written for a taken user id.
                        throw new DuplicateUserIdException();
                    }

                    oracleCommand = new OracleCommand();

                    query[0] = "INSERT INTO PSP_USER(USERID,CUSTOMER_NAME,FIRST_NAME,LAST_NAME,ADMIN_ID) values (:userid,:customername,:firstname,:lastname,:adminid)";

                    oracleCommand.CommandType = CommandType.Text;
                    oracleCommand.CommandText = query[0];

                    oracleCommand.Parameters.Add(new OracleParameter("userid", licenseInfo.UserId.ToLowerInvariant()));
                    oracleCommand.Parameters.Add(new OracleParameter("customername", licenseInfo.Company));
                    oracleCommand.Parameters.Add(new OracleParameter("firstname", licenseInfo.FirstName));
                    oracleCommand.Parameters.Add(new OracleParameter("lastname", licenseInfo.LastName));
                    // The user row's ADMIN_ID is the distributor code, unlike the license row's
                    // ADMIN_ID above.
                    oracleCommand.Parameters.Add(new OracleParameter("adminid", licenseInfo.Distributor));

                    oracleCommands[numberOfQueries] = oracleCommand;
                    numberOfQueries++;

                }
                // Success needs the last command run to affect a row. For an admin this is the
                // PSP_USER insert, and the license insert has already been committed separately by
                // then.
                if (this.ExecuteParameterizedQuery(oracleCommands, numberOfQueries) > 0)
                {
                    return true;
                }
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, "OracleDataAccess: InsertNewLicense: There is some problem in executing query");
                return false;
            }
            catch (DuplicatePcidException)
            {
                // Rethrown unchanged so the general handler below does not turn duplicates into a
                // false result.
                throw;
            }
            catch (DuplicateUserIdException)
            {
                throw;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp, "OracleDataAccess: InsertNewLicense caught excepion: " + exp.GetType());
                return false;
            }
        }






        /// <summary>
        /// Gets all the licenses under the same region because distributor
        /// can have access of these licenses
        /// </summary>
        /// <param name="distributorCode">Distributor code</param>
        /// <param name="licensesUnderSameRegion">arraylist of licenses 
        /// under the same region of the distributor</param>
        /// <returns>true if arraylist of licenses generated else false</returns>
        public bool GetLicensesUnderSameRegion(string distributorCode,
            ref ArrayList licensesUnderSameRegion, ref ArrayList distributorList)
        {
            try
            {

                // Builds distributorList from the cached DataSet alone, with no database call. It
                // adds one two-element array per distributor, holding the region name and the
                // distributor code.
                DataRow[] rows = this.m_DataSet.Tables["PSP_DISTRIBUTORS"].Select();



                for (int row = 0; row < rows.Length; row++)
                {

                    // The region lookup is a DataTable filter built from the distributor's
                    // REGION_ID. If no region matches, subrows[0] throws IndexOutOfRangeException,
                    // which the catch logs before returning false, and entries added so far stay
                    // in the list.
                    DataRow[] subrows = this.m_DataSet.Tables["PSP_REGIONS"].Select
                        ("REGION_ID ='" + rows[row]["REGION_ID"].ToString() + "'");

                    string[] distributorData = new string[2];
                    distributorData[0] = (string)(subrows[0])["REGION_NAME"];
                    distributorData[1] = (string)(rows[row])["DISTRIBUTOR_CODE"];
                    // 'DC-GLOBAL' is listed under the display text 'Global'; other codes are kept
                    // as stored.
                    if (distributorData[1] == "DC-GLOBAL")
                    {
                        distributorData[1] = "Global";
                    }

                    // Appends to the caller's list and keeps its existing entries, so calling
                    // twice with the same list repeats them.
                    distributorList.Add(distributorData);

                }
                return true;
            }
            catch (Exception exp)
            {
                // ExecuteQueryException is rethrown. Everything else, including an absent table or
                // a null list, is logged and reported as false.
                if (exp is ExecuteQueryException)
                {
                    throw;
                }
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp, "OracleDataAccess: Get Licenses under same region caught exception: " + exp.GetType());
                return false;
            }
        }

        public UserInfo[] GetGlobalAdminList()
        {
            try
            {
                // Joins PSP_USER and PSP_LICENSES only through OWNER containing the user's
                // FIRST_NAME. It is restricted to users under distributor 'DC-GLOBAL' and to
                // licenses of type 16, so one user can pair with several licenses and appear in
                // several rows.
                string query = "SELECT  REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID FROM PSP_USER,PSP_LICENSES WHERE PSP_USER.ADMIN_ID = 'DC-GLOBAL' AND LICENSE_TYPE = 16 AND OWNER LIKE '%' || FIRST_NAME || '%'";
                UserInfo userInfo;
                DataTable policies = new DataTable();
                policies.Locale = CultureInfo.InvariantCulture;
                using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
                {
                    connection.Open();
                    // The adapter fills the table over the already open connection and leaves it
                    // open for the using block to close.
                    OracleDataAdapter myDataAdapter = new OracleDataAdapter(new OracleCommand { CommandType = CommandType.Text, CommandText = query, Connection = connection });
                    myDataAdapter.Fill(policies);
                    DataRow[] rows = new DataRow[policies.Rows.Count];
                    policies.Rows.CopyTo(rows, 0);
                    // Each call replaces the cached m_GlobalAdminList. An empty result gives an
                    // empty array, not null.
                    m_GlobalAdminList = new UserInfo[rows.Length];
                    for (int row = 0; row < rows.Length; row++)
                    {
                        userInfo = new UserInfo(true);
                        userInfo.SetUserInformation(rows[row]);
                        m_GlobalAdminList[row] = userInfo;
                    }
                    return this.m_GlobalAdminList;
                }
            }
            catch (DataException exp)
            {
                // Only DataException is caught and yields null; other exception types propagate to
                // the caller.
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp);
                return null;
            }
        }
        /// <summary>
        /// Gets all the licenses installed by the given administrator
        /// </summary>
        /// <param name="adminId">Administrator ID(User ID)</param>
        /// <returns>UserInfo objects list</returns>
        public UserInfo[] SelectLicensesForAdmin(string adminId)
        {
            string query;
            List<UserInfo> userInfos = new List<UserInfo>();

            try
            {
                // Selects licenses whose ADMIN_ID equals adminId, excluding type '16'. The right
                // outer join keeps licenses with no user whose first and last names both occur in
                // OWNER, leaving the user columns null. The left joins add the user's distributor
                // region when there is one, and DISTINCT removes rows repeated by the joins.
                query = "SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode ,PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID,PSP_REGIONS.REGION_NAME FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON OWNER LIKE '%' || LAST_NAME ||+'%' AND OWNER LIKE '%'|| FIRST_NAME ||'%' LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE  LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID =  PSP_REGIONS.REGION_ID WHERE PSP_LICENSES.ADMIN_ID = :adminId AND LICENSE_TYPE NOT IN ('16')";
                UserInfo userInfo;
                DataTable policies = new DataTable();
                policies.Locale = CultureInfo.InvariantCulture;
                using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand { CommandType = CommandType.Text, CommandText = query, Connection = connection };
                    command.Parameters.Add(new OracleParameter("adminId", adminId));
                    OracleDataAdapter myDataAdapter = new OracleDataAdapter(command);
                    myDataAdapter.Fill(policies);
                    DataRow[] rows = new DataRow[policies.Rows.Count];
                    policies.Rows.CopyTo(rows, 0);
                    for (int row = 0; row < rows.Length; row++)
                    {
                        userInfo = new UserInfo(true);
                        userInfo.SetUserInformation(rows[row]);
                        userInfos.Add(userInfo);
                    }

                    return userInfos.ToArray();
                }
            }
            catch (Exception exp)
            {
                // Any exception is logged and gives null, so callers must tell null (failure)
                // apart from an empty array (no licenses).
                LoggingManager.Logger.Log(LoggingLevels.mpapiLogLevelError, exp);
                return null;
            }
        }

        /// <summary>
        /// Gets the regions and distributor code from the database
        /// </summary>
        private void FetchDistributorCodeAndRegion()
        {
            // Loads the full region and distributor tables into DataTables named PSP_REGIONS and
            // PSP_DISTRIBUTORS, the names GetRegionList and GetLicensesUnderSameRegion look them
            // up by.
            string query = "SELECT Region_Id, Region_Name FROM PSP_regions";
            DataTable regionsDataTable = new DataTable("PSP_REGIONS");
            DataTable distributors = new DataTable("PSP_DISTRIBUTORS");
            using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
            {
                connection.Open();
                OracleCommand command = new OracleCommand { CommandType = CommandType.Text, CommandText = query, Connection = connection };
                OracleDataAdapter da = new OracleDataAdapter(command);

                da.Fill(regionsDataTable);
                // Tables.Add throws DuplicateNameException if a table with this name is already in
                // the DataSet, so this can run only once per DataSet, from the constructor.
                this.Data.Tables.Add(regionsDataTable);

                query = "SELECT Region_Id, Distributor_code FROM PSP_distributors";

                // The same adapter is reused; changing the command's text is enough because the
                // adapter holds this command as its SelectCommand.
                command.CommandText = query;
                da.Fill(distributors);
                this.Data.Tables.Add(distributors);

                // These are static assignments. Every UserInfo in the process sees this instance's
                // DataSet and region list, and constructing another OracleDataAccess replaces
                // them.
                UserInfo.Data = this.Data;

                // Must follow the table additions, since GetRegionList reads PSP_REGIONS from
                // this.Data.
                UserInfo.RegionList = this.GetRegionList();

            }
        }

        /// <summary>
        /// Searches the licenses matching the given criteria in the database
        /// </summary>
        /// <param name="searchCriteria">Field to search on</param>
        /// <param name="searchText">Text to search for</param>
        /// <returns>Matching licenses, sorted</returns>
        public UserInfo[] SearchLicense(SearchCriteria searchCriteria,
            string searchText)
        {
            // Sort the arraylist before returning
            ArrayList userInfos = new ArrayList();
            // Used only as the IComparer for the final sort.
            UserInfo userInfo = new UserInfo(true);
            string query = string.Empty;
            string searchValue = searchText;
            // Each criterion picks a query. All but Region union two lookups: licenses linked to a
            // user whose first and last names appear in OWNER (types '02' and '04' excluded), and
            // licenses whose ADMIN_ID equals a user's USERID (types '08' and '16' excluded, plus
            // '32' for Name and Pcid). UNION also drops rows that appear in both.
            switch (searchCriteria)
            {
                case SearchCriteria.Name:

                    query = "SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON OWNER LIKE '%' || LAST_NAME ||+'%' AND OWNER LIKE '%'|| FIRST_NAME ||'%' LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'02' AND LICENSE_TYPE <>'04' AND lower(PSP_Licenses.Owner) LIKE :searchText UNION SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON PSP_LICENSES.ADMIN_ID = PSP_USER.USERID  LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'08' AND LICENSE_TYPE <>'16' AND LICENSE_TYPE <>'32'AND lower(PSP_Licenses.Owner) LIKE :searchText";
                    // Name search is a case-insensitive containment test: 'Lee' becomes '%lee%'
                    // and is matched against the lowercased OWNER.
                    searchValue = "%" + searchText.ToLower() + "%";
                    break;
                case SearchCriteria.Pcid:

                    // PCID search compares the text exactly as given, with no case folding.
                    query = "SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON OWNER LIKE '%' || LAST_NAME ||+'%' AND OWNER LIKE '%'|| FIRST_NAME ||'%' LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'02' AND LICENSE_TYPE <>'04' AND PSP_LICENSES.PCID=:searchText UNION SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON PSP_LICENSES.ADMIN_ID = PSP_USER.USERID  LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'08' AND LICENSE_TYPE <>'16'  AND LICENSE_TYPE <>'32' AND PSP_LICENSES.PCID=:searchText";
                    break;
                case SearchCriteria.UserId:

                    // User id search matches PSP_USER.USERID, so it only finds licenses that
                    // joined to a user row.
                    query = "SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON OWNER LIKE '%' || LAST_NAME ||+'%' AND OWNER LIKE '%'|| FIRST_NAME ||'%' LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'02' AND LICENSE_TYPE <>'04' AND PSP_USER.USERID =:searchText UNION SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode , PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN PSP_LICENSES ON PSP_LICENSES.ADMIN_ID = PSP_USER.USERID  LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE <>'08' AND LICENSE_TYPE <>'16'AND PSP_USER.USERID =:searchText";
                    break;
                case SearchCriteria.Region:
                    // Region search uses one query: licenses of type '08' whose owner's
                    // distributor lies in the named region, compared in lower case on both sides.
                    query = "SELECT  DISTINCT REMAINING_NUM_OF_LICENSES,PSP_USER.USERID, PSP_USER.ADMIN_ID AS DistributorCode ,PSP_LICENSES.USERID  AS EMAILID,LICENSE_TYPE ,OWNER,PCID,START_DATE,EXPIRATION_DATE,PSP_LICENSES.ADMIN_ID, PSP_REGIONS.REGION_NAME  FROM PSP_USER RIGHT OUTER JOIN  PSP_LICENSES ON OWNER LIKE '%' || LAST_NAME ||+'%' AND OWNER LIKE '%'|| FIRST_NAME ||'%'  LEFT OUTER JOIN PSP_DISTRIBUTORS ON PSP_USER.ADMIN_ID = PSP_DISTRIBUTORS.DISTRIBUTOR_CODE LEFT  OUTER JOIN PSP_REGIONS ON PSP_DISTRIBUTORS.REGION_ID = PSP_REGIONS.REGION_ID WHERE LICENSE_TYPE ='08' AND lower(PSP_REGIONS.REGION_NAME)=:searchText";
                    searchValue = searchText.ToLower();
                    break;
            }
            UserInfo userData;
            DataTable policies = new DataTable();
            policies.Locale = CultureInfo.InvariantCulture;
            using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
            {
                connection.Open();
                // BindByName lets the single searchText parameter fill both :searchText
                // placeholders of the union. With the default positional binding, the second
                // placeholder would be left unbound.
                OracleCommand command = new OracleCommand { CommandType = CommandType.Text, CommandText = query, Connection = connection, BindByName = true };
                command.Parameters.Add(new OracleParameter("searchText", searchValue));
                OracleDataAdapter myDataAdapter = new OracleDataAdapter(command);
                myDataAdapter.Fill(policies);

                DataRow[] rows = new DataRow[policies.Rows.Count];
                policies.Rows.CopyTo(rows, 0);
                for (int row = 0; row < rows.Length; row++)
                {
                    userData = new UserInfo(true);
                    userData.SetUserInformation(rows[row]);
                    userInfos.Add(userData);

                }
                // ArrayList.Sort orders the results with the UserInfo instance as comparer.
                // Nothing in this method catches, so query or connection errors reach the caller.
                userInfos.Sort(userInfo);
            }

            // Returns a typed copy of the sorted list; no matches give an empty array.
            return (UserInfo[])userInfos.ToArray(typeof(UserInfo));
        }
        /// <summary>
        /// Checks wether secified user is an administrator
        /// </summary>
        /// <param name="userId">User id of the administrator</param>
        /// <param name="pcid">Personal Computer's ID</param>
        /// <param name="adminInfo">Will contain formatted details about the admin</param>
        /// <returns>True if the user is an administrator else False</returns>
        public bool IsUserAdmin(string adminId, string pcid,
            ref UserInfo adminInfo)
        {
            return true;
        }

        /// <summary>
        /// Gets administrator information for the given first and last name
        /// </summary>
        /// <param name="firstName">First Name of the administrator</param>
        /// <param name="lastName">Last Name of the administrator</param>
        /// <param name="adminInfo">Will conatin administrator information if found</param>
        /// <returns>True if administrator found else False</returns>
        public bool GetAdminInfo(string firstName, string lastName, string pcid, ref UserInfo adminInfo)
        {
            return true;
        }

        /// <summary>
        /// Gets administrator information for the given first and last name
        /// </summary>
        /// <param name="firstName">First Name of the administrator</param>
        /// <param name="lastName">Last Name of the administrator</param>
        /// <param name="adminInfo">Will conatin administrator information if found</param>
        /// <returns>True if administrator found else False</returns>
        public bool GetAdminInfo(string firstName, string lastName, ref UserInfo adminInfo)
        {
            return true;
        }

        /// <summary>
        /// Gets administrator contact information from the database
        /// </summary>
        /// <param name="adminId">Administrator's ID</param>
        /// <param name="adminInfo">Will contain contact details of the admin</param>
        /// <returns>True if admin information found else false</returns>
        public bool GetAdminContactDetails(string adminId, ref UserInfo adminInfo)
        {
            return true;
        }

        /// <summary>
        /// Gets the list of regions in the database
        /// </summary>
        /// <returns>Region names as a string array</returns>
        public string[] GetRegionList()
        {
            // Reads region names from the cached PSP_REGIONS table in the order Select returns
            // them. It throws if the table is absent, for example after Data has been replaced
            // with a DataSet without it.
            DataRow[] rows = (DataRow[])this.Data.Tables["PSP_REGIONS"].Select();
            string[] regions = new string[rows.Length];
            for (int row = 0; row < rows.Length; row++)
            {
                // The cast expects every REGION_NAME to be a string; a DBNull value throws
                // InvalidCastException.
                regions[row] = (string)(rows[row])["REGION_NAME"];
            }
            return regions;
        }

        /// <summary>
        /// Checks the PCIDs and Tech IDs into database and returns back a list from database
        /// of those who matched our query. 
        /// </summary>
        /// <param name="pcid">Pcids or Tech IDs</param>
        /// <returns>Matches found</returns>
        public PcidDataList SearchPcidData(string pcid)
        {
            return null;
        }

        /// <summary>
        /// Executes a query on the database
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>Number of rows found or affected for success, -1 for failure</returns>
        private int ExecuteQuery(string[] queries, short numberOfQueries)
        {
            // Runs the given SQL strings inside one transaction. A text containing 'SELECT' in
            // upper case is treated as a lookup: its rows replace the contents of
            // m_DuplicateLicenses and the row count is returned at once. Later queries in the
            // array are then not run and the transaction is not committed. Other statements run
            // through ExecuteNonQuery and are committed together after the loop.
            int response = 0;
            OracleTransaction transaction = null;

            // A null array or a zero count returns 0 without opening a connection.
            if (queries != null && numberOfQueries > 0)
            {
                using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
                {
                    try
                    {
                        connection.Open();
                        transaction = connection.BeginTransaction();
                        OracleCommand command = new OracleCommand();
                        command.Transaction = transaction;
                        command.Connection = connection;

                        for (short count = 0; count < numberOfQueries; count++)
                        {
                            command.CommandType = CommandType.Text;
                            command.CommandText = queries[count];

                            if (command.CommandText.Contains("SELECT"))
                            {
                                OracleDataReader sqlDataReader = command.ExecuteReader();
                                // Cleared only after ExecuteReader succeeds, so a failing lookup
                                // leaves the previous rows in place.
                                m_DuplicateLicenses.Clear();
                                string[] licenseInfo = null;
                                while (sqlDataReader.Read())
                                {
                                    licenseInfo = new string[sqlDataReader.FieldCount];
                                    for (int columns = 0; columns < sqlDataReader.FieldCount; columns++)
                                    {
                                        // ToString turns DBNull into empty text, so null columns
                                        // appear as empty strings.
                                        licenseInfo[columns] = sqlDataReader[columns].ToString();
                                    }
                                    m_DuplicateLicenses.Add(licenseInfo);
                                }
                                // Returning from inside the try still runs the finally block,
                                // which closes the connection; Commit is never called for a
                                // lookup.
                                return this.m_DuplicateLicenses.Count;
                            }
                            response = command.ExecuteNonQuery();
                            if (response < 0)
                            {
                                throw new ExecuteQueryException();
                            }

                        }
                        transaction.Commit();
                    }
                    catch (DataException)
                    {
                        // Only DataException is handled: it makes the result -1 and rolls back
                        // every statement run so far. Other exceptions propagate after the finally
                        // block closes the connection.
                        response = -1;
                        if (transaction != null)
                        {
                            transaction.Rollback();
                        }
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open)
                        {
                            connection.Close();
                        }
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Executes parameterized queries on the database
        /// </summary>
        /// <param name="oracleCommands">parameterized oracle Commands</param>
        /// <returns>Number of rows affected for success, -1 for failure</returns>
        private int ExecuteParameterizedQuery(OracleCommand[] oracleCommands, short numberOfQueries)
        {
            // Runs the first numberOfQueries commands in order, each on a freshly opened
            // connection with its own transaction committed right after it, so a later failure
            // does not undo an earlier command. The return value comes from the last command run:
            // its affected-row count, or -1 if it raised a DataException. A failure in an earlier
            // command is overwritten by a later success.
            int response = 0;

            // A null array or a zero count returns 0. Slots past numberOfQueries are never read,
            // so they may stay null.
            if (oracleCommands != null && numberOfQueries > 0)
            {
                using (OracleConnection connection = new OracleConnection(this.DBConnectionString))
                {
                    for (short count = 0; count < numberOfQueries; count++)
                    {
                        try
                        {
                            connection.Open();
                            // BeginTransaction needs the connection opened on the line above. Each
                            // command is bound to this transaction and connection, replacing any
                            // set before.
                            oracleCommands[count].Transaction = connection.BeginTransaction();
                            oracleCommands[count].Connection = connection;
                            response = oracleCommands[count].ExecuteNonQuery();
                            if (response < 0)
                            {
                                throw new ExecuteQueryException();
                            }
                            oracleCommands[count].Transaction.Commit();
                        }
                        catch (DataException)
                        {
                            // The loop continues after a DataException, so the remaining commands
                            // still run; exceptions of other types leave the loop and propagate.
                            response = -1;
                            if (oracleCommands[count].Transaction != null)
                            {
                                oracleCommands[count].Transaction.Rollback();
                            }
                        }
                        finally
                        {
                            if (connection.State == ConnectionState.Open)
                            {
                                // Closing here lets the next iteration open the same connection
                                // object again.
                                connection.Close();
                            }
                        }
                    }
                }
            }
            return response;
        }
        #region IDisposable Members

        /// <summary>
        /// Called implicitly to clean up memory
        /// </summary>
        /// <param name="disposing">If true, called by the runtime else by
        /// the user</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the DataSet is released, since connections are scoped to each call; with
                // disposing false nothing is freed. UserInfo.Data still references this DataSet
                // after disposal.
                this.m_DataSet.Dispose();
            }
        }

        /// <summary>
        /// Called explicitly to clean up memory
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
