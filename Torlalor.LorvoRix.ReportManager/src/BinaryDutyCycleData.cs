using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Collections.Generic;


namespace Torlalor.LorvoRix.ReportManager
{  
    /// <summary>
    /// Duty cycle structure
    /// </summary>
    public class  BinaryDutyCycleData
    {
        /// <summary>
        /// Duty cycle image path
        /// </summary>
        public static string ReportImage
        {
            get
            {
                return @"..\Images\Speedometer.png";
            }
        }
        /// <summary>
        /// Device information from ECM
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Duty cycle properties.
        /// </summary>
        private Collection<DutyCycleStructure> m_DutyCycleParameters;
        /// <summary>
        /// Gets and sets the Duty cycle properties.
        /// </summary>
        public Collection<DutyCycleStructure> DutyCycleParameters
        {
            get
            {
                return m_DutyCycleParameters;
            }
            set
            {
                m_DutyCycleParameters = value;
            }
        }
        /// <summary>
        /// Gets and sets the Device information from ECM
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
       /// <summary>
        /// Default constructor.
       /// </summary>
        public BinaryDutyCycleData()
        {
            // Created here so the live read can append to it. The setter can still put null back.
            m_DutyCycleParameters = new Collection<DutyCycleStructure>();
        }
        /// <summary>
        /// To copy Duty Cycle data from ECM
        /// </summary>
        public void CopyDutyCycleDataFromEcm()
        {
            List<DutyCycle> col = null;
            // Unlike the trip and sudden decel reads, a failed demo query does not fall back to
            // the ECM. The method returns with nothing loaded.
            if (ReportManager.Instance.DemoMode == true)
            {
                col = new List< DutyCycle>();
    
                if (ReportManager.Instance.Query.GetDutyCycleDataByVehicleId((int)(ReportManager.Instance.DemoVehicle.VehicleId), ref col) == ReportQueryStatus.Success)
                {
                    // Uses the first stored report, which must exist, and shares its collection
                    // rather than copying it.
                    m_DeviceInformation = col[0].BinaryDutyCycleData.DeviceInformation;
                    m_DutyCycleParameters = col[0].BinaryDutyCycleData.DutyCycleParameters;
                    return;
                }

            }
            else
            {
                // Appends without clearing, so each live call adds the ECM records again.
                for (int index = 0; index < EcmManager.Instance.LibraryInterface.DutyCycleData.Count; index++)
                {
                    m_DutyCycleParameters.Add(EcmManager.Instance.LibraryInterface.DutyCycleData.RetrieveDutyCycleRecord(index));
                }
                m_DeviceInformation = EcmManager.Instance.DeviceInfo;
            }
        }
    }
}
