using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using System.Threading;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Maintenance Monitor Base class to be used for EcmData Management
	/// </summary>
	public sealed class MaintenanceMonitorBaseClass : IMaintenanceMonitorInterface, IDisposable
	{
		/// <summary>
		/// Contains the Maintenance Monitor Items for computing 
		/// </summary>
		private MaintenanceMonitorStructure[] m_MaintenanceMonitorLocal = null;

		/// <summary>
		/// This is a hashtable used to retrieve index 
		/// </summary>
		private Dictionary<SystemName, int> m_MaintenanceMonitorDictionary;

		/// <summary>
		/// Synchronization object
		/// </summary>
		private Mutex m_Synchronized;

		/// <summary>
		/// Intialized the MaintenanceMonitorBaseClass using the library connection, tableName and index.
		/// </summary>
		/// <param name="connection">An open SqlCeConnection for the library</param>
		/// <param name="tableName">The name of the table to operate on</param>
		public MaintenanceMonitorBaseClass(SqlCeConnection connection, string tableName)
		{
			// Count is both the array slot and the dictionary value, so the dictionary maps each
			// system name to its array index.
			int Count = 0;
			int recordCount;

			SystemName systemName;
			OperationTypes operation;

			// A count query comes first so the array can be allocated at its exact size. The
			// second query must use the same filter, or the index goes out of range.
			SqlCeCommand maintenanceMonitorCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + tableName + " WHERE Type & " +
				(int)ParameterTypes.MaintenanceMonitor + " > 0");
			maintenanceMonitorCommand.CommandType = CommandType.Text;
			maintenanceMonitorCommand.Connection = connection;
			SqlCeResultSet maintenanceMonitorReader = maintenanceMonitorCommand.ExecuteResultSet(ResultSetOptions.None);
			maintenanceMonitorReader.Read();
			recordCount = Convert.ToInt32(maintenanceMonitorReader.GetValue(0), CultureInfo.InvariantCulture);
			maintenanceMonitorReader.Close();
			maintenanceMonitorReader.Dispose();

			this.m_MaintenanceMonitorLocal = new MaintenanceMonitorStructure[recordCount];
			this.m_MaintenanceMonitorDictionary = new Dictionary<SystemName, int>(recordCount);

			maintenanceMonitorCommand.CommandText = "SELECT Ecm_System_Name, System_Name_ID, Length, Scale, " +
				"Operation_Flags, Unit_Name, Precision FROM " + tableName + " WHERE Type & " +
				(int)ParameterTypes.MaintenanceMonitor + " > 0";
			maintenanceMonitorReader = maintenanceMonitorCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

			while (maintenanceMonitorReader.Read() == true)
			{
				systemName = (SystemName)maintenanceMonitorReader.GetInt32(1);
				operation = (OperationTypes)maintenanceMonitorReader.GetInt32(4);

				this.m_MaintenanceMonitorLocal[Count] = new MaintenanceMonitorStructure(maintenanceMonitorReader.GetString(0),
					systemName, maintenanceMonitorReader.GetInt16(2), maintenanceMonitorReader.GetDouble(3), 
                    operation, (Torlalor.LorvoRix.Common.UnitConversionManager.Unit)maintenanceMonitorReader.GetInt32(5), maintenanceMonitorReader.GetByte(6));
				// A duplicate system name makes Add throw, and the constructor fails.
				this.m_MaintenanceMonitorDictionary.Add(systemName, Count++);
			}

			maintenanceMonitorReader.Close();
			maintenanceMonitorReader.Dispose();
			maintenanceMonitorCommand.Dispose();
			this.m_Synchronized = new Mutex(false);
		}

		/// <summary>
		/// Gets the Number of Maintenance Monitor Items retrieved from the ecm parameter database.
		/// </summary>
		/// <returns>An integer representing the number of Maintenance Monitor Items.</returns>
		public int Count
		{
			get { return this.m_MaintenanceMonitorLocal.Length; }
		}

		/// <summary>
		/// Retrieves a specific Maintenance Monitor by index.
		/// </summary>
		/// <param name="index">The index of the record to be returned.</param>
		/// <returns>MaintenanceMonitorStructure representing the Maintenance Monitor</returns>
		public MaintenanceMonitorStructure RetrieveMaintenanceMonitorRecord(int index)
		{
			return this.m_MaintenanceMonitorLocal[index];
		}

		/// <summary>
		/// Retrieves a specific Maintenance Monitor by SystemName
		/// </summary>
		/// <param name="systemName">The SystemName of the record to be returned.</param>
		/// <returns>MaintenanceMonitorStructure representing the Maintenance Monitor</returns>
		public MaintenanceMonitorStructure RetrieveMaintenanceMonitorRecord(SystemName systemName)
		{
			int Index;

			if (!(this.m_MaintenanceMonitorDictionary.TryGetValue(systemName, out Index)))
			{
				// An unknown name throws instead of returning a default structure.
				throw new ArgumentException(string.Empty, "systemName");
			}
			return this.m_MaintenanceMonitorLocal[Index];
		}


		/// <summary>
		/// Replaces the whole record at the slot of its SystemNameId. The record must already
		/// exist, because new names are rejected.
		/// </summary>
		public void SetMaintenanceMonitorRecord(MaintenanceMonitorStructure record)
		{
			int retreiveIndex;
			if (!(this.m_MaintenanceMonitorDictionary.TryGetValue(record.SystemNameId, out retreiveIndex)))
			{
				throw new ArgumentException(string.Empty, record.SystemNameId.ToString());
			}

			this.m_Synchronized.WaitOne();
			this.m_MaintenanceMonitorLocal[retreiveIndex] = record;
			this.m_Synchronized.ReleaseMutex();
		}

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The mutex is taken and never released before it is closed. Any later call that uses
            // it will fail.
            this.m_Synchronized.WaitOne();
            this.m_MaintenanceMonitorDictionary = null;
            this.m_MaintenanceMonitorLocal = null;
            this.m_Synchronized.Close();
        }

        #endregion
	}
}
