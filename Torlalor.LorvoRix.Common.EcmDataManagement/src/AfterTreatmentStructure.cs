using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Torlalor.LorvoRix.Common.UnitConversionManager;


namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Stores all of the logic for an AfterTreatment
    /// </summary>
    public struct AfterTreatmentStructure
    {
        #region Private Data Members

        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private short m_Length;
        private double m_Scalar;
        private double m_Value;
        private OperationTypes m_Operations;
        private Unit m_Units;
        private byte m_Precision;
        private int m_ErrorCode;
        private string m_ErrorMessage;
        /// <summary>
        /// This is a reference type inside a struct, so copies of the struct share the same
        /// collection.
        /// </summary>
        private Collection<AfterTreatmentValueStructure> m_Tag;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads all of the data nessesary for the After Treatment in runtime values
        /// </summary>
        /// <param name="ecmSystemName"></param>
        /// <param name="systemNameId"></param>
        /// <param name="length"></param>
        /// <param name="scalar"></param>
        /// <param name="operations"></param>
        /// <param name="units"></param>
        /// <param name="precision"></param>
        public AfterTreatmentStructure(string ecmSystemName, SystemName systemNameId, short length,
                                    double scalar, OperationTypes operations, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            // The value starts at zero until a reading is stored.
            m_Value = 0.0;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // A fresh empty collection is created so that Tag is never null on a constructed
            // instance. A default(AfterTreatmentStructure) still has a null Tag.
            m_Tag = new Collection<AfterTreatmentValueStructure>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// ECM system name of the record.
        /// </summary>
        public string EcmSystemName
        {
            get
            {
                return m_EcmSystemName;
            }
        }

        /// <summary>
        /// System name id of the record.
        /// </summary>
        public SystemName SystemNameId
        {
            get
            {
                return m_SystemNameId;
            }
            set
            {
                m_SystemNameId = value;
            }
        }

        /// <summary>
        /// After Treatment length.
        /// </summary>
        public short Length
        {
            get
            {
                return m_Length;
            }
        }

        /// <summary>
        /// After Treatment scalar.
        /// </summary>
        public double Scalar
        {
            get
            {
                return m_Scalar;
            }
        }

        /// <summary>
        /// After Treatment value.
        /// </summary>
        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// After Treatment supported operations.
        /// </summary>
        public OperationTypes Operations
        {
            get
            {
                return m_Operations;
            }
            set
            {
                m_Operations = value;
            }
        }

        /// <summary>
        /// After Treatment units.
        /// </summary>
        public Unit Units
        {
            get
            {
                return m_Units;
            }
        }

        /// <summary>
        /// After Treatment display precision.
        /// </summary>
        public byte Precision
        {
            get
            {
                return m_Precision;
            }
        }

        /// <summary>
        /// After Treatment ErrorCode.
        /// </summary>
        public int ErrorCode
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

        /// <summary>
        /// After Treatment error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
            set
            {
                m_ErrorMessage = value;
            }
        }

        /// <summary>
        /// Collection of After Treatment runtime values.
        /// </summary>
        public Collection<AfterTreatmentValueStructure> Tag
        {
            get
            {
                return m_Tag;
            }
            // Setting Tag on a copy replaces the collection only in that copy, while adding to it
            // affects every copy that shares it.
            set
            {
                m_Tag = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="obj">Any object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is AfterTreatmentStructure))
            {
                return false;
            }
            return Equals((AfterTreatmentStructure)obj);
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="other">AfterTreatmentStructure object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public bool Equals(AfterTreatmentStructure other)
        {
            // Identity is the system name alone; two records with different values or Tag contents
            // still compare equal.
            if (m_SystemNameId != other.SystemNameId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two AfterTreatmentStructure objects.
        /// </summary>
        /// <param name="obj1">AfterTreatmentStructure object to be compared.</param>
        /// <param name="obj2">AfterTreatmentStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator ==(AfterTreatmentStructure obj1, AfterTreatmentStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Compares two AfterTreatmentStructure objects.
        /// </summary>
        /// <param name="obj1">AfterTreatmentStructure object to be compared.</param>
        /// <param name="obj2">AfterTreatmentStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator !=(AfterTreatmentStructure obj1, AfterTreatmentStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Gets a hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same single field as Equals, so equal records always hash alike.
            return m_SystemNameId.GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// After Treatment Runtime Value
    /// </summary>
    public struct AfterTreatmentValueStructure
    {
        #region Private Data Members

        private double m_EcmRuntime;
        private DateTime m_EcmRealTime;
        private double m_DOCInletTemperature;
        private double m_DOCOutletTemperature;
        private double m_DPFOutletTemperature;
        private double m_DPFDeltaPressure;
        private int m_SootFillMonitorStatus;
        private int m_EndSootFillMonitorStatus;

        #endregion

        #region Properties

        /// <summary>
        /// ECM runtime for the individual bin snapshot in seconds
        /// </summary>
        public double EcmRuntime
        {
            get
            {
                return m_EcmRuntime;
            }
            set
            {
                m_EcmRuntime = value;
            }
        }
        /// <summary>
        /// ECM runtime for the individual bin snapshot in "H:M:S" format
        /// </summary>
        public string FormattedEcmRuntime
        {
            get
            {
                // The runtime is in seconds; for example, 3725 s gives 1 h, 2 min and 5 s. The
                // fields are not zero-padded, so the result reads "1:2:5".
                int hh = (int)(m_EcmRuntime / 3600);
                // The % operator binds before /, so this takes the remainder within the hour and
                // then whole minutes: 3725 % 3600 = 125, and 125 / 60 = 2.
                int min = (int)(m_EcmRuntime % 3600 / 60);
                // The seconds are the runtime modulo 60, truncated toward zero by the cast.
                int ss = (int)(m_EcmRuntime % 60);
                return string.Format(ResourceFileManager.FormatProvider, "{0}:{1}:{2}", hh, min, ss);
            }
        }


        /// <summary>
        /// Time when the ECM Bin Snapshot occurred
        /// </summary>
        public DateTime EcmRealTime
        {
            get
            {
                return m_EcmRealTime;
            }
            set
            {
                m_EcmRealTime = value;
            }
        }

        /// <summary>
        /// DOC Inlet Temperature
        /// </summary>
        public double DOCInletTemperature
        {
            get
            {
                return m_DOCInletTemperature;
            }
            set
            {
                m_DOCInletTemperature = value;
            }
        }

        /// <summary>
        /// DOC Outlet Temperature
        /// </summary>
        public double DOCOutletTemperature
        {
            get
            {
                return m_DOCOutletTemperature;
            }
            set
            {
                m_DOCOutletTemperature = value;
            }
        }

        /// <summary>
        /// DPF Outlet Temperature
        /// </summary>
        public double DPFOutletTemperature
        {
            get
            {
                return m_DPFOutletTemperature;
            }
            set
            {
                m_DPFOutletTemperature = value;
            }
        }

        /// <summary>
        /// DPF Delta Pressure
        /// </summary>
        public double DPFDeltaPressure
        {
            get
            {
                return m_DPFDeltaPressure;
            }
            set
            {
                m_DPFDeltaPressure = value;
            }
        }
        /// <summary>
        /// Soot Fill Monitor Status
        /// </summary>
        public int SootFillMonitorStatus
        {
            get
            {
                return m_SootFillMonitorStatus;
            }
            set
            {
                m_SootFillMonitorStatus = value;
            }
        }

        /// <summary>
        /// End Soot Fill Monitor Status
        /// </summary>
        public int EndSootFillMonitorStatus
        {
            get
            {
                return m_EndSootFillMonitorStatus;
            }
            set
            {
                m_EndSootFillMonitorStatus = value;
            }
        }
        /// <summary>
        /// Constructor sets zero values
        /// </summary>
        /// <param name="count"></param>
        public AfterTreatmentValueStructure(int count)
        {
            // The count parameter is not used; it exists only because a struct constructor must
            // take a parameter.
            m_EcmRuntime = 0.0;
            // new DateTime() is DateTime.MinValue, which marks a snapshot with no time recorded.
            m_EcmRealTime = new DateTime();
            m_DOCInletTemperature = 0.0;
            m_DOCOutletTemperature = 0.0;
            m_DPFOutletTemperature = 0.0;
            m_DPFDeltaPressure = 0.0;
            m_SootFillMonitorStatus = 0;
            m_EndSootFillMonitorStatus = 0;

        }
        #endregion

        #region Methods

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="obj">Any object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is AfterTreatmentValueStructure))
            {
                return false;
            }
            return Equals((AfterTreatmentValueStructure)obj);
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="other">AfterTreatmentValueStructure object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public bool Equals(AfterTreatmentValueStructure other)
        {
            // Two snapshots are equal when their runtimes match exactly, with the other readings
            // ignored, so the runtime serves as the snapshot key.
            if (EcmRuntime != other.EcmRuntime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two AfterTreatmentValueStructure objects.
        /// </summary>
        /// <param name="obj1">AfterTreatmentValueStructure object to be compared.</param>
        /// <param name="obj2">AfterTreatmentValueStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator ==(AfterTreatmentValueStructure obj1, AfterTreatmentValueStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Compares two AfterTreatmentValueStructure objects.
        /// </summary>
        /// <param name="obj1">AfterTreatmentValueStructure object to be compared.</param>
        /// <param name="obj2">AfterTreatmentValueStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator !=(AfterTreatmentValueStructure obj1, AfterTreatmentValueStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Gets a hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses the runtime, which keeps it consistent with Equals.
            return EcmRuntime.GetHashCode();
        }
        #endregion
    }
}
