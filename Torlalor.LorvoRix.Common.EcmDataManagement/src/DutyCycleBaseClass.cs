using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Threading;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Base class for the DutyCycle data structure.
	/// 
	/// This class provides all of the common functions and properties
	/// needed by the various library formats that Torlalor InPhase utilities 
	/// support. It does not provide any kind of information about the source
	/// of the data and all operations are performed at the memory level.
	/// </summary>
	/// <remarks>
	/// DutyCycle Format - Sepcification Version 1.0
	/// 
	/// This object has responsibility over the entire DutyCycle data structure 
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
	public sealed class DutyCycleBaseClass : IDutyCycleInterface, IDisposable
	{
		#region >>-----> Variables <-----<<
		/// <summary>
		/// The main local data structure for the class.
		/// </summary>
		private DutyCycleStructure[] m_DutyCycleStrucutre;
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
		private Dictionary<SystemName, int> m_DutyCycleDictionary;
		/// <summary>
		/// The synchronization handles.
		/// </summary>
		private Mutex m_Synchronized;
		#endregion

		#region >>-----> Constructors <-----<<
		/// <summary>
		/// Base constructor for the class.
		/// </summary>
		public DutyCycleBaseClass( SqlCeConnection connection, 
			string tableName )
		{
			// The constructor counts the DutyCycleSupport rows first so the array can be sized
			// exactly, then loads them.
			int scan = 0;
			SystemName systemName;
			OperationTypes ops;

			// The table name is joined straight into the SQL text, so it must name an existing
			// table.
			SqlCeCommand comm = new SqlCeCommand( "SELECT COUNT(*) FROM " +
				tableName + " WHERE Type & " + 
				(int)ParameterTypes.DutyCycle + " > 0" );
			comm.CommandType = System.Data.CommandType.Text;
			comm.Connection = connection;

			SqlCeResultSet reader = comm.ExecuteResultSet( 
				ResultSetOptions.None );
			reader.Read();

			// The array is sized from COUNT(*). More rows in the second query than counted would
			// throw IndexOutOfRangeException.
			m_DutyCycleStrucutre = new DutyCycleStructure[Convert.ToInt32( 
				reader.GetValue( 0 ), CultureInfo.InvariantCulture )];
			m_DutyCycleDictionary = 
				new Dictionary<SystemName, int>( 
				m_DutyCycleStrucutre.Length );

			reader.Close();
			reader.Dispose();

			// The ordinals in the loop depend on this column order. Ordinal 1 is System_Name_ID
			// and ordinal 4 is Operation_Flags.
			comm.CommandText = "SELECT Ecm_System_Name, System_Name_ID, " +
				"Length, Scale, Operation_Flags, Unit_Name, Precision FROM " + 
				tableName;
			comm.CommandText += " WHERE Type & " + (int)ParameterTypes.DutyCycle +
				" > 0";
			reader = comm.ExecuteResultSet( ResultSetOptions.Scrollable );

			// If no rows match, Count is 0 and every lookup by name throws.
			while( reader.Read() )
			{
				systemName = (SystemName)reader.GetInt32( 1 );
				ops = (OperationTypes)reader.GetInt32( 4 );

				m_DutyCycleStrucutre[scan] = new DutyCycleStructure(
					reader.GetString( 0 ),
					systemName,
					reader.GetInt16( 2 ),
					reader.GetDouble( 3 ),
					ops,
					(UnitConversionManager.Unit)reader.GetInt32( 5 ),
					(byte)reader.GetByte( 6 ) );

				// A duplicate System_Name_ID throws and aborts construction.
				m_DutyCycleDictionary.Add(
					systemName,
					scan );

				scan ++;
			}

			reader.Close();
			reader.Dispose();
			comm.Dispose();
			m_Synchronized = new Mutex( false );
		}
		#endregion

		#region >>-----> Properties <-----<<
		/// <summary>
		/// Properly that returns the total number of DutyCycle records.
		/// </summary>
		/// <returns>Number of DutyCycle records.</returns>
		public int Count
		{
			get
			{
				return m_DutyCycleStrucutre.Length;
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
		public DutyCycleStructure RetrieveDutyCycleRecord( 
			int index )
		{
			// The index is zero-based and unchecked.
			return ( m_DutyCycleStrucutre[index] );
		}

		/// <summary>
		/// Returns the record based upon the supplied system name.
		/// </summary>
		/// <exception cref="System.ArgumentException">Exception is thrown when the
		/// system name is not registered in this library.</exception>
		public DutyCycleStructure RetrieveDutyCycleRecord( 
			SystemName systemName )
		{
			int recordNumber;

			// An unknown name throws ArgumentException, which callers can use to test whether this
			// library has the name.
			if( !m_DutyCycleDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				// This is a trap to allow the users of this interface
				// the ability to check for if the supplied system name
				// registers in this library or not. This needs to be
				// registered in the client-side.
				throw new ArgumentException( string.Empty, "systemName" );
			}

			return ( m_DutyCycleStrucutre[recordNumber] );
		}

		/// <summary>
		/// Set the Duty Cycle Structure data with the supplied structure.
		/// </summary>
		/// <param name="record">Record to utilize in the update.</param>
		public void SetDutyCycleRecord( DutyCycleStructure record )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_DutyCycleDictionary.TryGetValue( record.SystemNameId, out recordNumber ) )
			{
				// The registration is checked before locking, so the throw path never holds the
				// mutex.
				throw new ArgumentException( string.Empty, record.SystemNameId.ToString() );
			}

			m_Synchronized.WaitOne();

			// This replaces the whole record, so any field the caller left unset is overwritten as
			// well.
			m_DutyCycleStrucutre[recordNumber] = record;

			m_Synchronized.ReleaseMutex();
		}

		/// <summary>
		/// Function that sets the Value property of the structure
		/// record inside this structure.
		/// </summary>
		/// <param name="systemName">System to be modified.</param>
		/// <param name="value">New value for the system.</param>
		public void SetDutyCycleRecord( SystemName systemName, double[] value )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_DutyCycleDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				throw new ArgumentException( string.Empty, "systemName" );
			}

			m_Synchronized.WaitOne();

			// This changes only Value. The caller's array reference is stored as given, so later
			// changes to that array by the caller show up in the record.
			m_DutyCycleStrucutre[recordNumber].Value = value;

			m_Synchronized.ReleaseMutex();
		}

		#endregion

		#region >>-----> IDisposable Interface Implementation <-----<<
		/// <summary>
		/// Releases the local structures and the synchronization handle.
		/// </summary>
		public void Dispose()
		{
			// The mutex is closed without ReleaseMutex. The class is unusable afterwards.
			m_Synchronized.WaitOne();

			m_DutyCycleDictionary = null;
			m_DutyCycleStrucutre = null;

			m_Synchronized.Close();
		}
		#endregion
	}
}
