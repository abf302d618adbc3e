using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// Static helper that runs queries against the profile database through one shared connection.
    /// Every query method returns null instead of throwing when the connection cannot be opened or
    /// the query fails.
    /// </summary>
    public static class SqlEngine
    {
        #region Members

        /// <summary>
        /// The one connection shared by every query. It is taken from
        /// ProfileManager.ProfileDatabase rather than created here.
        /// </summary>
        private static SqlCeConnection mCon = null;

        #endregion

        /// <summary>
        /// Opens the mCon SQL connection.
        /// </summary>
        /// <returns>Sql Connection Object</returns>
        public static SqlCeConnection OpenSqlConnection()
        {
            // ProfileDatabase returns null while PowerSpecDataPath is empty, so this line then
            // throws. The callers below catch that and return null.
            mCon = ProfileManager.ProfileDatabase.DatabaseConnection;
            return mCon;
        }

        /// <summary>
        /// Closes the SQL connection.
        /// </summary>
        public static void CloseSqlConnection()
        {
            try 
            {
                // Closing is optional and quiet: a null connection is skipped and any error is
                // swallowed.
                if (mCon != null)
                    mCon.Close(); 
            }
            catch { }
        }

        /// <summary>
        /// Gets a DataTable object of the provided SQL Statement string.
        /// </summary>
        /// <param name="_cmdText">The SQL Statement to retrieve data with.</param>
        /// <returns>System.Data.DataTable</returns>
        public static DataTable GetDataTable(string _cmdText)
        {
            // Reconnect only when there is no usable connection, so an open connection is reused
            // across calls.
            if (mCon == null || mCon.State != ConnectionState.Open)
            {
                try { OpenSqlConnection(); }
                catch { return null; }
            }

            // The state is checked again because opening can leave mCon null or not open without
            // throwing.
            if(mCon != null && mCon.State == ConnectionState.Open)  //check for both objects after open
            {
                try
                {
                    SqlCeDataAdapter ada = new SqlCeDataAdapter(new SqlCeCommand(_cmdText) { Connection = mCon, CommandType = CommandType.Text });

                    using (DataSet dss = new DataSet())
                    {
                        ada.Fill(dss);
                        // Only the first result table is returned; any further result sets are
                        // dropped.
                        return dss.Tables[0];
                    }//dispose of dss
                }
                catch { return null; }
            }

            return null;
        }

        /// <summary>
        /// Gets a DataTable object of the provided SqlCeCommand object.
        /// </summary>
        /// <param name="_cmd">The SqlCeCommand containing the query / statement.</param>
        /// <returns>System.Data.DataTable</returns>
        public static DataTable GetDataTable(SqlCeCommand _cmd)
        {
            // Same reconnect rule as the text overload.
            if (mCon == null || mCon.State != ConnectionState.Open)
            {
                try { OpenSqlConnection(); }
                catch { return null; }
            }

            if (mCon != null && mCon.State == ConnectionState.Open)  //check for both objects after open
            {
                try
                {
                    _cmd.Connection = mCon;  //in the event _cmd.Connection is null, sets it to the active connection.
                    // This overload always runs the command as a text statement, whatever type
                    // the caller set.
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandTimeout = 0;

                    //replace null values with DBNull
                    foreach (SqlCeParameter prm in _cmd.Parameters)
                    {
                        // Parameters left as null are sent as DBNull, so an unset value is passed
                        // to the database as a database null.
                        if (prm.Value == null) prm.Value = DBNull.Value;
                    }

                    SqlCeDataAdapter Adapter = new SqlCeDataAdapter(_cmd);

                    using (DataSet DstSet = new DataSet())
                    {
                        Adapter.Fill(DstSet);
                        return DstSet.Tables[0];
                    }//dispose of DstSet
                }
                catch { return null; }
            }

            return null;
        }
    }
}
