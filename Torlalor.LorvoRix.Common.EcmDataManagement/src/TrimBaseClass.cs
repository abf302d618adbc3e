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
    /// Holds local Trim records for each ECM.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class TrimBaseClass : ITrimInterface, IDisposable
    {
        #region Private Data Members

        /// <summary>
        /// Local copy of the trim records.
        /// This will be an array, because that's the most efficient in both memory usage and access.
        /// The greater number of possible Trim records, the higher the consequence of the inefficiencies of
        /// using a List.  The disadvantages of using a fixed-size array are high insertion and deletion costs,
        /// as they require creation of a new array and copying the existing records.
        /// </summary>
        private TrimStructure[] m_TrimLocal;

        /// <summary>
        /// This dictionary is holding the integer values of the SystemNameId and maps them to the index
        /// in the m_TrimLocal array.  The advantage to using a dictionary here is that the lookups for a given
        /// SystemNameID happen very quickly.  The disadvantages are slight: 12 extra bytes per entry for the
        /// spot in memory in the bucket (8 bytes for pointer, plus 4 bytes int for id), and if memory fragmentation
        /// is incredibly high, the resource could be problematic, but that's as extreme as you can get.
        /// </summary>
        private Dictionary<SystemName, int> m_TrimDictionary;

        /// <summary>
        /// Used when lock is acquired, releases lock
        /// ensures that no two different threads update the local records at the same time
        /// </summary>
        private Mutex m_Synchronized;

        #endregion

        #region Constructors - Destructors

        /// <summary>
        /// Reads the trim records from the given table of the database.  Sets up local memory for 
        /// storage and retrieval of Trim Data
        /// </summary>
        /// <param name="connection">Open database connection.</param>
        /// <param name="tableName">Table holding the records.</param>
        public TrimBaseClass(SqlCeConnection connection, string tableName)
        {
            // numberOfRecords is both the next free slot in the array and the value stored in the
            // dictionary, so each system name maps to the position its row was read into.
            int numberOfRecords = 0;
            int numberOfKeyValues = 0;
            SystemName systemName;
            SystemName dlc;
            SystemName ms;
            OperationTypes opType;
            RangeTypes range;

            // The table name is an identifier and cannot be passed as a parameter, so it is quoted
            string quotedTableName = "[" + tableName.Replace("]", "]]") + "]";

            // We need to figure out how many trim records are in the table
            SqlCeCommand oleCheckCommand = new SqlCeCommand("SELECT COUNT(*) FROM " + quotedTableName + " WHERE Type & " + 64 + " > 0");
            // The same command object is reused for the count and for the row query, so it stays
            // alive until both result sets are closed.
            oleCheckCommand.CommandType = System.Data.CommandType.Text;
            oleCheckCommand.Connection = connection;

            // Initialize and populate the reader for the record count
            SqlCeResultSet reader = oleCheckCommand.ExecuteResultSet(ResultSetOptions.None);
            // COUNT(*) always returns exactly one row, so a single Read is enough; an empty table
            // yields zero and an empty array.
            reader.Read();
            // Get the number of records in the table, so we know how much local space is needed in the array
            int numRecords = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture);
            // The count reader is closed before the second query runs on the same command.
            reader.Close();
            reader.Dispose();

            // Resize the Trim values array to the number of records
            m_TrimLocal = new TrimStructure[numRecords];

            // Create a new dictionary of TrimStructures.  Right off the bat, it will have specific
            // capacity which is the number of trim records.
            m_TrimDictionary = new Dictionary<SystemName, int>(numRecords);

            // Setup the Command to select the trim records
            oleCheckCommand.CommandText = "SELECT * FROM " + quotedTableName + " WHERE Type & " + 64 + " > 0";

            // Initialize the Resultset for the processing of records
            reader = oleCheckCommand.ExecuteResultSet(ResultSetOptions.Scrollable);

            // The rows read here must match the earlier count; if the table gains rows between the
            // two queries, the array index overruns.
            while (reader.Read())
            {
                // Get the appropriate data from the reader to the LocalData array
                systemName = (SystemName)reader.GetInt32(1);
                // The column positions are fixed: 1 is the system name, 7 and 8 are the related
                // names, 10 is the operation flags and 4 is the range.
                ms = (SystemName)reader.GetInt32(7);
                dlc = (SystemName)reader.GetInt32(8);
                opType = (OperationTypes)reader.GetInt32(10);
                // The range column is read as a 16-bit value, unlike the other enum columns, which
                // are read as 32-bit values.
                range = (RangeTypes)reader.GetInt16(4);
                // The Core2ParameterConfig table is treated as having no parent column, so column
                // 16 is never read for it.
                if (string.CompareOrdinal(tableName, "Core2ParameterConfig") != 0)
                {
                    //to capture parent trim name id
                    numberOfKeyValues = reader.IsDBNull(16) ? 0 : reader.GetInt32(16);
                }
                else
                {
                    // Zero stands for "no parent", which is the same value a NULL in column 16
                    // produces for the other tables.
                    numberOfKeyValues = 0;
                }

                // The fifth argument is always passed as 0.0, so that field starts at zero for
                // every record regardless of the row.
                m_TrimLocal[numberOfRecords] = new TrimStructure(reader.GetString(0),
                                                                     systemName, reader.GetInt16(2), reader.GetDouble(3),
                                                                     0.0, reader.GetDouble(5),
                                                                     reader.GetDouble(6), ms, dlc,
                                                                     reader.GetString(15), range, opType,
                                                                     reader.GetString(11),
                                                                     reader.GetString(12),
                                                                     (Unit)reader.GetInt32(13),
                                                                     reader.GetByte(14), numberOfKeyValues);



                // Add the systemName and index to the dictionary
                m_TrimDictionary.Add(systemName, numberOfRecords);


                // Increment the number of records
                numberOfRecords++;
            }

            // The result sets and the command are disposed by hand, so an exception thrown while
            // reading skips this cleanup.
            reader.Close();
            reader.Dispose();
            oleCheckCommand.Dispose();

            // Create a synchronization object.
            m_Synchronized = new Mutex();

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve Number of trims from Trim Records
        /// </summary>
        /// <returns>TrimCount :Number of Trim Records</returns> 
        public int Count
        {
            get
            {
                return m_TrimLocal.Length;
            }
        }

        /// <summary>
        /// Returns a record given its index
        /// </summary>
        /// <param name="index"> index</param>
        /// <returns></returns>
        public TrimStructure RetrieveTrimRecord(int index)
        {
            // The index is not checked here; a value outside 0..Count-1 throws
            // IndexOutOfRangeException from the array.
            return m_TrimLocal[index];
        }

        /// <summary>
        /// Returns a record given its SystemName
        /// </summary>
        /// <param name="systemName">SystemName of the record to return</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">System name does not exist in dictionary.</exception>
        public TrimStructure RetrieveTrimRecord(SystemName systemName)
        {
            int parameterNumber;
            if (m_TrimDictionary.TryGetValue(systemName, out parameterNumber) == false)
            {
                // The system name is passed as both the message text and the parameter name of the
                // exception.
                throw new ArgumentException("Retrieve trim record failed for the system name " + systemName.ToString(), systemName.ToString());
            }
            return m_TrimLocal[parameterNumber];
        }

        /// <summary>
        /// Sets the local record with the given LocalTrimStructure
        /// </summary>
        /// <param name="record">The record that will be stored</param>
        /// <exception cref="ArgumentException">System name does not exist in dictionary.</exception>
        public void SetTrimRecord(TrimStructure record)
        {
            int parameterNumber;
            // The lookup happens before the mutex is taken, because the dictionary is only filled
            // in the constructor.
            if (m_TrimDictionary.TryGetValue(record.SystemNameId, out parameterNumber) == false)
            {
                throw new ArgumentException("Set trim record failed for the system name " + record.SystemNameId.ToString(), record.SystemNameId.ToString());
            }

            // Only writes to the array take the mutex; reads through RetrieveTrimRecord do not
            // wait on it.
            m_Synchronized.WaitOne();

            m_TrimLocal[parameterNumber] = record;

            m_Synchronized.ReleaseMutex();
        }

        /// <summary>
        /// Sets the new value of the record with the given SystemName
        /// </summary>
        /// <param name="systemName">systemName is a SystemName for a record to update</param>
        /// <param name="newValue">New value.</param>
        /// <exception cref="ArgumentException">System name does not exist in dictionary.</exception>
        public void SetTrimRecord(SystemName systemName, double newValue)
        {
            int parameterNumber;
            if (m_TrimDictionary.TryGetValue(systemName, out parameterNumber) == false)
            {
                throw new ArgumentException("Set trim record failed for the system name " + systemName.ToString(), systemName.ToString());
            }

            m_Synchronized.WaitOne();

            // The array element is changed in place, so only NewValue changes and the rest of the
            // stored record is kept.
            m_TrimLocal[parameterNumber].NewValue = newValue;

            m_Synchronized.ReleaseMutex();
        }

        /// <summary>
        /// Returns the trim selection text.
        /// </summary>
        /// <param name="record">TRIM record.</param>
        /// <param name="getNewValue">Get new or original value text label.</param>
        /// <returns>TRIM selection text.</returns>
        public string GetTrimSelectionText(TrimStructure record, bool getNewValue)
        {
            int value;

            try
            {
                if (getNewValue == true)
                {
                    // Convert.ToInt32 rounds to the nearest even integer, so 2.5 becomes 2 and 3.5
                    // becomes 4.
                    value = Convert.ToInt32(record.NewValue);
                }
                else
                {
                    value = Convert.ToInt32(record.OldValue);
                }
            }
            catch (OverflowException)
            {
                // A value outside the Int32 range has no selection entry and cannot be printed as
                // an integer, so "Unknown" is returned instead.
                return "Unknown";
            }

            // The first entry whose Value matches wins, so duplicate values show the text of the
            // earlier entry.
            for (int index = 0; index < record.Selection.Length; index++)
            {
                if (record.Selection[index].Value == value)
                {
                    return record.Selection[index].SelectionTextId;
                }
            }

            // When no selection entry matches, the raw integer is shown, formatted without
            // culture-specific separators.
            return value.ToString(CultureInfo.InvariantCulture);
        } //GetTrimSelectionText()

        /// <summary>
        /// Release the mutex instance.
        /// </summary>
        public void Dispose()
        {
            // The mutex is taken so that no write is still running while the storage is released.
            // It is closed without being released, so any later call on this instance fails.
            m_Synchronized.WaitOne();

            m_TrimDictionary = null;
            m_TrimLocal = null;

            m_Synchronized.Close();
        }

        #endregion
    }
}
