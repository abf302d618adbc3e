using System.Windows;
using ShowCorners = C1.WPF.C1Report.ShowCorners;
using C1.WPF.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Parent class for Data Plate.
    /// </summary>
    public class DataPlate : ReportBase
    {
        /// <summary>
        /// Image path of the dataplate image to be 
        /// printed.
        /// </summary>
        private static readonly string m_ReportImage =
         @"..\Images\Dataplate.png";
        /// <summary>
        /// Image path of the dataplate image to be 
        /// printed.
        /// </summary>
        public static string ReportImage
        {
            get
            {
                return m_ReportImage;
            }
        }
        /// <summary>
        /// ECm manager instance.
        /// </summary>
        private EcmManager m_EcmManagerinstance;
        /// <summary>
        /// Device information read from ECM.
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Gets and Sets the ECm manager instance.
        /// </summary>
        public EcmManager EcmManagerinstance
        {
            // The other report data reach the controller through EcmManager.Instance, but this
            // class holds only the instance a caller assigns. Nothing here reads from the ECM, so
            // both properties stay null until set.
            get
            {
                return m_EcmManagerinstance;
            }
            set
            {
                m_EcmManagerinstance = value;
            }
        }
        /// <summary>
        /// Gets and Sets the Device information read from ECM.
        /// </summary>
        public DeviceInformationStructure DeviceInformation
        {
            get
            {
                return m_DeviceInformation;
            }
            set
            {
                m_DeviceInformation = value;
            }
        }
    }
}
