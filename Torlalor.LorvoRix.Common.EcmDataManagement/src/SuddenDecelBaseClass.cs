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
	public sealed class SuddenDecelBaseClass : ISuddenDecelInterface, IDisposable
	{
		/// <summary>
		/// Contains the Sudden Decel Items for computing 
		/// </summary>
		private SuddenDecelStructure[] m_SuddenDecelLocal = null;

		/// <summary>
		/// This is a hashtable used to retrieve index for configuraion parameters 
		/// </summary>
		private Dictionary<SystemName, int> m_SuddenDecelDictionary;

		/// <summary>
		/// Synchronization object
		/// </summary>
		private Mutex m_Synchronized;

		/// <summary>
		/// Intialized the SuddenDecelBaseClass using the library connection, tablename, and index.
		/// </summary>
		/// <param name="connection">An open SqlCeConnection for the library</param>
		/// <param name="tableName">The name of the table to operate on</param>
		public SuddenDecelBaseClass(SqlCeConnection connection, string tableName)
		{
			int Count = 0;
			int recordCount;

			SystemName systemName;
			OperationTypes operation;
           
			// The count and the row query must use the same filter, because the array is sized
			// from this count.
			SqlCeCommand suddenDecelCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + tableName + " WHERE Type & " +
				(int)ParameterTypes.SuddenDecel + " > 0");
			suddenDecelCommand.CommandType = CommandType.Text;
			suddenDecelCommand.Connection = connection;
			SqlCeResultSet suddenDecelReader = suddenDecelCommand.ExecuteResultSet(ResultSetOptions.None);
			suddenDecelReader.Read();
			recordCount = Convert.ToInt32(suddenDecelReader.GetValue(0), CultureInfo.InvariantCulture);
			suddenDecelReader.Close();
			suddenDecelReader.Dispose();

			this.m_SuddenDecelLocal = new SuddenDecelStructure[recordCount];
			this.m_SuddenDecelDictionary = new Dictionary<SystemName, int>(recordCount);

			suddenDecelCommand.CommandText = "SELECT Ecm_System_Name, System_Name_ID, Length, Scale, Operation_Flags, Unit_Name, Precision FROM " + tableName + " WHERE Type & " +
				(int)ParameterTypes.SuddenDecel + " > 0";
			suddenDecelReader = suddenDecelCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

			while (suddenDecelReader.Read() == true)
			{
				systemName = (SystemName)suddenDecelReader.GetInt32(1);
				operation = (OperationTypes)suddenDecelReader.GetInt32(4);

				this.m_SuddenDecelLocal[Count] = new SuddenDecelStructure(suddenDecelReader.GetString(0),
					systemName, suddenDecelReader.GetInt16(2), suddenDecelReader.GetDouble(3), operation, 
					(Torlalor.LorvoRix.Common.UnitConversionManager.Unit)suddenDecelReader.GetInt32(5), suddenDecelReader.GetByte(6));
				// The index in the dictionary is the position in the array, and a duplicate system
				// name throws.
				this.m_SuddenDecelDictionary.Add(systemName, Count++);
			}

			suddenDecelReader.Close();
			suddenDecelReader.Dispose();
			suddenDecelCommand.Dispose();
			this.m_Synchronized = new Mutex(false);
		}

		/// <summary>
		/// Gets the Number of SuddenDecelItems Items retrieved from the ecm parameter database. 
		/// </summary>
		/// <returns>An integer representing the number of SuddenDecel Items.</returns>
		public int Count
		{
			get { return this.m_SuddenDecelLocal.Length; }
		}

		/// <summary>
		/// Retrieves a specific SuddenDecelStructure by index.
		/// </summary>
		/// <param name="index">The index of the record to be returned.</param>
		/// <returns>SuddenDecelStructure representing the SuddenDecel</returns>
		public SuddenDecelStructure RetrieveSuddenDecelRecord(int index)
		{
			return this.m_SuddenDecelLocal[index];
		}

		/// <summary>
		/// Retrieves a specific SuddenDecelStructure by SystemName
		/// </summary>
		/// <param name="systemName">The SystemName of the record to be returned.</param>
		/// <returns>SuddenDecelStructure representing the SuddenDecel</returns>
		public SuddenDecelStructure RetrieveSuddenDecelRecord(SystemName systemName)
		{
			int Index;

			if (!(this.m_SuddenDecelDictionary.TryGetValue(systemName, out Index)))
			{
				throw new ArgumentException(string.Empty, "systemName");
			}
			return this.m_SuddenDecelLocal[Index];
		}

		/// <summary>
		/// The record must already be loaded, because the whole stored record is replaced under the
		/// mutex.
		/// </summary>
		public void SetSuddenDecelRecord(SuddenDecelStructure record)
		{
			int retreiveIndex;
			if (!(this.m_SuddenDecelDictionary.TryGetValue(record.SystemNameId, out retreiveIndex)))
			{
				throw new ArgumentException(string.Empty, record.SystemNameId.ToString());
			}

			this.m_Synchronized.WaitOne();
			this.m_SuddenDecelLocal[retreiveIndex] = record;
			this.m_Synchronized.ReleaseMutex();
		}

		/// <summary>
		/// Sets the value of a SuddenDecel record
		/// </summary>
		/// <param name="systemName">The SystemName of the record to change</param>
		/// <param name="value">The value to put into Value - just like when you edit a value</param>
		public void SetSuddenDecelRecord(SystemName systemName, double value)
		{
			int Index;

			if (!(this.m_SuddenDecelDictionary.TryGetValue(systemName, out Index)))
			{
				throw new ArgumentException(string.Empty, "systemName");
			}

			this.m_Synchronized.WaitOne();
			// This writes Value in place on the array element, so only a value-type
			// SuddenDecelStructure is changed where it is stored.
			this.m_SuddenDecelLocal[Index].Value = value;
			this.m_Synchronized.ReleaseMutex();
		}

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The mutex is closed while still held, so any Set call after Dispose fails.
            this.m_Synchronized.WaitOne();
            this.m_SuddenDecelDictionary = null;
            this.m_SuddenDecelLocal = null;
            this.m_Synchronized.Close();
        }

        #endregion
	}
}
