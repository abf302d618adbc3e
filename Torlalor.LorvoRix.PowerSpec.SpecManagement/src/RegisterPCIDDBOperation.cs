/*
 * Keeps one SQL Server Compact connection to the user data database and runs read, insert and
 * delete statements against its Register_PCID_Table. The constructor opens the connection, each
 * query method reuses it, and Dispose closes it, so the object should be disposed when callers are
 * done. The constructor, FetchAllPCIDs and AddPCID log any exception instead of throwing, while
 * RemovePCID catches only SqlCeException.
 */
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Properties;
using System;
using System.Collections.ObjectModel;
using System.Data.SqlServerCe;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This class contains the operation on PCIDs table in User_Data.sdf
    /// </summary>
    public class RegisterPcidDBOperation : IDisposable
    {
        private SqlCeCommand m_Command;
        private SqlCeResultSet m_Resultset;
        private SqlCeConnection m_ConnectionUserData;
        private string m_ConnectionString;
        private ObservableCollection<PCIDDetails> m_PCIDDetailsList;
        private PCIDDetails m_PCIDDetailsObject;

        /// <summary>
        /// Open the input sdf file as a connection.
        /// </summary>
        public RegisterPcidDBOperation()
        {
            // The configured connection string has a format placeholder, which receives the data
            // folder path with a trailing backslash appended.
            m_ConnectionString = string.Format(Settings.Default.User_Data_DatabaseConnectionString, SpecManager.PowerSpecDataPath + "\\");
            m_ConnectionUserData = new SqlCeConnection(m_ConnectionString);
            // A failed open is only logged, so the object is still constructed with an unopened
            // connection and later commands on it fail.
            try
            {
                m_ConnectionUserData.Open();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex);
            }
        }

        /// <summary>
        /// This method returns all available PCIDs in the database.
        /// </summary>
        public ObservableCollection<PCIDDetails> FetchAllPCIDs()
        {
            // A fresh list is built on every call, so earlier callers keep the collection they
            // were given. If reading fails midway, the rows read so far are still returned.
            m_PCIDDetailsList = new ObservableCollection<PCIDDetails>();
            try
            {
                m_Command = new SqlCeCommand();
                m_Command.Connection = m_ConnectionUserData;
                m_Command.CommandText = "SELECT * From Register_PCID_Table";

                // Execute query.

                m_Resultset = m_Command.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (m_Resultset.Read())
                {
                    m_PCIDDetailsObject = new PCIDDetails();
                    // A database NULL becomes an empty string here, since DBNull.ToString returns
                    // an empty string.
                    m_PCIDDetailsObject.PCID = m_Resultset["PCID"].ToString();
                    m_PCIDDetailsObject.Description = m_Resultset["Description"].ToString();
                    m_PCIDDetailsObject.Version = m_Resultset["Version"].ToString();
                    m_PCIDDetailsList.Add(m_PCIDDetailsObject);
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex);
            }
            return m_PCIDDetailsList;
        }

        /// <summary>
        /// This method will register the PCIDs embedded in specification.
        /// </summary>
        public int AddPCID(string pcid, string desc, string version)
        {
            int row = 0;
            try
            {
                // The INSERT names no columns, so the three values fill the table's columns in
                // their defined order. The table must therefore hold PCID, Description and Version
                // in that order.
                SqlCeCommand myCommand = new SqlCeCommand("INSERT into Register_PCID_Table VALUES (@pcid, @desc, @version)", m_ConnectionUserData);
                myCommand.Parameters.AddWithValue("pcid", pcid);
                myCommand.Parameters.AddWithValue("desc", desc);
                myCommand.Parameters.AddWithValue("version", version);
                // Returns the number of rows inserted, 1 on success; any exception is logged and 0
                // is returned.
                row = myCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex);
            }
            return row;
        }

        /// <summary>
        /// This method will remove the PCIDs from the database.
        /// </summary>
        public int RemovePCID(string pcid, string version)
        {
            int row = 0;
            SqlCeCommand myCommand = null;

            try
            {
                // Prepare command.
                myCommand = new SqlCeCommand("DELETE from Register_PCID_Table where PCID = @pcid AND Version = @version", m_ConnectionUserData);
                // A null argument is sent as DBNull. Because an equality comparison with NULL
                // matches no row, a null pcid or version deletes nothing and returns 0.
                myCommand.Parameters.AddWithValue("pcid", (object)pcid ?? DBNull.Value);
                myCommand.Parameters.AddWithValue("version", (object)version ?? DBNull.Value);
                // The count covers every row matching both PCID and Version, so it can exceed 1 if
                // the table holds duplicates.
                row = myCommand.ExecuteNonQuery();
            }
            catch (SqlCeException sqlEx)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, sqlEx);
            }

            return row;
        }

        #region IDisposable Members

        /// <summary>
        /// Close the connection to the Sdf file.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize stops the finalizer from running once the connection has been
            // closed explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~RegisterPcidDBOperation()
        {
            // Only managed resources are held, so the finalizer path passes false and releases
            // nothing.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release managed resources.

                if (m_ConnectionUserData != null)
                {
                    m_ConnectionUserData.Close();
                    m_ConnectionUserData.Dispose();
                }
            }
        }

        #endregion IDisposable Members
    }
}
