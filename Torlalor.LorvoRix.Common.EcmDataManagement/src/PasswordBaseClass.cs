using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using System.Threading;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// this is the class that retrives the contents of the artifact database into memory
	/// </summary>
	public sealed class PasswordBaseClass : IPasswordInterface, IDisposable
	{
		/// <summary>
		/// Contains the Password Items for computing 
		/// </summary>
		private PasswordStructure[] m_PasswordLocal = null;

		/// <summary>
		/// This is a hashtable used to retrieve index for configuraion parameters 
		/// </summary>
		private Dictionary<SystemName, int> m_PasswordDictionary;

		/// <summary>
		/// Synchronization object
		/// </summary>
		private Mutex m_Synchronized;

		/// <summary>
		/// Intialized the PasswordBaseClass using the library connection and tablename and index.
		/// </summary>
		/// <param name="connection">An open SQLConnection for the library</param>
		/// <param name="tableName">The name of the table to operate on</param>
		public PasswordBaseClass(SqlCeConnection connection, string tableName)
		{
			int Count = 0;

			SystemName systemName;
			OperationTypes operation;
            int movedToWepsl;
            int minValue;
			int maxValue;
			SqlCeCommand passwordCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + tableName + " WHERE Type & " +
				(int)ParameterTypes.Password + " > 0");
			passwordCommand.CommandType = CommandType.Text;
			passwordCommand.Connection = connection;
			SqlCeResultSet passwordReader = passwordCommand.ExecuteResultSet(ResultSetOptions.None);
			passwordReader.Read();
			int recordCount = Convert.ToInt32(passwordReader.GetValue(0), CultureInfo.InvariantCulture);
			passwordReader.Close();
			passwordReader.Dispose();

			this.m_PasswordLocal = new PasswordStructure[recordCount];
            this.m_PasswordDictionary = new Dictionary<SystemName, int>(recordCount);

			passwordCommand.CommandText = "SELECT Ecm_System_Name, System_Name_ID, Min, Max, Operation_Flags, " +
				"Audit_Bit FROM " + tableName + " WHERE " +
				"Type & " + (int)ParameterTypes.Password + " > 0";
			passwordReader = passwordCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

			while (passwordReader.Read() == true)
			{
				systemName = (SystemName)passwordReader.GetInt32(1);
				operation = (OperationTypes)passwordReader.GetInt32(4);
                // Min and Max are stored as doubles and rounded to int here, for example 9999.6
                // becomes 10000.
                minValue = Convert.ToInt32(passwordReader.GetDouble(2));
				maxValue = Convert.ToInt32(passwordReader.GetDouble(3));
                // A null Audit_Bit column is treated as 0.
                movedToWepsl = passwordReader.IsDBNull(5) ? 0 : passwordReader.GetInt32(5);

                this.m_PasswordLocal[Count] = new PasswordStructure(passwordReader.GetString(0), systemName,
				 string.Empty, operation, minValue, maxValue, movedToWepsl);
				this.m_PasswordDictionary.Add(systemName, Count++);
			}

			passwordReader.Close();
			passwordReader.Dispose();
			passwordCommand.Dispose();
			this.m_Synchronized = new Mutex(false);
		}

		/// <summary>
		/// Gets the Number of Password Items retrieved from the ecm parameter database
		/// </summary>
		/// <returns>An integer representing the number of Password Items.</returns>
		public int Count
		{
			get { return this.m_PasswordLocal.Length; }
		}

		/// <summary>
		/// Retrieves a specific Password by index.
		/// </summary>
		/// <param name="index">The index of the record to be returned.</param>
		/// <returns>PasswordStructure representing the Password</returns>
		public PasswordStructure RetrievePasswordRecord(int index)
		{
			return this.m_PasswordLocal[index];
		}

		/// <summary>
		/// Retrieves a specific Password by SystemName
		/// </summary>
		/// <param name="systemName">The SystemName of the record to be returned.</param>
		/// <returns>PasswordStructure representing the Password</returns>
		public PasswordStructure RetrievePasswordRecord(SystemName systemName)
		{
			int Index;

			if (!(this.m_PasswordDictionary.TryGetValue(systemName, out Index)))
			{
				throw new ArgumentException(string.Empty, "systemName");
			}
			return this.m_PasswordLocal[Index];
		}


		public void SetPasswordRecord(PasswordStructure record)
		{
			int retreiveIndex;
			if (!(this.m_PasswordDictionary.TryGetValue(record.SystemNameId, out retreiveIndex)))
			{
				throw new ArgumentException(string.Empty, record.SystemNameId.ToString());
			}

			this.m_Synchronized.WaitOne();
			this.m_PasswordLocal[retreiveIndex] = record;
			this.m_Synchronized.ReleaseMutex();
		}

		/// <summary>
		/// Sets the New value of a Password record
		/// </summary>
		/// <param name="systemName">The SystemName to set</param>
		/// <param name="newValue">The value to put into NewValue - just like when you edit a value</param>
		public void SetPasswordRecord(SystemName systemName, string newValue)
		{
			int Index;

			if (!(this.m_PasswordDictionary.TryGetValue(systemName, out Index)))
			{
				throw new ArgumentException(string.Empty, "systemName");
			}
            this.m_Synchronized.WaitOne();
            this.m_PasswordLocal[Index].NewValue = newValue;
            this.m_Synchronized.ReleaseMutex();
		}

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.m_Synchronized.WaitOne();
            this.m_PasswordDictionary = null;
            this.m_PasswordLocal = null;
            this.m_Synchronized.Close();
        }

        #endregion
	}
}
