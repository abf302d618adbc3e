// Stand-in for SQL Server Compact (System.Data.SqlServerCe, Windows only): commands and parameters.
// The given SQL runs on SQLite as written, except the SQL Compact syntax SQLite lacks, which
// Translate turns into SQLite's.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Runs SQL Compact commands on the SQLite connection that SqlCeConnection opens, where SQL
	/// Compact uses its own engine: CreateInner passes CommandText through Translate and copies
	/// each parameter into an SqliteCommand, and the execute methods wrap its readers in SqlCe ones
	/// and its SqliteExceptions in SqlCeException.
	/// </summary>
	[Flags]
	public enum ResultSetOptions
	{
		None = 0,
		Updatable = 1,
		Scrollable = 2
	}

	public sealed class SqlCeCommand : DbCommand
	{
		private static readonly Regex s_Top = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);
		private static readonly Regex s_Length = new Regex(@"\b(?:DATALENGTH|LEN)\s*\(", RegexOptions.IgnoreCase);
		private static readonly Regex s_TextConcat = new Regex(@"(\bAS\s+n?(?:var)?char(?:\s*\(\s*\d+\s*\))?\s*\))\s*\+", RegexOptions.IgnoreCase);
		private static readonly Regex s_LiteralConcat = new Regex(@"('\s*)\+|\+(\s*')");
		private static readonly Regex s_ResetIdentity = new Regex(@"^\s*ALTER\s+TABLE\s+\[?(\w+)\]?\s+ALTER\s+COLUMN\s+\[?\w+\]?\s+IDENTITY\s*\(\s*(\d+)\s*,\s*\d+\s*\)\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex s_Timestamp = new Regex(@"\{\s*ts\s+('[^']*')\s*\}", RegexOptions.IgnoreCase);
		private static readonly Regex s_Identity = new Regex(@"\b(?:int|integer|bigint)\s+(?:NOT\s+NULL\s+)?IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(?:\s+NOT\s+NULL)?(?:\s+PRIMARY\s+KEY)?", RegexOptions.IgnoreCase);
		private static readonly Regex s_TextColumn = new Regex(@"\b(n?(?:var)?char\s*\(\s*\d+\s*\)|n?(?:var)?char\b|ntext\b)(?!\s*COLLATE)", RegexOptions.IgnoreCase);

		private SqlCeConnection m_Connection;
		private readonly SqlCeParameterCollection m_Parameters = new SqlCeParameterCollection();

		public SqlCeCommand()
		{
			CommandType = CommandType.Text;
		}

		public SqlCeCommand(string commandText) : this()
		{
			CommandText = commandText;
		}

		public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText)
		{
			m_Connection = connection;
		}

		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }

		public new SqlCeConnection Connection
		{
			get { return m_Connection; }
			set { m_Connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return m_Connection; }
			set { m_Connection = (SqlCeConnection)value; }
		}

		public new SqlCeParameterCollection Parameters
		{
			get { return m_Parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return m_Parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		/// <summary>Turns the SQL Compact syntax that SQLite lacks into SQLite's; the rest stays as given.</summary>
		public static string Translate(string sql)
		{
			if (Regex.IsMatch(sql, @"^\s*(CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase))
			{
				// SQL Compact compares and sorts text without regard to case; SQLite does so for columns declared NOCASE.
				sql = s_TextColumn.Replace(sql, "$1 COLLATE NOCASE");
			}
			Match reset = s_ResetIdentity.Match(sql);
			if (reset.Success)
			{
				// Reseeding an identity: SQLite keeps the last AUTOINCREMENT value in sqlite_sequence.
				return "UPDATE sqlite_sequence SET seq = " + (long.Parse(reset.Groups[2].Value) - 1) + " WHERE name = '" + reset.Groups[1].Value + "'";
			}
			Match top = s_Top.Match(sql);
			if (top.Success)
			{
				// Example: SELECT TOP (5) a FROM t; becomes SELECT a FROM t LIMIT 5.
				sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
			}
			sql = s_Length.Replace(sql, "LENGTH(");
			sql = s_TextConcat.Replace(sql, "$1 ||");
			sql = s_Timestamp.Replace(sql, "$1");
			sql = s_LiteralConcat.Replace(sql, "$1||$2");
			return s_Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
		}

		private SqliteCommand CreateInner()
		{
			if (m_Connection == null || m_Connection.Inner == null)
			{
				throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is Closed.");
			}
			// TableDirect fails here too, with the stored-procedure message, though SQL Compact
			// supports it.
			if (CommandType != CommandType.Text)
			{
				throw new SqlCeException("SQL Server Compact does not support calls to stored procedures.");
			}
			SqliteCommand inner = new SqliteCommand(Translate(CommandText ?? string.Empty), m_Connection.Inner);
			foreach (SqlCeParameter parameter in m_Parameters)
			{
				string name = parameter.ParameterName;
				inner.Parameters.Add(new SqliteParameter(name.Length > 0 && "@:$".IndexOf(name[0]) < 0 ? "@" + name : name, parameter.Value ?? DBNull.Value));
			}
			return inner;
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand inner = CreateInner())
			{
				try
				{
					return inner.ExecuteNonQuery();
				}
				catch (SqliteException e)
				{
					throw new SqlCeException(e.Message, e);
				}
			}
		}

		public override object ExecuteScalar()
		{
			using (SqlCeDataReader reader = ExecuteReader())
			{
				return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
			}
		}

		public new SqlCeDataReader ExecuteReader()
		{
			return (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
		{
			// The options are ignored in this stub, whereas SQL Compact makes the result set
			// updatable or scrollable as they ask.
			return new SqlCeResultSet(Run(CommandBehavior.Default));
		}

		private SqliteDataReader Run(CommandBehavior behavior)
		{
			SqliteCommand inner = CreateInner();
			try
			{
				return inner.ExecuteReader(behavior);
			}
			catch (SqliteException e)
			{
				inner.Dispose();
				throw new SqlCeException(e.Message, e);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new SqlCeDataReader(Run(behavior));
		}

		public override void Prepare()
		{
		}

		public override void Cancel()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return new SqlCeParameter();
		}
	}

	public sealed class SqlCeParameter : DbParameter
	{
		public SqlCeParameter()
		{
			ParameterName = string.Empty;
			Direction = ParameterDirection.Input;
		}

		public SqlCeParameter(string name, object value) : this()
		{
			ParameterName = name;
			Value = value;
		}

		/// <summary>SQLite keeps any value in any column, so the declared type and size are not needed.</summary>
		public SqlCeParameter(string name, SqlDbType type, int size = 0) : this()
		{
			// The SqlDbType is dropped and DbType keeps its default, while SQL Compact sets the
			// parameter's type from it.
			ParameterName = name;
			Size = size;
		}

		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		public override object Value { get; set; }

		public override void ResetDbType()
		{
			DbType = DbType.String;
		}
	}

	public sealed class SqlCeParameterCollection : DbParameterCollection
	{
		private readonly List<SqlCeParameter> m_List = new List<SqlCeParameter>();

		public SqlCeParameter Add(SqlCeParameter parameter)
		{
			m_List.Add(parameter);
			return parameter;
		}

		public SqlCeParameter Add(string name, SqlDbType type)
		{
			return Add(new SqlCeParameter(name, type));
		}

		public SqlCeParameter Add(string name, SqlDbType type, int size)
		{
			return Add(new SqlCeParameter(name, type, size));
		}

		public SqlCeParameter AddWithValue(string name, object value)
		{
			return Add(new SqlCeParameter(name, value));
		}

		public override int Add(object value)
		{
			Add((SqlCeParameter)value);
			return m_List.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
			{
				Add(value);
			}
		}

		public override void Clear()
		{
			m_List.Clear();
		}

		public override bool Contains(object value)
		{
			return m_List.Contains((SqlCeParameter)value);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)m_List).CopyTo(array, index);
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		public override IEnumerator GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		protected override DbParameter GetParameter(int index)
		{
			return m_List[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return m_List[IndexOf(parameterName)];
		}

		public override int IndexOf(object value)
		{
			return m_List.IndexOf((SqlCeParameter)value);
		}

		public override int IndexOf(string parameterName)
		{
			return m_List.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
		}

		public override void Insert(int index, object value)
		{
			m_List.Insert(index, (SqlCeParameter)value);
		}

		public override bool IsFixedSize
		{
			get { return false; }
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override bool IsSynchronized
		{
			get { return false; }
		}

		public override void Remove(object value)
		{
			m_List.Remove((SqlCeParameter)value);
		}

		public override void RemoveAt(int index)
		{
			m_List.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			m_List.RemoveAt(IndexOf(parameterName));
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			m_List[index] = (SqlCeParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			m_List[IndexOf(parameterName)] = (SqlCeParameter)value;
		}

		public override object SyncRoot
		{
			get { return ((ICollection)m_List).SyncRoot; }
		}
	}
}
