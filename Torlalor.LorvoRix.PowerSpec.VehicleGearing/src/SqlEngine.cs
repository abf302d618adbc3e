using System;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.Common;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Shares one static connection taken from the profile database across all callers; not
    /// synchronized between threads.
    /// </summary>
    public static class SqlEngine
    {
        #region Fields

        private static SqlCeConnection mCon;

        #endregion

        #region Methods
        /// <summary>
        /// Borrows the profile database connection rather than creating one, so closing it here
        /// also closes it for its owner.
        /// </summary>
        public static SqlCeConnection OpenSqlConnection()
        {
            mCon = Torlalor.LorvoRix.PowerSpec.ProfileManagement.ProfileManager.ProfileDatabase.DatabaseConnection;
            return mCon;
        }

        public static void CloseSqlConnection()
        {
            try
            {
                // Close failures are swallowed so cleanup never throws.
                if (mCon != null) { mCon.Close(); }
            }
            catch { }
        }

        /// <summary>
        /// Runs ad-hoc text. Returns null rather than throwing when the connection cannot be
        /// obtained, the query fails, or no connection is open.
        /// </summary>
        public static DataTable GetDataTable(String _cmdText)
        {
            //When connection opened, the system reads the data. open the connection if it is null or closed
            if ((mCon == null) || (mCon.State != ConnectionState.Open))
            {
                try { OpenSqlConnection(); }
                catch { return null; }
            }

            //Create the command to be processed
            if ((mCon != null) && (mCon.State == ConnectionState.Open))
            {
                try
                {
                    SqlCeCommand _cmd = new SqlCeCommand(_cmdText);
                    _cmd.Connection = mCon;
                    _cmd.CommandType = CommandType.Text;

                    SqlCeDataAdapter _da = new SqlCeDataAdapter(_cmd);
                    using (DataSet _ds = new DataSet())
                    {
                        _da.Fill(_ds);
                        // The table is returned from inside the disposed DataSet; only the first
                        // result set is kept.
                        return _ds.Tables[0];
                    }
                }
                catch { return null; }
            }
			
			return null;
        }

        /// <summary>
        /// Runs the given command as text with no timeout. Null parameter
        /// values become DBNull so the provider accepts them.
        /// </summary>
        public static DataTable GetDataTable(SqlCeCommand _cmd)
        {
            //when connection opened, the system reads the data. open the connection if it is null or closed
            if ((mCon == null) || (mCon.State != ConnectionState.Open))
            {
                try { OpenSqlConnection(); }
                catch { return null; }
            }

            //create the command to be processed
            if ((mCon != null) && (mCon.State == ConnectionState.Open))
            {
                try
                {
                    _cmd.Connection = mCon;
                    _cmd.CommandType = CommandType.Text;
                    _cmd.CommandTimeout = 0;

                    foreach (SqlCeParameter _item in _cmd.Parameters)
                    {
                        if (_item.Value == null) { _item.Value = DBNull.Value; }
                    }

                    SqlCeDataAdapter _da = new SqlCeDataAdapter(_cmd);
                    using (DataSet _ds = new DataSet())
                    {
                        _da.Fill(_ds);
                        return _ds.Tables[0];
                    }
                }
                catch { return null; }
            }
			
			return null;
        }

        /// <summary>
        /// Returns the first column of the first row, or null on any failure, so a null result
        /// cannot tell an error from no rows.
        /// </summary>
        public static Object GetDataScalar(String _cmdText)
        {
            //When connection opened, the system reads the data. open the connection if it is null or closed
            if ((mCon == null) || (mCon.State != ConnectionState.Open))
            {
                try { OpenSqlConnection(); }
                catch { return null; }
            }

            //Create the command to be processed
            if ((mCon != null) && (mCon.State == ConnectionState.Open))
            {
                try
                {
                    SqlCeCommand _cmd = new SqlCeCommand(_cmdText);
                    _cmd.Connection = mCon;
                    _cmd.CommandType = CommandType.Text;

                    return _cmd.ExecuteScalar();
                }
                catch { return null; }
            }

            return null;
        }
        #endregion
    }
}
