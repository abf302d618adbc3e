using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the BrazilTransmission class.
    /// </summary>
    public class BrazilGearingTransmissionDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the BrazilGearingTransmissionDataSurrogate class.
        /// </summary>
        public BrazilGearingTransmissionDataSurrogate() : base(typeof(BrazilTransmission)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a BrazilTransmission.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A BrazilTransmission object.</returns>
        public object Read(IBinaryReader reader)
        {
            // Any failure while reading is logged and rethrown unchanged, so the caller still sees
            // the original exception and stack.
            try
            {
                // Fields are read in exactly the order Write emits them; the stream carries no
                // field names, so any reordering corrupts every later value.
                BrazilTransmission BrazilTransmissionData = new BrazilTransmission();

                // Serialized in the following order:
                // 1. GearDownRatio
                // 2. LowGearRatio
                // 3. Manufacturer
                // 4. Model
                // 5. NumberOfGears
                // 6. TopGearRatio
                // 7. Torque
                // 8. TransmissionModel

                BrazilTransmissionData.GearDownRatio = (float?)reader.ReadDouble();
                // A stored -1 is the marker Write uses for a missing gear-down ratio, so it is
                // turned back into null here. A real ratio of -1 could not survive a round trip.
                if (BrazilTransmissionData.GearDownRatio == -1.0f)
                    BrazilTransmissionData.GearDownRatio = null;

                // LowGearRatio is not nullable in the stream; it is always read as a double and
                // narrowed to float.
                BrazilTransmissionData.LowGearRatio = (float)reader.ReadDouble();
                BrazilTransmissionData.Manufacturer = reader.ReadString();
                BrazilTransmissionData.Model = reader.ReadString();
                // As with GearDownRatio, -1 here stands for "number of gears unknown" and maps
                // back to null.
                BrazilTransmissionData.NumberOfGears = reader.ReadInt32();
                if (BrazilTransmissionData.NumberOfGears == -1)
                    BrazilTransmissionData.NumberOfGears = null;

                // As with GearDownRatio, a stored -1 marks a missing top gear ratio and maps back
                // to null.
                BrazilTransmissionData.TopGearRatio = (float?)reader.ReadDouble();
                if (BrazilTransmissionData.TopGearRatio == -1.0f)
                    BrazilTransmissionData.TopGearRatio = null;
                BrazilTransmissionData.Torque = reader.ReadInt32();
                // The nested struct is read through its own surrogate and must come last, matching
                // Write.
                BrazilTransmissionData.TransmissionModel = (BrazilTransmissionModelStruct)reader.ReadObjectAs(typeof(BrazilTransmissionModelStruct));

                // The object is only returned once every field has been read, so a partial read
                // never escapes to the caller.
                return BrazilTransmissionData;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, exp, "Surrogate Error: BrazilGearingTransmissionDataSurrogate.Read(IBinaryReader reader)");
                // Rethrowing keeps the caller from receiving a half-built object.
                throw;
            }
        }

        /// <summary>
        /// Serializes the BrazilTransmission object passed in to the value stream retrieved from the passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The BrazilTransmission object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a BrazilTransmission; any other type fails the cast and is
                // logged below.
                BrazilTransmission BrazilTransmissionData = (BrazilTransmission)graph;

                // Serialized in the following order:
                // 1. GearDownRatio
                // 2. LowGearRatio
                // 3. Manufacturer
                // 4. Model
                // 5. NumberOfGears
                // 6. TopGearRatio
                // 7. Torque
                // 8. TransmissionModel

                if (BrazilTransmissionData.GearDownRatio == null)
                    BrazilTransmissionData.GearDownRatio = -1f;
                // The -1 substitution above also changes the caller's object: after Write,
                // GearDownRatio is -1 rather than null.
                writer.Write(BrazilTransmissionData.GearDownRatio.Value);
                writer.Write(BrazilTransmissionData.LowGearRatio);
                // Null strings are replaced with empty strings before writing and also left that
                // way on the object, so a round trip turns null into "".
                if (BrazilTransmissionData.Manufacturer == null)
                    BrazilTransmissionData.Manufacturer = string.Empty;
                writer.Write(BrazilTransmissionData.Manufacturer);
                if (BrazilTransmissionData.Model == null)
                    BrazilTransmissionData.Model = string.Empty;
                writer.Write(BrazilTransmissionData.Model);
                // Null gear count is stored as -1, which Read maps back to null.
                if (BrazilTransmissionData.NumberOfGears == null)
                    BrazilTransmissionData.NumberOfGears = -1;//number of gears
                writer.Write(BrazilTransmissionData.NumberOfGears.Value);
                // Null top gear ratio is stored as -1, which Read maps back to null.
                writer.Write(BrazilTransmissionData.TopGearRatio ?? -1f);//Top gear ratio, max gear ratio
                writer.Write(BrazilTransmissionData.Torque);
                // Written last, matching the position Read expects.
                writer.WriteObjectAs(BrazilTransmissionData.TransmissionModel, typeof(BrazilTransmissionModelStruct));
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, exp, "Surrogate Error: BrazilGearingTransmissionDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
