/*
 * Wraps one open SQL Server Compact connection and runs text commands over it. Either constructor
 * opens the connection at once: one uses the gearing data folder and a connection string from
 * settings, the other uses a given folder and password against PowerSpec_Program_Data.sdf. If
 * opening fails, the error is logged, the log is flushed to file and the exception is rethrown.
 * The query and reader methods return live result objects tied to that connection, so callers must
 * finish with them before calling Dispose, which closes and releases it.
 */
using System;
using System.Data.SqlServerCe;

using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public sealed class DatabaseLoader: IDisposable
    {
        private SqlCeConnection m_Connection;
        private String m_DatabasePath;

        public DatabaseLoader()
        {
            // The folder comes from GearingManager; Init builds the connection string from it and
            // opens the connection.
            m_DatabasePath = GearingManager.GearingDataPath;
            this.Init();
        }
        // Constructor to access a system database
        public DatabaseLoader(String dbPath, String password)
        {
            m_DatabasePath = dbPath;

            // Build the connection string and initiate a general purpose connection
            try
            {
                // The folder and file name are joined with a backslash, so a folder C:\Data gives
                // the source C:\Data\PowerSpec_Program_Data.sdf.
                String tmpStr = "Data Source =" + m_DatabasePath + "\\" + ("PowerSpec_Program_Data.sdf");
                tmpStr = tmpStr + ";password=" + password;
                m_Connection = new SqlCeConnection(tmpStr);
                m_Connection.Open();
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From DatabaseLoader.cs constructor: caught an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // The bare throw rethrows the original exception with its stack intact, so the
                // caller never receives an object without an open connection.
                throw;
            }
        }

        private void Init()
        {
            // Build the connection string and initiate a general purpose connection
            try
            {
                // The settings string is a format template whose {0} placeholder receives the
                // folder path with a trailing backslash appended.
                String tmpStr =
                    String.Format(Properties.Settings.Default.Program_Data_DatabaseConnectionString,
                                  (m_DatabasePath + "\\"));
                m_Connection = new SqlCeConnection(tmpStr);
                m_Connection.Open();
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From DatabaseLoader.cs constructor: caught an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        //Method for executing a query
        public SqlCeResultSet ExecuteQuery(String cmdText)
        {
            try
            {
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.Connection = m_Connection;
                cmd.CommandText = cmdText;

                // The result set is updatable and reads through m_Connection, so it only works
                // while this loader is undisposed; the caller owns it and should dispose it.
                SqlCeResultSet rsltSet = cmd.ExecuteResultSet(ResultSetOptions.Updatable);
                return rsltSet;
            }
            catch (Exception e)
            {
                string errorString = GearingManager.ResourceManager.GetString("Error_Failed_Access_Sysstem_Databas");
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From DatabaseLoader.cs ExecuteQuery: caught an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // Rethrows as a plain Exception whose message joins the localized text with the
                // original message and stack trace.
                throw new Exception(errorString + " Possible error: " + e.Message + e.StackTrace);
            }
        }

        public SqlCeDataReader ExecuteReader(String cmdText)
        {
            try
            {
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.Connection = m_Connection;
                cmd.CommandText = cmdText;

                // The reader stays bound to this loader's connection; the caller owns it and must
                // close it before disposing the loader.
                SqlCeDataReader dataReader = cmd.ExecuteReader();
                return dataReader;
            }
            catch (Exception e)
            {
                string errorString = GearingManager.ResourceManager.GetString("Error_Failed_Access_Sysstem_Databas");
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From DatabaseLoader.cs  ExecuteReader: caught an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw new Exception(errorString + " Possible error: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Points an already prepared command, for example one carrying parameters, at this
        /// connection. Unlike the query and reader methods, failures here are not logged and reach
        /// the caller as the provider raised them. Returns the number of affected rows.
        /// </summary>
        public Int32 ExecuteNonQuery(SqlCeCommand cmd)
        {
            cmd.Connection = m_Connection;

            return cmd.ExecuteNonQuery();
        }

        public Int32 ExecuteNonQuery(String cmdText)
        {
            SqlCeCommand cmd = new SqlCeCommand();
            cmd.Connection = m_Connection;
            cmd.CommandText = cmdText;

            return cmd.ExecuteNonQuery();
        }

        //Method for disposing of the database connection
        public void Dispose()
        {
            m_Connection.Close();
            m_Connection.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
