/*
 * Wraps the native IPCL library in instance methods. Most of them pass the stored ClientId, turn a
 * -1 result into an IpclException carrying the library's last error description, and call
 * VerifyIpclIntegrity around the native call. Road relay reads and writes instead use
 * ConnectionManager's road relay client id. They choose the J1587 or J1939 entry point from
 * RoadRelayManager.IsJ1587Connected and make up to three attempts. Setting Listener hands the
 * response callback to the library, while m_Listener keeps that delegate reachable from managed
 * code. ConnectionString builds a SQL Server Compact connection string from the ECM database file
 * when that file exists.
 */
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.Exceptions;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
	#region EcmDatabase Class
	/// <summary>
	/// EcmDatabase class is a class that wraps the IPCL functionalities.
	/// </summary>
	[CLSCompliant(true)]
	public class EcmDatabaseClass
	{

		#region PInvoke declerations
		/// <summary>
		/// Declarations of the IPCL DLL's exports, all cdecl. The wrappers below treat -1 (or false
		/// for the road relay writes) as failure and then read GetLastErrorInformation for the
		/// message.
		/// </summary>
		private static class NativeMethods
		{
			/// <summary>
			/// Also the base of the signature file name: VerifyIpclIntegrity appends ".v" and
			/// checks "IPCL(PC).dll.v".
			/// </summary>
			internal const string PATH = "IPCL(PC).dll";

			[DllImport(PATH, EntryPoint = "ReadSyncData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern int ReadSyncData(byte clientId, string strParamName, byte[] value, int bufferSize, int timeoutMsec);

			[DllImport(PATH, EntryPoint = "ReadSyncArrayData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern int ReadSyncArrayData(byte clientId, string strParamName, byte[] value, ref int elementCount, int bufferSize);

			[DllImport(PATH, EntryPoint = "ReadMultipleData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern int ReadMultipleData(byte clientId, string[] strParamNames, int numberOfNames, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] handles, int timeoutMsec);

			[DllImport(PATH, EntryPoint = "WriteData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte WriteData(byte clientId, string paramName, byte[] newValue, short newValueLength);

			[DllImport(PATH, EntryPoint = "WriteMultipleData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte WriteMultipleData(byte clientId, string[] systemNameArray, int numberOfParameters, byte[] newValues, short[] parameterLengthArray);

			[DllImport(PATH, EntryPoint = "ExecuteOperation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte ExecuteOperation(byte clientId, string operation, byte[] inputArgs, int inputArgsLength);

			[DllImport(PATH, EntryPoint = "GetData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte GetData(int requestID, byte[] data, ref short length);

			[DllImport(PATH, EntryPoint = "GetDataEx", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte GetDataEx(int requestId, byte clientId, ref short parameterCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] handles, short[] length, byte[] data);

			[DllImport(PATH, EntryPoint = "GetLastErrorInformation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern void GetLastErrorInformation(ref EcmManager.IpclErrorInformation error);

			/// <summary>
			/// The library keeps the delegate passed here. The only managed reference to it is
			/// m_Listener, so that field must stay set while callbacks can arrive.
			/// </summary>
			[DllImport(PATH, EntryPoint = "SetInstructionListener", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern void SetInstructionListener(Torlalor.LorvoRix.Common.EcmDataManagement.ResponseCallback cb);
		

			/// <summary>
			/// Process-wide flag read only by ReadRoadRelayData in this class. The instance methods
			/// consult RoadRelayManager.IsJ1587Connected instead, so setting this flag does not
			/// change their protocol choice.
			/// </summary>
			static bool m_IsJ1587Connected = false;
			public static bool IsJ1587Connected
				{
				get { return m_IsJ1587Connected; }
				set { m_IsJ1587Connected = value; }
				}

			[DllImport(PATH, EntryPoint = "ReadRoadRelay1939Data", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte ReadRoadRelay1939Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

			[DllImport(PATH, EntryPoint = "ReadRoadRelay1587Data", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern sbyte ReadRoadRelay1587Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

			[DllImport(PATH, EntryPoint = "WriteRoadRelay1939Data", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
			public static extern bool WriteRoadRelay1939Data(byte clientId, short ntn, short offset, short length, byte[] data);

			[DllImport(PATH, EntryPoint = "WriteRoadRelay1587Data", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
			public static extern bool WriteRoadRelay1587Data(byte clientId, short ntn, ushort offset, short length, byte[] data);

			public static sbyte ReadRoadRelayData(byte clientId, short ntn, short offset, short length, Byte[] dataBuffer)
				{
				if (IsJ1587Connected)
					return ReadRoadRelay1587Data(clientId, ntn, offset, length, dataBuffer);
				else
					return ReadRoadRelay1587Data(clientId, ntn, offset, length, dataBuffer);
				}
			}
	#endregion PInvoke declerations

		#region IpclCommands
		/// <summary>
		/// Operation names passed as the operation string to ExecuteOperation.
		/// </summary>
		protected const String SET_PASSORD_OPERATION = "setPassword";
		protected const String VALIDATE_PASSWORD = "validatePassword";
		protected const String SAVE_CHANGES = "saveChanges";
		protected const String CANCEL_CHANGES = "cancelChanges";
		protected const String RESET_TIRE_WEAR = "resetTireWear";
		protected const String REQUEST_CHANGE_LOCK = "requestChangeLock";
		protected const String RELEASE_CHANGE_LOCK = "releaseChangeLock";
		protected const String RESET_TRIP_INFO = "resetTripInfo";
		protected const String RESET_MONITOR = "resetOCM";
		protected const String RESET_FAULTS = "eraseEcmFaults";
		protected const String RESET_CPP_FAULTS = "CPP_ERASE_INACT_FAULTS";
		protected const String RESET_DUTY_CYCLE = "clearDcShortTermMap";
		#endregion IpclCommands

		#region Constructor
		public EcmDatabaseClass()
		{
			}
		#endregion Constructor

		#region Private Member Variables
		/// <summary>
		/// Register Callback method to receive ECM Responses
		/// </summary>
		private ResponseCallback m_Listener;

        /// <summary>
		/// Unique Id for the client.
		/// </summary>
		private byte m_ClientId;

		/// <summary>
		/// Private object used to acquire lock
		/// </summary>
		private Object synch = new Object();
		#endregion Private Member Variables

		#region Integrity Check
		/// <summary>
		/// Verifies the integrity of the IPCL library against its signature file; terminates the process if it cannot be verified.
		/// </summary>
		private static void VerifyIpclIntegrity()
		{
			string libraryPath = NativeMethods.PATH;
			string signaturePath = libraryPath;
			signaturePath += ".v";
			try
			{
				// A missing signature file ends the process at once; callers never see an error
				// returned.
				if (File.Exists(signaturePath))
				{
					// ConnectionManager.IPCLBTIVvalidated caches a successful check process-wide,
					// so checkIntegrityByFile runs once. Later calls still test that the signature
					// file exists.
					if (!ConnectionManager.IPCLBTIVvalidated)
					{
						OSWrapper.OSAntiTampering.checkIntegrityByFile(libraryPath, signaturePath);
						ConnectionManager.IPCLBTIVvalidated = true;
					}
				}
				else
				{
					Process.GetCurrentProcess().Kill();
				}
			}
			catch (Exception)
			{
				// Any exception raised during the check also ends the process instead of
				// propagating to the caller.
				Process.GetCurrentProcess().Kill();
			}
		}
		#endregion Integrity Check

		#region Properties
		/// <summary>
		/// Instruction listener.
		/// </summary>
		public ResponseCallback Listener
		{
			get
			{
				return m_Listener;
			}
			set
			{
				// Storing the delegate here keeps it from being garbage collected while the native
				// library may still call it.
				m_Listener = value; //response listener location
                // Verification precedes registration, so a check that kills the process does so
                // before the callback reaches the library.
                VerifyIpclIntegrity();
				NativeMethods.SetInstructionListener(m_Listener);
            }
		}

		/// <summary>
		/// Unique Id for the client.
		/// </summary>
		public byte ClientId
		{
			get { return m_ClientId; }
			set { m_ClientId = value; }
		}

		#endregion Properties

		#region Methods

		#region Read/Write Methods


        /// <summary>
        /// Reads Road Relay data into the data buffer.
        /// </summary>
        /// <param name="ntn"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <param name="dataBuffer"></param>
        /// <returns></returns>
        internal int ReadRRData(short ntn, short offset, short length, ref byte[] dataBuffer)
			{
			// Serializes road relay reads on this instance. WriteRRData does not take this lock,
			// so a write can run alongside a read.
			lock (synch)
				{
				sbyte retVal = -1;
				// Road relay calls use this id, cast to byte, rather than ClientId.
				sbyte roadRelayID = ConnectionManager.Instance.RoadRelayClientId;
				int retrycount = -1;
				if (RoadRelayManager.IsJ1587Connected)
					{
					// J1587 reads longer than 250 bytes are split into 250-byte chunks plus a
					// tail. Shorter J1587 reads and all J1939 reads use one call.
					if (length > 250)
						{
						//1587 has a hard restriction
						int maxCount = (length / 250);

						// tempOffset is both the ECM offset and the destination index in
						// dataBuffer, so dataBuffer must hold at least offset + length bytes.
						short tempOffset = offset;
						for (int ix = 1; ix <= maxCount; ix++)
							{
							byte[] tempBuffer = new Byte[256];

							//read 250 into the dataBuffer
							for (retrycount = 0; (retrycount < 3); retrycount++)
								{
								// Each chunk gets up to three attempts, with a 20 ms pause after
								// each failed one.
								retVal = NativeMethods.ReadRoadRelay1587Data((byte)roadRelayID, ntn, tempOffset, 250, tempBuffer);
								VerifyIpclIntegrity();
								if (retVal > -1)
									break;
								//sleep for a bit
								System.Threading.Thread.Sleep(20);
								}
							// If every attempt for any full chunk fails, the whole read stops with
							// the library's error text.
							if (retVal == -1)
								{
								EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
								NativeMethods.GetLastErrorInformation(ref error);
								VerifyIpclIntegrity();
								throw new IpclException(error.ErrorDescription);
								}
							//copy the data from the tempBuffer to the correct place in the dataBuffer
							Array.Copy(tempBuffer, 0, dataBuffer, tempOffset, 250);
							//increment this so we start in the correct place next time
							tempOffset += 250;
							}
						//if the length is not evenly divisible with 250, we need to grab the last remaining bytes
						if (offset != 0)
							{
							// Turns length into an end position so it can be compared with the
							// absolute tempOffset. Example: offset 100, length 600 gives end 700;
							// after two chunks tempOffset is 600, so 100 bytes remain.
							length = (short)(offset + length);
							}
						int remainingBytesToRead = length - tempOffset;
						Byte[] lastBuffer = new Byte[256];
						for (; (retrycount < 3); retrycount++)
							{
							retVal = NativeMethods.ReadRoadRelay1587Data((byte)roadRelayID, ntn, tempOffset, (short)remainingBytesToRead, lastBuffer);
							VerifyIpclIntegrity();
							//sleep for a bit
							System.Threading.Thread.Sleep(20);
							if (retVal > -1)
								break;
							//sleep for a bit
							System.Threading.Thread.Sleep(20);
							}
						// Tail bytes land right after the last chunk. If the tail read failed,
						// retVal stays -1 and the check after the protocol branches throws.
						Array.Copy(lastBuffer, 0, dataBuffer, tempOffset, remainingBytesToRead);


						} //if more than 250 Bytes
					else
						{
						// Short J1587 reads go straight into dataBuffer in one call, with up to
						// three attempts and 20 ms between failures.
						for (retrycount = 0; (retrycount < 3); retrycount++)
							{
							retVal = NativeMethods.ReadRoadRelay1587Data((byte)roadRelayID, ntn, offset, length, dataBuffer);
							VerifyIpclIntegrity();
							if (retVal > -1)
								break;
							//sleep for a bit
							System.Threading.Thread.Sleep(20);
							}
						}
					} //if j1587 is connected

				else //j1939 is connected
					{
					// J1939 reads have no 250-byte split and retry at once, with no pause.
					for (retrycount = 0; (retrycount < 3); retrycount++)
						{
						retVal = NativeMethods.ReadRoadRelay1939Data((byte)roadRelayID, ntn, offset, length, dataBuffer);
						VerifyIpclIntegrity();
						if (retVal > -1)
							break;
						}
					} //else j1939 is connected
				// Only -1 counts as failure. For chunked reads, the returned value is the tail
				// call's status.
				if (retVal == -1)
					{
					EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
					NativeMethods.GetLastErrorInformation(ref error);
					VerifyIpclIntegrity();
					throw new IpclException(error.ErrorDescription);
					}
				return retVal;
				} //lock done
			}


        internal void WriteRRData(short ntn, short offset, short length, byte[] data)
			{
			// Writes follow the same protocol choice and three attempts as reads. Each sends the
			// whole length in one call, with no chunking.
			sbyte roadRelayID = ConnectionManager.Instance.RoadRelayClientId;
			bool retVal = false;
			int retrycount;
			if (RoadRelayManager.IsJ1587Connected)
				{
				for (retrycount = 0; retrycount < 3; ++retrycount)
					{
					// offset is reinterpreted as ushort for the J1587 export, so a short of -1
					// arrives as 65535.
					retVal = NativeMethods.WriteRoadRelay1587Data((byte)roadRelayID, ntn, (ushort)offset, length, data);
					VerifyIpclIntegrity();
					//sleep for a bit
					System.Threading.Thread.Sleep(20);
					if (retVal == true)
						break;
					//sleep for a bit
					System.Threading.Thread.Sleep(20);
					}
				}
			else
				{
				//J1939 by default
				for (retrycount = 0; retrycount < 3; ++retrycount)
					{
					retVal = NativeMethods.WriteRoadRelay1939Data((byte)roadRelayID, ntn, offset, length, data);
					VerifyIpclIntegrity();
					if (retVal == true)
						break;
					}
				}
			// A false result after all attempts raises IpclException with the library's last error
			// text.
			if (!retVal)
				{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				VerifyIpclIntegrity();
				throw new IpclException(error.ErrorDescription);
				}
			}

		internal void GetLastErrorInformation(ref EcmManager.IpclErrorInformation error)
			{
			NativeMethods.GetLastErrorInformation(ref error);
			VerifyIpclIntegrity();
			}
		#endregion Read/Write Methods

		#region Instruction Methods

		/// <summary>
		/// Calls IPCL GetDataEx.
		/// </summary>
		/// <param name="requestId"></param>
		/// <param name="parameterCount"></param>
		/// <param name="handles"></param>
		/// <param name="length"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		internal int GetDataEx(int requestId, ref short parameterCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] handles, short[] length, byte[] data)
		{
			// A non-negative status is widened to int and returned. parameterCount is passed by
			// reference, so the library can update it.
			sbyte retVal = NativeMethods.GetDataEx(requestId, ClientId, ref parameterCount, handles, length, data);
			VerifyIpclIntegrity();
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				VerifyIpclIntegrity();
				throw new IpclException(error.ErrorDescription);
			}
			return retVal;
		}

		/// <summary>
		/// Calls IPCL ReadMultipleData with default timout value.
		/// </summary>
		/// <param name="strParamNames"></param>
		/// <param name="numberOfNames"></param>
		/// <param name="handles"></param>
		/// <returns></returns>
		internal int ReadMultipleData(string[] strParamNames, int numberOfNames, int[] handles)
		{
			// Applies a 3000 ms timeout.
			return ReadMultipleData(strParamNames, numberOfNames, handles, 3000);
		}

		/// <summary>
		/// Calls IPCL ReadMultipleData method.
		/// </summary>
		/// <param name="strParamNames"></param>
		/// <param name="numberOfNames"></param>
		/// <param name="handles"></param>
		/// <param name="timeoutMsec"></param>
		/// <returns></returns>
		internal int ReadMultipleData(string[] strParamNames, int numberOfNames, int[] handles, int timeoutMsec)
		{
			// On failure the exception is thrown before VerifyIpclIntegrity, so only successful
			// calls reach the integrity check here.
			int retVal = NativeMethods.ReadMultipleData(ClientId, strParamNames, numberOfNames, handles, timeoutMsec);
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
			}
	        VerifyIpclIntegrity();
	        return retVal;
		}

		/// <summary>
		/// Calls IPCL ReadDataSync method with default timout value.
		/// </summary>
		/// <param name="strParamName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal int ReadDataSync(string strParamName, ref byte[] value)
		{
			// Applies a 3000 ms timeout.
			return ReadDataSync(strParamName, ref value, 3000);
		}


		internal int ReadSyncArrayData(string strParamName, ref int  elementCount, ref byte[] value)
			{
			// The buffer's own length is the size limit, so value must be sized before the call.
			// elementCount goes in and comes back by reference.
			int retVal = NativeMethods.ReadSyncArrayData(ClientId, strParamName, value, ref elementCount, value.Length);
			if (retVal == -1)
				{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
				}
			VerifyIpclIntegrity();
			return retVal;
			}


		/// <summary>
		/// Calls IPCL ReadDataSync method.
		/// </summary>
		/// <param name="strParamName"></param>
		/// <param name="value"></param>
		/// <param name="timeoutMsec"></param>
		/// <returns></returns>
		internal int ReadDataSync(string strParamName, ref byte[] value, int timeoutMsec)
		{
			// value.Length bounds what the library may write. A null value throws
			// NullReferenceException before the native call is made.
			int retVal = NativeMethods.ReadSyncData(ClientId, strParamName, value, value.Length, timeoutMsec);
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
			}
			VerifyIpclIntegrity();
			return retVal;
		}

		/// <summary>
		/// Calls IPCL ExecuteOperation method.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="inputArgs"></param>
		/// <param name="inputArgsLength"></param>
		/// <returns></returns>
		internal int ExecuteOperation(string operation, byte[] inputArgs, int inputArgsLength)
		{
			// inputArgsLength is passed separately from the array, so it may be smaller than
			// inputArgs.Length.
			sbyte retVal = NativeMethods.ExecuteOperation(ClientId, operation, inputArgs, inputArgsLength);
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
			}
			VerifyIpclIntegrity();
			return retVal;
		}

		/// <summary>
		/// Calls IPCL WriteData method.
		/// </summary>
		/// <param name="paramName"></param>
		/// <param name="newValue"></param>
		/// <param name="newValueLength"></param>
		/// <returns></returns>
		internal int WriteData(string paramName, byte[] newValue, short newValueLength)
		{
			// newValueLength is a short, so one write can describe at most 32767 bytes.
			sbyte retVal = NativeMethods.WriteData(ClientId, paramName, newValue, newValueLength);
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
			}
			VerifyIpclIntegrity();
			return retVal;
		}

		/// <summary>
		/// Calls IPCL WriteMultipleData method.
		/// </summary>
		/// <param name="systemNameArray"></param>
		/// <param name="numberOfParameters"></param>
		/// <param name="newValues"></param>
		/// <param name="parameterLengthArray"></param>
		/// <returns></returns>
		internal int WriteMultipleData(string[] systemNameArray, int numberOfParameters, byte[] newValues, short[] parameterLengthArray)
		{
			// Values for all the named parameters travel in the single newValues buffer, along
			// with one length entry per parameter.
			sbyte retVal = NativeMethods.WriteMultipleData(ClientId, systemNameArray, numberOfParameters, newValues, parameterLengthArray);
			if (retVal == -1)
			{
				EcmManager.IpclErrorInformation error = new EcmManager.IpclErrorInformation();
				NativeMethods.GetLastErrorInformation(ref error);
				throw new IpclException(error.ErrorDescription);
			}
	        VerifyIpclIntegrity();
	        return retVal;
		}
		#endregion Instruction Methods

		#region IpclLibrayInfo
		/// <summary>
		/// Database connection string.
		/// </summary>
		internal string ConnectionString
		{
			get
			{
				// An empty result means the database file was missing. Callers get no exception,
				// only a critical log entry naming the file.
				string result = String.Empty;
				string comLibFileName = DeviceManager.EcmDatabaseName;
				if (File.Exists(comLibFileName))
				{
					// Max Database Size=4091 is a SQL Server Compact option in megabytes. Further
					// options come from LicenseManager.RetrieveServerInfo.
					result = "Data Source=" + comLibFileName + ";Max Database Size=4091;" +
								  Licensing.LicenseManager.RetrieveServerInfo(PowerspecStringType.ECM_EDIT_CONNECT_OPTIONS);
				}
				else
				{
					LoggingManager.Logger.Log(LoggingLevels.CriticalIssue, comLibFileName);
				}
				return result;
			}
		}
		#endregion IpclLibrayInfo

		#endregion Methods

	}
	#endregion EcmDatabase Class
}
