/*
 * Talks to a licensing web server for registration, licence, admin and PCID records, and keeps a
 * local table of engine options. Each request takes a URL template from DataAccessConfigurator,
 * fills it with values escaped by EscapeUrlValues, and calls LoadWebOutput. LoadWebOutput hands
 * the URL to LdapValidation, loads the output HTML file into a new WebBrowser, pumps Windows
 * messages until OnPageLoaded fires, deletes the file and returns the page. Results are read by
 * calling script functions in that page, such as GetResult and GetLicAttr. The three-argument
 * constructor or Int must run first, on the thread that owns the message loop.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;
    using System.Collections;
    using System.Web;
    using System.Net;
    using System.Text;
    using System.Globalization;
    using System.Windows.Forms;
    using System.IO;
    using Torlalor.LorvoRix.Common.Logging;
    using System.Security.Permissions;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.Data;
    using System.Data.Common;


    /// <summary>
    /// Many operations wrap their work so that WebException reaches the caller while other
    /// exceptions are logged and mapped to the method's failure value (false, 0 or null). The
    /// registration methods near the top have no such wrapper and let every exception through.
    /// ValidateUser and the two parameter readers log and rethrow everything.
    /// </summary>
    public class WebDataAccess : IDataAccessPoint, IDisposable
    {
        #region Data Members

        /// <summary>
        /// AccessPointConfigurator object to retrieve and process
        /// data access configuration values
        /// </summary>
        public DataAccessConfigurator m_AccessPointConfigurator;

        /// <summary>
        /// File which contains the WEB output
        /// </summary>
        private string m_WebOutputFile = @"\WebOutput.html";

        /// <summary>
        /// Path where the raw WEB output is stored
        /// </summary>
        private string m_WebOutputPath;

        /// <summary>
        /// Environment under which we are running to get the Test or Prod server path 
        /// </summary>
        private string m_Environment;

        //Capture the application data path
        //specific implementation for Powerspec project only.
        private string m_ApplicationDataPath;

       /// <summary>
       /// Result of the current SearchPcidData call. It is replaced at the start of each search and
       /// filled by ReadPcidinfofromHTML, which writes to this field instead of taking it as an
       /// argument, so the object must exist before that helper runs.
       /// </summary>
       private PcidDataList pcidListData;

        /// <summary>
        /// Browser used for issuing queries to the server
        /// </summary>
        private WebBrowser m_Browser;

        /// <summary>
        /// specifies whether the WEB output HTML file has been
        /// generated completely
        /// </summary>
        private bool m_DocumentComplete;

        /// <summary>
        /// specifies whether the we have a valid LDAP user to access
        /// the web server
        /// </summary>
        private bool m_IsvalidLDAPUser;

        /// <summary>
        /// Validation object to take care of LDAP authentication
        /// </summary>
        private LdapValidation m_LdapValidation;

        /// <summary>
        /// Data container
        /// </summary>
        public DataSet m_Data;

        /// <summary>
        /// DO-Options container
        /// </summary>
        private DoOptionsList m_DoOptionsList;

        #endregion

        #region Public Functions

        /// <summary>
        /// Add the User Registration details to CD license.mdb.
        /// </summary>
        /// <param name="registrationInfo"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public bool AddRegistrationRecord( UserInfo registrationInfo )
        {
            // Logs the user and PCID before any request is made, so the attempt is recorded even
            // if the request later fails.
            LoggingManager.Logger.Log( LoggingLevels.WARNING, "AddRegistrationRecord function get called for UserID : " + registrationInfo.UserId + ", PCID: " + registrationInfo.Pcid );
            // PC_Identifiers is expected as a comma-separated list with at least three parts, read
            // as CPU, BIOS and C-volume identifiers by the log line below. Fewer parts make the
            // indexing throw IndexOutOfRangeException, which leaves this method because it has no
            // try block.
            string[] PCIdentifier = registrationInfo.PC_Identifiers.Split(',');

            LoggingManager.Logger.Log(LoggingLevels.Console, "UID: " + registrationInfo.UserId + ", CPU ID: " + PCIdentifier[0] + ", BIOS ID: " + PCIdentifier[1] + ", C Volume #: " + PCIdentifier[2]);

            // Writes the buffered log entries to file before the request goes out.
            LoggingManager.Logger.WriteLogToFile();

            string result = string.Empty;

            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AddRegistrationDetails );
            // The template gets 22 escaped values, placeholders {0} to {21}, in exactly this
            // order: user, PC and contact fields, admin id and licence type, then start and expiry
            // dates as dd-MMMM-yyyy in the invariant culture (two-digit day, full English month
            // name, four-digit year), then language, OS, admin region, description, role, engine
            // family, PC identifiers, version and the email flag. A placeholder above {21} makes
            // String.Format throw FormatException.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( registrationInfo.UserId, registrationInfo.Pcid, registrationInfo.FirstName, registrationInfo.LastName, registrationInfo.PhoneNumber, registrationInfo.EmailId, registrationInfo.Company, registrationInfo.GlobalRegion, registrationInfo.PrimaryApplication, registrationInfo.AdminId, registrationInfo.LicenseType, registrationInfo.StartDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.UserLanguage, registrationInfo.OS, registrationInfo.AdminRegion,registrationInfo.PCDescription,registrationInfo.Role,registrationInfo.EngineFamily ,registrationInfo.PC_Identifiers,registrationInfo.Version,registrationInfo.IsEmailAvailable ));

            // Null means the fetch was not accepted, so no page was loaded; see LoadWebOutput.
            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                // GetResult is a script function in the returned page. Only the word success,
                // compared case-insensitively as a whole string, counts as an inserted record.
                result = (string)pageDocument.InvokeScript( "GetResult" );
                LoggingManager.Logger.Log( LoggingLevels.WARNING, "AddRegistrationRecord function get called and Insert Query Excutaion done : Result : " + result );
                if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    LoggingManager.Logger.Log(LoggingLevels.WARNING, "AddRegistrationRecord function get called and it's successfully inserted reords in table");
                    return true;
                }
                else
                {
                    // On any other result, the page's GetErrorDesc text is logged for diagnosis
                    // and false is returned.
                    string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                    LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Insert Registartion get error:" + errorDesc );
                    return false;
                }
            }
            
                // Reached only when LoadWebOutput returned null.
                LoggingManager.Logger.Log(LoggingLevels.WARNING, "LoadWebOutput function  have return null value");
                return false;
            
        }

        /// <summary>
        /// Send Registration Key to user through Email. Registered user and new user both will receive Registartion Key in Email
        /// </summary>
        /// <param name="pcIdentifier"></param>
        /// <param name="email"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public bool SendEmailWithKey(string pcIdentifier, string email, string key)
        {
            LoggingManager.Logger.Log( LoggingLevels.Console, "Send Email Started" );
            string result = string.Empty;
            string sentEmailStatus = string.Empty;
            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.SendEmailToUser );
            // The SendEmailToUser template also serves VerifyRegistrationKey. Here the second and
            // third values are true and false, followed by the email address and key as the fourth
            // and fifth values.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( pcIdentifier, "true", "false", email, key ) );
            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                result = (string)pageDocument.InvokeScript( "GetResult" );
                // The send status is read only so that it can be logged on both branches.
                sentEmailStatus = (string)pageDocument.InvokeScript( "GetSentEmailStatus" );
                // Any result other than failed, ignoring case, counts as sent, so an empty or null
                // result also returns true.
                if ( string.Compare( "failed", result, StringComparison.CurrentCultureIgnoreCase ) != 0 )
                {
                    LoggingManager.Logger.Log( LoggingLevels.Console, "Sent Email Status: " + sentEmailStatus );
                    return true;
                }
                else
                {
                    LoggingManager.Logger.Log( LoggingLevels.Console, "Sent Email Status: " + sentEmailStatus );
                    return false;
                }
            }

            LoggingManager.Logger.Log(LoggingLevels.WARNING, "LoadWebOutput function  have return null value");
            return false;
        }


        /// <summary>
        /// Verify Registartion Key.
        /// </summary>
        /// <param name="pcIdentifier"></param>
        /// <param name="registrationKey"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool VerifyRegistrationKey( string pcIdentifier, string registrationKey )
        {
            LoggingManager.Logger.Log( LoggingLevels.Console, "Registration Key verification  Started" );
            string key = string.Empty;
            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.SendEmailToUser );
            // Reuses the e-mail template with the two flags swapped to false and true, and with
            // empty e-mail and key values. The page's GetRegistrationKey result is then compared
            // here, on the client.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( pcIdentifier, "false", "true", "", "" ) );
            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                key = (string)pageDocument.InvokeScript( "GetRegistrationKey" );
                // Keys are compared in the current culture, ignoring case, so keys that differ
                // only in letter case are accepted.
                if ( string.Compare( registrationKey, key, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    LoggingManager.Logger.Log( LoggingLevels.Console, "Registration Key Verified" );
                    return true;
                }

                // A mismatch returns false without a log entry.
                return false;
            }

            LoggingManager.Logger.Log( LoggingLevels.WARNING, "LoadWebOutput function  have return null value" );
            return false;
        }

        /// <summary>
        /// Update the User Registration Details.
        /// </summary>
        /// <param name="registrationInfo"></param>
        /// <returns></returns>
        public bool UpdateRegistrationRecord( UserInfo registrationInfo )
        {
            string result = string.Empty;

            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.UpdateRegistrationDetails );
            // 23 values, {0} to {22}. The first 22 are the same as in AddRegistrationRecord and in
            // the same order, and OldUserID is appended as {22}.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( registrationInfo.UserId, registrationInfo.Pcid, registrationInfo.FirstName, registrationInfo.LastName, registrationInfo.PhoneNumber, registrationInfo.EmailId, registrationInfo.Company, registrationInfo.GlobalRegion, registrationInfo.PrimaryApplication, registrationInfo.AdminId, registrationInfo.LicenseType, registrationInfo.StartDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.UserLanguage, registrationInfo.OS, registrationInfo.AdminRegion, registrationInfo.PCDescription, registrationInfo.Role, registrationInfo.EngineFamily,registrationInfo.PC_Identifiers ,registrationInfo.Version, registrationInfo.IsEmailAvailable, registrationInfo.OldUserID ));

            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                // Success is the whole word success, ignoring case; any other result logs
                // GetErrorDesc.
                result = (string)pageDocument.InvokeScript( "GetResult" );
                if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    return true;
                }
                else
                {
                    string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                    LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Update Registartion get error:" + errorDesc );
                    return false;
                }
            }
            // A null page returns false without logging, unlike AddRegistrationRecord.
            return false;
        }

        /// <summary>
        /// Update the User Registration Details with PC_Identifiers.
        /// </summary>
        /// <param name="registrationInfo"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool UpdateRegistrationRecordWithPC_Identifiers( UserInfo registrationInfo )
        {
            string result = string.Empty;

            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.UpdateRegistrationDetailsWithPC_Identifer );
            // The order here differs from the other registration methods. PC_Identifiers comes
            // right after PCDescription at {17}, followed by Role, EngineFamily, Version and
            // IsEmailAvailable, with OldUserID at {22}. The configured template must use this
            // order.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( registrationInfo.UserId, registrationInfo.Pcid, registrationInfo.FirstName, registrationInfo.LastName, registrationInfo.PhoneNumber, registrationInfo.EmailId, registrationInfo.Company, registrationInfo.GlobalRegion, registrationInfo.PrimaryApplication, registrationInfo.AdminId, registrationInfo.LicenseType, registrationInfo.StartDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.UserLanguage, registrationInfo.OS, registrationInfo.AdminRegion, registrationInfo.PCDescription, registrationInfo.PC_Identifiers, registrationInfo.Role, registrationInfo.EngineFamily, registrationInfo.Version, registrationInfo.IsEmailAvailable, registrationInfo.OldUserID ) );

            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                // Same success rule as the other registration updates: the whole word success,
                // ignoring case.
                result = (string)pageDocument.InvokeScript( "GetResult" );
                if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    return true;
                }
                else
                {
                    string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                    LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Update Registartion get error:" + errorDesc );
                    return false;
                }
            }
            // A null page returns false without logging.
            return false;
        }


        /// <summary>
        /// Update the User Registration Details with PC_Identifiers.
        /// </summary>
        /// <param name="registrationInfo"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool UpdateRegistrationRecordByPC_Identifier( UserInfo registrationInfo )
        {
            string result = string.Empty;

            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.UpdateRegistrationDetailsByPC_Identifier );
            // PC_Identifiers stays at {19} as in AddRegistrationRecord, and OldPC_Identifier is
            // inserted at {20}. Version and IsEmailAvailable therefore shift to {21} and {22}, and
            // no OldUserID is sent.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( registrationInfo.UserId, registrationInfo.Pcid, registrationInfo.FirstName, registrationInfo.LastName, registrationInfo.PhoneNumber, registrationInfo.EmailId, registrationInfo.Company, registrationInfo.GlobalRegion, registrationInfo.PrimaryApplication, registrationInfo.AdminId, registrationInfo.LicenseType, registrationInfo.StartDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), registrationInfo.UserLanguage, registrationInfo.OS, registrationInfo.AdminRegion, registrationInfo.PCDescription, registrationInfo.Role, registrationInfo.EngineFamily, registrationInfo.PC_Identifiers, registrationInfo.OldPC_Identifier, registrationInfo.Version, registrationInfo.IsEmailAvailable ) );

            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                // Only an exact success, ignoring case, returns true; other results log
                // GetErrorDesc.
                result = (string)pageDocument.InvokeScript( "GetResult" );
                if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                {
                    return true;
                }
                else
                {
                    string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                    LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Update Registartion get error:" + errorDesc );
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Check whether the User ID is Exit or not
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool IsUserIdUniqe( string userId )
        {
            string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.CheckForDuplicateUserId );
            // The user id is the single escaped value, {0}.
            pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( userId ) );

            HtmlDocument pageDocument = LoadWebOutput( pageUrl );

            if ( pageDocument != null )
            {
                // GetNumLic must return a boxed int. Any other type makes the cast throw, and with
                // no try block that exception reaches the caller.
                int licenseRecordCnt = (int)pageDocument.InvokeScript( "GetNumLic" );
                // Zero matching records means no existing record uses this user id.
                if ( licenseRecordCnt == 0 )
                {
                    return true;
                }
                else
                {
                    LoggingManager.Logger.Log(LoggingLevels.WARNING, "Already UserId Exit.");
                    return false;
                }
            }

            // A page that could not be loaded is reported as not unique, so an unchecked id is
            // treated as taken.
            return false;
        }

        /// <summary>
        /// Check whether the PCID is exit or not
        /// </summary>
        /// <param name="pcid"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public bool IsPCIDIdExit(string pcid)
        {
            string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.CheckForDuplicatePCIDId);
            pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues(pcid));

            HtmlDocument pageDocument = LoadWebOutput(pageUrl);

            if (pageDocument != null)
            {
                // Same boxed-int requirement as in IsUserIdUniqe; a failed cast propagates to the
                // caller.
                int licenseRecordCnt = (int)pageDocument.InvokeScript("GetNumLic");
                // This is the inverse of IsUserIdUniqe: zero records returns false, meaning the
                // PCID is not yet registered.
                if (licenseRecordCnt == 0)
                {
                    return false;
                }
                else
                {
                    LoggingManager.Logger.Log(LoggingLevels.WARNING, "Already PCID Exit.");
                    return true;
                }
            }

            // A page that could not be loaded is reported as an existing PCID. In both duplicate
            // checks, a failed lookup is therefore treated as a conflict.
            return true;
        }

        /// <summary>
        /// Waits till the flag which is passed as argument is set to true
        /// </summary>
        /// <param name="waitflag">flag to wait on</param>
        private void WaitTillOperationComplete( ref bool waitflag, bool endState )
        {
            // Busy loop with no timeout. DoEvents processes pending Windows messages, which is how
            // the browser's DocumentCompleted event reaches OnPageLoaded. Because the flag is
            // passed by ref to the field, the handler's change is seen on the next test. Control
            // returns only once the flag equals endState, and the loop must run on the thread that
            // created the browser.
            while ( waitflag != endState )
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public DataSet Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

        #endregion Public Functions

        #region Interface Methods

        /// <summary>
        /// Sets up a ready-to-use instance: output path, environment, LDAP helper and configurator.
        /// It is the only place m_ApplicationDataPath is set, which saveEngineDoOptionsToLocalDB
        /// needs in order to locate EcmConfig.sdf.
        /// </summary>
        public WebDataAccess(string applicationPath, string webOutputPath, string environment)
        {
            // The file name is appended as it is, with its leading backslash, so webOutputPath
            // should not end with a separator. A folder of C:\Temp gives C:\Temp\WebOutput.html.
            m_WebOutputPath = webOutputPath + m_WebOutputFile;

            m_Environment = environment;

            // LdapValidation receives the same full output path that LoadWebOutput later navigates
            // to and deletes.
            m_LdapValidation = new LdapValidation( m_WebOutputPath, m_Environment );

            m_AccessPointConfigurator = new DataAccessConfigurator( AccessPoint.WebAccessConfiguration, applicationPath, environment );

            m_ApplicationDataPath = applicationPath;
        }

        /// <summary>
        /// Leaves every field unset. Int must run before any request; otherwise the first call on
        /// the configurator fails with NullReferenceException.
        /// </summary>
        public WebDataAccess()
        {
        }

        /// <summary>
        /// Same set-up as the three-argument constructor, except that applicationPath goes only to
        /// the configurator, so m_ApplicationDataPath is left unchanged.
        /// </summary>
        public void Int( string applicationPath, string webOutputPath, string environment )
        {
            m_WebOutputPath = webOutputPath + m_WebOutputFile;

            m_Environment = environment;

            m_LdapValidation = new LdapValidation( m_WebOutputPath, m_Environment );

            m_AccessPointConfigurator = new DataAccessConfigurator( AccessPoint.WebAccessConfiguration, applicationPath, environment );
        }

        /// <summary>
        /// Handler for DocumentCompleted on each browser made by InitializeWebBrowser; setting the
        /// flag ends the wait in LoadWebOutput. WebBrowser can raise this event once per frame, so
        /// the first completion already ends the wait.
        /// </summary>
        private void OnPageLoaded( object sender, WebBrowserDocumentCompletedEventArgs e )
        {
            m_DocumentComplete = true;
        }



        /// <summary>
        /// Function to Transfer all the licenses under a Source admin Id to the
        /// Target Admin Id s
        /// </summary>
        /// <param name="sourceOwner"></param>
        /// <param name="TargetOwner"></param>
        /// <returns></returns>
        public int TransferLicense( string sourceOwner, string TargetOwner )
        {
            return 1;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Initialize the WebBrowser member
        /// </summary>
        private void InitializeWebBrowser()
        {
            // A new browser is created for every request, and the handler is attached before
            // Navigate, so the completion event is not missed. m_Browser then refers to the newest
            // browser, which is the one Dispose releases.
            m_Browser = new WebBrowser();
            m_Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler( OnPageLoaded );
        }

        /// <summary>
        /// Escapes the values which are placed into a request URL
        /// </summary>
        /// <param name="values">values to be placed into the URL</param>
        /// <returns>escaped values</returns>
        private static object[] EscapeUrlValues( params object[] values )
        {
            // Each value is converted to text in the invariant culture and percent-encoded with
            // Uri.EscapeDataString, so spaces, ampersands and other reserved characters cannot
            // break the query string; for example, a b&c becomes a%20b%26c. A null value becomes
            // an empty string and a bool becomes True or False. The output keeps the input order,
            // which maps to placeholders {0}, {1} and so on.
            object[] escaped = new object[values.Length];
            for ( int i = 0; i < values.Length; i++ )
            {
                escaped[i] = Uri.EscapeDataString( Convert.ToString( values[i], CultureInfo.InvariantCulture ) ?? string.Empty );
            }
            return escaped;
        }

        /// <summary>
        /// Fetches the WEB output given the XML request
        /// </summary>
        /// <param name="pageUrl">Request URL</param>
        /// <returns>HTML document object</returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        private HtmlDocument LoadWebOutput( String pageUrl )
        {
            try
            {
                HtmlDocument pageDocument = null;
                // The flag is cleared before the fetch, so that if FetchDataUsingHTTP throws, the
                // flag does not keep the previous request's value.
                m_IsvalidLDAPUser = false;
                m_IsvalidLDAPUser = m_LdapValidation.FetchDataUsingHTTP( pageUrl );

                // Only an accepted fetch leads to loading the page; otherwise null is returned,
                // and every caller treats null as failure.
                if ( m_IsvalidLDAPUser )
                {
                    InitializeWebBrowser();
                    // The flag is reset before Navigate, so the wait ends only on this page's
                    // completion and not on the previous request's.
                    m_DocumentComplete = false;
                    m_Browser.Navigate( m_WebOutputPath );
                    WaitTillOperationComplete( ref m_DocumentComplete, true );
                    // The document is taken only after the wait, once the page and its scripts are
                    // loaded and InvokeScript can call them.
                    pageDocument = m_Browser.Document;

                    // Removes this response's file once the browser has loaded it, so a later
                    // request never reads it.
                    if ( File.Exists( m_WebOutputPath ) )
                    {
                        File.Delete( m_WebOutputPath );
                    }
                } 

                return pageDocument;
            }
            catch ( WebException )
            {
                throw;
            }
        }


        /// <summary>
        /// retrieve the licenses which are all uder same pcid
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="pcidChanged"></param>
        /// <param name="duplicateLicenses"></param>
        /// <returns></returns>
        private int GetLicensesForPCID( string pcid, bool pcidChanged, ref ArrayList duplicateLicenses )
        {
            try
            {
                int numberOfLicenses = 0;
                string result = String.Empty;

                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetPcidInformation );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( pcid ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( pcid ) );
                }

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    // The count is read whether or not the result reports success, and it is what
                    // the method returns. UpdateLicense and InsertNewLicense compare it against
                    // zero.
                    numberOfLicenses = (int)pageDocument.InvokeScript( "GetNumLic" );
                    // Details are collected only when the caller says the PCID changed and the
                    // result contains Success, ignoring case, anywhere in the text.
                    if ( ( numberOfLicenses >= 1 ) && pcidChanged )
                    {
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            for ( int licCount = 0; licCount < numberOfLicenses; licCount++ )
                            {
                                // Each duplicate is stored as five strings in this index order:
                                // uid, first name, last name, user name and pcid.
                                string[] duplicateLicense = new string[5];
                                // GetLicAttr takes the zero-based record index as an
                                // invariant-culture string and an attribute name.
                                duplicateLicense[0] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "uid" } );
                                duplicateLicense[1] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "fname" } );
                                duplicateLicense[2] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "lname" } );
                                duplicateLicense[3] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "uname" } );
                                duplicateLicense[4] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "pcid" } );
                                duplicateLicenses.Add( duplicateLicense );
                            }
                        }
                    }
                }
                return numberOfLicenses;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                // DuplicatePcidException passes through to the caller; any other error is logged
                // and counted as zero licences.
                if ( exceptionMessage is DuplicatePcidException )
                {
                    throw;
                }
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Get PCID Info caught excepion: " + exceptionMessage.GetType());
                return 0;
            }
        }

        #endregion Private Members

        /// <summary>
        /// Returns the GetNumLic count from the AdminGetLicenses page for one admin. It returns 0
        /// when the template or admin id is empty, the page is null, or the result lacks Success.
        /// This count covers every record, while SelectLicensesForAdmin uses the same template but
        /// keeps only types 02 and 04, so the two can differ.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public int NumberOfLicenses( string adminId )
        {
            try
            {
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetLicenses );
                string result = string.Empty;
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( adminId ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( adminId ) );
                    HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                    if ( pageDocument != null )
                    {

                        result = (string)pageDocument.InvokeScript( "GetResult" );
                        // Success is matched as a substring, ignoring case, not as the whole
                        // result.
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            return (int)pageDocument.InvokeScript( "GetNumLic" );
                        }
                    }
                }
                return 0;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Select licenses for admin caught excepion: " + exceptionMessage.GetType());
                return 0;
            }
        }

        /// <summary>
        /// Sends the ChangePCID request with the old PCID as {0} and the new one as {1}. It returns
        /// 1 when the result contains Success, ignoring case, and 0 otherwise; WebException reaches
        /// the caller.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public int UpdatePCID( string pcid, string pcidOld )
        {
            try
            {
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.ChangePCID );
                string result = string.Empty;
                // Only the new pcid is tested for empty; a null pcidOld is sent as an empty value
                // by EscapeUrlValues.
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( pcid ) )
                {
                    // No culture is passed here, which makes no difference because the values are
                    // already escaped strings.
                    pageUrl = string.Format( pageUrl, EscapeUrlValues( pcidOld, pcid ) );
                    HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                    if ( pageDocument != null )
                    {
                        result = (string)pageDocument.InvokeScript( "GetResult" );
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            return 1;
                        }
                    }
                }
                return 0;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Select licenses for admin caught excepion: " + exceptionMessage.GetType());
                return 0;
            }
        }

        /// <summary>
        /// Select license details corresponding to specified admin id
        /// </summary>
        /// <param name="adminId"></param>
        /// <returns>DataSet object containing details about the licenses</returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public UserInfo[] SelectLicensesForAdmin( string adminId )
        {
            try
            {
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetLicenses );
                string result = string.Empty;
                ArrayList licList = new ArrayList();
                // A UserInfo built with true also serves as the IComparer for sorting; the
                // ordering rule lives in UserInfo.
                IComparer comparer = new UserInfo( true );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( adminId ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( adminId ) );
                    HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                    if ( pageDocument != null )
                    {

                        result = (string)pageDocument.InvokeScript( "GetResult" );
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            // Each record is read attribute by attribute through GetLicAttr, with
                            // the record index passed as text.
                            int licCnt = (int)pageDocument.InvokeScript( "GetNumLic" );
                            for ( int licCount = 0; licCount < licCnt; licCount++ )
                            {
                                UserInfo licenseInfo = new UserInfo( true );
                                licenseInfo.Distributor = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "distributor" } );
                                licenseInfo.Region = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "region" } );
                                licenseInfo.AdminId = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "adminId" } );
                                licenseInfo.LicenseType = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "licType" } );
                                licenseInfo.Pcid = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "pcid" } );
                                // The uid attribute is stored in EmailId.
                                licenseInfo.EmailId = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "uid" } );
                                licenseInfo.Owner = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "owner" } );
                                string dtBuffer = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "exp" } );
                                if ( !string.IsNullOrEmpty( dtBuffer ) )
                                {
                                    // Expiry text is read by position: characters 0–3 are the
                                    // year, 5–6 the month and 8–9 the day. Separators at positions
                                    // 4 and 7, and anything after position 9, are ignored. Shorter
                                    // or empty text leaves ExpirationDate as UserInfo set it.
                                    // Non-digits make int.Parse throw, and the outer catch turns
                                    // that into a null result.
                                    if ( dtBuffer.Length >= 10 )
                                    {
                                        licenseInfo.ExpirationDate = new DateTime( int.Parse( dtBuffer.Substring( 0, 4 ), CultureInfo.InvariantCulture ),
                                                                                   int.Parse( dtBuffer.Substring( 5, 2 ), CultureInfo.InvariantCulture ),
                                                                                   int.Parse( dtBuffer.Substring( 8, 2 ), CultureInfo.InvariantCulture ) );
                                    }
                                }

                                // Only licence types 02 and 04 are kept; other records are read
                                // but dropped.
                                if ( licenseInfo.LicenseType == "02" || licenseInfo.LicenseType == "04" )
                                {
                                    licList.Add( licenseInfo );
                                }
                            }

                            licList.Sort( comparer );
                        }
                    }
                }
                // An empty list returns null rather than an empty array, unlike SearchLicense.
                if ( licList.Count > 0 )
                {
                    return (UserInfo[])licList.ToArray( typeof( UserInfo ) );
                }
                return null;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Select licenses for admin caught excepion: " + exceptionMessage.GetType());
                return null;
            }
        }

        /// <summary>
        /// Update license with new details info
        /// </summary>
        /// <param name="uiOld"></param>
        /// <param name="uiNew"></param>
        /// <param name="duplicateLicenses"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool UpdateLicense( UserInfo uiOld, UserInfo uiNew, ref ArrayList duplicateLicenses )
        {
            try
            {
                string result = string.Empty;
                string pcid = uiNew.Pcid;
                bool pcidChanged = false;
                // A PCID change is the only case that triggers the duplicate check and the backup
                // of the old record.
                if ( uiOld.Pcid != uiNew.Pcid )
                {
                    pcidChanged = true;
                }
                // If the PCID changed and the new one already has at least one licence, the
                // duplicates are left in duplicateLicenses and DuplicatePcidException is thrown
                // before any update request is sent.
                if ( ( GetLicensesForPCID( pcid, pcidChanged, ref duplicateLicenses ) > 0 ) && ( pcidChanged ) )
                {
                    throw new DuplicatePcidException();
                }
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminUpdateLicense );
                // Ten values: the new e-mail, PCID, admin, owner, distributor, type and expiry
                // (dd-MMMM-yyyy), then the running application's ProductVersion, then the old
                // admin id and old PCID at {8} and {9}.
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( uiNew.EmailId,
                      uiNew.Pcid, uiNew.AdminId, uiNew.Owner, uiNew.Distributor, uiNew.LicenseType,
                      uiNew.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ),
                      System.Windows.Forms.Application.ProductVersion, uiOld.AdminId, uiOld.Pcid ) );
                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                    {
                        // After a successful PCID change, the old record is copied to the
                        // deleted-licence store. The backup's own result is not checked, and true
                        // is still returned.
                        if ( uiNew.Pcid != uiOld.Pcid )
                        {
                            BackupDeletedLicense( uiOld );
                        }
                        return true;
                    }
                    else
                    {
                        string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                        LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Update license get error:" + errorDesc );
                        return false;
                    }
                }
                return false;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( DuplicatePcidException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Update license caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// To insert/update license information.
        /// This function is used by new installation functionality.
        /// </summary>
        /// <param name="adminId"></param>
        /// <param name="licenseInfo"></param>
        /// <param name="duplicateLicenses"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool InsertNewLicense( string adminId, UserInfo licenseInfo, ref ArrayList duplicateLicenses )
        {
            try
            {
                string result = string.Empty;
                string pcid = licenseInfo.Pcid;
                // The PCID is always treated as changed, so any existing licence on it fills
                // duplicateLicenses and raises DuplicatePcidException.
                bool pcidChanged = true;
                if ( GetLicensesForPCID( pcid, pcidChanged, ref duplicateLicenses ) > 0 )
                {
                    throw new DuplicatePcidException();
                }
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminAddLicense );
                // Eight values. The adminId argument is sent, not licenseInfo.AdminId, and the
                // running ProductVersion is last.
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( licenseInfo.EmailId,
                                                licenseInfo.Pcid, adminId, licenseInfo.Owner, licenseInfo.Distributor,
                                                licenseInfo.LicenseType,
                                                licenseInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), System.Windows.Forms.Application.ProductVersion ) );
                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                    {
                        return true;
                    }
                    else
                    {
                        string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                        LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Insert license get error:" + errorDesc );
                        return false;
                    }
                }
                return false;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( DuplicatePcidException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Insert license caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Verifies whether the user is a admin or not based on the Id passed
        /// If it is an admin also returns the information for the admin
        /// </summary>
        /// <param name="adminId"></param>
        /// <param name="pcid"></param>
        /// <param name="adminInfo"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool IsUserAdmin( string adminId, string pcid, ref UserInfo adminInfo )
        {
            try
            {
                string result = string.Empty;
                UserInfo licenseInfo = new UserInfo( true );
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetUserInfo );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( adminId ) )
                {
                    // The order here is pcid as {0}, then adminId as {1}.
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( pcid, adminId ) );
                }

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( ( (int)pageDocument.InvokeScript( "GetNumLic" ) > 0 ) &&
                         !string.IsNullOrEmpty( result ) &&
                         string.Compare( "success", result, StringComparison.OrdinalIgnoreCase ) >= 0 )
                    {
                        // Only the first record, index 0, is copied into the caller's adminInfo,
                        // which must already be non-null.
                        adminInfo.Distributor = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "distributor" } );
                        adminInfo.Region = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "region" } );
                        adminInfo.AdminId = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "adminId" } );
                        adminInfo.LicenseType = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "licType" } );
                        adminInfo.Pcid = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "pcid" } );
                        adminInfo.EmailId = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "uid" } );
                        adminInfo.Owner = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "owner" } );
                        string dtBuffer = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { "0", "exp" } );
                        // Unlike the list methods, missing or short expiry text makes the whole
                        // check return false, even though the other fields have already been
                        // written to adminInfo.
                        if ( !string.IsNullOrEmpty( dtBuffer ) && dtBuffer.Length >= 10 )
                        {
                            adminInfo.ExpirationDate = new DateTime( int.Parse( dtBuffer.Substring( 0, 4 ), CultureInfo.InvariantCulture ),
                                        int.Parse( dtBuffer.Substring( 5, 2 ), CultureInfo.InvariantCulture ),
                                        int.Parse( dtBuffer.Substring( 8, 2 ), CultureInfo.InvariantCulture ) );
                        }
                        else
                        {
                            return false;
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Checking whether user is admin or not caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Verifies whether the user is a authorized Property Admin based on the first name and last name
        /// </summary>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="adminInfo"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool GetAdminInfo( string firstName, string lastName, ref UserInfo adminInfo )
        {
            try
            {
                bool ret = false;
                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetAccountInformation );
                // First name is {0} and last name is {1}.
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( firstName, lastName ) );

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( !string.IsNullOrEmpty( result ) && ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 ) )
                    {
                        // Exactly one matching record is required; zero or several return false,
                        // so an ambiguous name never yields an admin id.
                        if ( (int)pageDocument.InvokeScript( "GetNumRec" ) != 1 )
                        {
                            ret = false;
                        }
                        else
                        {
                            // Only AdminId is taken, from the userid property via GetLicProp; the
                            // other fields of adminInfo are left unchanged.
                            adminInfo.AdminId = (string)pageDocument.InvokeScript( "GetLicProp", new object[] { "userid" } );
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: GwtAdmin Info caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Gwt Admin contact details
        /// </summary>
        /// <param name="adminId"></param>
        /// <param name="adminInfo"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool GetAdminContactDetails( string adminId, ref UserInfo adminInfo )
        {
            try
            {
                bool ret = false;
                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.GetAdminContactDetails );
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( adminId ) );

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( result.Length != 0 &&
                        result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                    {
                        // This check counts with GetNumLic, whereas the name-based lookups use
                        // GetNumRec. Exactly one record is required.
                        if ( (int)pageDocument.InvokeScript( "GetNumLic" ) != 1 )
                        {
                            ret = false;
                        }
                        else
                        {
                            // The owner property is passed whole to UserInfo.SetUseInformation.
                            adminInfo.SetUseInformation( (string)pageDocument.InvokeScript( "GetUserProp", new object[] { "owner" } ) );
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Get Admin Contact Details Info caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Sends five escaped values (source, title, target, date and seed) to the
        /// RequestWebToAddHotSpecPCID template. It returns true when the result contains Success,
        /// and false for a null page or any other result.
        /// </summary>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool WebHotSpecEntry( string source, string title, string target, string date, string seed )
        {
            try
            {
                bool ret = false;
                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.RequestWebToAddHotSpecPCID );
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( source, title, target, date, seed ) );

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );


                    // Contains is ordinal and case-sensitive here, unlike the case-insensitive
                    // Success checks elsewhere.
                    if ( !string.IsNullOrEmpty( result ) && result.Contains( "Success" ) )
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: GwtAdmin Info caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Verifies whether the user is a authorized Property Admin based on the first name and last name
        /// </summary>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="pcid"></param>
        /// <param name="adminInfo"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public bool GetAdminInfo(string firstName, string lastName, string pcid, ref UserInfo adminInfo)
        {
            try
            {
                bool ret = false;
                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.AdminGetInformation);
                // First name, last name and pcid are {0}, {1} and {2}.
                pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues(firstName, lastName, pcid));

                HtmlDocument pageDocument = LoadWebOutput(pageUrl);

                if (pageDocument != null)
                {
                    result = (string)pageDocument.InvokeScript("GetResult");
                    if (!string.IsNullOrEmpty(result) && (string.Compare("success", result, StringComparison.CurrentCultureIgnoreCase) == 0))
                    {
                        if ((int)pageDocument.InvokeScript("GetNumRec") != 1)
                        {
                            ret = false;
                        }
                        else
                        {
                            // Fields come from GetUserProp, not GetLicProp as in the two-argument
                            // overload.
                            adminInfo.EmailId = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "uid" });
                            adminInfo.Pcid = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "pcid" });
                            adminInfo.AdminId = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "adminId" });
                            adminInfo.LicenseType = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "licType" });
                            adminInfo.SetUseInformation((string)pageDocument.InvokeScript("GetUserProp", new object[] { "owner" }));
                            // Start and expiry dates are read by fixed positions (year 0–3, month
                            // 5–6, day 8–9) with no length check. A shorter or null string throws,
                            // and the catch below returns false after some fields of adminInfo
                            // have already been set.
                            string stDate = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "stDt" });
                            int year = int.Parse(stDate.Substring(0, 4), CultureInfo.InvariantCulture);
                            int month = int.Parse(stDate.Substring(5, 2), CultureInfo.InvariantCulture);
                            int day = int.Parse(stDate.Substring(8, 2), CultureInfo.InvariantCulture);
                            adminInfo.StartDate = new DateTime(year, month, day);
                            stDate = (string)pageDocument.InvokeScript("GetUserProp", new object[] { "exp" });
                            year = int.Parse(stDate.Substring(0, 4), CultureInfo.InvariantCulture);
                            month = int.Parse(stDate.Substring(5, 2), CultureInfo.InvariantCulture);
                            day = int.Parse(stDate.Substring(8, 2), CultureInfo.InvariantCulture);
                            adminInfo.ExpirationDate = new DateTime(year, month, day, 0, 0, 0);
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }

                return ret;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Get Admin Info caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Function to delete the license information from the license store
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool DeleteLicense( UserInfo license )
        {
            try
            {
                // Admin and global admin licences are refused before any request is made.
                if ( license.IsAdmin || license.IsGlobalAdmin )
                {
                    return false;
                }

                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminDeleteLicense );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( license.AdminId ) && !string.IsNullOrEmpty( license.Pcid ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( license.AdminId, license.Pcid ) );
                }

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( !string.IsNullOrEmpty( result ) && string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                    {
                        // The deleted licence is copied to the deleted-licence store; the backup's
                        // outcome does not change the true return.
                        BackupDeletedLicense( license );
                        return true;
                    }
                }
                return false;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Delete license caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Delete the HotSpec pcid ,Request for web server to delete pcid information
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="targetPcid"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool DeleteHotSpecPcid( string pcid, string targetPcid )
        {
            try
            {
                string result = string.Empty;
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.RemovePcidFromHotSpec );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( pcid ) && !string.IsNullOrEmpty( targetPcid ) )
                {
                    // pcid is {0} and targetPcid is {1}.
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( pcid, targetPcid ) );
                }

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    // Only the whole word success, ignoring case, counts.
                    if ( !string.IsNullOrEmpty( result ) && string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                    {
                        return true;
                    }
                }
                return false;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Delete HotSpec Pcid from Server caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// This function is used to retrieve the Licenses that are under the same
        /// distributor code.
        /// </summary>
        /// <param name="distributorCode"></param>
        /// <param name="licensesList"></param>
        /// <param name="distributorList"></param>
        /// <returns></returns>
        [SecurityPermission( SecurityAction.LinkDemand )]
        public bool GetLicensesUnderSameRegion( string distributorCode, ref ArrayList licensesList, ref ArrayList distributorList )
        {
            try
            {
                int numberOfLicenses = 0;
                // Both output lists are emptied first, so callers never see entries from an
                // earlier call, even when this one fails.
                licensesList.Clear();
                distributorList.Clear();
                string result = string.Empty;

                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminGetLicensesUnderSameRegion );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( distributorCode ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( distributorCode ) );
                }

                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    numberOfLicenses = (int)pageDocument.InvokeScript( "GetNumLic" );
                    if ( ( numberOfLicenses >= 1 ) )
                    {
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            for ( int licCount = 0; licCount < numberOfLicenses; licCount++ )
                            {
                                // Each entry is a two-string array: uid, then pcid.
                                string[] license = new string[2];
                                license[0] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "uid" } );
                                license[1] = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "pcid" } );
                                licensesList.Add( license );
                            }
                        }
                    }
                }
                // Returns true whether or not records were found or the result reported success;
                // only an exception other than WebException gives false.
                return true;
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Get Licenses under same region caught exception : " + exceptionMessage.GetType());
                return false;
            }
        }

        /// <summary>
        /// Function to retrieve all the globalAdmins
        /// </summary>
        /// <returns></returns>

        public UserInfo[] GetGlobalAdminList()
        {
            return null;
        }

        /// <summary>
        /// Function to search the licenses which will return all the license information
        /// corresponding to the search criteria
        /// </summary>
        /// <param name="searchCriteria">search criteria which tells whether need to</param>
        /// <param name="searchText">to specify the user name/ admin name/ license type to be</param>
        /// <returns></returns>
        public UserInfo[] SearchLicense( SearchCriteria searchCriteria, string searchText )
        {
            try
            {
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminSearchAndGetLicenseInformation );
                string result = string.Empty;
                ArrayList licList = new ArrayList();
                IComparer comparer = new UserInfo( true );
                if ( !string.IsNullOrEmpty( pageUrl ) && !string.IsNullOrEmpty( searchText ) )
                {
                    pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( searchCriteria.ToString(), searchText ) );
                    HtmlDocument pageDocument = LoadWebOutput( pageUrl );
                    if ( pageDocument != null )
                    {
                        result = (string)pageDocument.InvokeScript( "GetResult" );
                        if ( result.Length != 0 && result.IndexOf( "Success", 0, StringComparison.CurrentCultureIgnoreCase ) >= 0 )
                        {
                            int licCnt = (int)pageDocument.InvokeScript( "GetNumLic" );
                            for ( int licCount = 0; licCount < licCnt; licCount++ )
                            {
                                // Records here are built with UserInfo(false), while the sort
                                // still uses the UserInfo(true) comparer.
                                UserInfo licenseInfo = new UserInfo( false );
                                licenseInfo.Distributor = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "distributor" } );
                                licenseInfo.Region = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "region" } );
                                licenseInfo.AdminId = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "adminId" } );
                                licenseInfo.LicenseType = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "licType" } );
                                licenseInfo.Pcid = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "pcid" } );
                                licenseInfo.EmailId = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "uid" } );
                                licenseInfo.Owner = ( string )pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "owner" } );
                                string dtBuffer = (string)pageDocument.InvokeScript( "GetLicAttr", new object[] { licCount.ToString( CultureInfo.InvariantCulture ), "exp" } );
                                if ( !string.IsNullOrEmpty( dtBuffer ) )
                                {
                                    if ( dtBuffer.Length >= 10 )
                                    {
                                        licenseInfo.ExpirationDate = new DateTime( int.Parse( dtBuffer.Substring( 0, 4 ), CultureInfo.InvariantCulture ),
                                                                                   int.Parse( dtBuffer.Substring( 5, 2 ), CultureInfo.InvariantCulture ),
                                                                                   int.Parse( dtBuffer.Substring( 8, 2 ), CultureInfo.InvariantCulture ) );
                                    }
                                }

                                // Same 02/04 type filter as SelectLicensesForAdmin.
                                if ( licenseInfo.LicenseType == "02" || licenseInfo.LicenseType == "04" )
                                {

                                    licList.Add( licenseInfo );
                                }
                            }
                            licList.Sort( comparer );
                        }
                    }
                }
                // Returns an empty array, not null, when nothing matched or the request failed
                // without an exception; a logged exception gives null.
                return (UserInfo[])licList.ToArray( typeof( UserInfo ) );
            }
            catch ( WebException )
            {
                throw;
            }
            catch ( Exception exceptionMessage )
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Select licenses for admin caught excepion: " + exceptionMessage.GetType());
                return null;
            }
        }


        /// <summary>
        /// Function to search PCID
        /// </summary>
        /// 
        public PcidDataList SearchPcidData(string pcid)
        {
            try
            {
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.SearchPcid);
                // A new result object is created for each search, because ReadPcidinfofromHTML
                // appends to this field.
                pcidListData = new PcidDataList();
              
                string result = string.Empty;
                ArrayList licList = new ArrayList();
                IComparer comparer = new UserInfo(true);
                if (!string.IsNullOrEmpty(pageUrl) && !string.IsNullOrEmpty(pcid))
                {
                    pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues(pcid));
                    HtmlDocument pageDocument = LoadWebOutput(pageUrl);
                    if (pageDocument != null)
                    {
                        result = (string)pageDocument.InvokeScript("GetResult");
                        if (result.Length != 0 && result.IndexOf("Success", 0, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            // The page exposes five record groups, each with a count script and a
                            // reader script. GetNumLic/GetLicAttr and
                            // GetNumLicSixDigit/GetLicAttrSixDigit feed OwnerList, the two HotSpec
                            // pairs feed RegistredList, and GetNumLicDeleted/GetDeletedLicenses
                            // feeds DeletedList. The reader name alone decides the target list in
                            // ReadPcidinfofromHTML.
                            int licCnt = (int)pageDocument.InvokeScript("GetNumLic");
                            string functiontoCalll = "GetLicAttr";                  
                            // OwnerList is created here, before any reader runs, because
                            // ReadPcidinfofromHTML adds to it.
                            pcidListData.OwnerList=new List<SearchPcidData>();
                            if (licCnt>0)
                            {
                                ReadPcidinfofromHTML(functiontoCalll, licCnt,pageDocument);
                                licCnt = 0;
                            }
                            licCnt = (int)pageDocument.InvokeScript("GetNumLicSixDigit");
                            if (licCnt > 0)
                            {
                                functiontoCalll = "GetLicAttrSixDigit";
                                ReadPcidinfofromHTML(functiontoCalll, licCnt, pageDocument);
                                licCnt = 0;
                            }

                            licCnt = (int)pageDocument.InvokeScript("GetNumHotSpecLic");
                            if (licCnt > 0)
                            {
                                functiontoCalll = "GetLicHotSpecAttr";
                                ReadPcidinfofromHTML(functiontoCalll, licCnt, pageDocument);
                                licCnt = 0;
                            }

                            licCnt = (int)pageDocument.InvokeScript("GetNumHotSpecLicSixDigit");
                            if (licCnt > 0)
                            {
                                functiontoCalll = "GetLicHotSpecAttrSixDigit";
                                ReadPcidinfofromHTML(functiontoCalll, licCnt, pageDocument);
                                licCnt = 0;
                            }

                            licCnt = (int)pageDocument.InvokeScript("GetNumLicDeleted");
                            if (licCnt > 0)
                            {
                                functiontoCalll = "GetDeletedLicenses";
                                ReadPcidinfofromHTML(functiontoCalll, licCnt, pageDocument);
                                licCnt = 0;
                            }                        
                        }
                    }                    
                }
                // The result is returned only if at least one of the three lists has an entry;
                // otherwise null.
                if (pcidListData.OwnerList.Count > 0 || pcidListData.RegistredList.Count > 0 || pcidListData.DeletedList.Count > 0)
                {
                  return pcidListData;
                }
                return null;
            }
            catch (WebException)
            {
                throw;
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Search PCID functioncaught excepion: " + exceptionMessage.GetType());
                return null;
            }
        }

        /// <summary>
        /// Reads numberOfRecords records through the named script, asking for owner, uid, pcid and
        /// exp by zero-based index, and files each record by the script name. A name containing Hot
        /// goes to RegistredList, else one containing Delete goes to DeletedList, else the record
        /// goes to OwnerList. Renaming a reader script so that it gains or loses these words moves
        /// its records to another list.
        /// </summary>
        private void ReadPcidinfofromHTML(string functiontoCalll, int numberOfRecords, HtmlDocument pageDocTemp )
        {
            {
                for (int licCount = 0; licCount < numberOfRecords; licCount++)
                {
                    SearchPcidData licenseInfo = new SearchPcidData();
                  
                    string owner=(string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "owner" });
                    licenseInfo.EmailId  = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "uid" });
                    licenseInfo.Pcid     = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "pcid" });  
                    // The exp text is kept as it is in Date, without parsing.
                    licenseInfo.Date = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "exp" });                                                   
                    licenseInfo.SetUseInformation(owner);
                    if (functiontoCalll.Contains("Hot"))
                    {
                        // Duplicates are skipped through List.Contains, which uses
                        // SearchPcidData's equality.
                        if (!pcidListData.RegistredList.Contains(licenseInfo))
                        {
                            pcidListData.RegistredList.Add(licenseInfo);
                        }
                    }
                    else if (functiontoCalll.Contains("Delete"))
                    {
                        // Deleted records are added without a duplicate check.
                        pcidListData.DeletedList.Add(licenseInfo);
                    }
                    //To Search distinct 6-Digit PCID's
                    else if (pcidListData.OwnerList.Count>0)
                    {
                        // OwnerList is scanned with Equals, so regular and six-digit records that
                        // compare equal are stored only once.
                        bool predicate = false;
                        for (int i = 0; i < pcidListData.OwnerList.Count; i++)
                        {
                            if (pcidListData.OwnerList[i].Equals(licenseInfo)) 
                            { predicate = true;}
                        }
                        if(!predicate)
                         pcidListData.OwnerList.Add(licenseInfo);
                    }
                    else
                    {
                        pcidListData.OwnerList.Add(licenseInfo);
                    }
                }
            }
        }


        /// <summary>
        /// Backup the license information to the deleted license store. Using same SP as INSERT but isdeleted boolean is passed as true
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        private bool BackupDeletedLicense( UserInfo licenseInfo )
        {
            try
            {
                string result = string.Empty;
                string pcid = licenseInfo.Pcid;

                string pageUrl = m_AccessPointConfigurator.GetValueForProperty( AccessPointConfiguration.AdminAddDeletedLicense );
                // Nine values, as in the add template but with StartDate before ExpirationDate,
                // both as dd-MMMM-yyyy, and the running ProductVersion last.
                pageUrl = String.Format( CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues( licenseInfo.EmailId,
                                                    licenseInfo.Pcid, licenseInfo.AdminId, licenseInfo.Owner, licenseInfo.Distributor,
                                                    licenseInfo.LicenseType,
                                                    licenseInfo.StartDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ),
                                                    licenseInfo.ExpirationDate.ToString( "dd-MMMM-yyyy", CultureInfo.InvariantCulture ), System.Windows.Forms.Application.ProductVersion ) );
                HtmlDocument pageDocument = LoadWebOutput( pageUrl );

                if ( pageDocument != null )
                {
                    result = (string)pageDocument.InvokeScript( "GetResult" );
                    if ( string.Compare( "success", result, StringComparison.CurrentCultureIgnoreCase ) == 0 )
                    {
                        return true;
                    }
                    else
                    {
                        string errorDesc = (string)pageDocument.InvokeScript( "GetErrorDesc" );
                        LoggingManager.Logger.Log( LoggingLevels.WARNING, "WebDataAccess: Insert license get error:" + errorDesc );
                        return false;
                    }
                }
                return false;
            }
            catch ( Exception exceptionMessage )
            {
                // All exceptions, WebException included, are logged and give false, so a failed
                // backup never interrupts UpdateLicense or DeleteLicense.
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Insert license caught excepion: " + exceptionMessage.GetType());
                return false;
            }
        }


        /// <summary>
        /// validate the user
        /// </summary>
        /// <param name="sPCID"></param>
        /// <returns></returns>
        public bool ValidateUser(string sPCID)
        {
            try
            {
                string result = string.Empty;
                // Uses the same PCID information template as GetLicensesForPCID.
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.AdminGetPcidInformation);
                if (!string.IsNullOrEmpty(pageUrl))
                {
                    pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, EscapeUrlValues(sPCID));
                }

                HtmlDocument pageDocument = LoadWebOutput(pageUrl);
                if (pageDocument != null)
                {
                    result = (string)pageDocument.InvokeScript("GetResult");

                    // Case-sensitive substring check for Success. A null result throws
                    // NullReferenceException, which, like every error here, is logged and rethrown
                    // rather than turned into false.
                    if (result.Contains("Success"))
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: Checking Get Valid username and password caught excepion: " + exceptionMessage.GetType());
                throw;
            }
        }

        /// <summary>
        /// Read the DB Information
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <param name="sConStr"></param>
        /// <returns></returns>
        public bool GetDBConString(UserInfo licenseInfo, out string sConStr)
        {
            // Name of the server-side parameter requested through the GetValidGlobalAdminInfo
            // template.
            string sParameter = "CCDBConString";
            string result = string.Empty;
            string strParamName = string.Empty;
            // The out value is set first, so it is defined even when an exception leaves the
            // method.
            sConStr = string.Empty;
            try
            {
                string result1 = string.Empty;
                UserInfo gblAdminInfo = new UserInfo(true);
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.GetValidGlobalAdminInfo);
                if (!string.IsNullOrEmpty(pageUrl))
                {
                    // The parameter name is inserted as {0} without going through EscapeUrlValues.
                    pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl,  sParameter);
                }

                HtmlDocument pageDocument = LoadWebOutput(pageUrl);
                if (pageDocument != null)
                {
                    result = (string)pageDocument.InvokeScript("GetResult");

                    int intCnt = (int)pageDocument.InvokeScript("GetNumLic");

                    // The outcome depends only on the page loading: the paramname attribute of
                    // record 0 becomes sConStr, and GetResult and the count are read but not
                    // tested.
                    strParamName = (string)pageDocument.InvokeScript("GetLicAttr", new object[] { "0", "paramname" });
                    sConStr = strParamName;
                    return true;
                }
                return false;
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: GetDBConString caught excepion: " + exceptionMessage.GetType());
                throw;
            }
        }

        /// <summary>
        /// Read the license expiration duration
        /// </summary>
        /// <param name="licenseInfo"></param>
        /// <param name="defaultValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public bool GetLicenseExpirationDuration(UserInfo licenseInfo, out string defaultValue, out string maxValue)
        {
            string sParameter = "LicenseExpirationDuration";
            string result = string.Empty;
            string strParamName = string.Empty;
            defaultValue = string.Empty;
            maxValue = string.Empty;
            try
            {
                string result1 = string.Empty;
                UserInfo gblAdminInfo = new UserInfo(true);
                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.GetValidGlobalAdminInfo);
                if (!string.IsNullOrEmpty(pageUrl))
                {
                    // Same template as GetDBConString, asked for a different parameter name.
                    pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, sParameter);
                }

                HtmlDocument pageDocument = LoadWebOutput(pageUrl);
                if (pageDocument != null)
                {
                    result = (string)pageDocument.InvokeScript("GetResult");

                    int intCnt = (int)pageDocument.InvokeScript("GetNumLic");

                    strParamName = (string)pageDocument.InvokeScript("GetLicAttr", new object[] { "0", "paramname" });

                    // The value holds two pipe-separated parts, each split on a hyphen, and the
                    // text after the first hyphen of each is taken; x-30|y-365 gives a default of
                    // 30 and a maximum of 365. Both values stay strings. Fewer parts or a missing
                    // hyphen throw IndexOutOfRangeException, which is logged and rethrown.
                    string[] expirationRanges = strParamName.Split('|');
                    string[] defaultDayRange = expirationRanges[0].Split('-');
                    defaultValue = defaultDayRange[1];
                    string[] maxDayRange = expirationRanges[1].Split('-');
                    maxValue = maxDayRange[1];

                    return true;
                }
                return false;
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: GetLicenseExpiration caught excepion");
                throw;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// This function is used to clear resources used by this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This function is used to clear resources used by this object
        /// </summary>
        public void Dispose(Boolean disposing)
        {
            // Releases the browser from the last request, if any request has run; the disposing
            // argument is not consulted.
            if (m_Browser != null)
            {
                m_Browser.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Function to get a List of engine DO Options.
        /// </summary>
        /// <returns>A collection of DO Options object</returns>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public bool GetEngineDoOptions(bool isDoFileExist, DateTime lastModifiedDate)
        {
            bool retVal = false;

            try
            {
                int licCnt = 0;
                // A fresh option list is created for each call. ReadDoOptionfromHTML and
                // saveEngineDoOptionsToLocalDB both work on this field, so they must run after it
                // is set, and in that order.
                m_DoOptionsList = new DoOptionsList();
                string strDoFileExist = "false";

                if (isDoFileExist)
                    strDoFileExist = "true";


                string pageUrl = m_AccessPointConfigurator.GetValueForProperty(AccessPointConfiguration.GetEngineDoOption);
                // Today's date and lastModifiedDate are sent as MM/dd/yyyy in the invariant
                // culture, so the separator is always a slash, followed by the file-exists flag as
                // lowercase true or false. These values are not passed through EscapeUrlValues.
                pageUrl = String.Format(CultureInfo.InvariantCulture, pageUrl, System.DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    lastModifiedDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    strDoFileExist);

                HtmlDocument pageDocument = LoadWebOutput(pageUrl);
                if (pageDocument != null)
                {
                    licCnt = (int)pageDocument.InvokeScript("GetNumLic");
                    string functiontoCalll = "GetLicAttr";
                    m_DoOptionsList.EngineDoOptionList = new List<EngineDoOptionsData>();
                    // Only a non-zero count reads, saves and returns true; zero records leave the
                    // local table untouched and return false.
                    if (licCnt > 0)
                    {
                        ReadDoOptionfromHTML(functiontoCalll, licCnt, pageDocument);
                        // Save errors are logged inside saveEngineDoOptionsToLocalDB and not
                        // rethrown, so true is returned even if nothing was written.
                        saveEngineDoOptionsToLocalDB();
                        retVal = true;
                    }
                }
            }
            catch (Exception exceptionMessage)
            {
                // Every error, WebException included, is logged with its message and gives false.
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: GetEngineDoOptions caught excepion: " + exceptionMessage.Message);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Appends one EngineDoOptionsData per record index, reading the enginetype, dooptions and
        /// engine_emission attributes through the named script. EngineDoOptionList must be created
        /// beforehand.
        /// </summary>
        private void ReadDoOptionfromHTML(string functiontoCalll, int numberOfRecords, HtmlDocument pageDocTemp)
        {
            {
                for (int licCount = 0; licCount < numberOfRecords; licCount++)
                {
                    EngineDoOptionsData doOptionsInfo = new EngineDoOptionsData();
                    doOptionsInfo.EngineType = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "enginetype" });
                    doOptionsInfo.DoOptions = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "dooptions" });
                    doOptionsInfo.EngineEmission = (string)pageDocTemp.InvokeScript(functiontoCalll, new object[] { licCount.ToString(CultureInfo.InvariantCulture), "engine_emission" });
                    m_DoOptionsList.EngineDoOptionList.Add(doOptionsInfo);
                }
            }
        }

        /// <summary>
        /// Upserts each downloaded row into the EngineDOOptions table of EcmConfig.sdf in
        /// m_ApplicationDataPath, keyed by Engine_Type: a SELECT shows whether the row exists, then
        /// an UPDATE or an INSERT follows. Nothing happens when the file is absent. Rows are
        /// written one at a time with no transaction, so an error part-way leaves earlier rows
        /// saved; the error is logged and the connection is closed in finally.
        /// </summary>
        private void saveEngineDoOptionsToLocalDB()
        {
            SqlCeConnection easyPwrSqlCeConnection = null;
            try
            {
                string localDBPath = Path.Combine(m_ApplicationDataPath, "EcmConfig.sdf");
                string strConnection = string.Empty;

                if (File.Exists(localDBPath))
                {
                    // The connection string sets the data source and the Max Database Size shown,
                    // then appends further settings returned by LicenseManager.RetrieveServerInfo.
                    easyPwrSqlCeConnection = new SqlCeConnection("Data Source=" + localDBPath + ";Max Database Size=4091;" + LicenseManager.RetrieveServerInfo(PowerspecStringType.EcmConfigDatabase));
                    easyPwrSqlCeConnection.Open();

                    foreach (EngineDoOptionsData doOptionsInfo in m_DoOptionsList.EngineDoOptionList)
                    {
                        // A new command is made for each row, reusing the one open connection.
                        SqlCeCommand sqlCommand = new SqlCeCommand();
                        sqlCommand.CommandType = CommandType.Text;
                        sqlCommand.Connection = easyPwrSqlCeConnection;
                        bool bIsRecordFound = false;
                        string strEngineType = doOptionsInfo.EngineType;
                        string strDOOptions = doOptionsInfo.DoOptions;
                        string strEngineEmission = doOptionsInfo.EngineEmission;

                        StringBuilder truncateCmd = new StringBuilder("SELECT Engine_Type From EngineDOOptions WHERE Engine_Type = @Engine_Type");
                        sqlCommand.CommandText = truncateCmd.ToString();
                        sqlCommand.Parameters.AddWithValue("@Engine_Type", strEngineType);

                        // Any row read marks the engine type as present; the result set is closed
                        // before the same command is reused.
                        SqlCeResultSet rs = sqlCommand.ExecuteResultSet(ResultSetOptions.Scrollable);
                        while (rs.Read())
                        {
                            bIsRecordFound = true;
                        }
                        rs.Close();
                        // Parameters are cleared so that the write below can add @Engine_Type
                        // again without a duplicate-name error.
                        sqlCommand.Parameters.Clear();

                        if (bIsRecordFound == true)
                        {
                            StringBuilder updateCmd = new StringBuilder("UPDATE [EngineDOOptions] SET DO_Options = @DO_Options, Engine_Emission = @Engine_Emission WHERE Engine_Type = @Engine_Type");
                            sqlCommand.CommandText = updateCmd.ToString();
                            sqlCommand.Parameters.AddWithValue("@Engine_Type", strEngineType);
                            sqlCommand.Parameters.AddWithValue("@DO_Options", strDOOptions);
                            sqlCommand.Parameters.AddWithValue("@Engine_Emission", strEngineEmission);
                            sqlCommand.ExecuteNonQuery();
                        }
                        else
                        {
                        // The INSERT names no columns, so the values must match the table's column
                        // order: engine type, DO options, emission.
                        StringBuilder insertCmd = new StringBuilder("INSERT INTO [EngineDOOptions] VALUES(@Engine_Type, @DO_Options, @Engine_Emission)");
                        sqlCommand.CommandText = insertCmd.ToString();
                        sqlCommand.Parameters.AddWithValue("@Engine_Type", strEngineType);
                        sqlCommand.Parameters.AddWithValue("@DO_Options", strDOOptions);
                        sqlCommand.Parameters.AddWithValue("@Engine_Emission", strEngineEmission);
                        sqlCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception exceptionMessage)
            {
                LoggingManager.Logger.Log(LoggingLevels.WARNING, exceptionMessage, "WebDataAccess: saveEngineDoOptionsToLocalDB caught excepion: " + exceptionMessage.Message);
            }
            finally
            {
                // The connection is closed whether or not the writes succeeded.
                if (easyPwrSqlCeConnection != null)
                {
                    easyPwrSqlCeConnection.Close();
                }
            }
        }
    }
}
