/*
 * Downloads license and registration records from a web portal and turns them into license keys.
 * FetchLicense builds a query URL, has LdapValidation write the response to a temp file, loads
 * that file into a WinForms WebBrowser, reads each record by calling script functions on the
 * loaded page, and then deletes the file. License records go into a table keyed by device ID,
 * while user records go to an out parameter. The static helpers pack start date, end date and
 * authorization code into 14 characters and place a CRC from the security service between two
 * copies of them. LdapValidation picks the portal base URL and sends the requests; URLs lacking
 * "/powerspec/" first get a sign-on cookie, which is cached for four hours in static fields shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// Holds one WebBrowser and one LdapValidation for its whole life, so the fetch methods on an
    /// instance share the temp file, the load flag and the license table. They must run on a thread
    /// that pumps Windows messages, because the page-load signal arrives through a WebBrowser
    /// event.
    /// </summary>
    internal class FetchLicense : IDisposable
    {
        /// <summary>
        /// Exposes the table that GetLicenseContentsFromWeb and
        /// GetRegistrationLicenseContentsFromWeb fill. The backing field is also public and is
        /// returned as is.
        /// </summary>
        public Dictionary<string, LicenseDetails> PCIDLicenseTable
        {
            get { return m_PCIDLicenseTable; }
        }
        /// <summary>
        /// Used only to load the downloaded file and run its script functions. It is never shown,
        /// and Dispose releases it.
        /// </summary>
        private System.Windows.Forms.WebBrowser m_WebBrowser = new System.Windows.Forms.WebBrowser();
        private string m_WebOutputPath;
        private string m_Environment;
        /// <summary>
        /// Cleared before each Navigate and set by OnPageLoaded. WaitTillOperationComplete spins on
        /// it by reference, so it has to be a field that the event handler can reach.
        /// </summary>
        private bool m_DocumentComplete = false;
        private string[] m_DeviceID = null;
        /// <summary>
        /// Keyed by device ID through Dictionary.Add. A device ID that repeats, whether in one
        /// response or across calls on the same instance, makes Add throw ArgumentException and
        /// ends the fetch partway through.
        /// </summary>
        public Dictionary<string, LicenseDetails> m_PCIDLicenseTable = new Dictionary<string, LicenseDetails>();
        /// <summary>
        /// Receives the output path as its TempWebOutputFile, so every download lands in the file
        /// that the fetch methods later navigate to and delete.
        /// </summary>
        private LdapValidation m_LdapValidation;

        /// <summary>
        /// Prepares license fetching for the given devices.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public FetchLicense(string[] deviceid, string webOutputPath, string environment)
        {
            this.m_WebOutputPath = webOutputPath;
            this.m_Environment = environment;
            m_LdapValidation = new LdapValidation(m_WebOutputPath, m_Environment);
            m_DeviceID = deviceid;
            // The handler is attached once, here. Every later Navigate relies on it to end the
            // wait loop.
            m_WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnPageLoaded);
        }
        /// <summary>
        /// Method to fetch license contents based on the web output.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public bool GetLicenseContentsFromWeb()
        {
            bool flag = false;
            bool returnValue = false;
            int numOfLicense = 0;
            LicenseDetails licenseDetailsObj;
            HtmlDocument htmlDoc;
            // The licensing URL ends with a {0} placeholder, which is filled with the query tail
            // from CreateURLFetchLicense. For two devices the tail reads "2&pcid1=ID1&pcid2=ID2".
            string webAddress = string.Format(CultureInfo.InstalledUICulture, m_LdapValidation.GetLicensingUrl().ToString(), this.CreateURLFetchLicense());
            try
            {
                // FetchDataUsingHTTP logs and rethrows every failure. On a WebException the
                // request is tried exactly once more, and if that second attempt throws too, the
                // exception leaves this method.
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            catch (WebException)
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            if (flag)
            {
                m_DocumentComplete = false;
                // The file was written by FetchDataUsingHTTP, and the page's own scripts supply
                // GetNumLic and GetLicProperty.
                m_WebBrowser.Navigate(m_LdapValidation.TempWebOutputFile);
                // Blocks while still pumping messages. Without the wait, Document could be read
                // before the page and its scripts have loaded.
                WaitTillOperationComplete(ref m_DocumentComplete, true);
                htmlDoc = m_WebBrowser.Document;
                // The cast assumes GetNumLic returns a boxed int. Any other type, or null, makes
                // the cast throw.
                numOfLicense = (int)htmlDoc.InvokeScript("GetNumLic");

                // The file is deleted only after the page has loaded; the InvokeScript calls below
                // work on the loaded document, not on the file.
                if (File.Exists(m_LdapValidation.TempWebOutputFile))
                {
                    File.Delete(m_LdapValidation.TempWebOutputFile);
                }
                if (numOfLicense > 0)
                {
                    for (int i = 0; i < numOfLicense; i++)
                    {
                        licenseDetailsObj = new LicenseDetails();
                        // Each record is read by passing its index as an invariant-culture string
                        // together with a property name to the page script.
                        licenseDetailsObj.DeviceID = (string)htmlDoc.InvokeScript("GetLicProperty", new object[] { i.ToString(CultureInfo.InvariantCulture), "PCID" });
                        licenseDetailsObj.StartDate = (string)htmlDoc.InvokeScript("GetLicProperty", new object[] { i.ToString(CultureInfo.InvariantCulture), "StartDate" });
                        licenseDetailsObj.EndDate = (string)htmlDoc.InvokeScript("GetLicProperty", new object[] { i.ToString(CultureInfo.InvariantCulture), "ExpireDate" });
                        licenseDetailsObj.Authorization = (string)htmlDoc.InvokeScript("GetLicProperty", new object[] { i.ToString(CultureInfo.InvariantCulture), "Authorization" });
                        // The dates come in a form like yyyy-MM-dd, and ConvertSQLDate shortens
                        // each one to six characters, yyMMdd.
                        licenseDetailsObj.StartDate = ConvertSQLDate(licenseDetailsObj.StartDate);
                        licenseDetailsObj.EndDate = ConvertSQLDate(licenseDetailsObj.EndDate);
                        // The key string is start yyMMdd followed by end yyMMdd followed by the
                        // authorization text. GetIrreversibleLicenseKey later takes its first 14
                        // characters.
                        licenseDetailsObj.StringLicenseKey = licenseDetailsObj.StartDate + licenseDetailsObj.EndDate + licenseDetailsObj.Authorization;
                        m_PCIDLicenseTable.Add(licenseDetailsObj.DeviceID, licenseDetailsObj);
                    }
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Does the same as GetLicenseContentsFromWeb, but queries by user ID and reads records
        /// through GetLicAttr with short attribute names, adding UID to each record.
        /// </summary>
        public bool GetRegistrationLicenseContentsFromWeb(string userId)
        {
            bool flag = false;
            bool returnValue = false;
            int numOfLicense = 0;
            LicenseDetails licenseDetailsObj;
            HtmlDocument htmlDoc;
            // The {0} in the registration URL is replaced by the user ID exactly as given.
            string webAddress = string.Format(CultureInfo.InstalledUICulture, m_LdapValidation.GetRegistrationLicensingUrl().ToString(), userId);
            try
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            catch (WebException)
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            if (flag)
            {
                m_DocumentComplete = false;
                m_WebBrowser.Navigate(m_LdapValidation.TempWebOutputFile);
                WaitTillOperationComplete(ref m_DocumentComplete, true);
                htmlDoc = m_WebBrowser.Document;
                numOfLicense = (int)htmlDoc.InvokeScript("GetNumLic");

                if (File.Exists(m_LdapValidation.TempWebOutputFile))
                {
                    File.Delete(m_LdapValidation.TempWebOutputFile);
                }
                if (numOfLicense > 0)
                {
                    for (int i = 0; i < numOfLicense; i++)
                    {
                        licenseDetailsObj = new LicenseDetails();
                        licenseDetailsObj.UID = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "uid" });
                        licenseDetailsObj.DeviceID = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pcid" });
                        licenseDetailsObj.StartDate = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "stdt" });
                        licenseDetailsObj.EndDate = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "expdt" });
                        licenseDetailsObj.Authorization = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "litp" });
                        // A one-character license type is left-padded to two characters. Two date
                        // blocks of six characters plus these two give the 14 characters the key
                        // helpers take. For example, type "3" becomes "03".
                        if (licenseDetailsObj.Authorization.Length == 1)
                        {
                            licenseDetailsObj.Authorization = "0" + licenseDetailsObj.Authorization;
                        }
                        licenseDetailsObj.StartDate = ConvertSQLDate(licenseDetailsObj.StartDate);
                        licenseDetailsObj.EndDate = ConvertSQLDate(licenseDetailsObj.EndDate);
                        licenseDetailsObj.StringLicenseKey = licenseDetailsObj.StartDate + licenseDetailsObj.EndDate + licenseDetailsObj.Authorization;
                        // The same duplicate rule applies here, and this method fills the same
                        // table as GetLicenseContentsFromWeb.
                        m_PCIDLicenseTable.Add(licenseDetailsObj.DeviceID, licenseDetailsObj);
                    }
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Uses the same registration URL as GetRegistrationLicenseContentsFromWeb, but maps each
        /// record's full user attributes into a UserInfo instead of a license entry.
        /// </summary>
        public bool GetRegistartionDetailsByUserId(string userId, out UserInfo m_userInfo)
        {
            // The out value is set before any network call, so callers get a non-null UserInfo
            // even when false is returned. An exception from the fetch still escapes.
            m_userInfo = new UserInfo(true);
            bool flag = false;
            bool returnValue = false;
            int numOfLicense = 0;
            UserInfo userInfoObj;
            HtmlDocument htmlDoc;
            string webAddress = string.Format(CultureInfo.InstalledUICulture, m_LdapValidation.GetRegistrationLicensingUrl().ToString(), userId);
            try
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            catch (WebException)
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            if (flag)
            {
                m_DocumentComplete = false;
                m_WebBrowser.Navigate(m_LdapValidation.TempWebOutputFile);
                WaitTillOperationComplete(ref m_DocumentComplete, true);
                htmlDoc = m_WebBrowser.Document;
                numOfLicense = (int)htmlDoc.InvokeScript("GetNumLic");

                if (File.Exists(m_LdapValidation.TempWebOutputFile))
                {
                    File.Delete(m_LdapValidation.TempWebOutputFile);
                }
                if (numOfLicense > 0)
                {
                    for (int i = 0; i < numOfLicense; i++)
                    {
                        userInfoObj = new UserInfo(true);
                        userInfoObj.UserId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "uid" });
                        userInfoObj.Pcid = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pcid" });
                        userInfoObj.FirstName = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "fname" });
                        userInfoObj.LastName = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "lname" });
                        userInfoObj.PhoneNumber = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "phone" });
                        userInfoObj.EmailId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "email" });
                        userInfoObj.Company = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "company" });
                        userInfoObj.GlobalRegion = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "globalregion" });
                        userInfoObj.PrimaryApplication = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "engineapp" });
                        userInfoObj.AdminId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "adminid" });
                        userInfoObj.LicenseType = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "litp" });
                        // Convert.ToDateTime on the script result parses with the current culture.
                        // A null result becomes DateTime.MinValue.
                        userInfoObj.StartDate = Convert.ToDateTime(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "stdt" }));
                        userInfoObj.ExpirationDate = Convert.ToDateTime(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "expdt" }));
                        userInfoObj.UserLanguage = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "language" });
                        userInfoObj.OS = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "os" });
                        // Convert.ToInt32 turns a null script result into 0.
                        userInfoObj.AdminRegion = Convert.ToInt32(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "adminregion" }));
                        userInfoObj.PCDescription = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pcdesc" });
                        userInfoObj.EngineFamily = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "engfamily" });
                        userInfoObj.Role = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "userrole" });
                        userInfoObj.PC_Identifiers = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pc_identifier" });
                        // Each pass overwrites the out value, so when the response holds several
                        // records only the last one is returned.
                        m_userInfo = userInfoObj;
                    }
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Queries by a PC identifier string rather than a user ID. It maps the same attributes as
        /// GetRegistartionDetailsByUserId, except that pc_identifier is not read back.
        /// </summary>
        public bool GetUserInformationByPC_Identifiers(string PC_Identifiers, out UserInfo m_userInfo)
        {
            m_userInfo = new UserInfo(true);
            bool flag = false;
            bool returnValue = false;
            int numOfLicense = 0;
            UserInfo userInfoObj;
            HtmlDocument htmlDoc;
            // The PC identifier is placed into the URL's {0} placeholder without changes.
            string webAddress = string.Format(CultureInfo.InstalledUICulture, m_LdapValidation.GetUserInformationByPC_Identifiers().ToString(), PC_Identifiers);
            try
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            catch (WebException)
            {
                flag = m_LdapValidation.FetchDataUsingHTTP(webAddress);
            }
            if (flag)
            {
                m_DocumentComplete = false;
                m_WebBrowser.Navigate(m_LdapValidation.TempWebOutputFile);
                WaitTillOperationComplete(ref m_DocumentComplete, true);
                htmlDoc = m_WebBrowser.Document;
                numOfLicense = (int)htmlDoc.InvokeScript("GetNumLic");

                if (File.Exists(m_LdapValidation.TempWebOutputFile))
                {
                    File.Delete(m_LdapValidation.TempWebOutputFile);
                }
                if (numOfLicense > 0)
                {
                    for (int i = 0; i < numOfLicense; i++)
                    {
                        userInfoObj = new UserInfo(true);
                        userInfoObj.UserId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "uid" });
                        userInfoObj.Pcid = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pcid" });
                        userInfoObj.FirstName = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "fname" });
                        userInfoObj.LastName = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "lname" });
                        userInfoObj.PhoneNumber = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "phone" });
                        userInfoObj.EmailId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "email" });
                        userInfoObj.Company = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "company" });
                        userInfoObj.GlobalRegion = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "globalregion" });
                        userInfoObj.PrimaryApplication = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "engineapp" });
                        userInfoObj.AdminId = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "adminid" });
                        userInfoObj.LicenseType = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "litp" });
                        // These two dates are parsed with CurrentUICulture, unlike the other
                        // method, which parses with the current culture.
                        userInfoObj.StartDate = Convert.ToDateTime(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(), "stdt" }), CultureInfo.CurrentUICulture);
                        userInfoObj.ExpirationDate = Convert.ToDateTime(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(), "expdt" }), CultureInfo.CurrentUICulture);
                        userInfoObj.UserLanguage = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "language" });
                        userInfoObj.OS = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "os" });
                        userInfoObj.AdminRegion = Convert.ToInt32(htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "adminregion" }));
                        userInfoObj.PCDescription = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "pcdesc" });
                        userInfoObj.EngineFamily = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "engfamily" });
                        userInfoObj.Role = (string)htmlDoc.InvokeScript("GetLicAttr", new object[] { i.ToString(CultureInfo.InvariantCulture), "userrole" });
                        // As in the other user lookup, the last record read is the one returned.
                        m_userInfo = userInfoObj;
                    }
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Needs a string of at least 10 characters. Shorter input makes Substring throw, and null
        /// throws before Substring runs.
        /// </summary>
        public static string ConvertSQLDate(string sqlData)
        {
            // Takes characters 2-3, 5-6 and 8-9. For a yyyy-MM-dd value these are the two-digit
            // year, the month and the day, giving yyMMdd.
            return sqlData.Substring(2, 2) + sqlData.Substring(5, 2) + sqlData.Substring(8, 2);
        }

        /// <summary>
        /// Spins until the flag reaches EndState. Because the flag is passed by reference, the
        /// change made by OnPageLoaded is seen on the next check. If the event never fires, this
        /// never returns.
        /// </summary>
        private static void WaitTillOperationComplete(ref bool Waitflag, bool EndState)
        {
            while (Waitflag != EndState)
            {
                // Processes pending Windows messages, which lets the WebBrowser load the document
                // and raise DocumentCompleted on this same thread.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// DocumentCompleted handler; it only flips the flag that ends the wait in the fetch
        /// methods.
        /// </summary>
        private void OnPageLoaded(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            m_DocumentComplete = true;
        }

        /// <summary>
        /// Method to prepare irreversible license key based on license details
        /// </summary>
        /// <param name="licenseDetails">Details of license</param>
        /// <returns>Irreversible license key</returns>
        public static string GetIrreversibleLicenseKey(LicenseDetails licenseDetails, bool addNewStartDate)
        {
            // Mutates licenseDetails.StringLicenseKey when addNewStartDate is true. It expects at
            // least 14 key characters and a DeviceID of at least 8 characters.
            Torlalor.LorvoRix.Common.SecurityServices.ISecurityService securityServiceObj = new Torlalor.LorvoRix.Common.SecurityServices.SecurityService();
            System.Text.StringBuilder CRCValue;
            string crcLicenseKey;
            if (addNewStartDate)
            {
                // Today becomes yyMMdd. IntegerDate returns an int, so a two-digit year below 10
                // loses its leading zero and has five digits, and the zero is added back here.
                string strStartDate = IntegerDate(DateTime.Now).ToString(CultureInfo.InvariantCulture);
                if (strStartDate.Length == 5)
                    strStartDate = "0" + strStartDate;
                // Swaps the first six characters, the start date, for today's date and keeps the
                // end date and authorization that follow.
                licenseDetails.StringLicenseKey = strStartDate + licenseDetails.StringLicenseKey.Substring(6);
            }

            // The 14 characters are start date (6), end date (6) and authorization (2).
            crcLicenseKey = licenseDetails.StringLicenseKey.Substring(0, (14));
            // The CRC covers characters 2-7 of the device ID followed by those 14 characters,
            // which ties the key to the device.
            securityServiceObj.CrcLicenseKey(licenseDetails.DeviceID.Substring(2, 6) + crcLicenseKey, out CRCValue);
            // The result is the 14 characters, then the CRC text, then the same 14 characters
            // again.
            crcLicenseKey += CRCValue.ToString() + crcLicenseKey;
            return crcLicenseKey;
        }

        /// <summary>
        /// Method to fetch default irreversible license key based on physical computer id
        /// </summary>
        /// <param name="licenseDetails">Details of license</param>
        /// <returns>Irreversible license key</returns>
        public static string GetDefaultLicenseKey(LicenseDetails licenseDetails)
        {
            Torlalor.LorvoRix.Common.SecurityServices.ISecurityService securityServiceObj = new Torlalor.LorvoRix.Common.SecurityServices.SecurityService();
            System.Text.StringBuilder CRCValue;

            string strStartDate;
            string strEndDate;
            string crcLicenseKey;

            // Builds a key that needs no web data: it starts today, and the same padding as
            // GetIrreversibleLicenseKey puts back a lost leading zero.
            strStartDate = IntegerDate(DateTime.Now).ToString(CultureInfo.InvariantCulture);
            if (strStartDate.Length == 5)
                strStartDate = "0" + strStartDate;

            // 1826 days is five 365-day years plus one day, so the end date falls five years after
            // today, counting one leap day.
            strEndDate = IntegerDate(DateTime.Now.AddDays(1826)).ToString(CultureInfo.InvariantCulture);
            if (strEndDate.Length == 5)
                strEndDate = "0" + strEndDate;

            // The authorization part is fixed at "00", which makes the string exactly 14
            // characters, so the Substring below keeps all of it.
            licenseDetails.StringLicenseKey = strStartDate + strEndDate + "00";

            crcLicenseKey = licenseDetails.StringLicenseKey.Substring(0, (14));
            securityServiceObj.CrcLicenseKey(licenseDetails.DeviceID.Substring(2, 6) + crcLicenseKey, out CRCValue);
            crcLicenseKey += CRCValue.ToString() + crcLicenseKey;

            return crcLicenseKey;
        }


        /// <summary>
        /// Method to convert date to integer
        /// </summary>
        /// <param name="now">Date to convert</param>
        /// <returns>Date as a yyMMdd number</returns>
        public static int IntegerDate(DateTime now)
        {
            // Years with one digit are padded so that the two-character Substring below does not
            // fail.
            string nowYearStr = now.Year.ToString(CultureInfo.InvariantCulture);
            if (nowYearStr.Length < 2)
            {
                nowYearStr = "0" + nowYearStr;
            }
            // Prefixing "0" and keeping the last two characters gives two digits in every case.
            // Day 5 becomes "05" -> "05", and day 17 becomes "017" -> "17".
            string nowDayStr = "0" + now.Day.ToString(CultureInfo.InvariantCulture);
            string nowMonthStr = "0" + now.Month.ToString(CultureInfo.InvariantCulture);
            // The year, month and day pairs are joined and parsed as an int, so a leading zero
            // from the year is dropped in the result.
            return int.Parse(nowYearStr.Substring(nowYearStr.Length - 2, 2) +
                             nowMonthStr.Substring(nowMonthStr.Length - 2, 2) +
                             nowDayStr.Substring(nowDayStr.Length - 2, 2), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Construct URL to fetch license from web
        /// </summary>
        /// <returns>Query part with the device ids</returns>
        private string CreateURLFetchLicense()
        {
            // The builder starts with the device count, which fills the pcidno parameter of the
            // licensing URL that comes just before the {0} placeholder.
            System.Text.StringBuilder urlForWebLicense = new System.Text.StringBuilder(m_DeviceID.Length.ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < m_DeviceID.Length; i++)
            {
                // Device IDs are numbered from 1 and upper-cased with the invariant culture. They
                // are appended without URL escaping.
                urlForWebLicense.Append("&pcid" + (i + 1).ToString(CultureInfo.InvariantCulture) + "=" +
                                        m_DeviceID[i].ToUpper(CultureInfo.InvariantCulture));
            }

            return urlForWebLicense.ToString();
        }

        #region IDisposable Members

        /// <summary>
        /// Explicit implementation, so it is reached only through an IDisposable reference, for
        /// example a using block. It releases the hidden browser.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_WebBrowser.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Builds portal URLs and sends HTTP requests whose bodies are written to TempWebOutputFile.
    /// Its static cookie fields are shared by every instance.
    /// </summary>
    internal class LdapValidation
    {
        /// <summary>
        /// Target of every FetchDataUsingHTTP call. Each call replaces the file's contents.
        /// </summary>
        public string TempWebOutputFile = string.Empty;
        private string Enivironment = string.Empty;
        /// <summary>
        /// The cached sign-on cookie value that CreateRequest adds as a Cookie header. It is filled
        /// by SetCoookie.
        /// </summary>
        public static string OAMAuthnCookie = string.Empty;
        /// <summary>
        /// The time the cookie was cached. SetCoookie reuses the cookie for four hours from this
        /// point.
        /// </summary>
        public static DateTime OAMCookieDT;
        /// <summary>
        /// Set by SetCoookie from the server string of the first response. It decides whether
        /// CreateRequest sends the cached cookie or a fresh CookieContainer.
        /// </summary>
        public static bool isOAMAuth = false;

        public LdapValidation(string path, string enivironment)
        {
            TempWebOutputFile = path;
            Enivironment = enivironment;
        }

        /// <summary>
        /// A non-empty PortalUrl in the license instance overrides the environment name. Otherwise
        /// the name picks one of three fixed bases.
        /// </summary>
        public string EnvironmentContextURL
        {
            get
            {
                if (!string.IsNullOrEmpty(LicenseManager.LicenseInstance.PortalUrl))
                {
                    return LicenseManager.LicenseInstance.PortalUrl;
                }
                // Matching is exact and case-sensitive. Any other name gives an empty base, and
                // the URL methods then build from the relative path alone.
                switch (Enivironment)
                {
                    case "Dev":
                        return "https://dev-portal.example/powerspec";
                    case "Stage":
                        return "https://stage-portal.example/powerspec";
                    case "Prod":
                        return "https://portal.example/powerspec";
                    default:
                        return "";
                }
            }
        }


        /// <summary>
        /// Each URL keeps a {0} placeholder. Callers format its ToString() form rather than the Uri
        /// itself.
        /// </summary>
        public Uri GetLicensingUrl()
        {
            return new Uri(EnvironmentContextURL + "/doc/secure/50Serverpages/user_get_pc_license.jsp?pcidno={0}");
        }

        public Uri GetRegistrationLicensingUrl()
        {
            return new Uri(EnvironmentContextURL + "/doc/secure/55Serverpages/Registration_get_UserID_info.jsp?User_ID={0}");
        }

        public Uri GetUserInformationByPC_Identifiers()
        {
            return new Uri(EnvironmentContextURL + "/doc/secure/55Serverpages/Registration_get_PC_Identifiers_User_info.jsp?PC_Identifier={0}");
        }

        /// <summary>
        /// Returns true only when the status is 200 OK. For other statuses that GetResponse does
        /// not throw on, it returns false, although the body has already been written to the file.
        /// Every exception is logged and rethrown.
        /// </summary>
        public bool FetchDataUsingHTTP(string url)
        {
            System.Net.HttpWebResponse httpWResp = null;
            System.Net.HttpWebRequest httpWReq;
            System.IO.FileStream fStrm = null;
            System.IO.Stream strm = null;
            try
            {
                httpWReq = CreateRequest(url, true);
                // The email page gets 120 seconds and every other URL gets 50 seconds. Keep-alive
                // is turned off so each call opens its own connection.
                if (url.Contains("send_email_to_user.jsp"))
                {
                    httpWReq.Timeout = 120000;
                }
                else
                {
                    httpWReq.Timeout = 50000;                       //  50 seconds
                }
                httpWReq.KeepAlive = false;

                httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse();
                strm = httpWResp.GetResponseStream();
                // FileMode.Create truncates any earlier output, so the file holds only this
                // response.
                fStrm = new System.IO.FileStream(TempWebOutputFile, System.IO.FileMode.Create);

                // Copies the body in chunks of up to 50000 bytes until Read returns 0.
                byte[] buff = new byte[50000];
                int nReadLength = strm.Read(buff, 0, buff.Length);
                while (nReadLength > 0)
                {
                    fStrm.Write(buff, 0, nReadLength);
                    nReadLength = strm.Read(buff, 0, buff.Length);
                }
                if (httpWResp.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    httpWResp.Close();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Rethrowing keeps the original exception. This is what lets the fetch methods'
                // WebException catch try the request a second time.
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, LicenseManager.ResourceFile.GetString("WeboutputIOError"));
                throw;
            }
            finally
            {
                // Streams and the response are closed on every path, including after a throw and
                // after the early Close on success.
                if (strm != null)
                    strm.Close();
                if (fStrm != null)
                    fStrm.Close();
                if (httpWResp != null)
                    httpWResp.Close();
            }
        }

        /// <summary>
        /// For URLs without "/powerspec/" (the flag name stands as is), a sign-on cookie is
        /// obtained or reused first and the stored LDAP credentials are attached. Other URLs get a
        /// fresh cookie container. When bIsHttpURL is false, Windows default credentials are used
        /// instead.
        /// </summary>
        private System.Net.HttpWebRequest CreateRequest(string sUrl, bool bIsHttpURL)
        {
            // The flag is true when the lower-cased URL does not contain "/powerspec/".
            bool IsPowerSpecURL = !sUrl.ToLower().Contains("/powerspec/");
            // Set HTTP Authz cookies if required by server.
            if (IsPowerSpecURL)
            {
                SetCoookie(sUrl);
            }
            System.Net.HttpWebRequest httpWReq = null;
            if (bIsHttpURL)
            {
                httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sUrl.Trim());
                if (IsPowerSpecURL)
                {
                    httpWReq.Credentials = new System.Net.NetworkCredential(LicenseManager.LicenseInstance.LDAPUserName,
                                                                        LicenseManager.LicenseInstance.LDAPPassword);
                    // With a cached cookie, the raw Cookie header is set directly instead of using
                    // a container.
                    if (isOAMAuth) // Only use if cookie is of type Oracle OAM Authentication.
                    {
                        httpWReq.Headers["Cookie"] = OAMAuthnCookie; // Add Cookie Oracle OAM Authentication.
                    }
                    else
                    {
                        httpWReq.CookieContainer = new System.Net.CookieContainer();
                    }
                }
                else
                {
                    // The appGuid header is added only when the URL contains "send_email_to_user".
                    httpWReq.CookieContainer = new System.Net.CookieContainer();
                    //This header is only for sending email to user
                    if (sUrl.Contains("send_email_to_user"))
                    {
                        httpWReq.Headers["appGuid"] = "YOUR-APP-GUID";
                    }
                }
            }
            else
            {
                // This branch does not set cookies or the stored credentials.
                httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sUrl.Trim());
                httpWReq.UseDefaultCredentials = true;
            }

            return httpWReq;
        }

        /// <summary>
        /// Gets and caches the sign-on cookie by walking the server's redirects by hand. It returns
        /// early while the cached cookie is younger than four hours.
        /// </summary>
        private void SetCoookie(string sTargetURL)
        {
            if (!string.IsNullOrEmpty(OAMAuthnCookie))
            {
                // The cache is used only while now is strictly before cached time plus 4 hours. At
                // exactly 4 hours a new cookie is fetched.
                DateTime nextDT = OAMCookieDT.AddHours(4);
                if (DateTime.Compare(DateTime.Now, nextDT) < 0)//it will get false when DateTime.Now is grater or equal to 4 hours;
                {
                    return;
                }
            }

            System.Net.NetworkCredential nCred = new System.Net.NetworkCredential(LicenseManager.LicenseInstance.LDAPUserName,
                                                                        LicenseManager.LicenseInstance.LDAPPassword);
            List<string> cookies = new List<string>();

            // Redirects are turned off so each 302, with its Location and Set-Cookie headers, can
            // be inspected here.
            System.Net.HttpWebRequest httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sTargetURL);
            httpWReq.AllowAutoRedirect = false;
            httpWReq.Credentials = nCred;
            System.Net.HttpWebResponse httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse();
            // The server string decides whether the redirect walk runs at all. For other servers
            // the method ends after this single request, and isOAMAuth stays false for
            // CreateRequest.
            isOAMAuth = httpWResp.Server.ToLower().Contains("oracle");
            if (isOAMAuth) // This code is Oracle OAM Authentication Specific.
            {
                // Follows 302 responses until a cookie holding "OAMAuthnCookie" has been
                // collected. A response other than 302 ends the loop without caching anything.
                while (httpWResp.StatusCode == System.Net.HttpStatusCode.Found)
                {
                    string redirectURL = string.Format("{0}", httpWResp.GetResponseHeader("Location")); // Redirection URL new location
                    // A Location that is not an absolute http(s) URL is replaced by the original
                    // target rather than being resolved against it.
                    if (!redirectURL.ToLower().StartsWith("http"))
                    {
                        // The Redirection URL didn't specify the complete URL.
                        //hence make a complete URL.
                        redirectURL = sTargetURL;
                    }
                    // When the comma-split Set-Cookie header has a second piece that carries the
                    // request-context cookie but not the authn cookie, only that piece is kept.
                    // Otherwise the whole header is kept.
                    if (httpWResp.GetResponseHeader("Set-Cookie").ToString().Split(',').Length>1 && httpWResp.GetResponseHeader("Set-Cookie").ToString().Split(',')[1].Contains("OAMRequestContext") && !httpWResp.GetResponseHeader("Set-Cookie").ToString().Split(',')[1].Contains("OAMAuthnCookie"))
                    {
                        cookies.Add(httpWResp.GetResponseHeader("Set-Cookie").ToString().Split(',')[1]); // request context cookie 
                    }
                    else
                    {
                        cookies.Add(httpWResp.GetResponseHeader("Set-Cookie"));// request context cookie 
                    }
                    httpWReq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(redirectURL);
                    httpWReq.AllowAutoRedirect = false;
                    httpWReq.Credentials = nCred;
                    // Every follow-up request sends the first cookie collected, which is the
                    // request-context cookie from the first redirect.
                    httpWReq.Headers.Add("Cookie", cookies.First()); // Send the request context cookie.
                    // Searches all collected headers for the authn cookie. The Count check on the
                    // string only tests that it is non-empty.
                    string OAMAuthnCookieString = cookies.Where(a => a.Contains("OAMAuthnCookie")).FirstOrDefault();
                    if (OAMAuthnCookieString != null && OAMAuthnCookieString.Count() > 0)
                    {
                        string[] parts = OAMAuthnCookieString.Split(',');
                        // The cookie value is taken as the third comma-separated part of that
                        // header, so the header must have at least three parts. It is cached along
                        // with the current time.
                        OAMAuthnCookie = parts[2];
                        OAMCookieDT = DateTime.Now;
                        httpWReq.Headers["Cookie"] = parts[2]; // Sending OAM Authn Cookie.
                        httpWResp.Close(); // this effectively resets the request/response pointer.
                        break;
                    }
                    httpWResp.Close(); // Close the oracle Challenge Response Object.
                    // Sends the next hop with the request-context cookie, and its response is
                    // checked again by the loop condition.
                    httpWResp = (System.Net.HttpWebResponse)httpWReq.GetResponse(); // Sending the request for OAMAuthnCookie.
                }
            }
        }
    }
}
