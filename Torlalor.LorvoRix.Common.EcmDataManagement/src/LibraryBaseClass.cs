using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Owns one open database connection and builds every parameter table from it, so all tables
	/// reflect the same database and table name. Dispose closes that connection and releases the
	/// tables it created.
	/// </summary>
	public class LibraryBaseClass : ILibraryInterface, IDisposable
	{
		/// <summary>
		/// Reference to the connection to the database
		/// </summary>
		private SqlCeConnection m_SqlConnection;
		/// <summary>
		/// Maps each system name to its Tis id. It is filled only when the module is CORE2 and
		/// stays null for any other module.
		/// </summary>
		private Dictionary<SystemName, short> m_TisIdDictionary;

		/// <summary>
		/// The software phase
		/// </summary>
		private long m_SoftwarePhase;
		/// <summary>
		/// The module ID
		/// </summary>
		private EcmId m_ModuleID;
		/// <summary>
		/// The product Id
		/// </summary>
		private ProductId m_ProductId;
		/// <summary>
		/// The name of the table
		/// </summary>
		private string m_TableName;



		private DataplateBaseClass m_DataplateData;
		private FeatureBaseClass m_FeatureData;
		private MaintenanceMonitorBaseClass m_MaintenanceMonitorData;
		/// <summary>
		/// Set from outside through SupportedTisIds. While it is null, IsTisSupported rejects every
		/// nonzero Tis on a CORE2 module.
		/// </summary>
		private short[] m_SupportedTISIds;
		private MonitorBaseClass m_MonitorData;
		private PasswordBaseClass m_PasswordData;
		private SuddenDecelBaseClass m_SuddenDecelData;
		private TrimBaseClass m_TrimData;
		private TripBaseClass m_TripData;
		private DutyCycleBaseClass m_DutyCycleData;
		private AfterTreatmentBaseClass m_AfterTreatmentData;

		private AuxiliaryFunctionsBaseClass m_AuxFunctions;
		protected SpecialFunctionsBaseClass m_SpecialFunctions;
		protected SpecialAlgorithmsBaseClass m_SpecialAlgorithms;
		protected RequiredCalculationsBaseClass m_RequiredCalculations;


		/// <summary>
		/// Gets the ECM ID.
		/// </summary>
		/// <value>The ECM ID.</value>
		public EcmId ModuleId
		{
			get
			{
				return m_ModuleID;
			}
		}

		/// <summary>
		/// Gets the Product ID.
		/// </summary>
		/// <value>The Product ID.</value>
		public ProductId ProductId
		{
			get
			{
				return m_ProductId;
			}
		}

		/// <summary>
		/// Gets the Software Phase.
		/// </summary>
		/// <value>The Software Phase.</value>
		public long SoftwarePhase
		{
			get
			{
				return m_SoftwarePhase;
			}
		}


		/// <summary>
		/// Gets the local table name.
		/// </summary>
		/// <value>The name of the local table.</value>
		protected string TableName
		{
			get
			{
				return m_TableName;
			}
		}

		/// <summary>
		/// This is null unless the module is CORE2. IsTisSupported relies on that null to treat
		/// every Tis as supported.
		/// </summary>
		public Dictionary<SystemName, short> TisIdDictionary
		{
			get { return m_TisIdDictionary; }
		}

		/// <summary>
		/// Gets the Dataplate data.
		/// </summary>
		/// <value>The Dataplate data.</value>
		public IDataplateInterface DataplateData
		{
			get
			{
				return m_DataplateData;
			}
		}

		/// <summary>
		/// Gets the Feature data.
		/// </summary>
		/// <value>The Feature data.</value>
		public IFeatureInterface FeatureData
		{
			get
			{
				return m_FeatureData;
			}
		}

		/// <summary>
		/// Gets the MaintenanceMonitor data.
		/// </summary>
		/// <value>The MaintenanceMonitor data.</value>
		public IMaintenanceMonitorInterface MaintenanceMonitorData
		{
			get
			{
				if (m_MaintenanceMonitorData != null)
				{
					return m_MaintenanceMonitorData;
				}
				else
				{
					return null;
				}
			}
		}

		public short[] SupportedTisIds
		{
			set { m_SupportedTISIds = value; }
		}

		/// <summary>
		/// Gets the Monitor data.
		/// </summary>
		/// <value>The Monitor data.</value>
		public IMonitorInterface MonitorData
		{
			get
			{
				if (m_MonitorData != null)
				{
					return m_MonitorData;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the Password data.
		/// </summary>
		/// <value>The Password data.</value>
		public IPasswordInterface PasswordData
		{
			get
			{
				return m_PasswordData;
			}
		}

		/// <summary>
		/// Gets the SuddenDecel data.
		/// </summary>
		/// <value>The SuddenDecel data.</value>
		public ISuddenDecelInterface SuddenDecelData
		{
			get
			{
				if (m_SuddenDecelData != null)
				{
					return m_SuddenDecelData;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the Trim data.
		/// </summary>
		/// <value>The Trim data.</value>
		public ITrimInterface TrimData
		{
			get
			{
				return m_TrimData;
			}
		}

		/// <summary>
		/// Gets the Trip data.
		/// </summary>
		/// <value>The Trip data.</value>
		public ITripInterface TripData
		{
			get
			{
				return m_TripData;
			}
		}

		/// <summary>
		/// Gets the DutyCycle data.
		/// </summary>
		/// <value>The DutyCycle data.</value>
		public IDutyCycleInterface DutyCycleData
		{
			get
			{
				if (m_DutyCycleData != null)
				{
					return m_DutyCycleData;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the AfterTreatment data.
		/// </summary>
		/// <value>The AfterTreatment data.</value>
		public IAfterTreatmentInterface AfterTreatmentData
		{
			get
			{
				if (m_AfterTreatmentData != null)
				{
					return m_AfterTreatmentData;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the auxiliaryFunctions used for this library.
		/// </summary>
		/// <value>Contains a list of all auxiliary functions.</value>
		public IAuxiliaryFunctionsInterface AuxiliaryFunctions
		{
			get
			{
				return m_AuxFunctions;
			}
			set
			{
				// A value that is not an AuxiliaryFunctionsBaseClass is stored as null, so the
				// getter then returns null instead of the value that was set.
				m_AuxFunctions = value as AuxiliaryFunctionsBaseClass;
			}
		}

		public ISpecialFunctionsInterface SpecialFunctions
		{
			get { return m_SpecialFunctions; }
		}

		public ISpecialAlgorithmsInterface SpecialAlgorithms
		{
			get { return m_SpecialAlgorithms; }
		}

		public IRequiredCalculationsInterface RequiredCalculations
		{
			get { return m_RequiredCalculations; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LibraryBaseClass"/> class.
		/// </summary>
		/// <param name="phase">The Software Phase.</param>
		/// <param name="module">The ECM Id.</param>
		/// <param name="product">The Product Id.</param>
		/// <param name="tableName">Name of the table.</param>
		public LibraryBaseClass(long phase, EcmId module, ProductId product, string tableName)
		{
			// The settings connection string is the fallback. It is replaced only when the
			// database file exists at the path DeviceManager gives.
			string connectionString = Torlalor.LorvoRix.Common.EcmDataManagement.Properties.Settings.Default.EcmConfigConnectionString;
			string databasePath = DeviceManager.EcmDatabaseName;

			//Valid if file exist
			if (File.Exists(databasePath))
			{
				// The password fragment is appended last, so whatever LicenseManager returns must
				// be valid connection string text on its own.
				connectionString = "Data Source=" + databasePath + ";Max Database Size=4091;" +
					LicenseManager.RetrieveServerInfo(PowerspecStringType.DatabasePassword);
			}
			else
			{
                // This logs the fallback connection string and carries on with it instead of
                // stopping.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, connectionString);
			}

			// A failure here is logged and thrown on, so no half-built object with null tables
			// reaches the caller.
			try
			{
				m_SqlConnection = new SqlCeConnection(connectionString);
				m_SqlConnection.Open();
				m_SoftwarePhase = phase;
				m_ModuleID = module;
				m_ProductId = product;
				m_TableName = tableName;

				// Every table reads from this same connection during its constructor. The
				// connection must therefore be open before any of them is built.
				m_DataplateData = new DataplateBaseClass(m_SqlConnection, m_TableName);
				m_FeatureData = new FeatureBaseClass(m_SqlConnection, m_TableName);
				m_MaintenanceMonitorData = new MaintenanceMonitorBaseClass(m_SqlConnection, m_TableName);
				m_MonitorData = new MonitorBaseClass(m_SqlConnection, m_TableName);
				m_PasswordData = new PasswordBaseClass(m_SqlConnection, m_TableName);
				m_SuddenDecelData = new SuddenDecelBaseClass(m_SqlConnection, m_TableName);
				m_TrimData = new TrimBaseClass(m_SqlConnection, m_TableName);
				m_TripData = new TripBaseClass(m_SqlConnection, m_TableName);
				m_DutyCycleData = new DutyCycleBaseClass(m_SqlConnection, m_TableName);
				m_AfterTreatmentData = new AfterTreatmentBaseClass(m_SqlConnection, m_TableName);
			}
			catch (System.Exception ex)
			{
				LoggingManager.Logger.Log(LoggingLevels.ERROR, ex);
				throw;
			}

			if (module == EcmId.CORE2)
			{
				m_TisIdDictionary = new Dictionary<SystemName, short>();
				SqlCeResultSet reader = new SqlCeCommand("SELECT System_Name_ID, Tis_ID FROM " + tableName)
				{
					CommandType = CommandType.Text,
					Connection = m_SqlConnection
				}.ExecuteResultSet(ResultSetOptions.None);
				while (reader.Read())
				{
					try
					{
						// Duplicate system names throw ArgumentException and are skipped, so the
						// first row read for each name wins.
						m_TisIdDictionary.Add((SystemName)reader.GetInt32(0), reader.GetInt16(1));
					}
					catch (ArgumentException) { }
				}
				reader.Close();
				reader.Dispose();
			}
		}

		/// <summary>
		/// Returns true for any non-CORE2 module, when the map is absent, or for Tis 0. Otherwise
		/// the Tis must appear in the list set through SupportedTisIds.
		/// </summary>
		public bool IsTisSupported(short tis)
		{
			if (m_ModuleID != EcmId.CORE2 || TisIdDictionary == null || tis == 0)
				return true;
			if (m_SupportedTISIds != null)
			{
				foreach (short t in m_SupportedTISIds)
				{
					if (t == tis)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the Type of the first row matching the system name, or None when no row matches.
		/// The system name is written into the query as its integer value.
		/// </summary>
		public ParameterTypes GetTypeBySystemName(SystemName systemName)
		{
			using (SqlCeResultSet results = new SqlCeCommand("SELECT Type FROM " + m_TableName + 
				" WHERE System_Name_ID=" + ((int)systemName), m_SqlConnection).ExecuteResultSet(ResultSetOptions.None))
			{
				if (results != null)
				{
					while (results.Read())
					{
						return (ParameterTypes)results.GetInt16(0);
					}
				}
			}

			return ParameterTypes.None;
		}

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizer path: only the connection is closed here, and the child tables are left alone.
		/// </summary>
		~LibraryBaseClass()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// The connection is skipped if the constructor failed before it assigned the
		/// connection. DutyCycle and AfterTreatment tables are not released here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// The connection is closed before the tables are disposed. The tables only use it
			// while they are being constructed, so this order does not affect them.
			if (m_SqlConnection != null && m_SqlConnection.State != ConnectionState.Closed)
			{
				m_SqlConnection.Close();
			}

			if (disposing)
			{
				if (m_DataplateData != null)
				{
					m_DataplateData.Dispose();
					m_DataplateData = null;
				}
				if (m_FeatureData != null)
				{
					m_FeatureData.Dispose();
					m_FeatureData = null;
				}
				if (m_MaintenanceMonitorData != null)
				{
					m_MaintenanceMonitorData.Dispose();
					m_MaintenanceMonitorData = null;
				}
				if (m_MonitorData != null)
				{
					m_MonitorData.Dispose();
					m_MonitorData = null;
				}
				if (m_PasswordData != null)
				{
					m_PasswordData.Dispose();
					m_PasswordData = null;
				}
				if (m_SuddenDecelData != null)
				{
					m_SuddenDecelData.Dispose();
					m_SuddenDecelData = null;
				}
				if (m_TrimData != null)
				{
					m_TrimData.Dispose();
					m_TrimData = null;
				}
				if (m_TripData != null)
				{
					m_TripData.Dispose();
					m_TripData = null;
				}
			}
		}
		#endregion

	}

}
