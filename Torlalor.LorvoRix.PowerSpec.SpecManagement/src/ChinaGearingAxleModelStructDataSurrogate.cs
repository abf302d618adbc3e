using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the AxleModelStruct class.
    /// </summary>
    public class ChinaGearingAxleModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaGearingAxleModelStructDataSurrogate class.
        /// </summary>
        public ChinaGearingAxleModelStructDataSurrogate() : base(typeof(AxleModelStruct)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a AxleModelStruct.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A AxleModelStruct object.</returns>
        public object Read(IBinaryReader reader)
        {
            // AxleManufacturer is read before AxleRating, the same order Write uses.
            try
            {
                // A string written as empty comes back empty, never null.
                return new AxleModelStruct
                {
                    AxleManufacturer = reader.ReadString(),
                    AxleRating = reader.ReadString()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaGearingAxleModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the AxleModelStruct object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The AxleModelStruct object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be an AxleModelStruct, or the cast throws.
                AxleModelStruct ChinaGearingAxleModelStructData = (AxleModelStruct)graph;

                // Null strings become empty. For a value type, only the unboxed copy changes.
                if (ChinaGearingAxleModelStructData.AxleManufacturer == null)
                    ChinaGearingAxleModelStructData.AxleManufacturer = string.Empty;
                writer.Write(ChinaGearingAxleModelStructData.AxleManufacturer);
                if (ChinaGearingAxleModelStructData.AxleRating == null)
                    ChinaGearingAxleModelStructData.AxleRating = string.Empty;
                // Written after the manufacturer, matching the order Read uses.
                writer.Write(ChinaGearingAxleModelStructData.AxleRating);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaGearingAxleModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
