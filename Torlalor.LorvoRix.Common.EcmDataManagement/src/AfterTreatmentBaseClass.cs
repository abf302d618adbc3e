using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Threading;

using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Base class for the After Treatment data structure.
	/// 
	/// This class provides all of the common functions and properties
	/// needed by the various library formats that Torlalor InPhase utilities 
	/// support. It does not provide any kind of information about the source
	/// of the data and all operations are performed at the memory level.
	/// </summary>
	/// <remarks>
	/// After Treatment Format - Sepcification Version 1.0
	/// 
	/// This object has responsibility over the entire After Treatment data structure 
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
	/// Length: short int
	/// Scale: double
	/// Operation_Flags: int
	/// Unit_Name: int
	/// Precision: byte
	/// 
	/// This supports incoming SqlServerCe databases as the criteria for 
	/// creating the structure.
	/// </remarks>
	public sealed class AfterTreatmentBaseClass : IAfterTreatmentInterface, IDisposable
	{
		#region >>-----> Variables <-----<<
		/// <summary>
		/// The main local data structure for the class.
		/// </summary>
		private AfterTreatmentStructure[] m_AfterTreatmentLocal;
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
		private Dictionary<SystemName, int> m_AfterTreatmentDictionary;
		/// <summary>
		/// The synchronization handles.
		/// </summary>
		private Mutex m_Synchronized;
		#endregion

		#region >>-----> Constructors <-----<<
		/// <summary>
		/// Base constructor for the class.
		/// </summary>
		public AfterTreatmentBaseClass( SqlCeConnection connection, 
			string tableName )
		{
			// The constructor runs two queries with the same Type filter: a count that sizes the
			// array, then the rows that fill it.
			int scan = 0;
			SystemName systemName;
			OperationTypes ops;

			// The table name is joined straight into the SQL text, so it must be a plain table
			// name that exists in the connected database.
			SqlCeCommand comm = new SqlCeCommand( "SELECT COUNT(*) FROM " +
				tableName + " WHERE Type & " + 
				(int)ParameterTypes.AfterTreatment + " > 0" );
			comm.CommandType = System.Data.CommandType.Text;
			comm.Connection = connection;

			SqlCeResultSet reader = comm.ExecuteResultSet( 
				ResultSetOptions.None );
			reader.Read();

			// COUNT(*) sizes the array exactly. If the second query returns more rows than this,
			// the indexed store below throws IndexOutOfRangeException.
			m_AfterTreatmentLocal = new AfterTreatmentStructure[Convert.ToInt32( 
				reader.GetValue( 0 ), CultureInfo.InvariantCulture )];
			// The dictionary maps each system name to its array slot, so the lookups by name never
			// have to scan the array.
			m_AfterTreatmentDictionary = 
				new Dictionary<SystemName, int>( 
				m_AfterTreatmentLocal.Length );

			reader.Close();
			reader.Dispose();

			// The column order here fixes the ordinals read in the loop. Ordinal 1 is
			// System_Name_ID and ordinal 4 is Operation_Flags.
			comm.CommandText = "SELECT Ecm_System_Name, System_Name_ID, " +
				"Length, Scale, Operation_Flags, Unit_Name, Precision FROM " + 
				tableName;
			comm.CommandText += " WHERE Type & " + (int)ParameterTypes.AfterTreatment +
				" > 0";
			reader = comm.ExecuteResultSet( ResultSetOptions.Scrollable );

			// If the count was zero, the loop does nothing, Count is 0, and every lookup by name
			// throws ArgumentException.
			while( reader.Read() )
			{
				systemName = (SystemName)reader.GetInt32( 1 );
				ops = (OperationTypes)reader.GetInt32( 4 );

				m_AfterTreatmentLocal[scan] = new AfterTreatmentStructure(
					reader.GetString( 0 ),
					systemName,
					reader.GetInt16( 2 ),
					reader.GetDouble( 3 ),
					ops,
					(Unit)reader.GetInt32( 5 ),
					(byte)reader.GetByte( 6 ) );

				// Add throws on a duplicate System_Name_ID. A repeated id in the table therefore
				// aborts construction.
				m_AfterTreatmentDictionary.Add(
					systemName,
					scan );

				scan ++;
			}

			reader.Close();
			reader.Dispose();
			comm.Dispose();
			// The mutex is created only after loading finishes, so it does not exist until the
			// constructor returns.
			m_Synchronized = new Mutex( false );
		}
		#endregion

		#region >>-----> Properties <-----<<
		/// <summary>
		/// Properly that returns the total number of After Treatment records.
		/// </summary>
		/// <returns>Number of After Treatment records.</returns>
		public int Count
		{
			get
			{
				return m_AfterTreatmentLocal.Length;
			}
		}
		#endregion

		#region >>-----> Operational Functions <-----<<
		/// <summary>
		/// Return the record at the supplied location.
		/// </summary>
		/// <param name="index">The index to retrieve at.</param>
		/// <returns>A filled record.</returns>
		/// <remarks>
		/// Remember, being . based we should subtract one 
		/// prior to calling this function.
		/// </remarks>
		public AfterTreatmentStructure RetrieveAfterTreatmentRecord( 
			int index )
		{
			// The index is zero-based and is not checked here. An index outside 0 to Count - 1
			// throws IndexOutOfRangeException.
			return ( m_AfterTreatmentLocal[index] );
		}

		/// <summary>
		/// Returns the record based upon the supplied system name.
		/// </summary>
		/// <exception cref="System.ArgumentException">Exception is thrown when the
		/// system name is not registered in this library.</exception>
		public AfterTreatmentStructure RetrieveAfterTreatmentRecord( 
			SystemName systemName )
		{
			int recordNumber;

			// An unknown name raises ArgumentException rather than returning a default record.
			// Callers such as the auxiliary helpers catch it to skip names this library does not
			// carry.
			if( !m_AfterTreatmentDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				// This is a trap to allow the users of this interface
				// the ability to check for if the supplied system name
				// registers in this library or not. This needs to be
				// registered in the client-side.
				throw new ArgumentException( string.Empty, "systemName" );
			}

			return ( m_AfterTreatmentLocal[recordNumber] );
		}

		/// <summary>
		/// This returns the same slot as the index overload above.
		/// </summary>
		public AfterTreatmentStructure RetrieveAfterTreatmenteRecord( int index )
		{
			return ( m_AfterTreatmentLocal[index] );
		}

		/// <summary>
		/// Set the After Treatment Structure data with the supplied structure.
		/// </summary>
		/// <param name="record">Record to utilize in the update.</param>
		public void SetAfterTreatmentRecord( AfterTreatmentStructure record )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_AfterTreatmentDictionary.TryGetValue( record.SystemNameId, out recordNumber ) )
			{
				// The id is checked before the mutex is taken, so a failed lookup never leaves the
				// mutex held.
				throw new ArgumentException( string.Empty, record.SystemNameId.ToString() );
			}

			// Only writes take the mutex. Reads of a slot are not serialized against them.
			m_Synchronized.WaitOne();

			m_AfterTreatmentLocal[recordNumber] = record;

			m_Synchronized.ReleaseMutex();
		}
		#endregion

		#region >>-----> IDisposable Interface Implementation <-----<<
		/// <summary>
		/// Releases the local structures and the synchronization handle.
		/// </summary>
		public void Dispose()
		{
			// The mutex is acquired and then closed without ReleaseMutex. After this call, any
			// method that touches the nulled fields throws.
			m_Synchronized.WaitOne();

			m_AfterTreatmentDictionary = null;
			m_AfterTreatmentLocal = null;

			m_Synchronized.Close();
		}
		#endregion
	}
}
