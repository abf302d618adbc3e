using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using System.Threading;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// this is the class that retrieves the contents of the Monitor database into memory
    /// </summary>
    public sealed class MonitorBaseClass : IMonitorInterface, IDisposable
    {
        /// <summary>
        /// Contains the Monitor Items for computing 
        /// </summary>
        private MonitorStructure[] m_MonitorLocal = null;

        /// <summary>
        /// This is a hashtable used to retrieve index for configuraion parameters 
        /// </summary>
        private Dictionary<SystemName, int> m_MonitorDictionary;

        /// <summary>
        /// Synchronization object
        /// </summary>
        private Mutex m_Synchronized;

        /// <summary>
        /// Intialized the MonitorBaseClass using the library connection and tablename and index.
        /// </summary>
        /// <param name="connection">An open SQLConnection for the library</param>
        /// <param name="tableName">The name of the table to operate on</param>
        public MonitorBaseClass(SqlCeConnection connection, string tableName)
        {
            int Count = 0;
            SystemName systemName;
            SystemName minSystemName;
            SystemName maxSystemName;
            OperationTypes operation;
            RangeTypes rangeType;

            SqlCeCommand monitorCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + tableName + " WHERE Type & " +
                (int)ParameterTypes.Monitor + " > 0");
            monitorCommand.CommandType = CommandType.Text;
            monitorCommand.Connection = connection;
            SqlCeResultSet monitorReader = monitorCommand.ExecuteResultSet(ResultSetOptions.None);
            monitorReader.Read();
            int recordCount = Convert.ToInt32(monitorReader.GetValue(0), CultureInfo.InvariantCulture);
            monitorReader.Close();
            monitorReader.Dispose();

            this.m_MonitorLocal = new MonitorStructure[recordCount];
            this.m_MonitorDictionary = new Dictionary<SystemName, int>(recordCount);
            // This uses SELECT *, so the column numbers below depend on the table's column order.
            // Reordering the columns silently changes which field is read.
            monitorCommand.CommandText = "SELECT * FROM " + tableName + " WHERE Type & " +
                (int)ParameterTypes.Monitor + " > 0";
            monitorReader = monitorCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

            while (monitorReader.Read() == true)
            {
                systemName = (SystemName)monitorReader.GetInt32(1);
                // The min and max system names are always None when loaded from this table.
                minSystemName = SystemName.None;
                maxSystemName = SystemName.None;
                operation = (OperationTypes)monitorReader.GetInt32(10);
                rangeType = (RangeTypes)monitorReader.GetInt16(4);

                // The fifth argument is fixed at 0 and is not read from the database.
                this.m_MonitorLocal[Count] = new MonitorStructure(monitorReader.GetString(0),
                    systemName, monitorReader.GetInt16(2), monitorReader.GetDouble(3), 0, monitorReader.GetDouble(5),
                    monitorReader.GetDouble(6), minSystemName, maxSystemName, monitorReader.GetString(15),
                    rangeType, operation, monitorReader.GetString(11), monitorReader.GetString(12),
                    (Torlalor.LorvoRix.Common.UnitConversionManager.Unit)monitorReader.GetInt32(13), monitorReader.GetByte(14));
                // The dictionary value is the array slot. A duplicate system name throws and
                // aborts the load.
                this.m_MonitorDictionary.Add(systemName, Count++);
            }

            monitorReader.Close();
            monitorReader.Dispose();
            monitorCommand.Dispose();
            this.m_Synchronized = new Mutex(false);
        }

        /// <summary>
        /// Gets the Number of Monitor Items retrieved from the ecm parameter database. These are the items
        /// needed for performing computations on the applications side.
        /// </summary>
        /// <returns>An integer representing the number of Monitor Items.</returns>
        public int Count
        {
            get { return this.m_MonitorLocal.Length; }
        }


        /// <summary>
        /// Retrieves a specific Monitor by index.
        /// </summary>
        /// <param name="index">The index of the record to be returned.</param>
        /// <returns>MonitorStructure representing the Monitor</returns>
        public MonitorStructure RetrieveMonitorRecord(int index)
        {
            return this.m_MonitorLocal[index];
        }

        /// <summary>
        /// Retrieves a specific Monitor by SystemName
        /// </summary>
        /// <param name="systemName">The SystemName of the record to be returned.</param>
        /// <returns>MonitorStructure representing the Monitor</returns>
        public MonitorStructure RetrieveMonitorRecord(SystemName systemName)
        {
            int index;

            if (!this.m_MonitorDictionary.TryGetValue(systemName, out index))
            {
                throw new ArgumentException(string.Empty, "systemName");
            }
            return this.m_MonitorLocal[index];
        }

        /// <summary>
        /// Sets the new value of a Monitor record by accepting a MonitorRecord struct. 
        /// </summary>
        /// <param name="record">A specific Monitor record includes the old value and new value</param>
        public void SetMonitorRecord(MonitorStructure record)
        {
            int index;

            if (!this.m_MonitorDictionary.TryGetValue(record.SystemNameId, out index))
            {
                throw new ArgumentException(string.Empty, record.SystemNameId.ToString());
            }

            this.m_Synchronized.WaitOne();
            this.m_MonitorLocal[index] = record;
            this.m_Synchronized.ReleaseMutex();
        }

        /// <summary>
        /// Sets the New value of a Monitor record
        /// </summary>
        /// <param name="systemName">The SystemName of the record to change</param>
        /// <param name="newValue">The value to put into NewValue - just like when you edit a value</param>
        public void SetMonitorRecord(SystemName systemName, double newValue)
        {
            int index;

            if (!this.m_MonitorDictionary.TryGetValue(systemName, out index))
            {
                throw new ArgumentException(string.Empty, "systemName");
            }
            
            this.m_Synchronized.WaitOne();
            // This assigns straight into the array element. That changes the stored record only if
            // MonitorStructure is a value type stored in place.
            this.m_MonitorLocal[index].NewValue = newValue;
            this.m_Synchronized.ReleaseMutex();
        }


        /// <summary>
        /// Gets the string value that corresponds with a given SelectionTextId
        /// </summary>
        /// <param name="record">The MonitorStructure containing the selection information.</param>
        /// <param name="getNewValue">Whether to get the new or old selection value</param>
        /// <returns>A string value that corresponds with a given SelectionTextId</returns>
        public string GetMonitorSelectionText(MonitorStructure record, bool getNewValue)
        {
            int value;

            try
            {
                if (getNewValue)
                {
                    // Convert.ToInt32 rounds half to even, so a stored value of 2.5 matches
                    // selection value 2.
                    value = Convert.ToInt32(record.NewValue);
                }
                else
                {
                    value = Convert.ToInt32(record.OldValue);
                }
            }

            catch (OverflowException)
            {
                // Values outside the int range yield "Unknown" instead of throwing.
                return "Unknown";
            }

            // If Selection is null this throws. An empty selection list falls through to the
            // number.
            for (int Count = 0; Count < record.Selection.Length; Count++)
            {
                if (record.Selection[Count].Value == value)
                {
                    return record.Selection[Count].SelectionTextId;
                }
            }
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.m_Synchronized.WaitOne();
            this.m_MonitorDictionary = null;
            this.m_MonitorLocal = null;
            this.m_Synchronized.Close();
        }

        #endregion
    }
}
