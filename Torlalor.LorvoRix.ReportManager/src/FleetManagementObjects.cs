/*
 * Defines the flat records that carry fleet hierarchy data. FleetManagementSuperStructure holds
 * one row of company, fleet, sub-fleet and vehicle data together with two passwords, while Fleet
 * and SubFleet each hold a single level. The super structure can mark itself as an empty
 * placeholder and build tagged fleet and sub-fleet name strings. It can also copy itself and turn
 * its vehicle part into a Vehicle object.
 */
using System;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.ReportManager
{
    # region Fleet Management Objects
    /// <summary>
    /// CompanyId, EngineSerialNumber, CalibrationVersion and both passwords are read-only and can
    /// be set only through the full constructor; the other values also have setters.
    /// </summary>
    public class FleetManagementSuperStructure : ICloneable
    {
        #region Private Properties
        private int m_CompanyId;
        private string m_CompanyName;
        private int m_FleetId;
        private string m_FleetName;
        private int m_SubFleetId;
        private string m_SubFleetName;
        private int m_VehicleId;
        private string m_VehicleName;
        private string m_EngineSerialNumber;
        private string m_EngineModel;
        private string m_CalibrationVersion;
        /// <summary>
        /// Passwords default to empty strings for the default constructor; the full constructor
        /// stores whatever it is given, including null.
        /// </summary>
        private string m_subFleetPassword = string.Empty;
        private string m_fleetPassword = string.Empty;
        #endregion
        /// <summary>
        /// Default Constructor for FleetManagementStructure Object 
        /// </summary>
        public FleetManagementSuperStructure()
        {
            // VehicleId 0 together with the name Empty marks a placeholder row, and IsEmpty checks
            // for exactly this pair.
            m_VehicleId = 0;
            m_VehicleName = "Empty";
        }
        /// <summary>
        /// Constructor for Current StructureObject
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="companyName"></param>
        /// <param name="fleetId"></param>
        /// <param name="fleetName"></param>
        /// <param name="subfleetId"></param>
        /// <param name="subfleetName"></param>
        /// <param name="vehicleId"></param>
        /// <param name="vehicleName"></param>
        /// <param name="esn"></param>
        /// <param name="engineModel"></param>
        /// <param name="calibrationVersion"></param>
        public FleetManagementSuperStructure(int companyId, string companyName, int fleetId, string fleetName
            , int subfleetId, string subfleetName, int vehicleId, string vehicleName, string esn
            , string engineModel, string calibrationVersion, string subfleetPassword, string fleetPassword)
        {
            this.m_CompanyId = companyId;
            this.m_CompanyName = companyName;
            this.m_FleetId = fleetId;
            this.m_FleetName = fleetName;
            this.m_SubFleetId = subfleetId;
            this.m_SubFleetName = subfleetName;
            this.m_VehicleId = vehicleId;
            this.m_VehicleName = vehicleName;
            this.m_EngineSerialNumber = esn;
            this.m_EngineModel = engineModel;
            this.m_CalibrationVersion = calibrationVersion;
            this.m_subFleetPassword = subfleetPassword;
            this.m_fleetPassword = fleetPassword;
        }
        public int CompanyId
        {
            get { return m_CompanyId; }
        }
        public string CompanyName
        {
            get
            {
                return m_CompanyName;
            }
            set
            {
                m_CompanyName = value;
            }
        }
        public int FleetId
        {
            get
            {
                return m_FleetId;
            }
            set
            {
                m_FleetId = value;
            }
        }
        /// <summary>
        /// Prefixes f_ and joins name and id with a bar. Example: FleetName North with FleetId 7
        /// gives f_North|7, so equal names from different fleets yield different strings.
        /// </summary>
        public string EncodedFleetName
        {
            get
            {
                return string.Format("f_{0}|{1}", this.m_FleetName, this.m_FleetId);
            }
        }
        public string FleetName
        {
            get
            {
                return m_FleetName;
            }
            set
            {
                m_FleetName = value;
            }
        }
        public int SubFleetId
        {
            get
            {
                return m_SubFleetId;
            }
            set
            {
                m_SubFleetId = value;
            }
        }
        /// <summary>
        /// Same scheme with the prefix s_; for example, SubFleetName Depot with SubFleetId 3 gives
        /// s_Depot|3.
        /// </summary>
        public string EncodedSubFleetName
        {
            get
            {
                return string.Format("s_{0}|{1}", this.m_SubFleetName, this.m_SubFleetId);
            }
        }
        public string SubFleetName
        {
            get
            {
                return m_SubFleetName;
            }
            set
            {
                m_SubFleetName = value;
            }
        }
        public int VehicleId
        {
            get
            {
                return m_VehicleId;
            }
            set
            {
                m_VehicleId = value;
            }
        }
        public string VehicleName
        {
            get
            {
                return m_VehicleName;
            }
            set
            {
                m_VehicleName = value;
            }
        }
        public string EngineSerialNumber
        {
            get { return m_EngineSerialNumber; }
        }
        public string EngineModel
        {
            get
            {
                return m_EngineModel;
            }
            set
            {
                m_EngineModel = value;
            }
        }
        public string CalibrationVersion
        {
            get { return m_CalibrationVersion; }
        }
        /// <summary>
        /// Both conditions must hold: VehicleId 0 and an ordinal, case-sensitive match on Empty. A
        /// vehicle named Empty with a nonzero id is not empty, and neither is id 0 with a null
        /// name.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (this.m_VehicleId == 0 &&
                    string.CompareOrdinal(this.m_VehicleName, "Empty") == 0)
                {
                    return true;
                }

                return false;
            }
        }
        public string SubFleetPassword
        {
            get { return this.m_subFleetPassword; }
        }
        ////<summary>
        ////Added for Global Password Implementation
        ////</summary> 
        public string FleetPassword
        {
            get { return this.m_fleetPassword; }
        }
        #region ICloneable Members
        /// <summary>
        /// The explicit ICloneable implementation forwards to the typed Clone, so both return the
        /// same kind of copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// MemberwiseClone copies every field; all of them are ints and strings, so the copy shares
        /// no changeable state with the original.
        /// </summary>
        public FleetManagementSuperStructure Clone()
        {
            return (FleetManagementSuperStructure)this.MemberwiseClone();
        }
        #endregion
        /// <summary>
        /// Carries over only the vehicle fields and the sub-fleet id; company, fleet and password
        /// data do not go into the Vehicle.
        /// </summary>
        public Vehicle ConvertToVehicle()
        {
            return new Vehicle()
            {
                VehicleId = this.m_VehicleId,
                SubFleetId = this.m_SubFleetId,
                VehicleName = this.m_VehicleName,
                CalibrationVersion = this.m_CalibrationVersion,
                EngineModel = this.m_EngineModel,
                EngineSerialNumber = this.m_EngineSerialNumber
            };
        }
    }

    /// <summary>
    /// Mixes public fields and auto-properties; as a struct it is copied on assignment, so changing
    /// a copy leaves the original untouched.
    /// </summary>
    public struct Fleet
    {
        public int FleetId;
        public int CompanyId;
        public string FleetName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Same layout for a sub-fleet, linked to its parent through FleetId.
    /// </summary>
    public struct SubFleet
    {
        public int SubFleetId;
        public int FleetId;
        public string SubFleetName;
        public string Password { get; set; }
    }
    # endregion
}
