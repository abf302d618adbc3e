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
	/// Base class for the Dataplate data structure.
	/// 
	/// This class provides all of the common functions and properties
	/// needed by the various library formats that Torlalor InPhase utilities 
	/// support. It does not provide any kind of information about the source
	/// of the data and all operations are performed at the memory level.
	/// </summary>
	/// <remarks>
	/// Dataplate Format - Version 1.0
	/// 
	/// This object has responsibility over the entire Dataplate data structure 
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
	/// Min: double
	/// Max: double
	/// Operation_Flags: int
	/// Audit_Bit: int
	/// 
	/// This supports incoming SqlServerCe databases as the criteria for 
	/// creating the structure.
	/// </remarks>
	public sealed class DataplateBaseClass : IDataplateInterface, IDisposable
	{
		#region >>-----> Variables <-----<<
		/// <summary>
		/// The main local data structure for the class.
		/// </summary>
		private DataplateStructure[] m_DataplateLocal;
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
		private Dictionary<SystemName, int> m_DataplateDictionary;
		/// <summary>
		/// The synchronization handles.
		/// </summary>
		private System.Threading.Mutex m_Synchronized;
		#endregion

		#region >>-----> Constructors <-----<<
		/// <summary>
		/// Base constructor for the class.
		/// </summary>
		public DataplateBaseClass( SqlCeConnection connection, string tableName )
		{
			// The constructor uses the same count-then-fill pattern as the other record classes,
			// filtered on DataplateSupport.
			int scan = 0;
			int auditBit = 0;
			SystemName systemName;
			OperationTypes ops;
			int minimum, maximum;

			// The table name is joined straight into the SQL text, so it must name an existing
			// table.
			SqlCeCommand comm = new SqlCeCommand( "SELECT COUNT(*) FROM " +
				tableName + " WHERE Type & " + (int)ParameterTypes.Dataplate +
				" > 0" );
			comm.CommandType = System.Data.CommandType.Text;
			comm.Connection = connection;

			SqlCeResultSet reader = comm.ExecuteResultSet( ResultSetOptions.None );
			reader.Read();

			// The array is sized from COUNT(*). Extra rows in the second query would overflow it.
			m_DataplateLocal = new DataplateStructure[Convert.ToInt32( reader.GetValue( 0 ),
				CultureInfo.InvariantCulture )];
			m_DataplateDictionary = new Dictionary<SystemName, int>( m_DataplateLocal.Length );

			reader.Close();
			reader.Dispose();

			comm.CommandText = "SELECT Ecm_System_Name, System_Name_ID, Min, Max, Operation_Flags, Audit_Bit FROM " +
				tableName;
			comm.CommandText += " WHERE Type & " + (int)ParameterTypes.Dataplate + " > 0";
			reader = comm.ExecuteResultSet( ResultSetOptions.Scrollable );

			while( reader.Read() )
			{
				systemName = (SystemName)reader.GetInt32( 1 );
				ops = (OperationTypes)reader.GetInt32( 4 );
				// Min and Max are stored as doubles but held as int. Convert.ToInt32 rounds half
				// to even, so 2.5 becomes 2 and 3.5 becomes 4.
				minimum = Convert.ToInt32( reader.GetDouble( 2 ) );
				maximum = Convert.ToInt32( reader.GetDouble( 3 ) );
				// A NULL Audit_Bit is stored as 0 rather than throwing on GetInt32.
				auditBit = reader.IsDBNull( 5 ) ? 0 : reader.GetInt32( 5 );

				// Each record starts with an empty string as its value. Values are assigned later
				// through SetDataplateRecord.
				m_DataplateLocal[scan] = new DataplateStructure(
					reader.GetString( 0 ),
					systemName,
					string.Empty,
					ops,
					minimum,
					maximum,
					auditBit );

				// A duplicate System_Name_ID throws here and aborts construction.
				m_DataplateDictionary.Add(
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
		/// Properly that returns the total number of Dataplate records.
		/// </summary>
		/// <returns>Number of Dataplate records.</returns>
		public int Count
		{
			get
			{
				return m_DataplateLocal.Length;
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
		public DataplateStructure RetrieveDataplateRecord( int index )
		{
			// The index is zero-based and unchecked. It must be in the range 0 to Count - 1.
			return ( m_DataplateLocal[index] );
		}

		/// <summary>
		/// Returns the record based upon the supplied system name.
		/// </summary>
		/// <returns>Structure record.</returns>
		/// <exception cref="System.ArgumentException">Exception is thrown when the
		/// system name is not registered in this library.</exception>
		public DataplateStructure RetrieveDataplateRecord( SystemName systemName )
		{
			int recordNumber;

			// The name must be registered even in demo mode, so demo lookups throw for the same
			// names that normal lookups do.
			if( !m_DataplateDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				// This is a trap to allow the users of this interface
				// the ability to check for if the supplied system name
				// registers in this library or not. This needs to be
				// registered in the client-side.
				throw new ArgumentException( string.Empty, "systemName" );
			}

			// In demo mode the stored record is never returned. A fresh placeholder is built on
			// each call, and stored edits are not visible.
			if( EcmManager.Instance.DemoMode )
			{
				// Fake information if in demo mode
				DataplateStructure data = new DataplateStructure();

				if( SystemName.Vehicle_Or_Equipment_Year == systemName )
				{
					data = new DataplateStructure( "Vehicle_Or_Equipment_Year",
						SystemName.Vehicle_Or_Equipment_Year, "*********", OperationTypes.None, 30, 30 );
				}
				else if( SystemName.VIN_Or_Equipment_Serial_Number == systemName )
				{
					data = new DataplateStructure( "VIN_Or_Equipment_Serial_Number",
						SystemName.VIN_Or_Equipment_Serial_Number, "000000000000000", OperationTypes.None, 30, 30 );
				}
				else if( SystemName.OEM_Vehicle_Or_Equipment_Model == systemName )
				{
					data = new DataplateStructure( "OEM_Vehicle_Or_Equipment_Model",
						SystemName.OEM_Vehicle_Or_Equipment_Model, "************", OperationTypes.None, 30, 30 );
				}
				else if( SystemName.Customer_Name == systemName )
				{
					data = new DataplateStructure( "Customer_Name",
						SystemName.Customer_Name, "Customer Name**", OperationTypes.None, 20, 15 );
				}
				else if( SystemName.Customer_Location == systemName )
				{
					data = new DataplateStructure( "Customer_Location",
						SystemName.Customer_Location, "Columbus", OperationTypes.None, 20, 15 );
				}
				else if( SystemName.Unit_Number == systemName )
				{
					data = new DataplateStructure( "Unit_Number",
						SystemName.Unit_Number, "12345", OperationTypes.None, 20, 10 );
				}

				// OldValue and NewValue are set equal to the placeholder, so the demo record shows
				// no pending change.
				data.OldValue = data.DesiredValue;
				data.NewValue = data.DesiredValue;
				return data;
			}
			else
			{
				return ( m_DataplateLocal[recordNumber] );
			}
		}

		/// <summary>
		/// Set the Dataplate Structure data with the supplied structure.
		/// </summary>
		/// <param name="record">Record to utilize in the update.</param>
		public void SetDataplateRecord( DataplateStructure record )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_DataplateDictionary.TryGetValue( record.SystemNameId, out recordNumber ) )
			{
				// The id is checked before the mutex is taken, so a failed lookup never leaves the
				// mutex held.
				throw new ArgumentException( string.Empty, record.SystemNameId.ToString() );
			}

			m_Synchronized.WaitOne();

			m_DataplateLocal[recordNumber] = record;

			m_Synchronized.ReleaseMutex();
		}

		/// <summary>
		/// Function that sets the NewValue property of the structure
		/// record inside this structure.
		/// </summary>
		/// <param name="systemName">System to be modified.</param>
		/// <param name="newValue">New value for the system.</param>
		public void SetDataplateRecord( SystemName systemName, string newValue )
		{
			int recordNumber;

			// First, need to check to see if the supplied record is registered
			// within this library.
			if( !m_DataplateDictionary.TryGetValue( systemName, out recordNumber ) )
			{
				throw new ArgumentException( string.Empty, "systemName" );
			}

			m_Synchronized.WaitOne();

			// This writes into the array element in place and changes only NewValue. The other
			// fields of the stored record are kept.
			m_DataplateLocal[recordNumber].NewValue = newValue;

			m_Synchronized.ReleaseMutex();
		}
		#endregion

		#region >>-----> IDisposable Interface Implementation <-----<<
		/// <summary>
		/// Releases the local structures and the synchronization handle.
		/// </summary>
		public void Dispose()
		{
			// The mutex is taken and then closed without being released. After Dispose, any member
			// throws on the null fields.
			m_Synchronized.WaitOne();

			m_DataplateDictionary = null;
			m_DataplateLocal = null;

			m_Synchronized.Close();
		}
		#endregion
	}
}
