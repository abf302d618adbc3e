using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the Axle class.
    /// </summary>
    public class ChinaGearingAxelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaGearingAxelDataSurrogate class.
        /// </summary>
        public ChinaGearingAxelDataSurrogate() : base(typeof(Axle)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a Axle.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A Axle object.</returns>
        public object Read(IBinaryReader reader)
        {
            // The order is three strings, one double and then the nested model struct; Write must
            // emit the same sequence.
            try
            {
                // Serialized in the following order:
                // 1. AxleModelType
                // 2. AxleRatings
                // 3. AxleRatio
                // 4. Manufacturer
                // 5. AxleModel
                return new Axle
                {
                    AxleModelType = reader.ReadString(),
                    AxleRatings = reader.ReadString(),
                    AxleRatio = reader.ReadDouble(),
                    Manufacturer = reader.ReadString(),
                    AxleModel = (AxleModelStruct)reader.ReadObjectAs(typeof(AxleModelStruct))
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaGearingAxelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the Axle object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The Axle object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be an Axle, or the cast throws.
                Axle ChinaGearingAxle = (Axle)graph;

                // Null strings become empty, and the change persists on the axle passed in, so
                // null does not survive a round trip.
                if (ChinaGearingAxle.AxleModelType == null)
                    ChinaGearingAxle.AxleModelType = string.Empty;
                writer.Write(ChinaGearingAxle.AxleModelType);
                if (ChinaGearingAxle.AxleRatings == null)
                    ChinaGearingAxle.AxleRatings = string.Empty;
                writer.Write(ChinaGearingAxle.AxleRatings);
                writer.Write(Convert.ToDouble(ChinaGearingAxle.AxleRatio));
                if (ChinaGearingAxle.Manufacturer == null)
                    ChinaGearingAxle.Manufacturer = string.Empty;
                writer.Write(ChinaGearingAxle.Manufacturer);
                // The model struct goes last, through its own surrogate.
                writer.WriteObjectAs(ChinaGearingAxle.AxleModel, typeof(AxleModelStruct));
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaGearingAxelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
