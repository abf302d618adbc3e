/*
 * Wraps one SQL Server Compact connection handed in by the caller and runs raw SQL text against
 * it, returning a scrollable result set, a forward-only reader or an affected-row count. Each
 * method builds a new SqlCeCommand on the shared connection, and none of them opens it, so the
 * caller must open it first. Dispose closes and disposes that connection, so this object owns it
 * from then on.
 */
using System;
using System.Data.SqlServerCe;

namespace Torlalor.LorvoRix.ReportManager
{
    public sealed class DatabaseOperations : IDisposable
    {
        private SqlCeConnection m_Connection;

        private string m_ConnectionString;
        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }
        #region ctor/dtor

        public DatabaseOperations(SqlCeConnection connection)
        {
            this.m_Connection = connection;
            // Only a copy of the text is kept; later setting ConnectionString changes this field,
            // not the live connection.
            this.m_ConnectionString = connection.ConnectionString;
        }

        #endregion ctor/dtor


        #region public methods

        public SqlCeResultSet ExecuteQuery(string cmdText)
        {
            // Scrollable lets callers move backward and forward through the rows.
            ResultSetOptions options = ResultSetOptions.Scrollable;

            SqlCeCommand cmd = new SqlCeCommand()
            {
                Connection = m_Connection,
                CommandText = cmdText
            };
            return cmd.ExecuteResultSet(options);
        }

        public SqlCeDataReader ExecuteReader(string cmdText)
        {
            SqlCeCommand cmd = new SqlCeCommand()
            {
                Connection = m_Connection,
                CommandText = cmdText
            };
            return cmd.ExecuteReader();
        }

        public int ExecuteNonQuery(string cmdText)
        {
            SqlCeCommand cmd = new SqlCeCommand()
            {
                Connection = m_Connection,
                CommandText = cmdText
            };

            return cmd.ExecuteNonQuery();

        }

        #endregion  public methods

        #region IDisposable Members
        public void Dispose()
        {
            // Close runs before Dispose so the database session ends before the object is
            // released.
            m_Connection.Close();           
            m_Connection.Dispose();

            GC.SuppressFinalize(this);
        }


        #endregion

    }
}
