using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Torlalor.LorvoRix.Common.UnitConversionManager;


namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Holds local Trip records for each ECM.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class TripBaseClass : ITripInterface, IDisposable
    {
        #region Private Data Members

        /// <summary>
        /// Local copy of the Trip records.
        /// This will be an array, because that's the most efficient in both memory usage and access.
        /// The greater number of possible Trip records, the higher the consequence of the inefficiencies of
        /// using a List.  The disadvantages of using a fixed-size array are high insertion and deletion costs,
        /// as they require creation of a new array and copying the existing records.
        /// </summary>
        private TripStructure[] m_TripLocal;

        /// <summary>
        /// This dictionary is holding the integer values of the SystemNameId and maps them to the index
        /// in the m_TripLocal array.  The advantage to using a dictionary here is that the lookups for a given
        /// SystemNameID happen very quickly.  The disadvantages are slight: 12 extra bytes per entry for the
        /// spot in memory in the bucket (8 bytes for pointer, plus 4 bytes int for id), and if memory fragmentation
        /// is incredibly high, the resource could be problematic, but that's as extreme as you can get.
        /// </summary>
        private Dictionary<SystemName, int> m_TripDictionary;

        /// <summary>
        /// Used when lock is acquired, releases lock
        /// ensures that no two different threads update the local records at the same time
        /// </summary>
        private Mutex m_Synchronized;


        #endregion

        #region Constructors - Destructors

        /// <summary>
        /// Reads the trip records from the given table of the database.  Sets up local memory for 
        /// storage and retrieval of Trip Data
        /// </summary>
        /// <param name="connection">Open database connection.</param>
        /// <param name="tableName">Table holding the records.</param>
        public TripBaseClass(SqlCeConnection connection, string tableName)
        {
            // numberOfRecords is both the next free array slot and the index stored in the
            // dictionary for that system name.
            int numberOfRecords = 0;

            // The table name is an identifier and cannot be passed as a parameter, so it is quoted
            string quotedTableName = "[" + tableName.Replace("]", "]]") + "]";

            // We need to figure out how many trip records are in the table
            SqlCeCommand oleCheckCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + quotedTableName + " WHERE Type & " + 128 + " > 0");
            // One command object serves both the count query and the row query, and it is disposed
            // only after both.
            oleCheckCommand.CommandType = System.Data.CommandType.Text;
            oleCheckCommand.Connection = connection;

            // Initialize and populate the reader for the record count
            SqlCeResultSet reader = oleCheckCommand.ExecuteResultSet(ResultSetOptions.None);
            // COUNT(*) always returns one row; an empty table gives a zero-length array.
            reader.Read();
            // Get the number of records in the table, so we know how much local space is needed in the array
            int numRecords = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture);
            // The count reader is closed before the second query runs on the same command.
            reader.Close();
            reader.Dispose();

            // Resize the Trip values array to the number of records
            m_TripLocal = new TripStructure[numRecords];

            // Create a new dictionary of TripStructures.  Right off the bat, it will have specific
            // capacity which is the number of trip records.
            m_TripDictionary = new Dictionary<SystemName, int>(numRecords);

            // Setup the Command to select the trip records
            oleCheckCommand.CommandText = "SELECT * FROM " + quotedTableName + " WHERE Type & " + 128 + " > 0";

            // Initialize the Resultset for the processing of records
            reader = oleCheckCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

            // The loop assumes the row count still matches the earlier COUNT; extra rows would
            // overrun the array.
            while (reader.Read())
            {
                SystemName systemName = (SystemName)reader.GetInt32(1);
                OperationTypes opType = (OperationTypes)reader.GetInt32(10);
                // Column 2 holds the length as a 16-bit value; columns 4 to 9 and 11 are not used
                // for trip records.
                short length = reader.GetInt16(2);

                m_TripLocal[numberOfRecords] = new TripStructure(reader.GetString(0),
                                                                     systemName, length, reader.GetDouble(3),
                                                                     opType, reader.GetString(12),
                                                                     (Unit)reader.GetInt32(13),
                                                                     reader.GetByte(14));


                // Add the systemName and index to the dictionary
                m_TripDictionary.Add(systemName, numberOfRecords);


                // Increment the number of records
                numberOfRecords++;
            }

            // The result sets and the command are disposed by hand; an exception while reading
            // skips this cleanup.
            reader.Close();
            reader.Dispose();
            oleCheckCommand.Dispose();

            // Create a synchronization object.
            m_Synchronized = new Mutex();

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve Number of trips from Trip Records
        /// </summary>
        /// <returns>TripCount :Number of Trip Records</returns> 
        public int Count
        {
            get
            {
                return m_TripLocal.Length;
            }
        }

        /// <summary>
        /// Returns a record given its index
        /// </summary>
        /// <param name="index"> index</param>
        /// <returns></returns>
        public TripStructure RetrieveTripRecord(int index)
        {
            // The index is not checked here; a value outside 0..Count-1 throws
            // IndexOutOfRangeException from the array.
            return m_TripLocal[index];
        }

        /// <summary>
        /// Returns a record given its SystemName
        /// </summary>
        /// <param name="systemName">SystemName of the record to return</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">System name does not exist in dictionary.</exception>
        public TripStructure RetrieveTripRecord(SystemName systemName)
        {
            int parameterNumber;
            if (m_TripDictionary.TryGetValue(systemName, out parameterNumber) == false)
            {
                throw new ArgumentException("Retrieve trip record failed for the system name " + systemName.ToString(), systemName.ToString());
            }
            return m_TripLocal[parameterNumber];
        }

        /// <summary>
        /// Sets the local record with the given LocalTripStructure
        /// </summary>
        /// <param name="record">The record that will be stored</param>
        /// <exception cref="ArgumentException">System name does not exist in dictionary.</exception>
        public void SetTripRecord(TripStructure record)
        {
            int parameterNumber;
            // The dictionary is only filled in the constructor, so the lookup is done outside the
            // mutex.
            if (m_TripDictionary.TryGetValue(record.SystemNameId, out parameterNumber) == false)
            {
                throw new ArgumentException("Set trip record failed for the system name " + record.SystemNameId.ToString(), record.SystemNameId.ToString());
            }

            // Only the write to the array is locked; reads through RetrieveTripRecord do not wait
            // on the mutex.
            m_Synchronized.WaitOne();

            m_TripLocal[parameterNumber] = record;

            m_Synchronized.ReleaseMutex();
        }

        /// <summary>
        /// Release the mutex instance.
        /// </summary>
        public void Dispose()
        {
            // The mutex is taken so that no write is still running while the storage is released.
            // It is closed without being released, so any later call on this instance fails.
            m_Synchronized.WaitOne();

            m_TripDictionary = null;
            m_TripLocal = null;

            m_Synchronized.Close();
        }

        #endregion
    }
}
