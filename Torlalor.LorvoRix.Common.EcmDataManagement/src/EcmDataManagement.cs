using System;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.UnitConversionManager;


namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// This structure contains the information required for implementing the Maintenance Monitor system 
    /// value blocks.
    /// </summary>
    public struct MaintenanceMonitorStructure
    {
        /// <summary>
        /// Private variable to store the value of EcmSystemName.
        /// </summary>
        private string m_EcmSystemName;

        /// <summary>
        /// Private variable to store the value of SystemNameId.
        /// </summary>
        private SystemName m_SystemNameId;

        /// <summary>
        /// Private variable to store the value of Length.
        /// </summary>
        private short m_Length;

        /// <summary>
        /// Private variable to store the value of Scalar.
        /// </summary>
        private double m_Scalar;

        /// <summary>
        /// Private variable to store the value of Value.
        /// </summary>
        private double m_Value;

        /// <summary>
        /// Private variable to store the value of Operations.
        /// </summary>
        private OperationTypes m_Operations;

        /// <summary>
        /// Private variable to store the value of Units.
        /// </summary>
        private Unit m_Units;

        /// <summary>
        /// Private variable to store the value of Precision.
        /// </summary>
        private byte m_Precision;

        /// <summary>
        /// Private variable to store the value of ErrorCode.
        /// </summary>
        private int m_ErrorCode;

        /// <summary>
        /// Private variable to store the value of ErrorMessage.
        /// </summary>
        private string m_ErrorMessage;

        /// <summary>
        /// Private variable to store the value of Tag.
        /// </summary>
        private MaintenanceMonitorData m_Tag;

        /// <summary>
        /// This property gets the ECM system name.
        /// </summary>
        public string EcmSystemName
        {
            get { return m_EcmSystemName; }
        }

        /// <summary>
        /// This property gets the particular sytem name Id.
        /// </summary>
        public SystemName SystemNameId
        {
            get { return m_SystemNameId; }
        }

        /// <summary>
        /// This property gets the length of the system name Id.
        /// </summary>
        public short Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// This property gets the scalar of the system name Id.
        /// </summary>
        public double Scalar
        {
            get { return m_Scalar; }
        }

        /// <summary>
        /// This property sets or gets the value of the system name Id.
        /// </summary>
        public double Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// This property sets or gets the operation types(Read, WriteStandardLevel etc).
        /// </summary>
        public OperationTypes Operations
        {
            get { return m_Operations; }
            set { m_Operations = value; }
        }

        /// <summary>
        /// This property gets the units of the system name Id.
        /// </summary>
        public Unit Units
        {
            get { return m_Units; }
        }

        /// <summary>
        /// This property gets the precision of the system name Id.
        /// </summary>
        public byte Precision
        {
            get { return m_Precision; }
        }

        /// <summary>
        /// This property sets or gets the error code of the system name Id.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// This property sets or gets the error message of the system name Id.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }

        /// <summary>
        /// This property sets or gets the tag of the system name Id.
        /// </summary>
        public MaintenanceMonitorData Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// This constructor initializes the data and operations variables of the MaintenanceStructure system.
        /// </summary>
        /// <param name="ecmSystemName">Specifies the name of the ECM.</param>
        /// <param name="systemNameId">Specifies the system name for this EcmSystemStructure instance.</param>
        /// <param name="length">Specifies the data length for this EcmSystemStructure instance.</param>
        /// <param name="scalar">Specifies the EcmSystemStructure instance scalar.</param>
        /// <param name="operations">Specifies the operations that this EcmSystemStructure instance is required to
        /// perform.</param>
        /// <param name="units">Specifies the units of the EcmSystemStructure instance value.</param>
        /// <param name="precision">Specifies the decimal places to which the value should be rounded.</param>
        public MaintenanceMonitorStructure(string ecmSystemName, SystemName systemNameId, short length, 
            double scalar, OperationTypes operations, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            // Value starts at 0 and the error state starts cleared, until a read or write fills
            // them.
            m_Value = 0;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // The Tag is created with the parameterless struct form. Its fields therefore keep
            // their defaults, including the collections.
            m_Tag = new MaintenanceMonitorData();
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is MaintenanceMonitorStructure))
                return false;
            return (this.Equals((MaintenanceMonitorStructure)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(MaintenanceMonitorStructure other)
        {
            // Identity is the SystemNameId alone. Two blocks with the same id but different values
            // compare equal, and this matches the hash below.
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(MaintenanceMonitorStructure obj1, 
            MaintenanceMonitorStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(MaintenanceMonitorStructure obj1, 
            MaintenanceMonitorStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the data required for Maintenance Monitor System Name.
    /// </summary>   
    public struct MaintenanceMonitorData
    {
        /// <summary>
        /// Private variable to store the value of IntervalUsed.
        /// </summary>
        private double m_IntervalUsed;

        /// <summary>
        /// Private variable to store the value of DistanceUsed.
        /// </summary>
        private double m_DistanceUsed;

        /// <summary>
        /// Private variable to store the value of TimeUsed.
        /// </summary>
        private double m_TimeUsed;

        /// <summary>
        /// Private variable to store the value of FuelUsed.
        /// </summary>
        private double m_FuelUsed;

        /// <summary>
        /// Private variable to store the value of OperatingMode.
        /// </summary>
        private string m_OperatingMode;

        /// <summary>
        /// Private variable to store the value of TotalVehicleDistance.
        /// </summary>
        private Collection<double> m_TotalVehicleDistance;

        /// <summary>
        /// Private variable to store the value of DistanceSinceLastReset.
        /// </summary>
        private Collection<double> m_DistanceSinceLastReset;

        /// <summary>
        /// Private variable to store the value of DistanceMaxThreshold.
        /// </summary>
        private Collection<double> m_DistanceMaxThreshold;

        /// <summary>
        /// Private variable to store the value of DistanceAdjThreshold.
        /// </summary>
        private Collection<double> m_DistanceAdjThreshold;

        /// <summary>
        /// Private variable to store the value of TotalFuelUsed.
        /// </summary>
        private Collection<double> m_TotalFuelUsed;

        /// <summary>
        /// Private variable to store the value of FuelSinceLastReset.
        /// </summary>
        private Collection<double> m_FuelSinceLastReset;

        /// <summary>
        /// Private variable to store the value of FuelMaxThreshold.
        /// </summary>
        private Collection<double> m_FuelMaxThreshold;

        /// <summary>
        /// Private variable to store the value of FuelAdjThreshold.
        /// </summary>
        private Collection<double> m_FuelAdjThreshold;

        /// <summary>
        /// Private variable to store the value of EngineRunTime.
        /// </summary>
        private Collection<double> m_EngineRunTime;

        /// <summary>
        /// Private variable to store the value of TimeSinceLastReset.
        /// </summary>
        private Collection<double> m_TimeSinceLastReset;

        /// <summary>
        /// Private variable to store the value of TimeMaxThreshold.
        /// </summary>
        private Collection<double> m_TimeMaxThreshold;

        /// <summary>
        /// Private variable to store the value of TimeAdjThreshold.
        /// </summary>
        private Collection<double> m_TimeAdjThreshold;

        /// <summary>
        /// Private variable to store the value of DistanceFaultStatusElement.
        /// </summary>
        private Collection<double> m_DistanceFaultStatusElement;

        /// <summary>
        /// Private variable to store the value of FuelFaultStatusElement.
        /// </summary>
        private Collection<double> m_FuelFaultStatusElement;

        /// <summary>
        /// Private variable to store the value of TimeFaultStatusElement.
        /// </summary>
        private Collection<double> m_TimeFaultStatusElement;

        /// <summary>
        /// This property gets or sets the interval used.
        /// </summary>
        public double IntervalUsed
        {
            get { return m_IntervalUsed; }
            set { m_IntervalUsed = value; }
        }

        /// <summary>
        /// This property gets or sets the distance used.
        /// </summary>
        public double DistanceUsed
        {
            get { return m_DistanceUsed; }
            set { m_DistanceUsed = value; }
        }

        /// <summary>
        /// This property gets or sets the time used.
        /// </summary>
        public double TimeUsed
        {
            get { return m_TimeUsed; }
            set { m_TimeUsed = value; }
        }

        /// <summary>
        /// This property gets or sets the fuel used.
        /// </summary>
        public double FuelUsed
        {
            get { return m_FuelUsed; }
            set { m_FuelUsed = value; }
        }

        /// <summary>
        /// This property gets or sets the operating mode.
        /// </summary>
        public string OperatingMode
        {
            get { return m_OperatingMode; }
            set { m_OperatingMode = value; }
        }

        /// <summary>
        /// This property gets or sets the total vehicle distance.
        /// </summary>
        public Collection<double> TotalVehicleDistance
        {
            get { return m_TotalVehicleDistance; }
            set { m_TotalVehicleDistance = value; }
        }

        /// <summary>
        /// This property gets or sets the distance since last reset element.
        /// </summary>
        public Collection<double> DistanceSinceLastReset
        {
            get { return m_DistanceSinceLastReset; }
            set { m_DistanceSinceLastReset = value; }
        }

        /// <summary>
        /// This property gets or sets the distance max threshold element.
        /// </summary>
        public Collection<double> DistanceMaxThreshold
        {
            get { return m_DistanceMaxThreshold; }
            set { m_DistanceMaxThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the distance adjusted threshold element.
        /// </summary>
        public Collection<double> DistanceAdjThreshold
        {
            get { return m_DistanceAdjThreshold; }
            set { m_DistanceAdjThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the total fuel used.
        /// </summary>
        public Collection<double> TotalFuelUsed
        {
            get { return m_TotalFuelUsed; }
            set { m_TotalFuelUsed = value; }
        }

        /// <summary>
        /// This property gets or sets the fuel since last reset element.
        /// </summary>
        public Collection<double> FuelSinceLastReset
        {
            get { return m_FuelSinceLastReset; }
            set { m_FuelSinceLastReset = value; }
        }

        /// <summary>
        /// This property gets or sets the fuel max threshold element.
        /// </summary>
        public Collection<double> FuelMaxThreshold
        {
            get { return m_FuelMaxThreshold; }
            set { m_FuelMaxThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the fuel adjusted threshold element.
        /// </summary>
        public Collection<double> FuelAdjThreshold
        {
            get { return m_FuelAdjThreshold; }
            set { m_FuelAdjThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the engine run time element.
        /// </summary>
        public Collection<double> EngineRunTime
        {
            get { return m_EngineRunTime; }
            set { m_EngineRunTime = value; }
        }

        /// <summary>
        /// This property gets or sets the time since last reset element.
        /// </summary>
        public Collection<double> TimeSinceLastReset
        {
            get { return m_TimeSinceLastReset; }
            set { m_TimeSinceLastReset = value; }
        }

        /// <summary>
        /// This property gets or sets the time max threshold element.
        /// </summary>
        public Collection<double> TimeMaxThreshold
        {
            get { return m_TimeMaxThreshold; }
            set { m_TimeMaxThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the time adjusted threshold element.
        /// </summary>
        public Collection<double> TimeAdjThreshold
        {
            get { return m_TimeAdjThreshold; }
            set { m_TimeAdjThreshold = value; }
        }

        /// <summary>
        /// This property gets or sets the distance fault status element.
        /// </summary>
        public Collection<double> DistanceFaultStatusElement
        {
            get { return m_DistanceFaultStatusElement; }
            set { m_DistanceFaultStatusElement = value; }
        }

        /// <summary>
        /// This property gets or sets fuel fault status element.
        /// </summary>
        public Collection<double> FuelFaultStatusElement
        {
            get { return m_FuelFaultStatusElement; }
            set { m_FuelFaultStatusElement = value; }
        }

        /// <summary>
        /// This property gets or sets the time fault status element.
        /// </summary>
        public Collection<double> TimeFaultStatusElement
        {
            get { return m_TimeFaultStatusElement; }
            set { m_TimeFaultStatusElement = value; }
        }

        /// <summary>
        /// This constructor initializes the data in MaintenanceMonitorData
        /// struct with available element count.
        /// </summary>  
        public MaintenanceMonitorData(int elementCount)
        {
            // Every collection starts empty, so callers can add to it right away.
            m_OperatingMode = string.Empty;
            m_FuelUsed = 0;
            m_TimeUsed = 0;
            m_IntervalUsed = 0;
            m_DistanceUsed = 0;
            m_TotalVehicleDistance = new Collection<double>();
            m_DistanceSinceLastReset = new Collection<double>();
            m_DistanceMaxThreshold = new Collection<double>();
            m_DistanceAdjThreshold = new Collection<double>();
            m_TotalFuelUsed = new Collection<double>();
            m_FuelSinceLastReset = new Collection<double>();
            m_FuelMaxThreshold = new Collection<double>();
            m_FuelAdjThreshold = new Collection<double>();
            m_EngineRunTime = new Collection<double>();
            m_TimeSinceLastReset = new Collection<double>();
            m_TimeMaxThreshold = new Collection<double>();
            m_TimeAdjThreshold = new Collection<double>();
            m_DistanceFaultStatusElement = new Collection<double>();
            m_FuelFaultStatusElement = new Collection<double>();
            m_TimeFaultStatusElement = new Collection<double>();
                
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is MaintenanceMonitorData))
                return false;
            return (this.Equals((MaintenanceMonitorData)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(MaintenanceMonitorData other)
        {
            if (m_DistanceUsed != other.m_DistanceUsed)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(MaintenanceMonitorData obj1, MaintenanceMonitorData obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(MaintenanceMonitorData obj1, MaintenanceMonitorData obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_TotalVehicleDistance.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the data required for Monitor System Name.
    /// </summary>   
    public struct MonitorStructure
    {
        /// <summary>
        /// Private variable to store the value of EcmSystemName.
        /// </summary>
        private string m_EcmSystemName;

        /// <summary>
        /// Private variable to store the value of SystemNameId.
        /// </summary>
        private SystemName m_SystemNameId;

        /// <summary>
        /// Private variable to store the value of Length.
        /// </summary>
        private short m_Length;

        /// <summary>
        /// Private variable to store the value of Scalar.
        /// </summary>
        private double m_Scalar;

        /// <summary>
        /// Private variable to store the value of OldValue.
        /// </summary>
        private double m_OldValue;

        /// <summary>
        /// Private variable to store the value of DesiredValue.
        /// </summary>
        private double m_DesiredValue;

        /// <summary>
        /// Private variable to store the value of NewValue.
        /// </summary>
        private double m_NewValue;

        /// <summary>
        /// Private variable to store the value of Minimum.
        /// </summary>
        private double m_Minimum;

        /// <summary>
        /// Private variable to store the value of Maximum.
        /// </summary>
        private double m_Maximum;

        /// <summary>
        /// Private variable to store the value of MinimumSymbol.
        /// </summary>
        private SystemName m_MinimumSymbol;

        /// <summary>
        /// Private variable to store the value of MaximumSymbol.
        /// </summary>
        private SystemName m_MaximumSymbol;

        /// <summary>
        /// Private variable to store the value of SpecialFunction.
        /// </summary>
        private string m_SpecialFunction;

        /// <summary>
        /// Private variable to store the value of RangeLimits.
        /// </summary>
        private RangeTypes m_RangeLimits;

        /// <summary>
        /// Private variable to store the value of Operations.
        /// </summary>
        private OperationTypes m_Operations;

        /// <summary>
        /// Private variable to store the value of Dependency.
        /// </summary>
        private DependencyFormat[] m_Dependency;

        /// <summary>
        /// Private variable to store the value of Selection.
        /// </summary>
        private SelectionFormat[] m_Selection;

        /// <summary>
        /// Private variable to store the value of Units.
        /// </summary>
        private Unit m_Units;

        /// <summary>
        /// Private variable to store the value of Precision.
        /// </summary>
        private byte m_Precision;

        /// <summary>
        /// Private variable to store the value of ErrorCode.
        /// </summary>
        private int m_ErrorCode;

        /// <summary>
        /// Private variable to store the value of ErrorMessage.
        /// </summary>
        private string m_ErrorMessage;

        /// <summary>
        /// This property gets the ECM system name.
        /// </summary>
        public string EcmSystemName
        {
            get { return m_EcmSystemName; }
        }

        /// <summary>
        /// This property gets the particular sytem name Id.
        /// </summary>
        public SystemName SystemNameId
        {
            get { return m_SystemNameId; }
        }

        /// <summary>
        /// This property gets the length of the system name Id.
        /// </summary>
        public short Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// This property gets the scalar of the system name Id.
        /// </summary>
        public double Scalar
        {
            get { return m_Scalar; }
        }

        /// <summary>
        /// This property sets or gets the old value of the system name Id.
        /// </summary>
        public double OldValue
        {
            get { return m_OldValue; }
            set { m_OldValue = value; }
        }

        /// <summary>
        /// This property sets or gets the devired value of the system name Id.
        /// </summary>
        public double DesiredValue
        {
            get { return m_DesiredValue; }
            set { m_DesiredValue = value; }
        }

        /// <summary>
        /// This property sets or gets the new value of the system name Id.
        /// </summary>
        public double NewValue
        {
            get { return m_NewValue; }
            set { m_NewValue = value; }
        }

        /// <summary>
        /// This property gets the minimum value of the system name Id.
        /// </summary>
        public double Minimum
        {
            get { return m_Minimum; }
        }

        /// <summary>
        /// This property gets the maxmimum value of the system name Id.
        /// </summary>
        public double Maximum
        {
            get { return m_Maximum; }
        }

        /// <summary>
        /// This property gets the minimum value symbol of the system name Id.
        /// </summary>
        public SystemName MinimumSymbol
        {
            get { return m_MinimumSymbol; }
        }

        /// <summary>
        /// This property gets the maximum value symbol of the system name Id.
        /// </summary>
        public SystemName MaximumSymbol
        {
            get { return m_MaximumSymbol; }
        }

        /// <summary>
        /// This property gets the special function of the system name Id.
        /// </summary>
        public string SpecialFunction
        {
            get { return m_SpecialFunction; }
        }

        /// <summary>
        /// This property gets the range limits of the system name Id.
        /// </summary>
        public RangeTypes RangeLimits
        {
            get { return m_RangeLimits; }
        }

        /// <summary>
        /// This property sets or gets the operation types(Read, WriteStandardLevel etc).
        /// </summary>
        public OperationTypes Operations
        {
            get { return m_Operations; }
            set { m_Operations = value; }
        }

        /// <summary>
        /// This property gets the selection of the system name Id.
        /// </summary>
        public SelectionFormat[] Selection
        {
            get { return m_Selection; }
        }

        /// <summary>
        /// This property gets the units of the system name Id.
        /// </summary>
        public Unit Units
        {
            get { return m_Units; }
        }

        /// <summary>
        /// This property gets the precision of the system name Id.
        /// </summary>
        public byte Precision
        {
            get { return m_Precision; }
        }

        /// <summary>
        /// This property sets or gets the error code of the system name Id.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// This property sets or gets the error message of the system name Id.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }

        /// <summary>
        /// This constructor initializes the data and operations variables of the MonitorSystem.
        /// </summary>
        /// <param name="ecmSystemName">Specifies the name of the ECM.</param>
        /// <param name="systemNameId">Specifies the system name for this MonitorSystem instance.</param>
        /// <param name="length">Specifies the data length for this MonitorSystem instance.</param>
        /// <param name="scalar">Specifies the MonitorSystem instance scalar.</param>
        /// <param name="desiredValue">Specifies the desired value for this MonitorSystem instance.</param>
        /// <param name="minimum">Specifies the minimum acceptable value for this MonitorSystem instance.</param>
        /// <param name="maximum">Specifies the maximum acceptable value for this MonitorSystem instance.</param>
        /// <param name="minimumSymbol">Specifies the system name id for the minimum limit for 
        /// this MonitorSystem instance.</param>
        /// <param name="maximumSymbol">Specifies the system name id for the maximum limit for 
        /// this MonitorSystem instance.</param>
        /// <param name="specialFunction">Specifies the special function for this MonitorSystem instance.</param>
        /// <param name="rangeLimits">Specifies the range limits for this MonitorSystem instance.</param>
        /// <param name="operations">Specifies the operations that this MonitorSystem instance is required to
        /// perform.</param>
        /// <param name="dependency">Specifies the dependency for this MonitorSystem instance.</param>
        /// <param name="selection">Specifies the set of allowable values for this MonitorSystem instance.</param>
        /// <param name="units">Specifies the units of the MonitorSystem instance value.</param>
        /// <param name="precision">Specifies the decimal places to which the value should be rounded.</param>
        internal MonitorStructure(string ecmSystemName, SystemName systemNameId, short length,
            double scalar, double desiredValue, double minimum, double maximum, SystemName minimumSymbol,
            SystemName maximumSymbol, string specialFunction, RangeTypes rangeLimits, OperationTypes operations,
            string dependency, string selection, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            // Old and new values start at 0. Only the desired value comes from the definition.
            m_OldValue = 0;
            m_DesiredValue = desiredValue;
            m_NewValue = 0;
            m_Minimum = minimum;
            m_Maximum = maximum;
            m_MinimumSymbol = minimumSymbol;
            m_MaximumSymbol = maximumSymbol;
            m_SpecialFunction = specialFunction;
            m_RangeLimits = rangeLimits;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;

            // Entries in both strings are separated by '|'; each non-empty entry becomes one
            // element.
            char[] del = { '|' };
            string[] strSplit = null;
            int i = 0;

            // Build Dependency array
            strSplit = dependency.Split(del);
            m_Dependency = new DependencyFormat[strSplit.Length];

            // i counts only non-empty entries, so the filled elements sit together at the front in
            // input order.
            foreach (string str in strSplit)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    m_Dependency[i] = new DependencyFormat(str);
                    i++;
                }
            }

            // Build Selection array
            strSplit = selection.Split(del);
            // Sized the same way as the dependency array. An empty selection string gives one
            // default entry and no parsed selections.
            m_Selection = new SelectionFormat[strSplit.Length];
            // The counter must be reset here because it still holds the dependency count.
            i = 0;

            foreach (string str in strSplit)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    m_Selection[i] = new SelectionFormat(str);
                    i++;
                }
            }
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is MonitorStructure)) return false;

            return (this.Equals((MonitorStructure)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(MonitorStructure other)
        {
            // Only SystemNameId defines equality. Limits, values and selections are ignored.
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(MonitorStructure obj1, MonitorStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(MonitorStructure obj1, MonitorStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// Specifies the data structure for the Password data type.
    /// </summary>
    public struct PasswordStructure
    {
        /// <summary>
        /// Private variable to store the name of the ECM.
        /// </summary>
        private string m_EcmSystemName;

        /// <summary>
        /// Private variable to store the system name for this password instance.
        /// </summary>
        private SystemName m_SystemNameId;

        /// <summary>
        /// Private variable to store the old value of this password instance.
        /// </summary>
        private string m_OldValue;

        /// <summary>
        /// Private variable to store the desired value for this password instance.
        /// </summary>
        private string m_DesiredValue;

        /// <summary>
        /// Private variable to store the new value for this password instance. 
        /// </summary>
        private string m_NewValue;

        /// <summary>
        /// Private variable to store the operations that this password instance is required to perform. 
        /// </summary>
        private OperationTypes m_Operations;

        /// <summary>
        /// Private variable to store the minimum length of this password instance. 
        /// </summary>
        private int m_MinimumLength;

        /// <summary>
        /// Private variable to store the maximum length of this password instance. 
        /// </summary>
        private int m_MaximumLength;

        /// <summary>
        /// Private variable to store the error code of this password instance. 
        /// </summary>
        private int m_ErrorCode;

        /// <summary>
        /// Private variable to store the error message of this password instance. 
        /// </summary>
        private string m_ErrorMessage;

        /// <summary>
        /// Private variable to store the audit bit of this password instance. 
        /// </summary>
        private int m_AuditBit;

        // Properties

        /// <summary>
        /// This property gets the ECM system name.
        /// </summary>
        public string EcmSystemName
        {
            get { return m_EcmSystemName; }
        }

        /// <summary>
        /// This property gets the particular sytem name Id.
        /// </summary>
        public SystemName SystemNameId
        {
            get { return m_SystemNameId; }
        }

        /// <summary>
        /// This property sets or gets the old value of the system name Id.
        /// </summary>
        public string OldValue
        {
            get { return m_OldValue; }
            set { m_OldValue = value; }
        }

        /// <summary>
        /// This property sets or gets the devired value of the system name Id.
        /// </summary>
        public string DesiredValue
        {
            get { return m_DesiredValue; }
            set { m_DesiredValue = value; }
        }

        /// <summary>
        /// This property sets or gets the new value of the system name Id.
        /// </summary>
        public string NewValue
        {
            get { return m_NewValue; }
            set { m_NewValue = value; }
        }

        /// <summary>
        /// This property sets or gets the operation types(Read, WriteStandardLevel etc).
        /// </summary>
        public OperationTypes Operations
        {
            get { return m_Operations; }
            set { m_Operations = value; }
        }

        /// <summary>
        /// This property gets the minimum legth of the system name Id.
        /// </summary>
        public int MinimumLength
        {
            get { return m_MinimumLength; }
        }

        /// <summary>
        /// This property gets the maximun length of the system name Id.
        /// </summary>
        public int MaximumLength
        {
            get { return m_MaximumLength; }
        }

        /// <summary>
        /// This property sets or gets the error code of the system name Id.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// This property sets or gets the error message of the system name Id.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }

        /// <summary>
        /// This property sets or gets the audit bit of the system name Id.
        /// </summary>
        public int AuditBit
        {
            get { return m_AuditBit; }
            set { m_AuditBit = value; }
        }

        /// <summary>
        /// This constructor initializes the data and operations variables of the PasswordSystem.
        /// </summary>
        ///<param name="ecmSystemName">Represents the ECM system name.</param>
        /// <param name="systemNameId">Represents the system name of this instance in the specific ECM.</param>
        /// <param name="desiredValue">Represents the value that is to be read or write(for Setting the ECM with the new value).</param>
        /// <param name="operations">Represents the operations that is associated with this Password system.</param>
        /// <param name="minimumLength">Represents the minimum length of the desired value.</param>
        /// <param name="maximumLength">Represents the maximum length of the desired value.</param>
        public PasswordStructure(string ecmSystemName, SystemName systemNameId, string desiredValue, OperationTypes operations, int minimumLength, int maximumLength)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            // Old and new values start empty. They are filled only by a read or write.
            m_OldValue = string.Empty;
            m_DesiredValue = desiredValue;
            m_NewValue = string.Empty;
            m_Operations = operations;
            m_MinimumLength = minimumLength;
            m_MaximumLength = maximumLength;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // When no audit bit is supplied, it defaults to 0.
            m_AuditBit = 0;
        }

        /// <summary>
        /// This constructor initializes the data and operations variables of the PasswordSystem.
        /// </summary>
        ///<param name="ecmSystemName">Represents the ECM system name.</param>
        /// <param name="systemNameId">Represents the system name of this instance in the specific ECM.</param>
        /// <param name="desiredValue">Represents the value that is to be read or write(for Setting the ECM with the new value).</param>
        /// <param name="operations">Represents the operations that is associated with this Password system.</param>
        /// <param name="minimumLength">Represents the minimum length of the desired value.</param>
        /// <param name="maximumLength">Represents the maximum length of the desired value.</param>
        /// <param name="auditBit">Represents the audit bit of this Password system.</param>
        public PasswordStructure(string ecmSystemName, SystemName systemNameId, string desiredValue,
          OperationTypes operations, int minimumLength, int maximumLength, int auditBit)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_OldValue = string.Empty;
            m_DesiredValue = desiredValue;
            m_NewValue = string.Empty;
            m_Operations = operations;
            m_MinimumLength = minimumLength;
            m_MaximumLength = maximumLength;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            m_AuditBit = auditBit;
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is PasswordStructure))
                return false;
            // Equality depends only on SystemNameId. Password values are not compared.
            return (m_SystemNameId == ((PasswordStructure)obj).SystemNameId);
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(DataplateStructure other)
        {
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(PasswordStructure obj1, PasswordStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(PasswordStructure obj1, PasswordStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// Specifies the structure for a selection format.
    /// </summary>
    public struct SelectionFormat
    {
        /// <summary>
        /// Private variable to store the value of Value.
        /// </summary>
        private int m_Value;

        /// <summary>
        /// Private variable to store the value of SelectionTextId.
        /// </summary>
        private string m_SelectionTextId;

        /// <summary>
        /// Private variable to store the value of SelectionString.
        /// </summary>
        private string m_SelectionString;

        /// <summary>
        /// This property gets the value of the selection format.
        /// </summary>
        public int Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// This property gets the Id of the selection Text.
        /// </summary>
        public string SelectionTextId
        {
            get { return m_SelectionTextId; }
        }

        /// <summary>
        /// This property gets the selection string of the selection format.
        /// </summary>
        public string SelectionString
        {
            get { return m_SelectionString; }
        }

        /// <summary>
        /// This constructor parses the string and intializes the data in the structure related to
        /// selection format.
        /// </summary>
        /// <param name="selection">Specifies the selection format data string.</param>
        public SelectionFormat(string selection)
        {
            // The expected format is "value/textId". '/' is the delimiter, so the text id cannot
            // contain it directly.
            char[] del = { '/' };
            string[] strSplit = selection.Split(del);

            // A '+' in the text id stands for '/'. For example, "3/A+B" gives Value 3 and
            // SelectionTextId "A/B".
            if (strSplit[1].Contains("+"))
            {
                strSplit[1] = strSplit[1].Replace("+", "/");
            }

            // The raw, unmodified string is kept, because equality and hashing are based on it.
            m_SelectionString = selection;
            m_Value = 0;
            m_SelectionTextId = string.Empty;

            // Anything other than exactly one '/' in the input is rejected as malformed.
            if (strSplit.Length != 2)
            {
                throw new FormatException();
            }

            // A number part that is missing, not numeric, or outside the Int32 range is swallowed,
            // and Value stays 0.
            try
            {
                m_Value = Convert.ToInt32(strSplit[0], 10);
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            m_SelectionTextId = strSplit[1];
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is SelectionFormat))
                return false;
            return (this.Equals((SelectionFormat)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(SelectionFormat other)
        {
            // Case is ignored, so "3/ab" equals "3/AB". Note that GetHashCode below is
            // case-sensitive.
            if (string.Compare(m_SelectionString, other.SelectionString, StringComparison.OrdinalIgnoreCase) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(SelectionFormat obj1, SelectionFormat obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(SelectionFormat obj1, SelectionFormat obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_SelectionString.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the information required for implementing the Sudden Deceleration system 
    /// value blocks.
    /// </summary>
    public struct SuddenDecelStructure
    {
        /// <summary>
        /// Private variable to store the value of EcmSystemName.
        /// </summary>
        private string m_EcmSystemName;

        /// <summary>
        /// Private variable to store the value of SystemNameId.
        /// </summary>
        private SystemName m_SystemNameId;

        /// <summary>
        /// Private variable to store the value of Length.
        /// </summary>
        private short m_Length;

        /// <summary>
        /// Private variable to store the value of Scalar.
        /// </summary>
        private double m_Scalar;

        /// <summary>
        /// Private variable to store the value of Value.
        /// </summary>
        private double m_Value;

        /// <summary>
        /// Private variable to store the value of Operations.
        /// </summary>
        private OperationTypes m_Operations;

        /// <summary>
        /// Private variable to store the value of Units.
        /// </summary>
        private Unit m_Units;

        /// <summary>
        /// Private variable to store the value of Precision.
        /// </summary>
        private byte m_Precision;

        /// <summary>
        /// Private variable to store the value of ErrorCode.
        /// </summary>
        private int m_ErrorCode;

        /// <summary>
        /// Private variable to store the value of ErrorMessage.
        /// </summary>
        private string m_ErrorMessage;

        /// <summary>
        /// Private variable to store the value of Tag.
        /// </summary>
        private object m_Tag;

        /// <summary>
        /// This property gets the ECM system name.
        /// </summary>
        public string EcmSystemName
        {
            get { return m_EcmSystemName; }
        }

        /// <summary>
        /// This property gets the particular sytem name Id.
        /// </summary>
        public SystemName SystemNameId
        {
            get { return m_SystemNameId; }
        }

        /// <summary>
        /// This property gets the length of the system name Id.
        /// </summary>
        public short Length
        {
            get { return m_Length; }
        }

        /// <summary>
        /// This property gets the scalar of the system name Id.
        /// </summary>
        public double Scalar
        {
            get { return m_Scalar; }
        }

        /// <summary>
        /// This property sets or gets the value of the system name Id.
        /// </summary>
        public double Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// This property sets or gets the operation types(Read, WriteStandardLevel etc).
        /// </summary>
        public OperationTypes Operations
        {
            get { return m_Operations; }
            set { m_Operations = value; }
        }

        /// <summary>
        /// This property gets the units of the system name Id.
        /// </summary>
        public Unit Units
        {
            get { return m_Units; }
        }

        /// <summary>
        /// This property gets the precision of the system name Id.
        /// </summary>
        public byte Precision
        {
            get { return m_Precision; }
        }

        /// <summary>
        /// This property sets or gets the error code of the system name Id.
        /// </summary>
        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// This property sets or gets the error message of the system name Id.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; }
        }

        /// <summary>
        /// This property sets or gets the tag of the system name Id.
        /// </summary>
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// This constructor initializes the data and operations variables of the SuddenDecelStructure 
        /// system.
        /// </summary>
        /// <param name="ecmSystemName">Specifies the name of the ECM.</param>
        /// <param name="systemNameId">Specifies the system name for this EcmSystemStructure instance.</param>
        /// <param name="length">Specifies the data length for this EcmSystemStructure instance.</param>
        /// <param name="scalar">Specifies the EcmSystemStructure instance scalar.</param>
        /// <param name="operations">Specifies the operations that this EcmSystemStructure instance is required to
        /// perform.</param>
        /// <param name="units">Specifies the units of the EcmSystemStructure instance value.</param>
        /// <param name="precision">Specifies the decimal places to which the value should be rounded.</param>
        public SuddenDecelStructure(string ecmSystemName, SystemName systemNameId, short length, double scalar,
            OperationTypes operations, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            m_Value = 0;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // The Tag holds a SuddenDecelValueStructure, boxed into object. Callers must unbox it
            // to that type to read it.
            m_Tag = new SuddenDecelValueStructure();
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is SuddenDecelStructure))
                return false;
            return (this.Equals((SuddenDecelStructure)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(SuddenDecelStructure other)
        {
            // Only SystemNameId decides equality. This is consistent with GetHashCode.
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(SuddenDecelStructure obj1, SuddenDecelStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(SuddenDecelStructure obj1, SuddenDecelStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the data required for Sudden Deceleration System Name.
    /// </summary>   
    public struct SuddenDecelValueStructure
    {
        /// <summary>
        /// Private variable to store the value of EcmRuntime.
        /// </summary>
        private double m_EcmRuntime;

        /// <summary>
        /// Private variable to store the value of EcmRealTime.
        /// </summary>
        private DateTime m_EcmRealTime;

        /// <summary>
        /// Private variable to store the value of Valid.
        /// </summary>
        private bool m_Valid;

        /// <summary>
        /// Private variable to store the value of AmbientAirTemperature.
        /// </summary>
        private double m_AmbientAirTemperature;

        /// <summary>
        /// Private variable to store the value of VehicleTotalEngineDistance.
        /// </summary>
        private double m_VehicleTotalEngineDistance;

        /// <summary>
        /// Private variable to store the value of Validity.
        /// </summary>
        private int m_Validity;

        /// <summary>
        /// Private variable to store the value of Samples.
        /// </summary>
        private Collection<SuddenDecelSample> m_Samples;

        /// <summary>
        /// This property gets or sets the ECM runtime value.
        /// </summary>
        public double EcmRuntime
        {
            get { return m_EcmRuntime; }
            set { m_EcmRuntime = value; }
        }

        /// <summary>
        /// This property gets the Formatted ECM runtime value.
        /// </summary>
        public string FormattedEcmRuntime
        {
            get
            {
                // Whole hours are not wrapped at 24, so 90000 s gives "25:0:0".
                int hours = (int)(m_EcmRuntime / 3600);
                // Fractions are truncated and nothing is zero-padded: 3725.9 s formats as "1:2:5".
                int mins = (int)((m_EcmRuntime % 3600) / 60);
                int secs = (int)(m_EcmRuntime % 60);
                return string.Format(ResourceFileManager.FormatProvider, "{0}:{1}:{2}", hours, mins, secs);
            }
        }

        /// <summary>
        /// This property gets or sets the ECM real time value.
        /// </summary>
        public DateTime EcmRealTime
        {
            get { return m_EcmRealTime; }
            set { m_EcmRealTime = value; }
        }

        /// <summary>
        /// This property gets or sets the valid to represent whether the values are valid or not.
        /// </summary>
        public bool Valid
        {
            get { return m_Valid; }
            set { m_Valid = value; }
        }

        /// <summary>
        /// This property gets or sets the ambient air temperature value.
        /// </summary>
        public double AmbientAirTemperature
        {
            get { return m_AmbientAirTemperature; }
            set { m_AmbientAirTemperature = value; }
        }

        /// <summary>
        /// This property gets or sets the vehicle total engine distance.
        /// </summary>
        public double VehicleTotalEngineDistance
        {
            get { return m_VehicleTotalEngineDistance; }
            set { m_VehicleTotalEngineDistance = value; }
        }

        /// <summary>
        /// This property gets or sets the validity to retrieve a particular value.
        /// </summary>        
        public int Validity
        {
            get { return m_Validity; }
            set { m_Validity = value; }
        }

        /// <summary>
        /// This property gets or sets the samples of the sudden deceleration values.
        /// </summary>
        public Collection<SuddenDecelSample> Samples
        {
            get { return m_Samples; }
            set { m_Samples = value; }
        }

        /// <summary>
        /// This constructor initializes the data in SuddenDecelValueStructure struct with available element count.
        /// </summary>  
        public SuddenDecelValueStructure(int sampleCount)
        {
            m_EcmRuntime = 0;
            // new DateTime() is DateTime.MinValue, which marks the time as not yet set.
            m_EcmRealTime = new DateTime();
            m_Valid = false;            
            m_AmbientAirTemperature = 0;
            m_VehicleTotalEngineDistance = 0;
            m_Validity = 0;
            // The sample collection starts empty.
            m_Samples = new Collection<SuddenDecelSample>();            
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is SuddenDecelValueStructure))
                return false;
            return (this.Equals((SuddenDecelValueStructure)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(SuddenDecelValueStructure other)
        {
            // Records are equal when their runtimes match exactly, as double equality. Samples and
            // the other fields are ignored.
            if (this.EcmRuntime != other.EcmRuntime)
                return false;
            return true;
        }
    
        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(SuddenDecelValueStructure obj1, SuddenDecelValueStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(SuddenDecelValueStructure obj1, SuddenDecelValueStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return this.EcmRuntime.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the data required to store the single sample of sudden deceleration values.
    /// </summary>   
    public struct SuddenDecelSample
    {
        /// <summary>
        /// Private variable to store the value of BrakeSwitchStatus.
        /// </summary>
        private int m_BrakeSwitchStatus;

        /// <summary>
        /// Private variable to store the value of ClutchSwitchStatus.
        /// </summary>
        private int m_ClutchSwitchStatus;

        /// <summary>
        /// Private variable to store the value of CruiseControlStatus.
        /// </summary>
        private int m_CruiseControlStatus;

        /// <summary>
        /// Private variable to store the value of LampStatus.
        /// </summary>
        private int m_LampStatus;

        /// <summary>
        /// Private variable to store the value of RoadSpeed.
        /// </summary>
        private double m_RoadSpeed;

        /// <summary>
        /// Private variable to store the value of EngineSpeed.
        /// </summary>
        private double m_EngineSpeed;

        /// <summary>
        /// Private variable to store the value of CommandedThrottle.
        /// </summary>
        private double m_CommandedThrottle;

        /// <summary>
        /// Private variable to store the value of PercentLoad.
        /// </summary>
        private double m_PercentLoad;

        /// <summary>
        /// This property gets or sets the brake switch status value.
        /// </summary>
        public int BrakeSwitchStatus
        {
            get { return m_BrakeSwitchStatus; }
            set { m_BrakeSwitchStatus = value; }
        }

        /// <summary>
        /// This property gets or sets the clutch switch status value.
        /// </summary>
        public int ClutchSwitchStatus
        {
            get { return m_ClutchSwitchStatus; }
            set { m_ClutchSwitchStatus = value; }
        }

        /// <summary>
        /// This property gets or sets the cruise control status value.
        /// </summary>
        public int CruiseControlStatus
        {
            get { return m_CruiseControlStatus; }
            set { m_CruiseControlStatus = value; }
        }

        /// <summary>
        /// This property gets or sets the lamp status value.
        /// </summary>
        public int LampStatus
        {
            get { return m_LampStatus; }
            set { m_LampStatus = value; }
        }

        /// <summary>
        /// This property gets or sets the road speed value.
        /// </summary>
        public double RoadSpeed
        {
            get { return m_RoadSpeed; }
            set { m_RoadSpeed = value; }
        }

        /// <summary>
        /// This property gets or sets the engine speed value.
        /// </summary>
        public double EngineSpeed
        {
            get { return m_EngineSpeed; }
            set { m_EngineSpeed = value; }
        }

        /// <summary>
        /// This property gets or sets the commanded throttle value.
        /// </summary>
        public double CommandedThrottle
        {
            get { return m_CommandedThrottle; }
            set { m_CommandedThrottle = value; }
        }

        /// <summary>
        /// This property gets or sets the percent load value.
        /// </summary>
        public double PercentLoad
        {
            get { return m_PercentLoad; }
            set { m_PercentLoad = value; }
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is SuddenDecelSample))
                return false;
            return (this.Equals((SuddenDecelSample)obj));
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(SuddenDecelSample other)
        {
            // Samples compare by EngineSpeed alone. Two samples with different switch states but
            // the same speed are equal.
            if (m_EngineSpeed != other.EngineSpeed)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(SuddenDecelSample obj1, SuddenDecelSample obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(SuddenDecelSample obj1, SuddenDecelSample obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return m_EngineSpeed.GetHashCode();
        }
    }

    /// <summary>
    /// This structure contains the information required for implementing the Sudden Deceleration system 
    /// value blocks for custom application.
    /// </summary>
    public struct SuddenDecelRRValueStructure
    {
        /// <summary>
        /// Private variable to store the value of EcmRuntime.
        /// </summary>
        private double m_EcmRuntime;

        /// <summary>
        /// Private variable to store the value of EcmRealTime.
        /// </summary>
        private string m_EcmRealTime;

        /// <summary>
        /// Private variable to store the value of Valid.
        /// </summary>
        private bool m_Valid;

        /// <summary>
        /// Private variable to store the value of AmbientAirTemperature.
        /// </summary>
        private double m_AmbientAirTemperature;

        /// <summary>
        /// Private variable to store the value of VehicleTotalEngineDistance.
        /// </summary>
        private double m_VehicleTotalEngineDistance;

        /// <summary>
        /// Private variable to store the value of Validity.
        /// </summary>
        private int m_Validity;

        /// <summary>
        /// Private variable to store the value of Samples.
        /// </summary>
        private Collection<SuddenDecelSample> m_Samples;
       

        /// <summary>
        /// Private variable to store the value of OccurrenceDistance.
        /// </summary>
        private string m_OccurrenceDistance;

        /// <summary>
        /// Private variable to store the value of OccurrenceLatitude.
        /// </summary>
        private double m_OccurrenceLatitude;

        /// <summary>
        /// Private variable to store the value of OccurrenceLongitude.
        /// </summary>
        private double m_OccurrenceLongitude;

        /// <summary>
        /// Private variable to store the value of DriverId.
        /// </summary>
        private string m_DriverId;

        /// <summary>
        /// This property gets or sets the ECM runtime value.
        /// </summary>
        public double EcmRuntime
        {
            get { return m_EcmRuntime; }
            set { m_EcmRuntime = value; }
        }

        /// <summary>
        /// This property gets the Formatted ECM runtime value.
        /// </summary>
        public string FormattedEcmRuntime
        {
            get
            {
                // The formatting is the same as in SuddenDecelValueStructure: truncated hours,
                // minutes and seconds, with no padding. For example, 7322 s gives "2:2:2".
                int hours = (int)(m_EcmRuntime / 3600);
                int mins = (int)((m_EcmRuntime % 3600) / 60);
                int secs = (int)(m_EcmRuntime % 60);
                return string.Format(ResourceFileManager.FormatProvider, "{0}:{1}:{2}", hours, mins, secs);
            }
        }

        /// <summary>
        /// This property gets or sets the ECM real time value.
        /// </summary>
        public string EcmRealTime
        {
            get { return m_EcmRealTime; }
            set { m_EcmRealTime = value; }
        }

        /// <summary>
        /// This property gets or sets the valid to represent whether the values are valid or not.
        /// </summary>
        public bool Valid
        {
            get { return m_Valid; }
            set { m_Valid = value; }
        }

        /// <summary>
        /// This property gets or sets the ambient air temperature value.
        /// </summary>
        public double AmbientAirTemperature
        {
            get { return m_AmbientAirTemperature; }
            set { m_AmbientAirTemperature = value; }
        }

        /// <summary>
        /// This property gets or sets the vehicle total engine distance.
        /// </summary>
        public double VehicleTotalEngineDistance
        {
            get { return m_VehicleTotalEngineDistance; }
            set { m_VehicleTotalEngineDistance = value; }
        }

        /// <summary>
        /// This property gets or sets the validity to retrieve a particular value.
        /// </summary>        
        public int Validity
        {
            get { return m_Validity; }
            set { m_Validity = value; }
        }

        /// <summary>
        /// This property gets or sets the samples of the sudden deceleration values.
        /// </summary>
        public Collection<SuddenDecelSample> Samples
        {
            get { return m_Samples; }
            set { m_Samples = value; }
        }

        /// <summary>
        /// This property gets or sets the occurrence distance.
        /// </summary>
        public string OccurrenceDistance
        {
            get { return m_OccurrenceDistance; }
            set { m_OccurrenceDistance = value; }
        }

        /// <summary>
        /// This property gets or sets the occurrence latitude.
        /// </summary>
        public double OccurrenceLatitude
        {
            get { return m_OccurrenceLatitude; }
            set { m_OccurrenceLatitude = value; }
        }

        /// <summary>
        /// This property gets or sets the occurrence longitude.
        /// </summary>
        public double OccurrenceLongitude
        {
            get { return m_OccurrenceLongitude; }
            set { m_OccurrenceLongitude = value; }
        }

        /// <summary>
        /// This property gets or sets the driver id.
        /// </summary>
        public string DriverId
        {
            get { return m_DriverId; }
            set { m_DriverId = value; }
        }

        /// <summary>
        /// This constructor initializes the data in SuddenDecelRRValueStructure struct with available element count.
        /// </summary>  
        public SuddenDecelRRValueStructure(int sampleCount)
        {
            m_EcmRuntime = 0;
            // The real time is kept here as text, unlike the DateTime in
            // SuddenDecelValueStructure.
            m_EcmRealTime = string.Empty;
            m_Valid = false;
            m_AmbientAirTemperature = 0;
            m_VehicleTotalEngineDistance = 0;
            m_Validity = 0;
            // The sample collection starts empty. The location, distance and driver fields start
            // at 0 or empty.
            m_Samples = new Collection<SuddenDecelSample>();
            m_DriverId = string.Empty;
            m_OccurrenceDistance = string.Empty;
            m_OccurrenceLatitude = 0;
            m_OccurrenceLongitude = 0;
        }

        /// <summary>
        /// This function compares the object instance with the specified object and returns, 
        /// if they are equal.
        /// </summary>
        /// <param name="obj">Specifies the object to which the object instance should be compared with.</param>
        /// <returns>True, if both the object instances are equal; False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is SuddenDecelRRValueStructure))
                return false;
            // Only the exact runtime value is compared, the same rule as in
            // SuddenDecelValueStructure.
            return (this.EcmRuntime == ((SuddenDecelRRValueStructure)obj).EcmRuntime);
        }

        /// <summary>
        /// This function compares the class instance with the specified instance and returns, if they
        /// are equal.
        /// </summary>
        /// <param name="other">Specifies the class instance to which the instance should be compared with.</param>
        /// <returns>True, if both the class instances are equal; False, otherwise.</returns>
        public bool Equals(SuddenDecelValueStructure other)
        {
            if (this.EcmRuntime != other.EcmRuntime)
                return false;
            return true;
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are equal; False, otherwise.</returns>
        public static bool operator ==(SuddenDecelRRValueStructure obj1, SuddenDecelRRValueStructure obj2)
        {
            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// This constant overload method returns true if both the objects are not equal.
        /// </summary>
        /// <param name="obj1">Specifies the first object.</param>
        /// <param name="obj2">Specifies the second object.</param>
        /// <returns>True, if both the objects are not equal; False, otherwise.</returns>
        public static bool operator !=(SuddenDecelRRValueStructure obj1, SuddenDecelRRValueStructure obj2)
        {
            return (!obj1.Equals(obj2));
        }

        /// <summary>
        /// This function returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return this.EcmRuntime.GetHashCode();
        }
    }
}
