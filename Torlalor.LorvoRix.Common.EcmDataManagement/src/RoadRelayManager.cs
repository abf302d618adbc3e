using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4;
using Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5;
using Torlalor.LorvoRix.Common.Logging;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	/// <summary>
	/// Singleton that identifies a connected road relay unit and holds its device information,
	/// feature flags, audit trail and read and write library objects. The instance is created
	/// through Instance and is never rebuilt, so state from one unit stays until LoadRoadRelay or
	/// Dispose replaces it.
	/// </summary>
	public class RoadRelayManager : DeviceManager
	{
		//Read RoadRelay Device
        private static volatile RoadRelayManager uniqueInstance;

        /// <summary>
        /// This object is used to allocate a lock on a static object to ensure
        /// only 1 thread can use the object at any point in time. In other words, 
        /// this keeps 2 threads from creating 2 RoadRelayManager instances
        /// at the same time.
        /// </summary>
        private static Mutex instanceMutex = new Mutex();

		/// <summary>
		/// Replaced as a whole through DeviceInfo rather than edited in place, so that
		/// NotifyPropertyChanged fires for every change.
		/// </summary>
		RoadRelayDeviceInformationStructure m_DeviceInfo;

        private RoadRelayAuditTrail m_RRAuditTrail;

		// device is J1708,
        private static bool m_IsJ1587Connected = false;
        /// <summary>
        /// Static so that UseConnectedRoadRelay can reopen a link with the same device and prefix
        /// after the client id has gone invalid. Set only after a unit answers the ID read in
        /// LoadRoadRelay.
        /// </summary>
        private static byte m_Device;
        private static string m_DevicePrefix = string.Empty;
        /// <summary>
        /// Null until LoadRoadRelay identifies a supported unit.
        /// </summary>
        private RoadRelayFeatureArray m_FeatureArray;

        /// <summary>
        /// Replaced when the unit is identified and again by SelectRoadRelayLibrary. ReadData
        /// returns this field only outside demo mode.
        /// </summary>
        protected ReadEcmData m_ReadEcmData;
        protected WriteEcmData m_WriteEcmData;

        /// <summary>
        /// Native IPCL library used for the device communication
        /// </summary>
        protected internal const string PATH = "IPCL(PC).dll";

		/// <summary>
		/// Provides the static instance of the RoadRelayManager (singleton pattern)
		/// </summary>
		public static RoadRelayManager Instance
		{
			get
			{
				// Double-checked creation. The outer test skips the mutex once the instance
				// exists. The inner test stops a second thread that waited on the mutex from
				// building another instance. The field is volatile so a thread never sees a
				// half-built instance.
				if (uniqueInstance == null)
				{
					bool lockAcquired = instanceMutex.WaitOne();
					if (lockAcquired)
					{
						try
						{
							if (uniqueInstance == null)
							{
								uniqueInstance = new RoadRelayManager();
							}
						}
						finally
						{
							// Released in finally so a throwing constructor does not leave the
							// mutex held and block every later caller.
							instanceMutex.ReleaseMutex();
						}
					}
				}
				
				return uniqueInstance;
			}
		}
		
		/// <summary>
		/// Returns true, if the connected devicehas a J1708 connection. False otherwise
		/// </summary>
        public static bool IsJ1587Connected
		{
			get
			{
				return m_IsJ1587Connected;
			}
			set
			{
				m_IsJ1587Connected = value;
			}
		}
		
		/// <summary>
		/// Provides the last device id used to Open a connection to ECM :Not prefixed.
		/// </summary>
        public static byte Device
		{
			get
			{
				return m_Device;
			}
			set
			{
				m_Device = value;
			}
		}
        /// <summary>
        /// Provides the last known device prefix used for opening a connection. This 
        /// is different from the per user mapping from the device prefix to DLA.
        /// </summary>
        public static string DevicePrefix
        {
            get
            {
                return m_DevicePrefix;
            }
            set
            {
                m_DevicePrefix = value;
            }
        }

        /// <summary>
        /// Audit Trail Manager implementation for RoadRelay device.
        /// </summary>
        public RoadRelayAuditTrail AuditTrail
        {
            get
            {
                return m_RRAuditTrail;
            }
        }

        /// <summary>
        /// Provides the Set /clear functionality for random feature online algorithms
        /// </summary>
        public RoadRelayFeatureArray FeatureArray
		{
			get
			{
				return m_FeatureArray;
			}
		}
		
		/// <summary>
		/// Constructor to initialize to default values
		/// </summary>
		private RoadRelayManager()
			: base()
		{
			m_DeviceInfo = new RoadRelayDeviceInformationStructure();
		}

		/// <summary>
		/// Provides the roadrelay device information
		/// </summary>
		public RoadRelayDeviceInformationStructure DeviceInfo
		{
			get
			{
				return m_DeviceInfo;
			}
			private set
			{
				m_DeviceInfo = value;
				NotifyPropertyChanged("DeviceInfo");
			}
		}

        /// <summary>
        /// Verifies the native IPCL library against its verification file.
        /// Ends the process if the file is missing or the check fails.
        /// </summary>
        private static void DoIntegrityCheck()
        {
            // The verification file is the library name with ".v" added, in the working directory,
            // for example "IPCL(PC).dll.v".
            string libraryPath = PATH;
            string verificationPath = libraryPath;
            verificationPath += ".v";
            try
            {
                if (System.IO.File.Exists(verificationPath))
                {
                    OSWrapper.OSAntiTampering.checkIntegrityByFile(libraryPath, verificationPath);
                }
                else
                {
                    // A missing verification file ends the process at once. Nothing after this
                    // line runs and no exception reaches the caller.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception)
            {
                // Any exception from the check also ends the process, so callers never see a
                // failure from it.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }
       
        /// <summary>
        /// Connects to RR device and reads CalVersion, ProductID...
        /// </summary>
        /// <returns>True if a RoadRelay device was identified, false otherwise</returns>
        public bool LoadRoadRelay(short device, string devicePrefix)
		{
            // Built as a fresh structure and published through DeviceInfo only in
            // ReadLatestAudittrailInformation, so a failed identification leaves the previous
            // unit's information in place.
            RoadRelayDeviceInformationStructure deviceInformation = new RoadRelayDeviceInformationStructure();
			// 80 bytes is the largest single read below, the power-up banner. Every other read
			// reuses this buffer, so each conversion must take only the length it asked for.
			byte[] buffer = new byte[80];
			byte[] bytes = new byte[2];
		    // -1 means no client. TryConnectingWithAvailableSettings also returns -1 on any
		    // failure.
		    sbyte clientId = -1;
            try
            {
                NotifyEcmActivityChanged(EcmActivity.Connecting);

                clientId = TryConnectingWithAvailableSettings(device, devicePrefix);
                // Read again here because the read helper picks J1587 or J1939 from this flag, and
                // it must match the link just opened before the first read.
                IsJ1587Connected = NativeMethods.IsRoadrelayJ1578Connected();

                if (clientId != -1)
                {

                    // A return of 0 means the two-byte ID read succeeded. Any other value goes to
                    // the error branch, which throws.
                    if (NativeMethods.ReadRoadRelayData((byte)clientId, 0, 0, 2, ref bytes) == 0)
                    {
                        // Device and prefix are stored only after the unit answers, so a failed
                        // attempt does not overwrite the last settings that worked.
                        Device = (byte)device;
                        DevicePrefix = devicePrefix;
                        deviceInformation.EcmId = (short)RawDataConverter.ToUInt16(bytes);
                        //Initializing as there is no meaning full VIN in RR...Could be useful while selecting Maintenance OnDemand report, for RR
                        deviceInformation.VehicleIdentificationNumber  = "00000000000000000000";
						
						NotifyEcmActivityChanged(EcmActivity.IdentifyingRoadRelay);

                        // The two supported unit IDs each have their own memory layout. Any other
                        // ID returns false without touching the stored device information.
                        if (deviceInformation.EcmId == 21044) 
						{
							NativeMethods.ReadRoadRelayData((byte)clientId, 4222, 0, 4, ref buffer);
							uint tempValue = RawDataConverter.ToUInt32(buffer);
                            deviceInformation.CalibrationVersionRaw = (int)tempValue;
											
							NativeMethods.ReadRoadRelayData((byte)clientId, 4530, 0, 4, ref buffer);
                            deviceInformation.BootLoaderVersion = (int)RawDataConverter.ToUInt32(buffer);

							//Version for Cal 7.0 or above 
							//Unit ID has been added as of online v7.2.  (Cal version 07.02.01 - 7020400) 
							byte verMajor = (byte)((tempValue & 0xFF000000) >> 24);
							byte verMinor = (byte)((tempValue & 0x0000FF00) >> 8);
							if ((verMajor >= 0x46) && (verMinor >= 0x02))
							{
								NativeMethods.ReadRoadRelayData((byte)clientId, 5636, 0, 10, ref buffer);
                                deviceInformation.UnitID = RawDataConverter.ToString(buffer, 10);
							}
							else
							{
                                // Older calibrations do not hold the unit ID, so the field gets a
                                // fixed placeholder instead of a read.
                                deviceInformation.UnitID = "N/A";
							}

                            NativeMethods.ReadRoadRelayData((byte)clientId, 46, 0, 4, ref buffer);
                            deviceInformation.ModuleSerialNumberRaw = (int)RawDataConverter.ToUInt32(buffer);

							// create an instance of (Librarian-ECM) library
							m_ReadEcmData = new ReadEcmData(new RoadRelay4.Librarian(0, EcmId.RoadRelay4, ProductId.None));

						}
                        else if (deviceInformation.EcmId == ((short)21045))
						{
							//create an instance of (Librarian-ECM) library
							m_ReadEcmData = new ReadEcmData(new RoadRelay5.Librarian(0, EcmId.RoadRelay5, ProductId.None));
							
							NativeMethods.ReadRoadRelayData((byte)clientId, 4222, 0, 4, ref buffer);
							uint tempValue = RawDataConverter.ToUInt32(buffer);
                            deviceInformation.CalibrationVersionRaw = (int)tempValue;

							NativeMethods.ReadRoadRelayData((byte)clientId, 4530, 0, 4, ref buffer);
                            deviceInformation.BootLoaderVersion = (int)RawDataConverter.ToUInt32(buffer);

							NativeMethods.ReadRoadRelayData((byte)clientId, 5636, 0, 10, ref buffer);
                            deviceInformation.UnitID = RawDataConverter.ToString(buffer, 10);

							NativeMethods.ReadRoadRelayData((byte)clientId, 46, 0, 12, ref buffer);
                            // Starts at 0. It becomes -1 if any of the 12 bytes is above 127, and
                            // then ModuleSerialNumber is not set.
                            deviceInformation.ModuleSerialNumberRaw = 0;
							for (int i = 0; i < 12; i++)
							{
								if (buffer[i] > 127)
								{
                                    deviceInformation.ModuleSerialNumberRaw = -1;
									break;
								}
							}
							
							if(deviceInformation.ModuleSerialNumberRaw != -1)
							{
                                deviceInformation.ModuleSerialNumber = RawDataConverter.ToString(buffer, 12);
							}
							// create an instance of (Librarian-ECM) library
							m_ReadEcmData = new ReadEcmData(new RoadRelay5.Librarian(0, EcmId.RoadRelay5, ProductId.None));

						}
						else
						{
							//Identified ID other than RR
							return false;
						}
						// A new feature array starts with all flags cleared. The unit's flags are
						// loaded only when ReadFromECM is called.
						m_FeatureArray = new RoadRelayFeatureArray();

						NativeMethods.ReadRoadRelayData((byte)clientId, 1, 0, 4, ref buffer);
                        deviceInformation.ModulePartNumber = (int)RawDataConverter.ToUInt32(buffer);

						NativeMethods.ReadRoadRelayData((byte)clientId, 5632, 0, 2, ref buffer);
                        deviceInformation.EngineEcmId = (short)RawDataConverter.ToUInt16(buffer);
						
						NativeMethods.ReadRoadRelayData((byte)clientId, 20488, 0, 80, ref buffer);
                        deviceInformation.PowerUpBanner = RawDataConverter.ToString(buffer, 80);
						
						NativeMethods.ReadRoadRelayData((byte)clientId, 6, 0, 10, ref buffer);
                        deviceInformation.EngineSerialNumber = RawDataConverter.ToString(buffer, 10);

                        //Select the related Library
                        SelectRoadRelayLibrary((EcmId)deviceInformation.EcmId, ProductId.None, deviceInformation.CalibrationVersionRaw);

						// Must run after SelectRoadRelayLibrary, because the audit trail reads
						// through ReadData and that now points at the library just selected.
						m_RRAuditTrail = new RoadRelayAuditTrail(Instance.ReadData);
						this.ReadLatestAudittrailInformation(deviceInformation);
						NotifyEcmActivityChanged(EcmActivity.IdentifyingRoadRelay);
					}
					else
					{
                      
						// The native library keeps its last error; read it right away before
						// another native call replaces it.
						IpclErrorInformation errorInfo = new IpclErrorInformation();
                        

						NativeMethods.GetLastErrorInformation(ref errorInfo);
                        throw new IpclException("Error during RoadRelay ID read. Error Type" + errorInfo.ErrorType.ToString(ResourceFileManager.FormatProvider) +
                              "  Error Code: " + errorInfo.ErrorCode.ToString(ResourceFileManager.FormatProvider) +
                              errorInfo.ErrorDescription);
                      
					}
				}
				else
				{
                    
					IpclErrorInformation errorInfo = new IpclErrorInformation();
					

					NativeMethods.GetLastErrorInformation(ref errorInfo);
                    throw new IpclException("Error during RoadRelay Connect. Error Type" + errorInfo.ErrorType.ToString(ResourceFileManager.FormatProvider) +
                              "  Error Code: " + errorInfo.ErrorCode.ToString(ResourceFileManager.FormatProvider) +
                              errorInfo.ErrorDescription);
				}

                // The check runs on success here and again in finally, so it also runs when an
                // exception is thrown.
                DoIntegrityCheck();
				return true;
            }
            finally
            {
                DoIntegrityCheck();
            }
		}


        /// <summary>
        /// Reads information from Audit trail, and sets other Audit trail based properties
        /// 
        /// </summary>
        /// <param name="deviceInformation">Basic device information which would be 
        /// updated based on Audit trail information.</param>
        public void ReadLatestAudittrailInformation(RoadRelayDeviceInformationStructure deviceInformation)
        {
            // Published first so that the fuel factor and clock reads below, which go through
            // Instance, already see the new EcmId.
            DeviceInfo = deviceInformation;
            // Reads the audit trail from the unit before its last-tool fields are copied below.
            m_RRAuditTrail.ReadFromECM();
            deviceInformation.LastToolUsed = m_RRAuditTrail.LastToolUsed;
            deviceInformation.LastPcidUsed = m_RRAuditTrail.LastPCIDUsed;
            // The timestamp epoch depends on the unit type; see ConvertSecondToRTC.
            deviceInformation.LastToolUsedDate = ConvertSecondToRTC(m_RRAuditTrail.LastAuditTrailEntry.TimeStamp,
                                                        deviceInformation.IsRoadRelay5);
            deviceInformation.FaultAdjstFactor = GetFuelAdjustFactor(
                                                      deviceInformation.CalibrationVersionRaw,
                                                      deviceInformation.EcmId);

            //Can be RTC is not supported in the device...hence first time wrapping into try catch.
            try
            {
                // ReadRTC also writes the clock into Instance.DeviceInfo. The final assignment
                // below then replaces that with this structure, which holds the same value.
                deviceInformation.RoadRelayClock = ReadRTC();
            }
            catch
            {
                //Log is not needed
            }
            // Assigned a second time so that property-changed listeners see the audit trail, fuel
            // factor and clock fields.
            DeviceInfo = deviceInformation;
        }

        /// <summary>
		/// Tries to connect to the device repeatedly with last used device ID and device prefix. 
		/// If the operation fails, tries with PC USB and subsequently with default value. 
		/// If the connection fails with all these three attempts, returns an invalid client ID value.  
		/// </summary>
		/// <returns>Client ID if Open RP exution succeeded, INVALID_CLIENTID otherwise</returns>
        public sbyte TryConnectingWithAvailableSettings(short device, string devicePrefix)
		{
			
			sbyte clientId = -1;
			
            try
            {
                // An existing client id is reused without reconnecting, and in that case the J1587
                // flag is left unchanged.
                if (ConnectionManager.Instance.RoadRelayClientId < 0)
				{
					clientId = ConnectionManager.Instance.TryConnectingWithAvailableSettings((byte)device, devicePrefix);

                    if (NativeMethods.IsRoadrelayJ1578Connected())
                    {
                        IsJ1587Connected = true;
                    }
                    else
                    {
                        IsJ1587Connected = false;
                    }
				}
				else
				{
					clientId = ConnectionManager.Instance.RoadRelayClientId;
				}
			}
			catch
			{

			}
			// Every exception is swallowed above. Callers can only tell a failure by the return
			// value -1.
			DoIntegrityCheck();
			return clientId;
		}

        /// <summary>
        /// Reopens the link if needed, then reads 80 bytes of banner into the 100-byte buffer and
        /// publishes the result through DeviceInfo.
        /// </summary>
        public void ReadPowerUpBanner()
        {
            byte[] buffer = new byte[100];
            UseConnectedRoadRelay();

            RoadRelayDeviceInformationStructure rrDeviceInfo = DeviceInfo;
            ReadData.ReadRRData(20488, 0, 80, ref buffer);
            rrDeviceInfo.PowerUpBanner = RawDataConverter.ToString(buffer, 80);
            DeviceInfo = rrDeviceInfo;
        }

        /// <summary>
        /// Writes the RTC data to the device, if licensed. 
        /// If not licensed will not write.
        /// </summary>
        /// <param name="isLicensed"></param>
        /// <returns>True if the clock was written, false otherwise</returns>
        public static bool WriteRTC(bool isLicensed)
        {
            try
            {
                if (isLicensed)
                {
                    // The clock is written in UTC, and the year as two digits. For example, 2024
                    // is stored as 24. ReadRTC adds 2000 or 1900 back.
                    DateTime date = DateTime.Now;
                    date = date.ToUniversalTime();

                    // Turned off before the trim records are set, so writing the clock does not
                    // add an audit trail entry.
                    Instance.WriteEcmData.WriteAuditTrail = false;
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Year, (date.Year % 100));
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Month, date.Month);
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Day, date.Day);
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Hour, date.Hour);
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Minute, date.Minute);
                    Instance.LibraryInterface.TrimData.SetTrimRecord(SystemName.RTC_Second, date.Second);

                    // The six values set above reach the unit only here. If this throws, the
                    // method logs the error, returns false and DeviceInfo keeps the old clock.
                    Instance.WriteEcmData.WriteEcmTrimDataRR(false);

                    RoadRelayDeviceInformationStructure rrDeviceInfo = Instance.DeviceInfo;
                    rrDeviceInfo.RoadRelayClock = date;
                    Instance.DeviceInfo = rrDeviceInfo;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, "ReadRoadRelayData.cs: WriteRTC failed." + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }
        /// <summary>
        /// Returns the open client id, or tries to reopen with the last device and prefix. A J1587
        /// link is tried up to three times and a J1939 link once. A result below 0 means no link.
        /// </summary>
        internal sbyte UseConnectedRoadRelay()
        {
            sbyte roadRelayClientId = ConnectionManager.Instance.RoadRelayClientId;
            if (roadRelayClientId < 0)
            {
                if (IsJ1587Connected)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        roadRelayClientId = ConnectionManager.Instance.ActivateRoadRelay1587(Device, DevicePrefix);
                        if (roadRelayClientId >= 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    roadRelayClientId = ConnectionManager.Instance.ActivateRoadRelay1939(Device, DevicePrefix);
                }
            }

            return roadRelayClientId;
        }

		/// <summary>
		///  Reads the total year,month,day,hour,minute,second values from EEPROM and stores it on to the
		///  date time object in the present culture.
		/// </summary>
		/// <returns>Date Time object - Converted from Active ECM Trim Index .</returns>
		public static DateTime ReadRTC()
		{
			try
			{
				double minLimit = 0;
				double maxLimit = 0;
				double year = 0.0;
				double month = 0.0;
				double day = 0.0;
				double hour = 0.0;
				double minute = 0.0;
				double second = 0.0;

				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Year, ref year, ref minLimit, ref maxLimit);
				// The unit holds a two-digit year. Units with ID 21044 map 96–99 to the 1900s and
				// all other years to the 2000s; other units always add 2000.
				int Year = Convert.ToInt32(year);
				if(Instance.DeviceInfo.EcmId != 21044)
				{
					Year += 2000;
				}
				else  // RR4
				{
					if(Year >= 96 && Year <= 99)	// year must be 96, 97, 98, 99 (+1900)
					{
						Year += 1900;
					}
					else
					{
						Year += 2000;
					}
				}
				year = Year;

				//Month - could be 1..12
				minLimit = 1;
				maxLimit = 12;
				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Month, ref month, ref minLimit, ref maxLimit);
				
				//Days - could be 1..31
				minLimit = 0;
				maxLimit = 0;
				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Day, ref day, ref minLimit, ref maxLimit);

				//Hr - could be 0..23
				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Hour, ref hour, ref minLimit, ref maxLimit);

				//Minute - could be 0..59
				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Minute, ref minute, ref minLimit, ref maxLimit);

				//Second - could be 0..59
				Instance.ReadData.ReadEcmTrimData(SystemName.RTC_Second, ref second, ref minLimit, ref maxLimit);

                // Out-of-range values, such as month 0 or day 31 in a 30-day month, make this
                // constructor throw. The catch below wraps that in a plain Exception that carries
                // only the message.
                DateTime rtc = new DateTime(Year, Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour),
                      Convert.ToInt32(minute), Convert.ToInt32(second), DateTimeKind.Utc);

                RoadRelayDeviceInformationStructure deviceInformation = Instance.DeviceInfo;
                deviceInformation.RoadRelayClock = rtc;
                Instance.DeviceInfo = deviceInformation;
                return rtc;
            }
            catch (Exception exception)
            {
				throw new Exception("PowerSpec failed to Read RTC. " + exception.Message);
			}
		}

        /// <summary>
        /// Converts Audittrail time stamp in Seconds to date object
        /// </summary>
        /// <param name="inputSeconds">seconds since beginning of 1996 (2008 for RoadRelay5)</param>
        /// <returns></returns>
        public static DateTime ConvertSecondToRTC(long inputSeconds, bool isRoadRelay5)
        {
            // The timestamp is in seconds, but all of the counting below is in minutes. 527040
            // minutes is a 366-day year and 525600 a 365-day year. Both base years are leap years,
            // so the first pass always subtracts 527040.
            long numSPerFourYear, temp;
            int numDayOfMonth = 0; //Leap year or not
            int yr = isRoadRelay5 ? 2008 : 1996;

            numSPerFourYear = 527040;      //minutes in a leap year

            int hours = 0, minutes = 0, seconds = 0, date = 0, month = 0, year = 0;
            long monthDay;
            long[,] dayARR = new long[2, 14] { {0,  0, 31,59,90,120,151,181,212,243,273,304,334,365      },
                                              {0,  0, 31,60,91,121,152,182,213,244,274,305,335,366     }
            };

            // This holds minutes, not days. For example, 90061 seconds on a RoadRelay5 unit gives
            // 1501 minutes. That is less than one year, so the year stays 2008, a leap year. Day 1
            // is before the February entry, so the month is January. The day is 1501 / 1440 + 1 =
            // 2, and 61 minutes remain, giving 01:01. The seconds are 90061 % 60 = 1. The result
            // is 2008-01-02 01:01:01 UTC.
            long totalDays = inputSeconds / 60;

            while (totalDays >= numSPerFourYear)    //minutes counter exceeds the current year
            {
                yr++;                         //increase year to the current year
                totalDays -= numSPerFourYear;          //total minutes for the year

                // After the year is advanced, the length of the new year decides how many minutes
                // the next pass subtracts.
                if (((yr % 4 == 0) && (yr % 100 != 0))
                    || (yr % 400 == 0))						//Leap year
                    numSPerFourYear = 527040;
                else
                    numSPerFourYear = 525600;
            }

            //If current year is leap year then first index of arrDay = 1
            if (((yr % 4 == 0) && (yr % 100 != 0))
                || (yr % 400 == 0))
                numDayOfMonth = 1;
            else
                numDayOfMonth = 0;


            monthDay = totalDays / 1440;  //1440 minutes contain  24 hours
            int i = 1;
            // Each row holds the cumulative days before each month, with month m at index m and a
            // leading 0 so that indexes start at 1. The row for leap years is off by one from
            // March on. Index 13 is the whole year, which stops the search at December.
            while (dayARR[numDayOfMonth, i + 1] <= monthDay)
                i++;       //find the current month from total days

            totalDays -= dayARR[numDayOfMonth, i] * 1440;      //subtract total minutes from  month to day
            // Only the last two digits are kept and then widened again, with 96–99 as the 1900s,
            // the same as ReadRTC.
            year = Convert.ToInt16((yr % 100));
            if (year == 96 || year == 97 || year == 98 || year == 99)
                year = 1900 + year;
            else
                year = 2000 + year;
            month = i;
            date = Convert.ToInt16(totalDays / 1440 + 1);  // remaining minutes are converted to days
            totalDays = totalDays % 1440;
            hours = Convert.ToInt16(totalDays / 60);
            minutes = Convert.ToInt16(totalDays % 60);
            // The seconds are taken straight from the input, because the minute count above drops
            // them.
            seconds = Convert.ToInt16(inputSeconds % 60);


            return new DateTime(year, Convert.ToInt32(month), Convert.ToInt32(date), Convert.ToInt32(hours), Convert.ToInt32(minutes), Convert.ToInt32(seconds), DateTimeKind.Utc);

        }

        private string GetFuelAdjustFactor(int calibrationVersion, short ecmId)
        {
            string fuelAdjFactorString = "";
            // Any read or conversion failure, and any unit that does not qualify, gives "N/A"
            // rather than an exception.
            if (NeedFuelAdjFactor(calibrationVersion, ecmId)) //get value from ECM
            {
                double nFractalTypeEnum = 0;
                double minLimit = 0;
                double maxLimit = 0;
                try
                {
                    Instance.ReadData.ReadEcmTrimData(SystemName.Fuel_Adjustment_Factor, ref nFractalTypeEnum, ref minLimit, ref maxLimit);
                    double adjFactor = Convert.ToDouble(nFractalTypeEnum.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    // The raw value is in hundredths. For example, 9850 becomes 98.5. The final
                    // ToString uses the current culture, so the decimal separator follows the
                    // machine settings.
                    adjFactor = Math.Round (adjFactor/100, 2); //convert to percentage
                    fuelAdjFactorString = adjFactor.ToString();
                }
                catch
                {
                    fuelAdjFactorString = "N/A";
                }
            }
            else
                fuelAdjFactorString = "N/A";
            return fuelAdjFactorString;
        }

        /// <summary>
        /// Units with ID 21045 always qualify. Other units qualify only when the top byte of the
        /// version is 70 or more and bits 8–11 are 4 or more. For example, 0x46000400 qualifies,
        /// while 0x46000300 and 0x45000900 do not.
        /// </summary>
        public static bool NeedFuelAdjFactor(int ver, short moduleId)
        {
            int tempVersion = ver;
            if (moduleId == 21045)
                return true;
            else
            {
                //get off megor version as PC tool does
                tempVersion >>= 24;
                if (tempVersion < 70)
                    return false; //deal with 6.9 or less  
                else
                {
                    tempVersion = (ver >> 8) & 0xF;
                    if (tempVersion >= 4)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
		/// Creates a specific object to perform ECM read and write operations after reading the attached ECM type.
		/// </summary>
		public void SelectRoadRelayLibrary(EcmId module, ProductId productId, long phase)
		{
			
			// An ID other than the two handled cases leaves the library null, and the read and
			// write objects below are then built around null.
			m_Library = null;
			
			// identify the ECM type
			switch (module)
			{
                case EcmId.RoadRelay4:
					{
						m_Library = new RoadRelay4.Librarian(phase, module, productId);
					}

                    break;
                case EcmId.RoadRelay5:
					{
						m_Library = new RoadRelay5.Librarian((long)phase, module, productId);
					}

                    break;
			}// switch

            m_ReadEcmData = new ReadEcmData(m_Library);
			m_WriteEcmData = new WriteEcmData(m_Library);
		}

		#region IDisposable Members

		/// <summary>
		/// To Dispose off the unmanaged resources
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing).
			Dispose(true);
           
			GC.SuppressFinalize(this);
		}
		#endregion
		/// <summary>
		/// Destructor to finalize the object
		/// </summary>
		~RoadRelayManager()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			Dispose(false);
		}

		/// <summary>
		/// Dispose method to dispose off the managed and unmanaged objects
		/// </summary>
		/// <param name="disposing"></param>
		private void Dispose(bool disposing)
		{
            
			// Only the managed resource manager is released when called from the finalizer. The
			// rest always runs.
			if (disposing == true)
			{
                // Free managed resources
                if (m_ResourceManager != null)
				{
					m_ResourceManager.ReleaseAllResources();
					m_ResourceManager = null;
				}
            }
	        if (m_ReadEcmData != null && m_ReadEcmData.ClientId >= 0)
	        {
	            m_ReadEcmData.Dispose();
	        }
	        // Writes through Instance, not this, and raises the property-changed and shutdown
	        // notifications even during finalization.
	        Instance.DeviceInfo = new RoadRelayDeviceInformationStructure();
			if (Instance.LibraryInterface != null)
			{
				Instance.LibraryInterface.Dispose();
				m_Library = null;
			}
			NotifyEcmActivityChanged(EcmActivity.EcmManagerShutDown);
		}
        
		/// <summary>
		/// Provides the last used Read Ecm Object. If operations are in Demo Mode, a new (Librarian)Ecm object is returned.
		/// </summary>
        public ReadEcmData ReadData
        {
            get
            {
                // Demo mode returns a new object on every call, so state set on one result, such
                // as WriteAuditTrail in WriteRTC, does not carry over to the next call.
                if (DemoMode)
                {
                    return new ReadEcmData(new RoadRelay5.Librarian(21221L, EcmId.CORE2, ProductId.ISX_BBZ));
                }
                else
                {
                    return m_ReadEcmData;
                }
            }
        }
        /// <summary>
		/// Provides the last used Write Ecm Object.If operations are in Demo Mode, a new (Librarian)Ecm object is returned.
		/// </summary>
        public WriteEcmData WriteEcmData
        {
            get
            {
                if (DemoMode)
                {
                    return new WriteEcmData(new RoadRelay5.Librarian(21221L, EcmId.CORE2, ProductId.ISX_BBZ));
                }
                else
                {
                    return m_WriteEcmData;
                }
            }
        }

        /// <summary>
        /// Native calls into the IPCL library
        /// </summary>
        protected class NativeMethods
        {
            [DllImport(PATH, EntryPoint = "IdentifyDevice", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte IdentifyDevice(string devicePrefix, short dlaChannelId, ref DeviceInformationStructure di);

            [DllImport(PATH, EntryPoint = "GetModuleId", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetModuleId(byte[] moduleIdBuffer, string devicePrefix, int deviceId);

            [DllImport(PATH, EntryPoint = "GetProductIdCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetProductIdCpp(byte[] productIdBuffer, string dvicePrefix, int channelId);

            [DllImport(PATH, EntryPoint = "GetApplicationIdCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetApplicationIdCpp(byte[] appIdBuffer, string devicePrefix, int channelId);

            [DllImport(PATH, EntryPoint = "GetSoftwarePhaseCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetSoftwarePhaseCpp(byte[] appIdBuffer, string devicePrefix, int channelId, [MarshalAs(UnmanagedType.Bool)] bool isCm500);

            [DllImport(PATH, EntryPoint = "RP1210OpenConnection", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte RP1210OpenConnection(short device, string devicePrefix, short protocol, int txBufferSize, int rxBufferSize, short packetizingInMessages);

            [DllImport(PATH, EntryPoint = "RP1210CloseConnection")]
            public static extern byte RP1210CloseConnection(short clientId);

            [DllImport(PATH, EntryPoint = "GetLastErrorInformation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetLastErrorInformation(ref IpclErrorInformation error);

            [DllImport(PATH, EntryPoint = "ReadSyncData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int ReadSyncData(byte clientId, string strParamName, byte[] value, int bufferSize, int timeoutMsec);

            [DllImport(PATH, EntryPoint = "ReadRoadRelay1939Data", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte ReadRoadRelay1939Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

            [DllImport(PATH, EntryPoint = "ReadRoadRelay1587Data", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte ReadRoadRelay1587Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

            [DllImport(PATH, EntryPoint = "ClipOpenConnection", CharSet = CharSet.Ansi)]
            public static extern byte ClipOpenConnection(byte loader, short deviceId, byte encryptionLevel, string devicePrefix, string configurationUrl, string applicationPath, byte[] toolContext, int toolContextLength);

            [DllImport(PATH, EntryPoint = "CloseConnection")]
            public static extern sbyte CloseConnection(byte clientId);

            [DllImport(PATH, EntryPoint = "ShutDownIpcl")]
            public static extern void ShutDownIpcl();

            [DllImport(PATH, EntryPoint = "IsRoadrelayJ1578Connected", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool IsRoadrelayJ1578Connected();

            private NativeMethods()
            {
            }

            /// <summary>
            /// Reads RoadRelay data over J1587 or J1939, depending on the connected data link
            /// </summary>
            public static byte ReadRoadRelayData(byte clientId, short ntn, short offset, short length, ref byte[] dataBuffer)
            {
                // The link type is chosen from the static flag for each call, so the flag must
                // match the open client or the request goes over the wrong protocol.
                if (RoadRelayManager.IsJ1587Connected)
                {
                    return ReadRoadRelay1587Data(clientId, ntn, offset, length, dataBuffer);
                }
                return ReadRoadRelay1939Data(clientId, ntn, offset, length, dataBuffer);
            }
        }

        /// <summary>
		/// Structure containing the IPCL error information
		/// </summary>
		public struct IpclErrorInformation
		{
			private short m_ErrorType;
			private short m_ErrorCode;
			/// <summary>
			/// Marshalled as a fixed 2560-character field inline in the native structure, so this
			/// size must match the native layout.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2560)]
			private string m_ErrorDescription;

			public short ErrorType
			{
				get
				{
					return m_ErrorType;
				}
				set
				{
					m_ErrorType = value;
				}
			}
			public short ErrorCode
			{
				get
				{
					return m_ErrorCode;
				}
				set
				{
					m_ErrorCode = value;
				}
			}
			public string ErrorDescription
			{
				get
				{
					return m_ErrorDescription;
				}
				set
				{
					m_ErrorDescription = value;
				}
			}
		}
    }
    /// <summary>
    /// Description of RoadRelayFeatureArray.
    /// </summary>
    public class RoadRelayFeatureArray
    {
        /// <summary>
        /// Four bytes hold 32 enable bits in reverse byte order: bits 0–7 are in byte 3 and bits
        /// 24–31 in byte 0.
        /// </summary>
        private byte[] m_AlgorithmEnableFlags = new byte[4];

        /// <summary>
        /// Default Constructor to initialize the 4 bytes array
        /// </summary>
        public RoadRelayFeatureArray()
        {
            // initialize the array (just in case)
            for (int index = 0; index < m_AlgorithmEnableFlags.Length; index++)
            {
                m_AlgorithmEnableFlags[index] = 0;
            }
        }

        /// <summary>
        /// Return the enable bit feature from Feature set array.
        /// Pack enable bit in 32 bit
        /// 
        /// </summary>
        /// <param name="enableBit"></param>
        /// <param name="byteNumber"></param>
        /// <param name="bitNumber"></param>
        internal void UnpackFeatureEnableBit(int enableBit, out ushort byteNumber, out ushort bitNumber)
        {
            // For example, enable bit 10 gives byte 10 / 8 = 1, reversed to index 2. The offset is
            // 10 - 8 = 2, so the mask is 0x04.
            byteNumber = (ushort)(enableBit / 8);
            byteNumber = (ushort)(3 - byteNumber);
            ushort bitOffset = (ushort)(enableBit - 8 * (3 - byteNumber));
            bitNumber = (ushort)(1 << (int) bitOffset);
        }
        /// <summary>
        /// Reads the Feature array bytes from the OEM location to the local array.
        /// </summary>
        public int ReadFromECM()
        {
            // Reads the same four bytes at location 2048 that WriteToECM writes. The clientId
            // passed to WriteToECM is not used; both go through Instance.
            return RoadRelayManager.Instance.ReadData.ReadRRData(2048, 0, 4, 
                                                          ref m_AlgorithmEnableFlags);
        }

        /// <summary>
        /// Writes the local feature set array bytes to the ECM. 
        /// </summary>
        /// <param name="clientId">ClientId to identify the ECM device.</param>
        public void WriteToECM( sbyte clientId )
        {
            RoadRelayManager.Instance.WriteEcmData.WriteRRData(2048, 0, 4, 
                m_AlgorithmEnableFlags);
        }
        /// <summary>
        /// To Read the feature byte wise from the array.
        /// </summary>
        /// <param name="pFeature">FeatureInformation object containing the bit information about the feature.</param>
        /// <returns>True, if the requested feature is available. False otherwise</returns>
        public bool IsEnabled(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            return ((m_AlgorithmEnableFlags[byteNumber] & bitNumber) != 0);
        }
        /// <summary>
        /// To Enable the feature in the bit block
        /// </summary>
        /// <param name="pFeature">FeatureInformation object containing the bit information about the feature.</param>
        public void SetEnable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            // Changes only the local copy. The unit is updated only by WriteToECM.
            m_AlgorithmEnableFlags[byteNumber] |= (byte)bitNumber;
        }

        /// <summary>
        /// To Diable the feature in  the bit block
        /// </summary>
        /// <param name="pFeature">FeatureInformation object containing the bit information about the feature.</param>
        public void ClearEnable(FeatureStructure pFeature)
        {
            ushort byteNumber, bitNumber;
            UnpackEnableBit(pFeature.EnableBit, out byteNumber, out bitNumber);
            m_AlgorithmEnableFlags[byteNumber] &= (byte)(~bitNumber);
        }
        /// <summary>
        /// To find the byte and bit of an enable bit in the bit block
        /// </summary>
        /// <param name="enableBit">enableBit details</param>
        /// <param name="byteNumber">byteNumber for enabled bit</param>
        /// <param name="bitNumber">enabled bit number</param>
        private void UnpackEnableBit(int enableBit, out ushort byteNumber, out ushort bitNumber)
        {
            // Same mapping as UnpackFeatureEnableBit; keep the two identical so that reads and
            // writes agree on bit positions.
            byteNumber = (ushort)(enableBit / 8);
            byteNumber = (ushort)(3 - byteNumber);
            ushort bitOffset = (ushort)(enableBit - 8 * (3 - byteNumber));
            bitNumber = (ushort)(1 << (int) bitOffset);
        }
    }

}
