using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The SQL Server Compact stand-in runs the parts' SQL Compact syntax on SQLite and gives SQL Compact's types.</summary>
	public class SqlCeStubTests
	{
		[Fact]
		public void SqlCompactSyntaxAndParametersRunOnSqlite()
		{
			using (StartFixture start = new StartFixture())
			{
				string connectionString = "Data Source=" + Path.Combine(start.DataPath, "Test.sdf") + ";Max Database Size=4091;";
				Assert.Throws<SqlCeException>(() => new SqlCeConnection(connectionString).Open());
				new SqlCeEngine(connectionString).CreateDatabase();
				using (SqlCeConnection connection = new SqlCeConnection(connectionString))
				{
					connection.Open();
					new SqlCeCommand("CREATE TABLE Rating (Id int IDENTITY(1,1) PRIMARY KEY, HP int, Ext nvarchar(5), Data image)", connection).ExecuteNonQuery();
					foreach (int hp in new[] { 300, 400, 500 })
					{
						SqlCeCommand insert = new SqlCeCommand("INSERT INTO Rating (HP, Ext, Data) VALUES (@HP, @Ext, @Data)", connection);
						insert.Parameters.AddWithValue("HP", hp);
						insert.Parameters.AddWithValue("@Ext", hp == 400 ? (object)DBNull.Value : "ST");
						insert.Parameters.Add("@Data", SqlDbType.Image, 2).Value = new byte[] { 1, 2 };
						Assert.Equal(1, insert.ExecuteNonQuery());
					}
					Assert.Equal(3, (int)new SqlCeCommand("SELECT COUNT(*) FROM Rating WHERE DATALENGTH(Data) = 2", connection).ExecuteScalar());
					Assert.Equal(2, (int)new SqlCeCommand("SELECT COUNT(*) FROM Rating WHERE Ext = 'st'", connection).ExecuteScalar());

					using (SqlCeResultSet rows = new SqlCeCommand("SELECT TOP 2 Id, CAST(HP AS nvarchar) + CASE WHEN Ext IS NULL THEN '' ELSE Ext END FROM Rating ORDER BY Id DESC", connection).ExecuteResultSet(ResultSetOptions.Scrollable))
					{
						Assert.True(rows.Read());
						Assert.Equal(3, (int)rows["Id"]);
						Assert.Equal("500ST", rows.GetString(1));
						Assert.True(rows.Read());
						Assert.Equal("400", rows.GetString(1));
						Assert.False(rows.Read());
					}

					new SqlCeCommand("DELETE FROM Rating", connection).ExecuteNonQuery();
					new SqlCeCommand("ALTER TABLE Rating ALTER COLUMN Id IDENTITY (1,1)", connection).ExecuteNonQuery();
					new SqlCeCommand("INSERT INTO Rating (HP) VALUES (100)", connection).ExecuteNonQuery();
					Assert.Equal(1, (int)new SqlCeCommand("SELECT Id FROM Rating", connection).ExecuteScalar());
				}
			}
		}
	}
}
