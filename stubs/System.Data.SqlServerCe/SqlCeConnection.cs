// Stand-in for SQL Server Compact (System.Data.SqlServerCe, Windows only): connection and engine
// over an SQLite file through Mono.Data.Sqlite. The .sdf file names stay; only the
// "Data Source" of a connection string is used (size limits and passwords are SQL Compact's own).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		private string m_ConnectionString = string.Empty;
		private SqliteConnection m_Inner;

		public SqlCeConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		internal SqliteConnection Inner
		{
			get { return m_Inner; }
		}

		public override string ConnectionString
		{
			get { return m_ConnectionString; }
			set { m_ConnectionString = value ?? string.Empty; }
		}

		/// <summary>The database file named by "Data Source", with Windows separators turned into this machine's.</summary>
		public override string DataSource
		{
			get { return FilePath(m_ConnectionString); }
		}

		public override string Database
		{
			get { return DataSource; }
		}

		public override string ServerVersion
		{
			get { return "3.5"; }
		}

		public override ConnectionState State
		{
			get { return m_Inner == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		internal static string FilePath(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			object path;
			if (!builder.TryGetValue("Data Source", out path) && !builder.TryGetValue("DataSource", out path))
			{
				return string.Empty;
			}
			return ((string)path).Trim().Replace('\\', Path.DirectorySeparatorChar);
		}

		/// <summary>Opens the database file; as in SQL Compact, a missing file is an error.</summary>
		public override void Open()
		{
			if (m_Inner != null)
			{
				throw new InvalidOperationException("The connection is already open.");
			}
			string path = DataSource;
			if (!File.Exists(path))
			{
				throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + path + " ]");
			}
			SqliteConnection inner = new SqliteConnection("Data Source=" + path + ";Version=3");
			try
			{
				inner.Open();
			}
			catch (SqliteException e)
			{
				inner.Dispose();
				throw new SqlCeException(e.Message, e);
			}
			m_Inner = inner;
		}

		public override void Close()
		{
			if (m_Inner != null)
			{
				m_Inner.Dispose();
				m_Inner = null;
			}
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			if (m_Inner == null)
			{
				throw new InvalidOperationException("The connection is not open.");
			}
			return m_Inner.BeginTransaction();
		}

		protected override DbCommand CreateDbCommand()
		{
			return new SqlCeCommand(null, this);
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>Creates a new, empty database file, as SQL Compact's engine does.</summary>
	public sealed class SqlCeEngine : IDisposable
	{
		private readonly string m_ConnectionString;

		public SqlCeEngine(string connectionString)
		{
			m_ConnectionString = connectionString;
		}

		public void CreateDatabase()
		{
			string path = SqlCeConnection.FilePath(m_ConnectionString);
			if (File.Exists(path))
			{
				throw new SqlCeException("The database file already exists. [ Data Source = " + path + " ]");
			}
			SqliteConnection.CreateFile(path);
		}

		public void Dispose()
		{
		}
	}

	public class SqlCeException : DbException
	{
		public SqlCeException(string message) : base(message)
		{
		}

		public SqlCeException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
