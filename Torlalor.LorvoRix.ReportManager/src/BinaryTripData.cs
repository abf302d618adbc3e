using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Parent Class containing the Trip report.
    /// </summary>
    public class BinaryTripData
    {
        private static readonly string m_ReportImage =
         @"..\Images\TripRoad.png";
        public static string ReportImage
        {
            get
            {
                return m_ReportImage;
            }
        }
        /// <summary>
        /// Structure of trip parameters like trip number ,Idle FuelTotal,Driving FuelTotal
        /// Cruise FuelTotal,PTO FuelTotal.
        /// </summary>
        private Collection<TripStructure> m_TripParameters;
        /// <summary>
        /// Device information ector from ECM like Program Name,EngineSerial,Program Description,
        /// Program Sheet,Ecm SerialNo ,Ecm Version.
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Gets and Sets Structure of trip parameters like trip number ,Idle FuelTotal,Driving FuelTotal
        /// Cruise FuelTotal,PTO FuelTotal.
        /// </summary>
        public Collection<TripStructure> TripParameters
        {
            get
            {
                if (m_TripParameters == null)
                {
                    m_TripParameters = new Collection<TripStructure>();
                }
                return m_TripParameters;
            }
            set
            {
                m_TripParameters = value;
            }
        }
        /// <summary>
        /// Gets and Sets Device information ector from ECM like Program Name,EngineSerial,Program Description,
        /// Program Sheet,Ecm SerialNo ,Ecm Version.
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
        /// To copy trip data from ECM.
        /// </summary>
        public void CopyTripDataFromEcm()
        {
            // The collection is reset on every call, so repeated live reads do not accumulate
            // trips.
            m_TripParameters=new Collection<TripStructure>();
            TripStructure tempTrip;

            // If the demo query fails, the live ECM read below runs instead. When the query
            // succeeds, at least one stored trip report must exist.
            if (ReportManager.Instance.DemoMode==true)
            {
                System.Collections.Generic.List<Trip> col = null;
                if (ReportManager.Instance.Query.GetTripDataByVehicleId((int)(ReportManager.Instance.DemoVehicle.VehicleId), ref col) == ReportQueryStatus.Success)
                {
                    // This takes the stored report's collection itself, not a copy, so later
                    // changes to either one show in both.
                    this.TripParameters = col[0].BinaryTripData.m_TripParameters;
                    this.DeviceInformation = col[0].BinaryTripData.DeviceInformation;
                    return;
                }

            }

            for (int index = 0; index < EcmManager.Instance.LibraryInterface.TripData.Count; index++)
            {
                // Every trip record is read, but only those with nonzero Operations are kept.
                tempTrip = EcmManager.Instance.LibraryInterface.TripData.RetrieveTripRecord(index);
				
                if (tempTrip.Operations !=0)//HotFix - to avoid showing current trip data
                {
                    m_TripParameters.Add(tempTrip);
                }
            }
            DeviceInformation = EcmManager.Instance.DeviceInfo;
        }
    }
}
