/*
 * Loads a key/value configuration for one access point from an INI resource embedded in the
 * assembly. The constructor picks a resource by environment name, copies it to temp.txt under the
 * application path and parses it with IniFileData. It then keeps only the keys of the first
 * section whose name contains the access point name, and GetValueForProperty later looks those
 * keys up. IniFileData subscribes to IniFileReader's section and key/value events, so rows land in
 * two DataTables, and each key/value row takes the sectionid of its named section.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Xml;

using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.Licensing
{
	public class DataAccessConfigurator
	{		
		/// <summary>
		/// Environment name read by GetIniFile to choose the resource; it is set before that call.
		/// </summary>
		string m_Environment;
		/// <summary>
		/// Keys and values of the chosen section; a key repeated within that section makes Add
		/// throw, which fails construction.
		/// </summary>
		System.Collections.Hashtable m_Properties = new System.Collections.Hashtable();

		public DataAccessConfigurator(AccessPoint acPoint, string applicationPath, string environment )
		{
			try
			{
				string tempFilePath = applicationPath + @"\temp.txt";
                m_Environment=environment;
				
				if(GetIniFile(tempFilePath))
				{ 
					IniFileData oIniFiledata = new IniFileData(tempFilePath);

					// LIKE with wildcards on both sides matches any section containing the name,
					// e.g. access point "Main" matches both "MainDb" and "Main"; only the first
					// match is used. An empty match array makes ret1[0] throw, which the catch
					// wraps.
					DataRow[] ret1 = oIniFiledata.IniFileDataSet.Tables["sections"].Select("Section like '%" + acPoint.ToString() + "%'");
					if(ret1 == null)
					{
						throw new Common.Licensing.ReadIniFileException();
					}
				
					DataRow[] ret = oIniFiledata.IniFileDataSet.Tables["keyvaluepairs"].Select("sectionid = " + ret1[0]["sectionid"]);
					if(ret == null)
					{
						throw new Common.Licensing.ReadIniFileException();
					}
						
					foreach(DataRow row in ret)
					{
						m_Properties.Add(row["Key"].ToString(), row["Value"].ToString());
					}
				}			
			}
			catch(Exception ex)
			{
                // Every failure, including a missing resource or an unmatched section, is logged
                // and rethrown as TypeInitializationException with the cause as the inner
                // exception.
                LoggingManager.Logger.Log(LoggingLevels.FatalLevel, ex, "DataAccessConfigurator: class constructor caught excepion: " + ex.GetType());
		
				throw new TypeInitializationException("Cannot Configure the Access Point",ex);	
			}
		}
		
		/// <summary>
		/// Maps "Dev" to the Dev resource, "Stage" to the Stg resource and any other value to the
		/// plain one, matching by substring of the manifest resource name. It writes the resource
		/// text to filePath, replacing any existing file, and returns true whenever it returns,
		/// since a miss throws.
		/// </summary>
		private bool GetIniFile(string filePath)
		{
			Assembly	a = Assembly.GetExecutingAssembly();
			string[]	arr = a.GetManifestResourceNames();
			int i=0;
			bool found=false;
			
			for (i=0; i<arr.Length; i++)
			{
				if(m_Environment=="Dev")
				{
					if(arr[i].Contains("DataPointConfigurationDev.ini"))
					{
						found=true;
						break;
					}
				}
				else if(m_Environment=="Stage")
				{
					if(arr[i].Contains("DataPointConfigurationStg.ini"))
					{
						found=true;
						break;
					}
				}
				else
				{
                    if (arr[i].Contains("DataPointConfiguration.ini"))
					{
						found=true;
						break;
					}
				}
			}

            if (!found)
            {
                throw new Common.Licensing.ReadIniFileException("Configuration Load failed!!");
            }

			// i still indexes the matching name because the loop broke on it.
			using (Stream stream = a.GetManifestResourceStream(arr[i]))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					string exceptionFileContent = reader.ReadToEnd();
					File.WriteAllText(filePath, exceptionFileContent);
				}
			}

			return found;
		}
		
		/// <summary>
		/// Returns null when the property's name is not a key of the chosen section.
		/// </summary>
		public string GetValueForProperty(AccessPointConfiguration propertyName)
		{
			return (string)m_Properties[propertyName.ToString()];
		}
	}
	
	public class IniFileData : IDisposable
	{
	
		private string m_FileName;
		private DataSet m_IniFileDataSet;
		
		/// <summary>
		/// Builds two tables: sections, with an auto-numbered sectionid and a unique section name,
		/// and keyvaluepairs, with an Int32 sectionid, Key and value. Constraint enforcement is on,
		/// so a repeated section name makes the section assignment throw.
		/// </summary>
		private void PrepareDataset()
		{
			DataTable SectionTable = new DataTable("sections");
            SectionTable.Locale =CultureInfo.InvariantCulture;
			SectionTable.Columns.Add("sectionid");
			// Turning on AutoIncrement coerces the untyped column to Int32, which the (int) cast
			// in GetValue depends on.
			SectionTable.Columns[0].AutoIncrement = true;
			SectionTable.Columns.Add("section").Unique = true;
			new UniqueConstraint("section constraint", SectionTable.Columns["section"]);
			DataTable keyValueTable = new DataTable("keyvaluepairs");
            keyValueTable.Locale=CultureInfo.InvariantCulture;
			keyValueTable.Columns.Add("sectionid");
			keyValueTable.Columns["sectionid"].DataType = Type.GetType("System.Int32");
			keyValueTable.Columns.Add("Key");
			keyValueTable.Columns.Add("value");
			new ForeignKeyConstraint("sectionids", SectionTable.Columns["sectionid"], 
				keyValueTable.Columns["sectionid"]);
			m_IniFileDataSet = new DataSet("empty"); // force a name change before use
            m_IniFileDataSet.Locale = CultureInfo.InvariantCulture;
			m_IniFileDataSet.Tables.Add(SectionTable);
			m_IniFileDataSet.Tables.Add(keyValueTable);
			m_IniFileDataSet.EnforceConstraints = true;
		}
		public IniFileData(string file)
		{
			PrepareDataset();
			ReadIniFile(file);
		}
		public IniFileData()
		{ PrepareDataset(); }
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) // be sure this is called only from Dispose(), not by the GC		
			{
				if (m_IniFileDataSet != null)
					m_IniFileDataSet.Dispose();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// FileName stays null until the whole file is read, so a reader failure leaves it null
		/// while the cleared data set may hold a partial parse.
		/// </summary>
		public void ReadIniFile(string path)
		{
			m_FileName=null;
			m_IniFileDataSet.Clear();
			m_IniFileDataSet.DataSetName=path;
			IniFileReader reader = new IniFileReader();
			reader.SectionReadEventHandler +=new IniFileReader.SectionHandler(this.OnSectionRead);
			reader.KeyValueReadEventHandler+=new IniFileReader.KeyValueHandler(this.OnKeyValueRead);
			reader.ReadIniFile(path);
			m_FileName=path; // success!
		}
		
		// creates a new section
		// Assumes 1 to 1 with Section, row, set
		private void OnSectionRead(string Section)
		{
			DataRow Row = m_IniFileDataSet.Tables["sections"].NewRow();
			m_IniFileDataSet.Tables["sections"].Rows.Add(Row);
			Row["section"] = Section; // sectionId auto increments / is autoassigned by table
			if (m_IniFileDataSet.HasErrors)
				m_IniFileDataSet.RejectChanges();
			else
				m_IniFileDataSet.AcceptChanges();
		}
		// Key/value have to be added to the last section that was added
		// get active section and do a constraint violation test
		// then increment, and add as a sectionid
		//
		//NOT FOR SETS!!!!! ASSUMES OPERATIONS IN CERTAIN ORDER
		private void OnKeyValueRead(object sender, string Section, string Key, string sValue)
		{
			try
			{
				// A pair that comes before any section arrives with a null Section and builds
				// section=''. That finds no row, so rowSet[0] throws and the pair is logged and
				// dropped.
				string keyPairs = "section='" + Section  + "'";
				DataRow[] rowSet = m_IniFileDataSet.Tables["sections"].Select(keyPairs);
				DataRow Row = m_IniFileDataSet.Tables["keyvaluepairs"].NewRow();
				Row["sectionid"] = rowSet[0]["sectionid"];
				Row["key"] = Key;
				Row["value"] = sValue;
				m_IniFileDataSet.Tables["keyvaluepairs"].Rows.Add(Row);	
				m_IniFileDataSet.AcceptChanges();
			}
			catch(Exception ex)
			{
                LoggingManager.Logger.Log(LoggingLevels.FatalLevel, ex);
				m_IniFileDataSet.RejectChanges();
			}
		}
		public string FileName
		{ get {return m_FileName; } }
		public string Xml
		{ get { return m_IniFileDataSet.GetXml(); }	}
		public DataSet IniFileDataSet
		{ get {return m_IniFileDataSet; } }
		/// <summary>
		/// Column 0 of sections is sectionid and column 2 of keyvaluepairs is the value. A missing
		/// section or key, or any other failure, is logged and gives "".
		/// </summary>
		public string GetValue(string section, string key)
		{
			try
			{
				string str = "section='" + section + "'";
				int id = (int)m_IniFileDataSet.Tables["sections"].Select(str)[0][0];
				str = "sectionid=" + id.ToString(CultureInfo.InvariantCulture) + " and key='" + key + "'";
				return (string)m_IniFileDataSet.Tables["keyvaluepairs"].Select(str)[0][2];
			}
			catch(Exception ex)
			{
				// Returning an empty value will look the same as if the section or key missing ENTIRELY, but "" is a value (empty) in this format.
                LoggingManager.Logger.Log(LoggingLevels.FatalLevel, ex);
				return "";

			}
		}
	} // end class
} // end namespace
