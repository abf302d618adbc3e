/*
 * Looks up the engine type and emission rating for a DO options string in the local ECM SQL Server
 * CE database. It opens a connection to the file named by DeviceManager.EcmDatabaseName and runs a
 * parameterized LIKE query against EngineDOOptions. It returns the results through out parameters.
 * The return string is empty on success or when the file is missing, and holds a failure text
 * after a logged exception; the connection is closed in finally either way.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Text;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Licensing;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Manager
{
    public class ReadDoOptionsFromDB
    {
        /// <summary>
        /// Both outputs start empty, so they stay empty when the file is absent, no row matches, or
        /// an exception occurs.
        /// </summary>
        public string GetEngineTypeForDOOptionFromLocalDB(string doOtpions, out string engineType, out string emission)
        {
            SqlCeConnection cn = null; //PRQA S 3040, 0771 //5### make variables local where possible
            engineType = "";
            emission = "";
            string retStr = String.Empty;

            try
            {
                string strfileName = string.Empty;
                strfileName = DeviceManager.EcmDatabaseName;

                // A missing file skips the query and falls through to the final return with an
                // empty string.
                if (File.Exists(strfileName))
                {
                    cn = new SqlCeConnection(@"Data Source=" + strfileName + ";Max Database Size=4091;" + Licensing.LicenseManager.RetrieveServerInfo(PowerspecStringType.MachinePasswordForHashing));
                    cn.Open();
                    SqlCeCommand comm = new SqlCeCommand //PRQA S 3040, 0771 //5### make variables local where possible
                    {
                        CommandType = System.Data.CommandType.Text,
                        Connection = cn
                    };
                    StringBuilder sql = new StringBuilder("SELECT Engine_Type, Engine_Emission From EngineDOOptions WHERE DO_Options like @doOptions");
                    comm.CommandText = sql.ToString();
                    // The % on both sides matches any DO_Options value that contains the input,
                    // e.g. "AB" matches "XABY".
                    comm.Parameters.AddWithValue("@doOptions", "%" + doOtpions + "%");
                    SqlCeResultSet rs = comm.ExecuteResultSet(ResultSetOptions.Scrollable); //PRQA S 3040 //5### make variables local where possible
                    // Each matching row overwrites both outputs, so when several rows match, the
                    // last one read wins.
                    while (rs.Read())
                    {
                        engineType = rs.GetString(0);//PRQA S 2951 //5### reduce local variables
                        emission = rs.GetString(1);
                    }
                    rs.Close();

                    return retStr;
                }
            }
            catch (Exception ex)
            {
                Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "ReadDoOptionsFromDB: ReadEngineDoOptionsFromLocalDB caught excepion: " + ex.Message);
                // Callers can tell failure only by this non-empty return value.
                retStr = "Reading DO option failed";
            }
            finally
            {
                // cn is still null if the file was missing or construction threw, so Close runs
                // only on a created connection.
                if (cn != null)
                {
                    cn.Close();
                }
            }
            return retStr;
        }
    }
}
