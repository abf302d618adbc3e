using System;
using System.Collections;
using System.Data;
using System.Globalization;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// A user and licence record as the licence back ends (Oracle and web) and the registration
    /// files hand it on. It also sorts such records (by owner, then PCID).
    /// </summary>
    public class UserInfo : IComparer
    {
        /// <summary>Regions and distributors read by OracleDataAccess, shared by all records.</summary>
        public static DataSet Data;

        /// <summary>Region names read by OracleDataAccess.</summary>
        public static string[] RegionList;

        public string UserId, Pcid, FirstName, LastName, PhoneNumber, EmailId, Company, GlobalRegion;
        public string PrimaryApplication, AdminId, LicenseType, UserLanguage, OS, PCDescription, Role;
        public string EngineFamily, PC_Identifiers, Version, OldUserID, OldPC_Identifier, Distributor, Region, Owner;
        public DateTime StartDate, ExpirationDate;
        public int AdminRegion;
        public bool IsEmailAvailable;

        /// <summary>Creates a record; with empty set, every text starts as an empty string.</summary>
        public UserInfo(bool empty)
        {
            if (empty)
            {
                UserId = Pcid = FirstName = LastName = PhoneNumber = EmailId = Company = GlobalRegion = string.Empty;
                PrimaryApplication = AdminId = LicenseType = UserLanguage = OS = PCDescription = Role = string.Empty;
                EngineFamily = PC_Identifiers = Version = OldUserID = OldPC_Identifier = Distributor = Region = Owner = string.Empty;
            }
        }

        /// <summary>An administrator's licence has type "08" (LicenseTypes.Administrator).</summary>
        public bool IsAdmin
        {
            get { return LicenseType == "08"; }
        }

        /// <summary>A global administrator's licence has type "16" (LicenseTypes.GlobalAdministrator).</summary>
        public bool IsGlobalAdmin
        {
            get { return LicenseType == "16"; }
        }

        /// <summary>Takes the columns of a PSP_USER/PSP_LICENSES row; a column the query lacks stays as it was.</summary>
        public void SetUserInformation(DataRow row)
        {
            UserId = Text(row, "USERID", UserId);
            EmailId = Text(row, "EMAILID", EmailId);
            Distributor = Text(row, "DistributorCode", Distributor);
            LicenseType = Text(row, "LICENSE_TYPE", LicenseType);
            Pcid = Text(row, "PCID", Pcid);
            AdminId = Text(row, "ADMIN_ID", AdminId);
            Region = Text(row, "REGION_NAME", Region);
            Owner = Text(row, "OWNER", Owner);
            if (!string.IsNullOrEmpty(Owner))
            {
                SetUseInformation(Owner);
            }
            if (row.Table.Columns.Contains("START_DATE") && !row.IsNull("START_DATE"))
            {
                StartDate = Convert.ToDateTime(row["START_DATE"], CultureInfo.InvariantCulture);
            }
            if (row.Table.Columns.Contains("EXPIRATION_DATE") && !row.IsNull("EXPIRATION_DATE"))
            {
                ExpirationDate = Convert.ToDateTime(row["EXPIRATION_DATE"], CultureInfo.InvariantCulture);
            }
        }

        private static string Text(DataRow row, string column, string old)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? Convert.ToString(row[column], CultureInfo.InvariantCulture) : old;
        }

        /// <summary>
        /// Reads the owner text "co=COMPANY|name=FIRST LAST|phone=PHONE" (URL-encoded as the
        /// server sends it) into Company, FirstName, LastName and PhoneNumber.
        /// </summary>
        public void SetUseInformation(string owner)
        {
            owner = owner.Replace("%20", " ").Replace("%3D", "=").Replace("%7C", "|").Replace("%2E", "-").Replace("%2C", "'");
            foreach (string part in owner.Split('|'))
            {
                string[] pair = part.Split(new char[] { '=' }, 2);
                if (pair.Length < 2)
                {
                    continue;
                }
                switch (pair[0])
                {
                    case "co":
                        Company = pair[1];
                        break;
                    case "name":
                        string name = pair[1].Trim();
                        int space = name.IndexOf(' ');
                        FirstName = space < 0 ? name : name.Substring(0, space);
                        LastName = space < 0 ? string.Empty : name.Substring(space + 1).Trim();
                        break;
                    case "phone":
                        PhoneNumber = pair[1];
                        break;
                }
            }
        }

        /// <summary>Orders records by owner, then by PCID.</summary>
        public int Compare(object x, object y)
        {
            UserInfo first = (UserInfo)x;
            UserInfo second = (UserInfo)y;
            int result = string.Compare(first.Owner, second.Owner, StringComparison.CurrentCultureIgnoreCase);
            return result != 0 ? result : string.Compare(first.Pcid, second.Pcid, StringComparison.OrdinalIgnoreCase);
        }
    }
}
