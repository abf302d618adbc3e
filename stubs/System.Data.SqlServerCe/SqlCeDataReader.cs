// Stand-in for SQL Server Compact (System.Data.SqlServerCe, Windows only): readers, result sets and
// the data adapter over Mono.Data.Sqlite. Integer expressions (COUNT, LENGTH, MAX of an int column)
// and INTEGER (identity) columns come back as int, as SQL Compact gives them; only bigint stays 64-bit.
using System.Collections;
using System.Data.Common;
using System.Data.SqlTypes;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Integer expressions and INTEGER columns come back as int from GetValue and GetFieldType,
	/// unlike SQLite's reader, which gives long.
	/// </summary>
	public class SqlCeDataReader : DbDataReader
	{
		private readonly SqliteDataReader m_Inner;

		internal SqlCeDataReader(SqliteDataReader inner)
		{
			m_Inner = inner;
		}

		/// <summary>True where SQLite gives a 64-bit integer for an expression or an INTEGER column.</summary>
		private bool IsIntExpression(int ordinal)
		{
			string declared = m_Inner.GetDataTypeName(ordinal);
			return m_Inner.GetFieldType(ordinal) == typeof(long) && (string.IsNullOrEmpty(declared) || string.Equals(declared, "INTEGER", StringComparison.OrdinalIgnoreCase));
		}

		public override object GetValue(int ordinal)
		{
			object value = m_Inner.GetValue(ordinal);
			if (value is long && IsIntExpression(ordinal) && (long)value >= int.MinValue && (long)value <= int.MaxValue)
			{
				return (int)(long)value;
			}
			return value;
		}

		public override Type GetFieldType(int ordinal)
		{
			return IsIntExpression(ordinal) ? typeof(int) : m_Inner.GetFieldType(ordinal);
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
			{
				values[i] = GetValue(i);
			}
			return count;
		}

		public override object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		public override object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		public SqlBinary GetSqlBinary(int ordinal)
		{
			return IsDBNull(ordinal) ? SqlBinary.Null : new SqlBinary((byte[])m_Inner.GetValue(ordinal));
		}

		public override bool Read() { return m_Inner.Read(); }
		public override bool NextResult() { return m_Inner.NextResult(); }
		public override void Close() { m_Inner.Close(); }
		public override int Depth { get { return m_Inner.Depth; } }
		public override int FieldCount { get { return m_Inner.FieldCount; } }
		public override bool HasRows { get { return m_Inner.HasRows; } }
		public override bool IsClosed { get { return m_Inner.IsClosed; } }
		public override int RecordsAffected { get { return m_Inner.RecordsAffected; } }
		public override bool GetBoolean(int ordinal) { return m_Inner.GetBoolean(ordinal); }
		public override byte GetByte(int ordinal) { return m_Inner.GetByte(ordinal); }
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_Inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override char GetChar(int ordinal) { return m_Inner.GetChar(ordinal); }
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_Inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
		public override string GetDataTypeName(int ordinal) { return m_Inner.GetDataTypeName(ordinal); }
		public override DateTime GetDateTime(int ordinal) { return m_Inner.GetDateTime(ordinal); }
		public override decimal GetDecimal(int ordinal) { return m_Inner.GetDecimal(ordinal); }
		public override double GetDouble(int ordinal) { return m_Inner.GetDouble(ordinal); }
		public override float GetFloat(int ordinal) { return m_Inner.GetFloat(ordinal); }
		public override Guid GetGuid(int ordinal) { return m_Inner.GetGuid(ordinal); }
		public override short GetInt16(int ordinal) { return m_Inner.GetInt16(ordinal); }
		public override int GetInt32(int ordinal) { return m_Inner.GetInt32(ordinal); }
		public override long GetInt64(int ordinal) { return m_Inner.GetInt64(ordinal); }
		public override string GetName(int ordinal) { return m_Inner.GetName(ordinal); }
		public override int GetOrdinal(string name) { return m_Inner.GetOrdinal(name); }
		public override DataTable GetSchemaTable() { return m_Inner.GetSchemaTable(); }
		public override string GetString(int ordinal) { return m_Inner.GetString(ordinal); }
		public override bool IsDBNull(int ordinal) { return m_Inner.IsDBNull(ordinal); }
		public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_Inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>A result set read forward, as the callers read it.</summary>
	public sealed class SqlCeResultSet : SqlCeDataReader
	{
		/// <summary>
		/// The library's SqlCeResultSet can also scroll and update, through members such as
		/// ReadFirst, SetValue and Update; this one has none of these and reads only as the data
		/// reader above.
		/// </summary>
		internal SqlCeResultSet(SqliteDataReader inner) : base(inner)
		{
		}
	}

	public sealed class SqlCeDataAdapter : DbDataAdapter
	{
		/// <summary>
		/// Only the constructor that takes a select command exists in this stub; the library's
		/// SqlCeDataAdapter also has a parameterless constructor and ones that take the select text
		/// with a connection or a connection string.
		/// </summary>
		public SqlCeDataAdapter(SqlCeCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}
	}
}
