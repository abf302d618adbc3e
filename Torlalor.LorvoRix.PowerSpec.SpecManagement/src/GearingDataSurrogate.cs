/*
 * Converts a CalculationAnswerStructure to and from a binary stream by reading and writing its
 * fields one after another in a fixed order. Write always emits the newest layout, and the
 * single-argument Read mirrors it field for field. The versioned Read works out an older layout
 * from the version and sends the stream to one of three private readers, each of which fills fewer
 * fields. Every method logs a failure and then rethrows it, so callers still see the original
 * exception.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Surrogate for the serializing the vehicle gearing result file
    /// 
    /// </summary>

    public class GearingDataSurrogate : SerializationSurrogateBase, IVersionBasedSerializer
    {
        /// <summary>
        /// Gives the base class the type this surrogate handles; Read builds exactly this type and
        /// Write casts to it.
        /// </summary>
        public GearingDataSurrogate():base(typeof(CalculationAnswerStructure))
        {
        }

        /// <summary>
        /// Read the object from the IBinaryReader
        /// </summary>
        /// <param name="reader"></param>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Reads the newest layout in this order: five doubles, the three transmission
                // strings, tire size as a double, the tire and axle strings, the check point, then
                // four Int32 and two double performance values. The order must match Write
                // exactly, because nothing in the stream marks where a field starts.
                CalculationAnswerStructure objectToRead = new CalculationAnswerStructure();
                objectToRead.Speed = reader.ReadDouble();
                objectToRead.Weight = reader.ReadDouble();
                objectToRead.TopGearRatio = reader.ReadDouble();
                objectToRead.GearDownRatio = reader.ReadDouble();
                objectToRead.LowGearRatio = reader.ReadDouble();
                objectToRead.TransmissionModelType = reader.ReadString();
                objectToRead.TransmissionManufacturer = reader.ReadString();                
                objectToRead.NumberOfGear = reader.ReadString();
                objectToRead.TireSize = reader.ReadDouble();
                objectToRead.WheelSize = reader.ReadString();
                objectToRead.TireId = reader.ReadString();
                objectToRead.TireModelType = reader.ReadString();
                objectToRead.TireManufacturer = reader.ReadString();
                objectToRead.AxleRatio = reader.ReadDouble();
                objectToRead.AxleModelType = reader.ReadString();
                objectToRead.AxleManufacturer = reader.ReadString();
                objectToRead.AxleRating = reader.ReadString();
                // A stored check point of exactly "SixtyFive" is renamed to "SixtyFive_Intended"
                // just after it is read; any other value, including an empty one, is kept as read.
                objectToRead.CheckPoint = reader.ReadString();

                // Added because of overlap of Intended and Mandated in MAQT_EA2010.
                if (objectToRead.CheckPoint == "SixtyFive")
                    objectToRead.CheckPoint = "SixtyFive_Intended";

                // GearingPerfromanceData is not created here, so these assignments rely on the new
                // CalculationAnswerStructure already holding an instance; a null one would throw
                // NullReferenceException, which is logged and rethrown below.
                objectToRead.GearingPerfromanceData.CabStyle = reader.ReadInt32();
                objectToRead.GearingPerfromanceData.Sleeper = reader.ReadInt32();
                objectToRead.GearingPerfromanceData.Trailer = reader.ReadInt32();
                objectToRead.GearingPerfromanceData.PowerLost = reader.ReadInt32();
                objectToRead.GearingPerfromanceData.SliderValue = reader.ReadDouble();
                objectToRead.GearingPerfromanceData.Weight = reader.ReadDouble();
                return objectToRead;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Read(IBinaryReader reader)");
                // The bare throw rethrows the same exception, with its stack trace, after logging.
                throw;
            }
        }


        /// <summary>
        /// Reads a stream written by the given file version, choosing the layout by comparing that
        /// version with 5.2 and then by the first three characters of its text form.
        /// </summary>
        public object Read(IBinaryReader reader, Version version)
        {
            try
            {
                if (Version.Parse("5.2") > version)
                {
                    return Read50(reader);
                }
                else if (Version.Parse("5.2").ToString() == version.ToString().Substring(0, 3) || Version.Parse("5.3").ToString() == version.ToString().Substring(0, 3))
                {
                    return Read5_2_OR_5_3(reader);
                }
                else if (Version.Parse("5.4").ToString() == version.ToString().Substring(0, 3))
                {
                    return Read5_4(reader);
                }
                else
                {
                    // Versions such as 5.5 or 6.0, and any other version that matches none of the
                    // tests above, are read with the full newest layout.
                    return Read(reader);
                }
            }
            catch(Exception ex)
            {
                // A failure inside a private reader is logged there, then logged again here before
                // it is rethrown.
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Read(IBinaryReader reader, Version versions)");
                throw;
            }
        }

        /// <summary>
        /// Reads the oldest layout, used for versions below 5.2. Speed and Weight come as Int32 and
        /// TireSize as Int16, each converted on assignment. There is no LowGearRatio and no
        /// performance data, so those keep whatever the new object starts with. The check point is
        /// stored as read, without renaming.
        /// </summary>
        private object Read50(IBinaryReader reader)
        {
            try
            {
                CalculationAnswerStructure objectToRead = new CalculationAnswerStructure();
                objectToRead.Speed = reader.ReadInt32();
                objectToRead.Weight = reader.ReadInt32();
                objectToRead.TopGearRatio = reader.ReadDouble();
                objectToRead.GearDownRatio = reader.ReadDouble();
                objectToRead.TransmissionModelType = reader.ReadString();
                objectToRead.TransmissionManufacturer = reader.ReadString();
                objectToRead.NumberOfGear = reader.ReadString();
                objectToRead.TireSize = reader.ReadInt16();
                objectToRead.WheelSize = reader.ReadString();
                objectToRead.TireId = reader.ReadString();
                objectToRead.TireModelType = reader.ReadString();
                objectToRead.TireManufacturer = reader.ReadString();
                objectToRead.AxleRatio = reader.ReadDouble();
                objectToRead.AxleModelType = reader.ReadString();
                objectToRead.AxleManufacturer = reader.ReadString();
                objectToRead.AxleRating = reader.ReadString();
                objectToRead.CheckPoint = reader.ReadString();
                return objectToRead;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Read50(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Reads the 5.2 and 5.3 layout. It has the same fields as the newest one but no
        /// LowGearRatio and no performance values, and Speed, Weight and TireSize are already
        /// stored as doubles.
        /// </summary>
        private object Read5_2_OR_5_3(IBinaryReader reader)
        {
            try
            {
                CalculationAnswerStructure objectToRead = new CalculationAnswerStructure();
                objectToRead.Speed = reader.ReadDouble();
                objectToRead.Weight = reader.ReadDouble();
                objectToRead.TopGearRatio = reader.ReadDouble();
                objectToRead.GearDownRatio = reader.ReadDouble();
                objectToRead.TransmissionModelType = reader.ReadString();
                objectToRead.TransmissionManufacturer = reader.ReadString();
                objectToRead.NumberOfGear = reader.ReadString();
                objectToRead.TireSize = reader.ReadDouble();
                objectToRead.WheelSize = reader.ReadString();
                objectToRead.TireId = reader.ReadString();
                objectToRead.TireModelType = reader.ReadString();
                objectToRead.TireManufacturer = reader.ReadString();
                objectToRead.AxleRatio = reader.ReadDouble();
                objectToRead.AxleModelType = reader.ReadString();
                objectToRead.AxleManufacturer = reader.ReadString();
                objectToRead.AxleRating = reader.ReadString();
                // Unlike the other readers, this one maps an empty check point, not "SixtyFive",
                // to "SixtyFive_Intended".
                objectToRead.CheckPoint = reader.ReadString();

                // Added for overlap of Mandated and Intended in MAQT_EA2010.
                if (objectToRead.CheckPoint == string.Empty)
                    objectToRead.CheckPoint = "SixtyFive_Intended";

                return objectToRead;
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Read5_2_OR_5_3(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Reads the 5.4 layout, which has the same fields as Read5_2_OR_5_3. It renames a
        /// "SixtyFive" check point the way the newest reader does, instead of filling in an empty
        /// one.
        /// </summary>
        private object Read5_4(IBinaryReader reader)
        {
            try
            {
                CalculationAnswerStructure objectToRead = new CalculationAnswerStructure();
                objectToRead.Speed = reader.ReadDouble();
                objectToRead.Weight = reader.ReadDouble();
                objectToRead.TopGearRatio = reader.ReadDouble();
                objectToRead.GearDownRatio = reader.ReadDouble();
                objectToRead.TransmissionModelType = reader.ReadString();
                objectToRead.TransmissionManufacturer = reader.ReadString();
                objectToRead.NumberOfGear = reader.ReadString();
                objectToRead.TireSize = reader.ReadDouble();
                objectToRead.WheelSize = reader.ReadString();
                objectToRead.TireId = reader.ReadString();
                objectToRead.TireModelType = reader.ReadString();
                objectToRead.TireManufacturer = reader.ReadString();
                objectToRead.AxleRatio = reader.ReadDouble();
                objectToRead.AxleModelType = reader.ReadString();
                objectToRead.AxleManufacturer = reader.ReadString();
                objectToRead.AxleRating = reader.ReadString();
                objectToRead.CheckPoint = reader.ReadString();

                // Added because of overlap of Intended and Mandated in MAQT_EA2010.
                if (objectToRead.CheckPoint == "SixtyFive")
                    objectToRead.CheckPoint = "SixtyFive_Intended";

                return objectToRead;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Read5_4(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the object to the IBinaryWriter.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="graph"></param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // A graph of any other type fails this cast with InvalidCastException, which is
                // logged and rethrown.
                CalculationAnswerStructure objectToWrite = (CalculationAnswerStructure)graph;
                // Every field is written in the order the single-argument Read expects. Adding,
                // removing or reordering a field here needs the same change there, while the older
                // readers stay as they are so that files in their layouts still load.
                writer.Write(objectToWrite.Speed);
                writer.Write(objectToWrite.Weight);
                writer.Write(objectToWrite.TopGearRatio);
                writer.Write(objectToWrite.GearDownRatio);
                writer.Write(objectToWrite.LowGearRatio);
                writer.Write(objectToWrite.TransmissionModelType);
                writer.Write(objectToWrite.TransmissionManufacturer);
                writer.Write(objectToWrite.NumberOfGear);
                writer.Write(objectToWrite.TireSize);
                writer.Write(objectToWrite.WheelSize);
                writer.Write(objectToWrite.TireId);
                writer.Write(objectToWrite.TireModelType);
                writer.Write(objectToWrite.TireManufacturer);
                writer.Write(objectToWrite.AxleRatio);
                writer.Write(objectToWrite.AxleModelType);
                writer.Write(objectToWrite.AxleManufacturer);
                writer.Write(objectToWrite.AxleRating);

                // Added because of overlap of Intended and Mandated in MAQT_EA2010.
                if (objectToWrite.CheckPoint == null)
                    objectToWrite.CheckPoint = "SixtyFive_Intended";

                // A null check point is replaced on the caller's object itself, not only in the
                // output, so after Write the graph holds "SixtyFive_Intended".
                writer.Write(objectToWrite.CheckPoint);

                // The performance block is written last, matching the tail that only the newest
                // reader consumes.
                writer.Write(objectToWrite.GearingPerfromanceData.CabStyle);
                writer.Write(objectToWrite.GearingPerfromanceData.Sleeper);
                writer.Write(objectToWrite.GearingPerfromanceData.Trailer);
                writer.Write(objectToWrite.GearingPerfromanceData.PowerLost);
                writer.Write(objectToWrite.GearingPerfromanceData.SliderValue);
                writer.Write(objectToWrite.GearingPerfromanceData.Weight);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: GearingDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
