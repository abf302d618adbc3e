// Stand-in for Oracle ODP.NET (Oracle.ManagedDataAccess.Client), the client of the licence back
// end's Oracle server. That server is a licence server and cannot be had here, so opening a
// connection always fails with OracleException; commands on a connection that is not open fail
// as ODP.NET's do. Only the members part 007 calls are here.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
	public sealed class OracleException : DbException
	{
		internal OracleException(string message) : base(message)
		{
		}
	}

	public sealed class OracleConnection : IDisposable
	{
		public OracleConnection(string connectionString)
		{
		}

		/// <summary>Never open: the licence server refuses every connection.</summary>
		public ConnectionState State
		{
			get { return ConnectionState.Closed; }
		}

		public void Open()
		{
			throw new OracleException("ORA-12541: TNS:no listener (the licence server cannot be reached)");
		}

		public OracleTransaction BeginTransaction()
		{
			throw new InvalidOperationException("Connection must be open for this operation");
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}
	}

	public sealed class OracleTransaction
	{
		private OracleTransaction()
		{
		}

		public void Commit()
		{
			throw new InvalidOperationException("Connection must be open for this operation");
		}

		public void Rollback()
		{
			throw new InvalidOperationException("Connection must be open for this operation");
		}
	}

	public sealed class OracleParameter
	{
		/// <summary>No statement ever reaches the server, so the value is not kept.</summary>
		public OracleParameter(string parameterName, object value)
		{
		}
	}

	public sealed class OracleParameterCollection
	{
		public OracleParameter Add(OracleParameter parameter)
		{
			return parameter;
		}
	}

	public sealed class OracleCommand
	{
		private readonly OracleParameterCollection m_Parameters = new OracleParameterCollection();

		public CommandType CommandType { get; set; }
		public string CommandText { get; set; }
		public OracleConnection Connection { get; set; }
		public OracleTransaction Transaction { get; set; }
		public bool BindByName { get; set; }

		public OracleParameterCollection Parameters
		{
			get { return m_Parameters; }
		}

		private void CheckOpen()
		{
			if (Connection == null || Connection.State != ConnectionState.Open)
			{
				throw new InvalidOperationException("Connection must be open for this operation");
			}
		}

		public int ExecuteNonQuery()
		{
			CheckOpen();
			return 0;
		}

		public OracleDataReader ExecuteReader()
		{
			CheckOpen();
			return null;
		}
	}

	/// <summary>A reader over a query's rows; no connection ever opens, so none is ever made.</summary>
	public sealed class OracleDataReader
	{
		private OracleDataReader()
		{
		}

		public int FieldCount
		{
			get { return 0; }
		}

		public object this[int index]
		{
			get { throw new IndexOutOfRangeException(); }
		}

		public bool Read()
		{
			return false;
		}
	}

	public sealed class OracleDataAdapter
	{
		private readonly OracleCommand m_SelectCommand;

		public OracleDataAdapter(OracleCommand selectCommand)
		{
			m_SelectCommand = selectCommand;
		}

		/// <summary>Opens the command's connection when it is closed, as Fill does; here that always fails.</summary>
		public int Fill(DataTable table)
		{
			if (m_SelectCommand.Connection != null && m_SelectCommand.Connection.State != ConnectionState.Open)
			{
				m_SelectCommand.Connection.Open();
			}
			m_SelectCommand.ExecuteReader();
			return 0;
		}
	}
}
