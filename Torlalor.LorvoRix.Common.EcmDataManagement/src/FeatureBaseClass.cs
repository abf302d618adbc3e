using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Threading;

using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Base class for the System Features data structure.
	/// 
	/// This class provides all of the common functions and properties
	/// needed by the various library formats that Torlalor InPhase utilities 
	/// support. It does not provide any kind of information about the source
	/// of the data and all operations are performed at the memory level.
	/// </summary>
	/// <remarks>
	/// System Features Format - Sepcification Version 1.0
	/// 
	/// This object has responsibility over the entire System Feature data structure 
	/// within the library manager. All functions needed to provide benefit
	/// to other objects is contained within this class.
	/// 
	/// This is a thread-safe object. It is being made available synchronized for 
	/// thread operations.
	/// 
	/// This object creates its values based upon a table that
	/// supports the following values.
	/// 
	/// Ecm_System_Name: text (nvarchar?)
	/// System_Name_ID: int
	/// Operation_Flags: int
	/// Dependencies: text (nvarchar?)
	/// Scale: double
	/// Audit_Bit: int
	/// 
	/// This supports incoming SqlServerCe databases as the criteria for 
	/// creating the structure.
	/// </remarks>
	public sealed class FeatureBaseClass : IFeatureInterface, IDisposable
	{
		#region >>-----> Variables <-----<<
		/// <summary>
		/// The main local data structure for the class.
		/// </summary>
		private FeatureStructure[] m_FeatureLocal;
		///<summary>
		/// The "key" dictionary for the record.
		///</summary>
		///<remarks>
		/// This dictionary provides a look-up access to the records
		/// within the library.  This dictionary is created by both the library
		/// "incoming types" and the EcmLibrary documentation structures.
		/// 
		/// Key: System_Name_ID (Torlalor.LorvoRix.Common.EcmDataManagement.SystemName)
		/// 
		/// Value: Index in the structure.
		///</remarks>
		private Dictionary<SystemName, int> m_FeatureDictionary;
		/// <summary>
		/// The synchronization handles.
		/// </summary>
		private Mutex m_Synchronized;
		#endregion

		#region >>-----> Constructors <-----<<
		/// <summary>
		/// Base constructor for the class.
		/// </summary>
		public FeatureBaseClass( SqlCeConnection connection,
			string tableName )
		{
			// The constructor counts the FeatureSupport rows to size the array, then loads them in
			// a second query.
			int scan = 0;
			int auditBit = 0;
			SystemName systemName;
			OperationTypes ops;

			// The table name is joined straight into the SQL text, so it must name an existing
			// table.
			SqlCeCommand comm = new SqlCeCommand( "SELECT COUNT(*) FROM " +
				tableName + " WHERE Type & " +
				(int)ParameterTypes.Feature + " > 0" );
			comm.CommandType = System.Data.CommandType.Text;
			comm.Connection = connection;

			SqlCeResultSet reader = comm.ExecuteResultSet(
				ResultSetOptions.None );
			reader.Read();

			// The array length comes from COUNT(*). Extra rows in the second query would overflow
			// it.
			m_FeatureLocal = new FeatureStructure[Convert.ToInt32(
				reader.GetValue( 0 ), CultureInfo.InvariantCulture )];
			m_FeatureDictionary =
				new Dictionary<SystemName, int>(
				m_FeatureLocal.Length );

			reader.Close();
			reader.Dispose();

			// Here Operation_Flags is ordinal 2 and Dependencies is ordinal 3, which differs from
			// the other record tables.
			comm.CommandText = "SELECT Ecm_System_Name, System_Name_ID, Operation_Flags, Dependencies, Scale, Audit_Bit FROM " +
				tableName;
			comm.CommandText += " WHERE Type & " + (int)ParameterTypes.Feature + " > 0";
			reader = comm.ExecuteResultSet( ResultSetOptions.Scrollable );

			while( reader.Read() )
			{
				systemName = (SystemName)reader.GetInt32( 1 );
				ops = (OperationTypes)reader.GetInt32( 2 );
				// A NULL Audit_Bit is stored as 0. A NULL Dependencies is not handled, and
				// GetString(3) throws on it.
				auditBit = reader.IsDBNull( 5 ) ? 0 : reader.GetInt32( 5 );

				// Each feature record is created with false as its initial value.
				m_FeatureLocal[scan] = new FeatureStructure(
					reader.GetString( 0 ),
					systemName,
					false,
					reader.GetString( 3 ),
					ops,
					reader.GetDouble( 4 ),
					auditBit );

				// A duplicate System_Name_ID throws and aborts construction.
				m_FeatureDictionary.Add(
					systemName,
					scan );

				scan++;
			}

			reader.Close();
			reader.Dispose();
			comm.Dispose();
			m_Synchronized = new Mutex( false );
		}
		#endregion

		#region >>-----> Properties <-----<<
		/// <summary>
		/// Properly that returns the total number of Feature records.
		/// </summary>
		/// <returns>Number of Feature records.</returns>
		public int Count
		{
			get
			{
				return m_FeatureLocal.Length;
			}
		}
		#endregion

		#region >>-----, Operational Functions <-----<<
		/// <summary>
		/// Return the record at the supplied location.
		/// </summary>
		/// <param name="index">The index to retrieve at.</param>
		/// <returns>A filled record.</returns>
		/// <remarks>
		/// Remember, being . based we should subtract one 
		/// prior to calling this function.
		/// </remarks>
		public FeatureStructure RetrieveFeatureRecord( int index )
		{
			// The index is zero-based and unchecked.
			return ( m_FeatureLocal[index] );
		}

		/// <summary>
		/// Returns the record based upon the supplied system name.
		/// </summary>
		/// <exception cref="System.ArgumentException">Exception is thrown when the
		/// system name is not registered in this library.</exception>
		public FeatureStructure RetrieveFeatureRecord( SystemName systemName )
		{
			int recordNumber;

			// Unlike the other record classes, this exception carries a message, and its parameter
			// name is the system name itself.
			if( !m_FeatureDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				throw new ArgumentException( "Retrieve feature record failed for the system name " +
					systemName, systemName.ToString() );
			}

			return ( m_FeatureLocal[recordNumber] );
		}

		/// <summary>
		/// Set the Feature Structure data with the supplied structure.
		/// </summary>
		/// <param name="record">Record to utilize in the update.</param>
		public void SetFeatureRecord( FeatureStructure record )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_FeatureDictionary.TryGetValue( record.SystemNameId, out recordNumber ) )
			{
				throw new ArgumentException( "Set feature record failed for the system name " +
					record.SystemNameId.ToString(), record.SystemNameId.ToString() );
			}

			// The registration check happens before locking, so a throw never leaves the mutex
			// held.
			m_Synchronized.WaitOne();

			m_FeatureLocal[recordNumber] = record;

			m_Synchronized.ReleaseMutex();
		}

		/// <summary>
		/// Function that sets the NewValue property of the structure
		/// record inside this structure.
		/// </summary>
		/// <param name="systemName">System to be modified.</param>
		/// <param name="newValue">New value for the system.</param>
		public void SetFeatureRecord( SystemName systemName, bool newValue )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_FeatureDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				throw new ArgumentException( "Set feature record failed for the system name " +
					systemName, systemName.ToString() );
			}

			m_Synchronized.WaitOne();

			// This sets NewValue in place on the array element. The rest of the record is left
			// unchanged.
			m_FeatureLocal[recordNumber].NewValue = newValue;

			m_Synchronized.ReleaseMutex();
		}
		#endregion

		#region >>-----> IDisposable Interface Implementation <-----<<
		/// <summary>
		/// Releases the local structures and the synchronization handle.
		/// </summary>
		public void Dispose()
		{
			// The mutex is acquired and closed without being released. All members fail after
			// Dispose.
			m_Synchronized.WaitOne();

			m_FeatureDictionary = null;
			m_FeatureLocal = null;

			m_Synchronized.Close();
		}
		#endregion
	}
}
