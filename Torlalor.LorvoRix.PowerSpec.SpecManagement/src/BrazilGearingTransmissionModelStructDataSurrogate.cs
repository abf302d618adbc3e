using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the BrazilTransmissionModelStruct class.
    /// </summary>
    public class BrazilGearingTransmissionModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the BrazilGearingTransmissionModelStructDataSurrogate class.
        /// </summary>
        public BrazilGearingTransmissionModelStructDataSurrogate() : base(typeof(BrazilTransmissionModelStruct)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a BrazilTransmissionModelStruct.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A BrazilTransmissionModelStruct object.</returns>
        public object Read(IBinaryReader reader)
        {
            // Read and Write both handle two strings in the same order: manufacturer first, then
            // filter.
            try
            {
                // No null marker exists for these strings, so a value written as empty comes back
                // as empty, not null.
                return new BrazilTransmissionModelStruct
                {
                    TransmissionManufacturer = reader.ReadString(),
                    TransmissionFilter = reader.ReadString()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: BrazilGearingTransmissionModelStructDataSurrogate.Read(IBinaryReader reader)");
                // The exception is rethrown after logging so the enclosing read aborts as well.
                throw;
            }
        }

        /// <summary>
        /// Serializes the BrazilTransmissionModelStruct object passed in to the value stream retrieved from the passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The BrazilTransmissionModelStruct object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a BrazilTransmissionModelStruct; a wrong type throws here.
                BrazilTransmissionModelStruct BrazilTransmissionModelStructData =
                    (BrazilTransmissionModelStruct)graph;

                // Nulls are replaced with empty strings, and the replacement stays on the object
                // passed in. If the type is a value type, that happens only on the unboxed copy.
                if (BrazilTransmissionModelStructData.TransmissionManufacturer == null)
                    BrazilTransmissionModelStructData.TransmissionManufacturer = string.Empty;
                writer.Write(BrazilTransmissionModelStructData.TransmissionManufacturer);
                if (BrazilTransmissionModelStructData.TransmissionFilter == null)
                    BrazilTransmissionModelStructData.TransmissionFilter = string.Empty;
                // Written after the manufacturer, matching the order Read uses.
                writer.Write(BrazilTransmissionModelStructData.TransmissionFilter);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: BrazilGearingTransmissionModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                // Rethrowing leaves the stream partly written, so the caller must treat it as
                // unusable.
                throw;
            }
        }
    }
}
