/*
 * Abstract base for an ECM device connection. It holds the library interface, data reader and
 * writer, tool context and resource text, and raises property and ECM-activity change events for
 * subclasses. In demo mode the library, reader and writer getters build fresh Core2 librarians
 * instead of returning the stored objects. The tool-option readers decode fixed-size byte buffers,
 * read by symbol name, into arrays. Units and the data path are static, so all instances share
 * them.
 */
using System;
using System.ComponentModel;
using Torlalor.LorvoRix.Common.EcmDataManagement.Core2;
using Librarian = Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using System.Resources;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    public abstract class DeviceManager : INotifyPropertyChanged
    {

        #region Private Members
        protected bool m_DemoMode;
        private bool m_IsECMConnected;
        /// <summary>
        /// Static and shared by every DeviceManager; DisplayEnglishUnits and SetUOM both write this
        /// same field.
        /// </summary>
        protected static bool m_DisplayEnglishUnits;
        protected ILibraryInterface m_Library;
        protected ReadEcmData m_ReadEcmData;
        protected WriteEcmData m_WriteEcmData;
        protected ResourceManager m_ResourceManager;
        protected ToolContextStructure m_ToolContext;
        protected static string m_PowerSpecDataPath;
        #endregion
        #region Public Members
        public bool DemoMode
        {
            get { return m_DemoMode; }
            set { m_DemoMode = value; }
        }
        public bool IsECMConnected
        {
            get { return m_IsECMConnected; }
            set { m_IsECMConnected = value; }
        }
        public static bool DisplayEnglishUnits
        {
            get { return m_DisplayEnglishUnits; }
            set { m_DisplayEnglishUnits = value; }
        }
        public void SetUOM(bool displayEnglishUnits)
        {
            m_DisplayEnglishUnits = displayEnglishUnits;
        }
        /// <summary>
        /// Tests EcmManager.Instance.DemoMode rather than this object's DemoMode, and in that mode
        /// returns a new librarian on each read, so state set on one returned object is not seen on
        /// the next read.
        /// </summary>
        public ILibraryInterface LibraryInterface
        {
            get
            {
                //Offline Mode
                if (EcmManager.Instance.DemoMode)
                {
                    return new Core2.Librarian(12, Librarian.EcmId.CORE2, Librarian.ProductId.ISX_BBZ);
                }
                return m_Library;
            }
        }
        /// <summary>
        /// Uses this object's own DemoMode; each demo read wraps a new librarian built with
        /// arguments different from those in LibraryInterface.
        /// </summary>
        public ReadEcmData ReadData
        {
            get
            {
                if (DemoMode)
                    return new ReadEcmData(new Core2.Librarian(21221, Librarian.EcmId.CORE2, Librarian.ProductId.ISX_BBZ));
                else
                    return this.m_ReadEcmData;
            }
        }
        /// <summary>
        /// Reads the named symbol into a 64-byte buffer. Any failure is swallowed without logging,
        /// so callers get the buffer as it stands: all zeros if the read wrote nothing.
        /// </summary>
        public byte[] ReadRoadSpeedToolOption()
        {
            byte[] data = new byte[64];
            try
            {
                this.m_ReadEcmData.ReadDataSync("_Speed_Torque_Options_Tool_Options", ref data);
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// The 1600-byte buffer holds up to 400 four-byte values, each decoded with BitConverter in
        /// the machine's byte order. Element i comes from bytes i*4 to i*4+3, so 3 elements use
        /// bytes 0 to 11. On an exception it logs and returns what was assigned so far: the empty
        /// array if the read failed, or the sized array with only the elements decoded before the
        /// failure.
        /// </summary>
        public int[] ReadICMOperatingModeToolOption()
        {
            byte[] data = new byte[400 * 4];
            int noOfElements = 0;
            int[] iCMOperatingModeData = new int[0];
            try
            {
                this.m_ReadEcmData.ReadSyncArrayData("_Intelligent_Coast_Management_Operating_Mode_Tool_Options", ref noOfElements, ref data);
                iCMOperatingModeData = new int[noOfElements];
                for( int i = 0; i < noOfElements; i++ )
                {
                    iCMOperatingModeData[i] = BitConverter.ToInt32(data, i * 4);
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.RELEASE_LOGGING_LEVEL, "Error occurred ReadICMOperatingModeToolOption. Exception : " + e.Message + e.StackTrace);
            }
            return iCMOperatingModeData;
        }

        /// <summary>
        /// Same read, decode and failure handling as ReadICMOperatingModeToolOption, for the MVSC
        /// control mode symbol.
        /// </summary>
        public int[] ReadMVSCControlModeToolOption()
        {
            byte[] data = new byte[400 * 4];
            int noOfElements = 0;
            int[] mVSCControlModeData = new int[0];
            try
            {
                this.m_ReadEcmData.ReadSyncArrayData("_MVSC_Control_Mode_Tool_Options", ref noOfElements, ref data);
                mVSCControlModeData = new int[noOfElements];
                for (int i = 0; i < noOfElements; i++)
                {
                    mVSCControlModeData[i] = BitConverter.ToInt32(data, i * 4);
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.RELEASE_LOGGING_LEVEL, "Error occurred ReadMVSCControlModeToolOption. Exception : " + e.Message + e.StackTrace);
            }
            return mVSCControlModeData;
        }

        /// <summary>
        /// Same read, decode and failure handling as ReadICMOperatingModeToolOption, for the
        /// predictive gear shifting configuration symbol.
        /// </summary>
        public int[] ReadPredictiveGearShiftingConfigurationToolOption()
        {
            byte[] data = new byte[400 * 4];
            int noOfElements = 0;
            int[] predictiveGearShiftingConfigurationData = new int[0];
            try
            {
                this.m_ReadEcmData.ReadSyncArrayData("_Predictive_Gear_Shifting_Configuration_Type_Tool_Options", ref noOfElements, ref data);
                predictiveGearShiftingConfigurationData = new int[noOfElements];
                for (int i = 0; i < noOfElements; i++)
                {
                    predictiveGearShiftingConfigurationData[i] = BitConverter.ToInt32(data, i * 4);
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.RELEASE_LOGGING_LEVEL, "Error occurred ReadPredictiveGearShiftingConfigurationToolOption. Exception : " + e.Message + e.StackTrace);
            }
            return predictiveGearShiftingConfigurationData;
        }
        public WriteEcmData WriteEcmData
        {
            get
            {
                if (DemoMode)
                    return new WriteEcmData(new Core2.Librarian(21221, Librarian.EcmId.CORE2, Librarian.ProductId.ISX_BBZ));
                else
                    return this.m_WriteEcmData;
            }
        }
        /// <summary>
        /// Loaded on first read from the ExceptionText resources of the executing assembly and
        /// reused afterwards.
        /// </summary>
        public ResourceManager ResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new System.Resources.ResourceManager("Torlalor.LorvoRix.Common.EcmDataManagement.ExceptionText", System.Reflection.Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }

        public ToolContextStructure ToolContext
        {
            get { return m_ToolContext; }
            set { m_ToolContext = value; }
        }
        /// <summary>
        /// Built from the static data path; if PowerSpecDataPath was never set, the null path
        /// concatenates as empty and gives "\EcmConfig.sdf".
        /// </summary>
        public static string EcmDatabaseName
        {
            get { return m_PowerSpecDataPath + "\\" + "EcmConfig.sdf"; }
        }

        public static string PowerSpecDataPath
        {
            set { m_PowerSpecDataPath = value; }
        }
        #endregion Public Members
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Checks for subscribers first, since invoking the event with none attached would throw a
        /// NullReferenceException.
        /// </summary>
        protected void NotifyPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event EventHandler EcmActivityChanged;
        /// <summary>
        /// Wraps the activity in EcmActivtyEventArgs and raises EcmActivityChanged only when
        /// something is subscribed.
        /// </summary>
        protected void NotifyEcmActivityChanged(EcmActivity activity)
        {
            if (EcmActivityChanged != null)
            {
                EcmActivityChanged(this, new EcmActivtyEventArgs(activity));
            }
        }
        #endregion Events
    }
}
