using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Provides a serialization surrogate for the the TransmissionModelStruct class.
    /// </summary>
    public class ChinaGearingTransmissionModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ChinaGearingTransmissionModelStructDataSurrogate class.
        /// </summary>
        public ChinaGearingTransmissionModelStructDataSurrogate() : base(typeof(TransmissionModelStruct))
        {
        }
        #endregion
        #region ISerializationSurrogate Members
        /// <summary>
        /// Reads a variable of the TransmissionModelStruct type from a file using the specified reader.
        /// </summary>
        /// <param name="reader">The IBinaryReader instance to use for reading.</param>
        /// <returns>A variable of type TransmissionModelStruct.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Manufacturer then filter, the same order Write uses. A swap would exchange the
                // two values in old files without any error.
                return new TransmissionModelStruct
                {
                    TransmissionManufacturer = reader.ReadString(),
                    TransmissionFilter = reader.ReadString()
                };
            }
            catch (Exception e)
            {
                // Logged with the surrogate name and then rethrown, so the enclosing Transmission
                // read also fails.
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTransmissionModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }

        }


        /// <summary>
        /// Writes the variable of the TransmissionModelStruct type to a file using the specified writer.
        /// </summary>
        /// <param name="writer">The IBinaryWriter instance to use for writing.</param>
        /// <param name="graph">The object whose value should be written to file.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // If this is a value type, the cast works on an unboxed copy, so the null
                // replacements do not reach the caller.
                var variable = (TransmissionModelStruct)graph;

                    // Nulls become empty strings before writing, so a round trip turns null into
                    // an empty string.
                    if (variable.TransmissionManufacturer == null) variable.TransmissionManufacturer = string.Empty;
                    writer.Write(variable.TransmissionManufacturer);
                    if (variable.TransmissionFilter == null) variable.TransmissionFilter = string.Empty;
                    writer.Write(variable.TransmissionFilter);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTransmissionModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
        #endregion
    }
}
