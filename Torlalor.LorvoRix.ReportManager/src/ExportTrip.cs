/*
 * Builds spreadsheet rows of device information and trip parameter values, one row per trip, and
 * hands them to an ExcelFileWriter in a single call. GetInstance rebuilds the static list of
 * exportable trip parameters from the EcmConfig SQL Server Compact database and a fixed list of
 * ten device-info fields. It then fills the two static dictionaries, either from comma-separated
 * ID strings or by marking everything exportable. The ExportTripToExcel overloads walk those
 * dictionaries for each trip, convert values to the displayed unit system, set the two-level
 * headers from the first trip's columns, and append device values then trip values to one flat
 * list. The lists and dictionaries are static, so each GetInstance call replaces the selection
 * every caller sees and must run before an export.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Torlalor.LorvoRix.Common.Licensing;
using System.IO;
using System.Text;
using System.Resources;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Data;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// This class exports the exportable trip parameters and device information to Excel.
    /// </summary>
    public class ExportTrip
    {
       #region Private Fields
       
        /// <summary>
        /// Trips read by the single-argument ExportTripToExcel. It is replaced on each call to that
        /// overload and walked in order by WriteTripDataToExcel.
        /// </summary>
        private List<Trip> m_ExportList = new List<Trip>();

        /// <summary>
        /// Flat cell list for the whole sheet: for each exported trip, its device-info values
        /// followed by its trip values. It is cleared at the start of every export and appended to
        /// by AddParameters, so row boundaries can only be known from the column counts.
        /// </summary>
        private List<string> m_DataToWrite = new List<string>();

        /// <summary>
        /// Selected trip parameters keyed by SystemName. Its Values decide the column set and drive
        /// the per-trip lookups. ExtractAllTripParameters or ExtractTripExportConfigSettings clears
        /// and refills it. Indexing it with a trip parameter ID it lacks throws
        /// KeyNotFoundException, which the value builders catch and log.
        /// </summary>
        private static Dictionary<SystemName, TripExportFilter> m_ExportableTripParameterDictionary = new Dictionary<SystemName, TripExportFilter>();

        /// <summary>
        /// Selected device-info fields keyed by DeviceInfoEnum. ExtractAllDeviceInfoParameters or
        /// ExtractDeviceInfoConfigSettings refills it, and the device-info builders walk its Values
        /// to produce the leading columns of each row.
        /// </summary>
        private static Dictionary<DeviceInfoEnum, DeviceInfoExportFilter> m_ExportableDeviceInfoDictionary = new Dictionary<DeviceInfoEnum, DeviceInfoExportFilter>();

        /// <summary>
        /// The ten device-info fields that DeviceInfoDefault rebuilds on every GetInstance call,
        /// each starting with Export false. GetExpoortableDeviceInfoList returns this same list
        /// object.
        /// </summary>
        private static List<DeviceInfoExportFilter> m_ExportableDeviceInfoList = new List<DeviceInfoExportFilter>();

        /// <summary>
        /// List of parameters that can be saved in a Trip Export List
        /// </summary>
        private static List<TripExportFilter> m_ExportableTripParameterList;

        /// <summary>
        /// The single instance of the export trip object.
        /// </summary>
        private static ExportTrip m_ExportTrip;

        /// <summary>
        /// ExcelWriter Object.
        /// </summary>
        private static ExcelFileWriter<string> m_ExcelWriter = new ExcelWrite();

        /// <summary>
        /// resource manager object.
        /// </summary>
        private static ResourceManager m_ResourceManager;
        /// <summary>
        /// Device Info Settings Configuration.
        /// </summary>
        private string m_DeviceInfoConfigSettings = string.Empty;
       
        /// <summary>
        /// Trip Configuration.
        /// </summary>
        private static string m_TripConfigsettings = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs the <see cref="ExportTrip"/> object
        /// </summary>
        private ExportTrip()
        {

        }
        #endregion


        #region Methods

        /// <summary>
        /// Refresh the Export Settings option.
        /// </summary>
        /// <param name="DeviceInfoSetting"></param>
        /// <param name="TripInfoSetting"></param>
        public static void RefreshExportSetting(string DeviceInfoSetting, string TripInfoSetting)
        {
            // Dropping the instance makes GetInstance build a new object and re-read
            // ReportManager's ResourceFile. This also resets per-instance state such as
            // m_DataToWrite and m_ExportList. GetInstance rebuilds the static lists and
            // dictionaries itself.
            m_ExportTrip = null;
            // The returned instance is discarded; callers get it later through GetInstance. A null
            // argument leaves the matching dictionary as the previous call left it.
            GetInstance(DeviceInfoSetting, TripInfoSetting);

        }
      /// <summary>
        /// List of all device info parameters that can be exported
      /// </summary>
      /// <returns></returns>
      public List<DeviceInfoExportFilter> GetExpoortableDeviceInfoList()
      {
          // Returns the live static list rather than a new one, so changes a caller makes to its
          // entries are seen by later extraction calls until the next GetInstance rebuilds it.
          return m_ExportableDeviceInfoList;
      }

      /// <summary>
      /// Get the Expoortable Trip param list.
      /// </summary>
      /// <returns></returns>
      public List<TripExportFilter> GetExpoortableTripParamList()
      {
          // Null until GetTripParameterNames has run once. After that it is the list that
          // ExtractTripExportConfigSettings writes selected entries back into.
          return m_ExportableTripParameterList;
      }

        /// <summary>
        /// Get or set the Device Info Config Setting.
        /// </summary>
       public string DeviceInfoConfigSettings
       {
           get
           {
               return m_DeviceInfoConfigSettings;
           }
           set
           {
               m_DeviceInfoConfigSettings = value;
           }
       }

       /// <summary>
       /// Get or set the Trip Config Setting.
       /// </summary>
       public static string TripConfigsettings
       {
           // Static, so the value is shared by every caller and survives RefreshExportSetting,
           // which only replaces the instance.
           get
           {
               return m_TripConfigsettings;
           }

           set
           {
               m_TripConfigsettings = value;
           }
       }

        /// <summary>
        /// Returns an instance of export trip object.
        /// </summary>
        /// <returns>
        /// instance of ExportTrip class as <see cref="ExportTrip"/>
        /// </returns>
        public static ExportTrip GetInstance(string DeviceInfoConfig, string TripExportconfig)
        {
            // Creates the instance lazily, with no locking. The ResourceManager is captured only
            // when the instance is created and is later used for trip display names and sheet
            // headers, so a null ResourceFile would make those exports throw.
            if (m_ExportTrip == null)
            {
                m_ExportTrip = new ExportTrip();
                // ResourceFile is read once per instance; RefreshExportSetting is the path that
                // picks up a new one.
                m_ResourceManager = ReportManager.Instance.ResourceFile;
            }

            // Runs on every call, not only the first. It re-queries the database, replaces
            // m_ExportableTripParameterList and resets the device-info list, so the selections
            // must be reapplied by the two extract calls below. A missing database file throws
            // here before either dictionary changes.
            GetTripParameterNames();

            // A null device config skips extraction, so m_ExportableDeviceInfoDictionary keeps
            // whatever an earlier call stored even though the list was just reset.
            if (DeviceInfoConfig != null)
            {
                ExtractDeviceInfoConfigSettings(DeviceInfoConfig);
            }

            // Same rule for the trip config: null keeps the previous trip dictionary. An empty
            // string is still processed; its single empty token ends the scan at once, so every
            // listed parameter is added with its unchanged Export value.
            if (TripExportconfig != null)
            {
                ExtractTripExportConfigSettings(TripExportconfig);
            }

            return m_ExportTrip;
        }

        /// <summary>
        /// Returns an instance of export trip object.
        /// </summary>
        /// <returns>
        /// instance of ExportTrip class as <see cref="ExportTrip"/>
        /// </returns>
        public static ExportTrip GetInstance()
        {
            // Selects everything. After reloading the lists, it marks every trip parameter and
            // every device-info field for export, ignoring any stored configuration strings.
            if (m_ExportTrip == null)
            {
                m_ExportTrip = new ExportTrip();
                m_ResourceManager = ReportManager.Instance.ResourceFile;
            }

            GetTripParameterNames();
            // Order matters here: both Extract calls read the lists that GetTripParameterNames has
            // just rebuilt.
            ExtractAllTripParameters();
            ExtractAllDeviceInfoParameters();
            return m_ExportTrip;
        }
      
        /// <summary>
        /// Extract and store all Trip Export parameters into Dictionary
        /// </summary>
        private static void ExtractAllTripParameters()
        {
            // Rebuilt from scratch each time. Every list entry is flagged for export. If a
            // SystemName appears twice in the list, the ContainsKey check keeps only the first
            // entry, so Add cannot throw on a duplicate key.
            m_ExportableTripParameterDictionary.Clear();
            for (int i = 0; i < m_ExportableTripParameterList.Count; i++)
            {
                m_ExportableTripParameterList[i].Export = true;
                if (!m_ExportableTripParameterDictionary.ContainsKey(m_ExportableTripParameterList[i].TripSystemName))
                {
                    m_ExportableTripParameterDictionary.Add(m_ExportableTripParameterList[i].TripSystemName, m_ExportableTripParameterList[i]);
                }
            }
        }

        /// <summary>
        /// Extract and store all device Info param names Parameters into Dictionary
        /// </summary>
        private static void ExtractAllDeviceInfoParameters()
        {
            // Same pattern for the device-info fields: all ten are flagged for export and added
            // once each.
            m_ExportableDeviceInfoDictionary.Clear();
            for (int i = 0; i < m_ExportableDeviceInfoList.Count; i++)
            {
                m_ExportableDeviceInfoList[i].Export = true;
                if (!m_ExportableDeviceInfoDictionary.ContainsKey(m_ExportableDeviceInfoList[i].DeviceInfo))
                {
                    m_ExportableDeviceInfoDictionary.Add(m_ExportableDeviceInfoList[i].DeviceInfo, m_ExportableDeviceInfoList[i]);
                }
            }
        }

  

        /// <summary>
        /// This method is used to extract the configuration settings for device info
        /// </summary>
        /// <param name="DeviceInfoConfig"></param>
        private static void ExtractDeviceInfoConfigSettings(string DeviceInfoConfig)
        {
            DeviceInfoEnum deviceInfo = DeviceInfoEnum.none;

            // The config is a comma-separated list of DeviceInfoEnum integer values, such as
            // "1,4,". Each token is parsed with Convert.ToInt32, so a non-numeric token throws
            // FormatException. The first empty token ends the scan for the current field, which is
            // how a trailing comma is tolerated. It also means "1,,4" never reaches 4.
            string[] StringConfigurations = DeviceInfoConfig.Split(new Char[] { ',' });
            DeviceInfoExportFilter deviceInfoFilter = new DeviceInfoExportFilter();
          
            if (StringConfigurations != null)
            {
                // Clearing before the loop leaves fields not named in the config out of the
                // dictionary entirely, rather than keeping them with Export false. An empty config
                // string therefore produces no device columns.
                m_ExportableDeviceInfoDictionary.Clear();
                // Outer loop over the known fields, inner loop over the tokens. For each field the
                // first matching token selects it, and the break at the end stops further
                // matching. A repeated ID in the config therefore adds its field once. Insertion
                // order follows m_ExportableDeviceInfoList, not the order of IDs in the config.
                for (int i = 0; i < m_ExportableDeviceInfoList.Count; i++)
                {
                    for (int j = 0; j < StringConfigurations.Length; j++)
                    {
                        if (string.IsNullOrEmpty(StringConfigurations[j]))
                        {
                            break;
                        }

                        // The cast does no range checking; an integer matching no known field
                        // simply never equals a list entry and is ignored.
                        deviceInfo = (DeviceInfoEnum)Convert.ToInt32(StringConfigurations[j]);

                        if (deviceInfo == m_ExportableDeviceInfoList[i].DeviceInfo)
                        {
                            // Each named case marks the matched field for export and adds it. The
                            // default case stores a matched field with Export false, which applies
                            // only to enum values other than the ten named here.
                            switch (deviceInfo)
                            {
                                case DeviceInfoEnum.EngineFamily:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.UnitID:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.EngineSerialNumber:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.CustomerName:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.EcmCode:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.CustomerLocation:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.SCOption:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.DOOption:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.EngineModel:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                case DeviceInfoEnum.ExtractionDate:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = true;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;

                                default:
                                    deviceInfoFilter = m_ExportableDeviceInfoList[i];
                                    deviceInfoFilter.Export = false;
                                    m_ExportableDeviceInfoDictionary.Add(deviceInfoFilter.DeviceInfo, deviceInfoFilter);
                                    break;
                            }

                            // Leaves the token loop once the field has matched and moves on to the
                            // next known field.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to extract the trip export configurations
        /// </summary>
        /// <param name="TripConfigsettings"></param>
        private static void ExtractTripExportConfigSettings(string TripConfigsettings)
        {
            // Unlike the device-info version, every parameter from the list ends up in this
            // dictionary. Those named in the config are marked Export true; the rest keep their
            // existing Export flag. The value builders then check that flag, so unselected
            // parameters are present but produce no cells.
            m_ExportableTripParameterDictionary.Clear();
            TripExportFilter ExtractedConfig;                        
            // Same token format as the device config: comma-separated SystemName integers. The
            // first empty token ends the scan, and a non-numeric token throws FormatException out
            // through GetInstance.
            string[] StringConfigurations = TripConfigsettings.Split(new Char[] { ',' });

            for (int i = 0; i < m_ExportableTripParameterList.Count; i++)
            {
                if (StringConfigurations != null)
                {
                    // this flag is introduced to handle the system names which are
                    // not can be saved in trip other than that can be shown in regular model
                    // indicator
                    bool IsFounInFlHyConfig = false;

                    for (int j = 0; j < StringConfigurations.Length; j++)
                    {
                        if (string.IsNullOrEmpty(StringConfigurations[j]))
                        {
                            break;
                        }

                        // Compares integer values; for example, the token "12" selects the list
                        // entry whose TripSystemName casts to 12.
                        if (Convert.ToInt32(StringConfigurations[j]) == (int)m_ExportableTripParameterList[i].TripSystemName)
                        {
                            IsFounInFlHyConfig = true;
                            ExtractedConfig = m_ExportableTripParameterList[i];
                            ExtractedConfig.Export = true;
                            // The updated entry is written back into the list as well as the
                            // dictionary, so GetExpoortableTripParamList reports the selection.
                            m_ExportableTripParameterList[i] = ExtractedConfig;
                            // Guards against an ID that appears more than once in the list; the
                            // first entry wins and Add cannot throw.
                            if (!m_ExportableTripParameterDictionary.ContainsKey(ExtractedConfig.TripSystemName))
                            {
                                m_ExportableTripParameterDictionary.Add(ExtractedConfig.TripSystemName, ExtractedConfig);
                            }

                            break;
                        }
                    }

                    // Unmatched parameters are still registered under their SystemName, so later
                    // lookups by a trip's parameter ID find them instead of throwing, and the
                    // Export flag decides whether they are written.
                    if (!IsFounInFlHyConfig)
                    {
                        if (!m_ExportableTripParameterDictionary.ContainsKey(m_ExportableTripParameterList[i].TripSystemName))
                        {
                            m_ExportableTripParameterDictionary.Add(m_ExportableTripParameterList[i].TripSystemName, m_ExportableTripParameterList[i]);
                        }
                    }
                }
                else
                {
                    m_ExportableTripParameterDictionary.Add(m_ExportableTripParameterList[i].TripSystemName, m_ExportableTripParameterList[i]);
                }
            }
        }


        /// <summary>
        /// This method Write all the Trip data to excel
        /// </summary>
        /// <param name="path"></param>
        public void ExportTripToExcel(string path)
        {
            // A fresh writer has null Headers, so PrepareForExport takes the headers of this
            // export from its first trip.
            m_ExcelWriter = new ExcelWrite();
            m_ExportList = ReportManager.Instance.Query.GetAllTripsList(false);
            // An empty trip store raises NoTripRecordException before any writing is attempted.
            if (m_ExportList.Count > 0)
            {
                WriteTripDataToExcel(path);
            }
            else
            {
                throw new NoTripRecordException();
            }
        }

    

        /// <summary>
        /// This method Write the Tips from Hyper Spec to Excel
        /// </summary>
        /// <param name="path"></param>
        public void ExportTripToExcel(string path, BinaryTripData binaryTripData)
        {
            // Single-trip export for trip data passed in directly rather than read from the store.
            // A null binaryTripData returns without writing or throwing.
            bool isCore2ECM = false;
            List<TripExportFilter> tripParameters = new List<TripExportFilter>();
            List<DeviceInfoExportFilter> deviceInfoParamaters = new List<DeviceInfoExportFilter>();

            m_ExcelWriter = new ExcelWrite();
            // Clears cells left from any earlier export on this instance, so the sheet holds just
            // this trip's row.
            m_DataToWrite.Clear();

            if (binaryTripData != null)
            {
                TripExportFilter tripParameter = new TripExportFilter();
                // An EcmId of 22616 sets isCore2ECM. GetvalueAsPerUOM uses it to decide whether
                // source values are treated as metric or English.
                if (binaryTripData.DeviceInformation.EcmId == 22616)
                {
                    isCore2ECM = true;
                }
                else
                {
                    isCore2ECM = false;
                }

                // A failure building either list is logged, and the export continues with whatever
                // lists were built before it, possibly empty. If no values result,
                // NoTripRecordException is thrown below.
                try
                {
                   
                    // Unlike the stored-trip path, this builder adds no "na" cells, so selected
                    // parameters that the trip data lacks give no column.
                    tripParameters = AddValuesToTripData(isCore2ECM,binaryTripData);
                    deviceInfoParamaters = AddValuesToDeviceInfoData(binaryTripData);
                 
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.Error, ex, "Exception while exporting Trip while HotSpec Transfer");
                }

                // Headers are set first, then values, so the subheaders are built from the same
                // lists whose values are appended.
                PrepareForExport(tripParameters, deviceInfoParamaters);
                AddParameters(tripParameters, deviceInfoParamaters);

                if (m_DataToWrite.Count > 0)
                {
                    // The last argument is the number of device-info columns in the row.
                    m_ExcelWriter.WriteDataToExcel(path, m_DataToWrite, "A1", "BZ", deviceInfoParamaters.Count);
                }
                else
                {
                    throw new NoTripRecordException();
                }
            }
          }

        /// <summary>
        /// This method Write the local Trips to Excel
        /// </summary>
        /// <param name="path"></param>
        private bool WriteTripDataToExcel(string path)
        {
            // Each trip's ECM type is decided separately, so one sheet can hold trips whose values
            // were converted in opposite directions to reach the same displayed unit system.
            bool isCore2ECM = false;
            List<TripExportFilter> tripParameters =new List<TripExportFilter>();
            List<DeviceInfoExportFilter> deviceInfoParamaters = new List<DeviceInfoExportFilter>();
            // Removes cells from any earlier export on this instance before the rows of this
            // export are appended.
            m_DataToWrite.Clear();
            if (m_ExportList != null)
            {
                TripExportFilter tripParameter = new TripExportFilter();
                for (int i = 0; i < m_ExportList.Count; i++)
                {
                    tripParameters = new List<TripExportFilter>();
                    if (m_ExportList[i].BinaryTripData.DeviceInformation.EcmId == 22616)
                    {
                        isCore2ECM = true;
                    }
                    else
                    {
                        isCore2ECM = false;
                    }
                    
                    // A failure on one trip is logged and that trip is skipped, so no row is
                    // written for it and later rows stay under the right headers.
                    try
                    {
                        // PrepareTripDataForWrite fills an "na" cell for any selected parameter
                        // the trip lacks. Every successful trip therefore yields the same trip
                        // columns, in the order of the dictionary's Values.
                        tripParameters = PrepareTripDataForWrite(isCore2ECM, m_ExportList[i]);
                        deviceInfoParamaters = PrepareDeviceInfoForWrite(m_ExportList[i]);
                    
                    }
                    catch (Exception ex)
                    {
                        LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.Error, ex, "Exception while exporting Trip ID" + m_ExportList[i].TripId.ToString());
                        continue;
                     
                    }

                    // Only the first successful trip sets the headers; later trips only append
                    // their values.
                    PrepareForExport(tripParameters, deviceInfoParamaters);
                    AddParameters(tripParameters, deviceInfoParamaters);
                }

                // NoTripRecordException is raised here also when every trip failed and was
                // skipped.
                if (m_DataToWrite.Count > 0)
                {
                    // deviceInfoParamaters comes from the last trip that succeeded. Its count is
                    // the same as for any other trip, because every trip walks the same device
                    // dictionary and the same switch cases.
                    m_ExcelWriter.WriteDataToExcel(path, m_DataToWrite, "A1", "BZ", deviceInfoParamaters.Count);
                }
                else
                {
                    throw new NoTripRecordException();
                }
            }
            // Returns true whenever it does not throw; callers in this class ignore the result.
            return true;
        }

        /// <summary>
        /// This method Adds the device info data for export.
        /// </summary>
        /// <param name="binaryTripData"></param>
        /// <returns></returns>
        private List<DeviceInfoExportFilter> AddValuesToDeviceInfoData(BinaryTripData binaryTripData)
        {
            // Builds one new filter per selected field. The display name is copied from the
            // dictionary entry and the value read from DeviceInformation, so the output order
            // follows the dictionary's Values.
            List<DeviceInfoExportFilter> deviceInfoParams = new List<DeviceInfoExportFilter>();
            DeviceInfoExportFilter infoParam;
            // The switch has cases only for the fields handled below. ExtractionDate, EcmId,
            // EcmStatus and EngineBuildDate therefore give neither a column nor a value in the
            // single-trip export, even when selected.
            foreach (DeviceInfoExportFilter deviceParams in m_ExportableDeviceInfoDictionary.Values)
            {
                switch (deviceParams.DeviceInfo)
                {
                    case DeviceInfoEnum.EngineFamily:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.EngineFamily;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.UnitID:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.UnitID;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EngineSerialNumber:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.EngineSerialNumber;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.CustomerName:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.CustomerName;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EcmCode:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.EcmCode;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.EcmCode;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.CustomerLocation:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.CustomerLocation;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.SCOption:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.SCOption;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.SCOption;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.DOOption:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.DOOption;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.DOOption;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EngineModel:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.EngineModel;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = binaryTripData.DeviceInformation.EngineModel;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EcmId:
                        break;

                    case DeviceInfoEnum.EcmStatus:
                        break;

                    case DeviceInfoEnum.EngineBuildDate:
                        break;
                }
            }
            return deviceInfoParams;
        }

        /// <summary>
        /// This method Adds the device info data for export.
        /// </summary>
        /// <param name="trip"></param>
        /// <returns></returns>
        private List<DeviceInfoExportFilter> PrepareDeviceInfoForWrite(Trip trip)
        {
            // Stored-trip counterpart of AddValuesToDeviceInfoData. It also handles
            // ExtractionDate, which is taken from the Trip record rather than from the binary trip
            // data.
            List<DeviceInfoExportFilter> deviceInfoParams = new List<DeviceInfoExportFilter>();
            DeviceInfoExportFilter infoParam;
            foreach (DeviceInfoExportFilter deviceParams in m_ExportableDeviceInfoDictionary.Values)
            {
                switch (deviceParams.DeviceInfo)
                {
                    case DeviceInfoEnum.EngineFamily:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo; 
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.EngineFamily;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.UnitID:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo; 
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.UnitID;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EngineSerialNumber:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo; 
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.EngineSerialNumber;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.CustomerName:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = deviceParams.DeviceInfo; 
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.CustomerName;
                        deviceInfoParams.Add(infoParam);
                        break;

                    // From here on, several cases set fixed English display names instead of the
                    // dictionary's localized DisplayName. The subheaders, built from the first
                    // trip, show those fixed strings.
                    case DeviceInfoEnum.EcmCode:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.EcmCode;
                        infoParam.DisplayName = "Ecm Code";

                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.EcmCode;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.CustomerLocation:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
                        infoParam.DisplayName = "Customer Location";

                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.CustomerLocation;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.SCOption:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
                        infoParam.DisplayName = "SC Option";
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.SCOption;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.DOOption:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
                        infoParam.DisplayName = "Do Option";
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.DOOption;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EngineModel:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
                        infoParam.DisplayName = "Engine Model";
                        infoParam.Export = true;
                        infoParam.Value = trip.BinaryTripData.DeviceInformation.EngineModel;
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.ExtractionDate:
                        infoParam = new DeviceInfoExportFilter();
                        infoParam.DeviceInfo = DeviceInfoEnum.ExtractionDate;
                        infoParam.DisplayName = deviceParams.DisplayName;
                        infoParam.Export = true;
                        // Day and month without leading zeros, a four-digit year and a 24-hour
                        // time. In .NET custom formats, '/' and ':' are replaced by the current
                        // culture's date and time separators.
                        infoParam.Value = string.Format("{0:d/M/yyyy HH:mm:ss}", trip.ExtractDate);
                        deviceInfoParams.Add(infoParam);
                        break;

                    case DeviceInfoEnum.EcmId:
                        break;

                    case DeviceInfoEnum.EcmStatus:
                        break;

                    case DeviceInfoEnum.EngineBuildDate:
                        break;

                    case DeviceInfoEnum.VehicleIdentificationNumber:
                        break;
                }
            }
            return deviceInfoParams;
        }

        /// <summary>
        /// This method Adds the all  the required parameters and based on the current is metric or English add Convert
        /// the velue, unit and name
        /// </summary>
        /// <param name="isCore2ECM"></param>
        /// <param name="binaryTripData"></param>
        private List<TripExportFilter> AddValuesToTripData(bool isCore2ECM,BinaryTripData binaryTripData)
        {
            // For each selected dictionary entry, it scans the trip's parameters for the same
            // SystemName and stops at the first match. Entries the trip does not contain add
            // nothing.
            TripExportFilter tripParameter = new TripExportFilter();
            List<TripExportFilter> tripParameters = new List<TripExportFilter>();
            foreach (TripExportFilter tripParams in m_ExportableTripParameterDictionary.Values)
            {
                for (int j = 0; j < binaryTripData.TripParameters.Count; j++)
                {
                    try
                    {
                        // Indexing by the trip parameter's own ID throws KeyNotFoundException when
                        // that ID is not in the dictionary. The catch logs it and moves on to the
                        // next trip parameter.
                        if (m_ExportableTripParameterDictionary[binaryTripData.TripParameters[j].SystemNameId].Export)
                        {
                            if (binaryTripData.TripParameters[j].SystemNameId == tripParams.TripSystemName)
                            {
                                // Starts from the dictionary entry itself, keeping its
                                // DisplayName, then sets the unit and value from the trip data.
                                tripParameter = tripParams;

                                
                                    tripParameter.ParameterUnit = binaryTripData.TripParameters[j].Units;
                                    // The unit must be set before this call, because
                                    // GetvalueAsPerUOM reads it to choose the conversion and the
                                    // time formatting.
                                    tripParameter = GetvalueAsPerUOM(isCore2ECM, tripParameter, binaryTripData.TripParameters[j].Value);

                                tripParameters.Add(tripParameter);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                        // Only ExportConfigSettingException aborts the whole build; any other
                        // exception is just logged for that parameter.
                        if (ex is ExportConfigSettingException )
                        {
                            throw;
                        }
                    }
                }
            }
            return tripParameters;
        }

        /// <summary>
        /// This method Adds the all  the required parameters and based on the current is metric or English add Convert
        /// the velue, unit and name
        /// </summary>
        /// <param name="isCore2ECM"></param>
        /// <param name="trip"></param>
        private List<TripExportFilter> PrepareTripDataForWrite(bool isCore2ECM, Trip trip)
        {
            // Tracks, for each dictionary entry, whether a matching trip value was found, so that
            // missing selected parameters can get a placeholder.
            bool isAdded = false;
            TripExportFilter tripParameter = new TripExportFilter();
            List<TripExportFilter> tripParameters = new List<TripExportFilter>();
            foreach (TripExportFilter tripParams in m_ExportableTripParameterDictionary.Values)
            {
                isAdded = false;
                for (int j = 0; j < trip.BinaryTripData.TripParameters.Count; j++)
                {
                    try
                    {
                        if (m_ExportableTripParameterDictionary[trip.BinaryTripData.TripParameters[j].SystemNameId].Export)
                        {
                            if (trip.BinaryTripData.TripParameters[j].SystemNameId == tripParams.TripSystemName)
                            {
                                // A new filter for each value, so unit and value updates are made
                                // on it and not on the dictionary entry.
                                tripParameter = new TripExportFilter();
                                tripParameter.TripSystemName = trip.BinaryTripData.TripParameters[j].SystemNameId;
                                // DisplayName comes from the ResourceManager, keyed by the
                                // SystemName text, and falls back to that text when the resource
                                // is missing or empty. GetTripParameterNames uses CommonViewModel
                                // with a "SystemName_" prefix instead, so the two names can
                                // differ.
                                tripParameter.DisplayName = string.IsNullOrEmpty(m_ResourceManager.GetString(trip.BinaryTripData.TripParameters[j].SystemNameId.ToString())) ?
                                trip.BinaryTripData.TripParameters[j].SystemNameId.ToString() :
                                                                                   m_ResourceManager.GetString(trip.BinaryTripData.TripParameters[j].SystemNameId.ToString());

                                tripParameter.ParameterUnit = trip.BinaryTripData.TripParameters[j].Units;
                                tripParameter = GetvalueAsPerUOM(isCore2ECM, tripParameter, trip.BinaryTripData.TripParameters[j].Value);

                                tripParameters.Add(tripParameter);
                                isAdded = true;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                        if (ex is ExportConfigSettingException)
                        {
                            throw;
                        }
                    }
                }
                // A selected parameter missing from the trip still gets a cell with the value
                // "na", which keeps columns aligned across trips. The cell reuses the dictionary
                // entry's name and unit.
                if (!isAdded && tripParams.Export)
                {
                    tripParameter = new TripExportFilter();
                    tripParameter = tripParams;
                    tripParameter.Value = "na";
                    tripParameters.Add(tripParameter);
                }
            }
            return tripParameters;
        }

        /// <summary>
        /// This method get the value as per the UOM
        /// </summary>
        /// <param name="isCore2">ECM type.</param>
        /// <param name="ts">Trip Export filter.</param>
        /// <param name="value">Parameter value.</param>
        /// <returns>The export filter.</returns>
        private TripExportFilter GetvalueAsPerUOM(bool isCore2, TripExportFilter ts, double value)
        {
            // The default is the raw number as text. Core2 data is treated as metric and converted
            // to English only when English units are displayed. Other ECM data is treated as
            // English and converted to metric only when English units are not displayed. Example:
            // isCore2 false, DisplayEnglishUnits false and value 10 give
            // ConvertFromEnglishToMetric(unit, 10).Value as text.
            ts.Value = value.ToString();
            if (isCore2)
            {                   
                if (ReportManager.Instance.DisplayEnglishUnits)
                {
                    ts.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(ts.ParameterUnit, value).Value.ToString();
                }
            }
            else if (!isCore2 && !ReportManager.Instance.DisplayEnglishUnits)
            {
                ts.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(ts.ParameterUnit, value).Value.ToString();
            }

            string unitLabel = string.Empty;
            // Time units override the conversion above. Seconds are first scaled to hours, so 5400
            // becomes 1.5. The unit is then set to Hours and the value replaced by the text
            // ConvertDataToTime returns. The original, unconverted value is what gets scaled.
            if (ts.ParameterUnit == Unit.Hours || ts.ParameterUnit == Unit.Seconds)
            {
                // if the parameter unit is Seconds it need to divide by 3600.0
                if (ts.ParameterUnit == Unit.Seconds && value != 0)
                {
                    value = value / 3600.0;
                }

                // AddExportSubHeaders checks for Hours to add the hh:mm:ss suffix, so a Seconds
                // parameter must be relabelled here before headers are built.
                ts.ParameterUnit = Unit.Hours;
                string formatted = UnitConversionManager.Instance.ConvertDataToTime(value, ConvertTimeType.ConvertHoursToTime, out unitLabel);
                ts.Value = formatted;
            }
            return ts;
        }

        /// <summary>
        /// This method sets the export headers and sub headers if they are not set yet
        /// </summary>
        /// <param name="tripParameters">The trip parameters.</param>
        /// <param name="deviceInfoParamaters">The device info parameters.</param>
        private void PrepareForExport(List<TripExportFilter> tripParameters, List<DeviceInfoExportFilter> deviceInfoParamaters)
        {

            // Headers are set once per writer. Each export creates a new writer, so the column
            // layout of the whole sheet comes from the first trip that reaches this point, and
            // later rows must match it.
            if (m_ExcelWriter.Headers == null)
            {
             
                // Two top-level headers from the resource file, engine information then trip
                // information, matching the order in which AddParameters appends values.
                object[] Headers = new object[2];
                Headers[0] = m_ResourceManager.GetString("EngineInformation");
                Headers[1] = m_ResourceManager.GetString("TripInformation");
                object[] SubHeaders = AddExportSubHeaders(tripParameters, deviceInfoParamaters);
                
                m_ExcelWriter.Headers = Headers;
                m_ExcelWriter.SubHeaders = SubHeaders;
            }
        }

        /// <summary>
        /// Creates the Export subheaders.
        /// </summary>
        /// <param name="tripParameters">The trip parameters.</param>
        /// <param name="deviceInfoParamaters">The device info parameters.</param>
        /// <returns>The export headers.</returns>
        private object[] AddExportSubHeaders(List<TripExportFilter> tripParameters, List<DeviceInfoExportFilter> deviceInfoParamaters)
        {
                 // Device-info names fill the first slots, then trip names with unit suffixes.
                 // Example: 3 device fields and 2 trip parameters give 5 slots, with device names
                 // at 0 to 2, tripParamStartingIndex 3 and tripParamEndIndex 3 + 2 - 1 = 4. With
                 // no trip parameters, the end index falls below the start and the while loop does
                 // not run.
                 object[] SubHeaders = new object[tripParameters.Count + deviceInfoParamaters.Count];
                string param;
                int deviceInfoHeaderStartingIndex;
                for (deviceInfoHeaderStartingIndex = 0; deviceInfoHeaderStartingIndex < deviceInfoParamaters.Count; deviceInfoHeaderStartingIndex++)
                {
                    SubHeaders[deviceInfoHeaderStartingIndex] = deviceInfoParamaters[deviceInfoHeaderStartingIndex].DisplayName;
                }

                int tripParamStartingIndex = deviceInfoParamaters.Count;
                int tripParamEndIndex = deviceInfoParamaters.Count + tripParameters.Count - 1;
                int tripIndex = 0;

                while (tripParamStartingIndex <= tripParamEndIndex)
                {
                    param = tripParameters[tripIndex].DisplayName;

                    // Unit.None and Unit.EngineSpeed get no suffix, Hours gets " (hh:mm:ss)", and
                    // any other unit gets its unit label in parentheses.
                    if (tripParameters[tripIndex].ParameterUnit != Unit.None && tripParameters[tripIndex].ParameterUnit != Unit.EngineSpeed)
                    {
                        param = param + "{0}";
                        if (tripParameters[tripIndex].ParameterUnit == Unit.Hours)
                        {
                            param = string.Format(param, " (hh:mm:ss)");
                        }
                        else 
                        {
                            // The label direction here follows DisplayMetricUnits, while
                            // GetvalueAsPerUOM picks the value conversion from
                            // DisplayEnglishUnits. Converting 0.0 serves only to read UnitLabel.
                            if (ReportManager.Instance.DisplayMetricUnits)
                            {
                                param = string.Format(param, " (" + UnitConversionManager.Instance.ConvertFromEnglishToMetric(tripParameters[tripIndex].ParameterUnit, 0.0).UnitLabel + ")");
                            }
                            else 
                            {
                                param = string.Format(param, " (" + UnitConversionManager.Instance.ConvertFromMetricToEnglish(tripParameters[tripIndex].ParameterUnit, 0.0).UnitLabel + ")");
                            }
                        }
                    }


                    SubHeaders[tripParamStartingIndex] = param;
                    tripParamStartingIndex++;
                    tripIndex++;
                }
                return SubHeaders;
        }

        /// <summary>
        /// This method adds the device info and trip parameter values to the data to write
        /// </summary>
        /// <param name="tripParameters"></param>
        /// <param name="deviceInfoParamaters"></param>
        private List<string> AddParameters(List<TripExportFilter> tripParameters, List<DeviceInfoExportFilter> deviceInfoParamaters)
        {
            // Device values go first, then trip values, matching the subheader order. Nothing
            // marks the end of a row, so each trip must contribute exactly as many values as there
            // are subheaders for the layout to hold.
            for (int i = 0; i < deviceInfoParamaters.Count; i++)
            {
                m_DataToWrite.Add(deviceInfoParamaters[i].Value);
            }

            for (int i = 0; i < tripParameters.Count; i++)
            {
                m_DataToWrite.Add(tripParameters[i].Value);
            }
            return m_DataToWrite;
        }

        /// <summary>
        /// This method get the all the trip parameter names available
        /// </summary>
        public static void GetTripParameterNames()
        {
            string connectionString = string.Empty;
            if (System.IO.File.Exists(ReportManager.EcmConfigDatabase))
            {
                // Connection string for SQL Server Compact: the file path, a Max Database Size
                // setting, then the text LicenseManager returns for ECMDatabasePassword, appended
                // as it is.
                connectionString = "Data Source=" + ReportManager.EcmConfigDatabase + ";Max Database Size=4091;" +
                                    LicenseManager.RetrieveServerInfo(PowerspecStringType.ECMDatabasePassword);
            }
            else
            {
                // Throws a plain Exception, so callers cannot tell this case apart from other
                // failures by exception type.
                throw new Exception(@"EcmConfig database does not Exist");
            }


            SqlCeConnection conn = new SqlCeConnection(connectionString);
            SqlCeCommand cmd = new SqlCeCommand();
            SqlCeResultSet r = null;
            // The reader, command and connection are released in the finally block even when
            // opening or querying throws.
            try
            {
            conn.Open();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = conn;


            // The list is replaced rather than cleared, so a list already obtained through
            // GetExpoortableTripParamList keeps its old entries.
            m_ExportableTripParameterList = new List<TripExportFilter>();

            // NOTE: No need to add exclude option to below queries as the parameters are saved through
            // local only
            StringBuilder sqlCommand = new StringBuilder("SELECT SystemNameMap.System_Name_ID, English_String  FROM   Core2ParameterConfig , SystemNameMap WHERE Type & 128 > 0 AND SystemNameMap.System_Name_ID=Core2ParameterConfig.System_Name_ID");
            sqlCommand.Append(" UNION SELECT SystemNameMap.System_Name_ID, English_String  FROM ApexDeltaParameterConfig, SystemNameMap WHERE Type & 128 > 0 AND SystemNameMap.System_Name_ID=ApexDeltaParameterConfig.System_Name_ID");
            sqlCommand.Append("  UNION SELECT SystemNameMap.System_Name_ID, English_String  FROM EchoParameterConfig, SystemNameMap WHERE Type & 128 > 0 AND SystemNameMap.System_Name_ID=EchoParameterConfig.System_Name_ID");
            sqlCommand.Append("  UNION SELECT SystemNameMap.System_Name_ID, English_String  FROM EncoreParameterConfig, SystemNameMap WHERE Type & 128 > 0 AND SystemNameMap.System_Name_ID=EncoreParameterConfig.System_Name_ID");
            sqlCommand.Append("  UNION SELECT SystemNameMap.System_Name_ID, English_String  FROM DE02ParameterConfig, SystemNameMap WHERE Type & 128 > 0 AND SystemNameMap.System_Name_ID=DE02ParameterConfig.System_Name_ID");

            cmd.CommandText = sqlCommand.ToString();

            // Rows are added in the order the engine returns them. That order becomes the list
            // order and, through the extract methods, the order of the trip columns.
            r = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
            while (r.Read())
            {
                TripExportFilter eachFilter = new TripExportFilter();
                eachFilter.TripSystemName = (SystemName)r.GetInt32(0);
                // The display name comes from the localized "SystemName_" key and falls back to
                // the enum name. The unit starts as None and is filled in per trip when values are
                // built.
                eachFilter.DisplayName = string.IsNullOrEmpty(CommonViewModel.GetLocalizedContent("SystemName_" + eachFilter.TripSystemName.ToString()))?
                eachFilter.TripSystemName.ToString():CommonViewModel.GetLocalizedContent("SystemName_" + eachFilter.TripSystemName.ToString());
                eachFilter.ParameterUnit = Unit.None;
                m_ExportableTripParameterList.Add(eachFilter);
            }
            }
            finally
            {
                if (r != null)
                {
                    r.Close();
                    r.Dispose();
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }

            // Runs only after the database work succeeds, so every successful call also resets the
            // device-info list to its ten default entries with Export false.
            DeviceInfoDefault();
        }

        /// <summary>
        /// Sets the default values for the Device information List
        /// </summary>
        private static void DeviceInfoDefault()
        {
            // Clears and refills the shared list in a fixed order, which becomes the insertion
            // order of the device dictionaries and so the order of the device columns.
            m_ExportableDeviceInfoList.Clear();
            DeviceInfoExportFilter deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.EngineFamily;
            // Display names come from CommonViewModel, using the enum name as the key.
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.EngineFamily.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.UnitID;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.UnitID.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.EngineSerialNumber;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.EngineSerialNumber.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.CustomerName;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.CustomerName.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.EcmCode;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.EcmCode.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.CustomerLocation;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.CustomerLocation.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.SCOption;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.SCOption.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.DOOption;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.DOOption.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.EngineModel;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.EngineModel.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);

            deviceParam = new DeviceInfoExportFilter();
            deviceParam.DeviceInfo = DeviceInfoEnum.ExtractionDate;
            deviceParam.DisplayName = CommonViewModel.GetLocalizedContent(DeviceInfoEnum.ExtractionDate.ToString());
            deviceParam.Export = false;
            m_ExportableDeviceInfoList.Add(deviceParam);
        }
        #endregion Methods

    }
}
