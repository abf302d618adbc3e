/*
 * Converts a US gearing profile model to and from a binary stream. Nested parts travel through the
 * reader and writer as typed objects, and scalar fields are read or written directly. Write always
 * emits the full current layout, which ends with the HP extension and the direct-drive flag. The
 * versioned Read uses the stream's version to decide how much of that trailing data to consume. It
 * delegates to the base Read for the shared prefix and to Read60 for the newest layout. Each
 * method logs any exception and rethrows it unchanged.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This surrogate reads and writes the gearing profile in a fixed binary field order. Read and
    /// Write must stay in step, field for field.
    /// </summary>
    public class USGearingProfileModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate, IVersionBasedSerializer
    {
        /// <summary>
        /// The model type passed to the base class is the same type that Read creates and Write
        /// casts to.
        /// </summary>
        public USGearingProfileModelDataSurrogate()
            : base(typeof(USGearingProfileModel))
        {
        }

        #region ISerializationSurrogate Members
        /// <summary>
        /// Reads only the shared field prefix and then returns. Any trailing version fields stay in
        /// the stream for the caller to consume, as the versioned Read and Read60 do.
        /// </summary>
        public object Read(IBinaryReader reader)
        {
            try
            {
                USGearingProfileModel profile = new USGearingProfileModel();

                // Each nested object is read with ReadObjectAs using the same type that Write
                // passes to WriteObjectAs at that position, so the declared types on the two sides
                // must match.
                profile.ApplicationModel = (USApplicationModel)reader.ReadObjectAs(typeof(USApplicationModel));
                profile.Engine = (USEngines)(reader.ReadObjectAs(typeof(USEngines)));
                profile.Emission = (USEmission)reader.ReadObjectAs(typeof(USEmission));
                profile.DriveLine = (USDriveLines)reader.ReadObjectAs(typeof(USDriveLines));

                // HP and Torque sit here in the stream, ahead of MaxWeight and CruiseSpeed.
                profile.HP = reader.ReadInt32();
                profile.Torque = reader.ReadInt32();

                profile.MaxWeight = reader.ReadInt32();
                profile.CruiseSpeed = reader.ReadInt32();
                // After a round trip TransmissionRatios is never null, because Write stores a null
                // as an empty string.
                profile.TransmissionRatios = reader.ReadString();
                profile.UserGauge = (USUserGauge)reader.ReadObjectAs(typeof(USUserGauge));
                profile.AxleRatio = (Axle)reader.ReadObjectAs(typeof(Axle));
                profile.Tire = (Tire)reader.ReadObjectAs(typeof(Tire));

                // TireSize is stored as a double but kept as a float, so precision beyond float is
                // dropped on load.
                float f = (float)reader.ReadDouble();
                profile.TireSize = f;

                profile.Transmission = (Transmission)reader.ReadObjectAs(typeof(Transmission));
                profile.RearAxleRatio = reader.ReadDouble();
                // MaxWeight appears twice in the stream. This second read overwrites the first,
                // and Write emits it twice to match.
                profile.MaxWeight = reader.ReadInt32();
                profile.RoadClassA = reader.ReadInt32();
                profile.RoadClassB = reader.ReadInt32();
                profile.RoadClassC = reader.ReadInt32();
                profile.RoadClassD = reader.ReadInt32();
                // These values are assigned into the objects that the new profile already holds
                // through USHorsePower and USTorque, rather than replacing those objects.
                profile.USHorsePower.HPValue = reader.ReadInt32();
                profile.USTorque.TorqueValue = reader.ReadInt32();
                profile.SliderValue = reader.ReadDouble();
                profile.ModelName = reader.ReadString();

                return profile;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USGearingProfileModelDataSurrogate.Read(IBinaryReader reader)");
                // The bare throw keeps the original stack trace. Read60 and the versioned Read
                // also log, so a single failure here can be logged up to three times.
                throw;
            }
        }

        public object Read(IBinaryReader reader, System.Version version)
        {
            try
            {
                if (version < new System.Version("5.4.0.0"))
                {
                    return Read(reader);
                }
                else if (version < new System.Version("6.0.3.0"))
                {
                    USGearingProfileModel profile = (USGearingProfileModel)Read(reader);
                    // The stored integer is cast straight to the enum with no range check, so a
                    // number that names no member is kept as it is.
                    profile.USHorsePower.HPExtension = (HP.HPExtension)reader.ReadInt32();
                    return profile;
                }
                else
                {
                    return Read60(reader);
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USGearingProfileModelDataSurrogate.Read(IBinaryReader reader, Version version)");
                throw;
            }
        }

        private USGearingProfileModel Read60(IBinaryReader reader)
        {
            try
            {
                // The base field layout is read first, then the fields added in later versions, in
                // the same order Write appends them.
                USGearingProfileModel profile = (USGearingProfileModel)Read(reader);
                profile.USHorsePower.HPExtension = (HP.HPExtension)reader.ReadInt32();
                profile.IsDirectDriveSpec = reader.ReadBoolean();
                return profile;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USGearingProfileModelDataSurrogate.Read60(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // A graph of another type makes this cast throw InvalidCastException. A null graph
                // fails on the first property access. Both cases are logged and rethrown below.
                USGearingProfileModel profile = (USGearingProfileModel)graph;

                writer.WriteObjectAs(profile.ApplicationModel, typeof(USApplicationModel));
                writer.WriteObjectAs(profile.Engine, typeof(USEngines));
                writer.WriteObjectAs(profile.Emission, typeof(USEmission));
                writer.WriteObjectAs(profile.DriveLine, typeof(USDriveLines));

                writer.Write((int)profile.HP);
                writer.Write((int)profile.Torque);
                writer.Write((int)profile.MaxWeight);
                writer.Write((int)profile.CruiseSpeed);

                // A null string is replaced with empty before writing so the stream always holds a
                // string at this position. Note that this changes the profile object that was
                // passed in.
                if (profile.TransmissionRatios == null)
                {
                    profile.TransmissionRatios = String.Empty;
                }

                writer.Write(profile.TransmissionRatios);
                writer.WriteObjectAs(profile.UserGauge, typeof(USUserGauge));
                writer.WriteObjectAs(profile.AxleRatio, typeof(Axle));
                writer.WriteObjectAs(profile.Tire, typeof(Tire));
                // The float is widened to double here to match the ReadDouble in Read.
                writer.Write((double)profile.TireSize);
                writer.WriteObjectAs(profile.Transmission, typeof(Transmission));
                writer.Write((double)profile.RearAxleRatio);
                writer.Write((int)profile.MaxWeight);
                writer.Write(profile.RoadClassA);
                writer.Write(profile.RoadClassB);
                writer.Write(profile.RoadClassC);
                writer.Write(profile.RoadClassD);
                writer.Write((int)profile.USHorsePower.HPValue);
                writer.Write((int)profile.USTorque.TorqueValue);
                writer.Write(profile.SliderValue);

                // Unlike TransmissionRatios above, a null ModelName is replaced only in the
                // stream, and the profile keeps its null.
                writer.Write(profile.ModelName ?? String.Empty);

                // add for Ver 5.4
                writer.Write((int)profile.USHorsePower.HPExtension);

                // add for Ver 6.0
                writer.Write(profile.IsDirectDriveSpec);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USGearingProfileModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

        #endregion
    }
}
