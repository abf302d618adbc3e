using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Provides a serialization surrogate for the the TireModelStruct class.
    /// </summary>
    public class ChinaGearingTireModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ChinaGearingTireModelStructDataSurrogate class.
        /// </summary>
        public ChinaGearingTireModelStructDataSurrogate() : base(typeof(TireModelStruct))
        {
        }
        #endregion
        #region ISerializationSurrogate Members
        /// <summary>
        /// Reads a variable of the TireModelStruct type from a file using the specified reader.
        /// </summary>
        /// <param name="reader">The IBinaryReader instance to use for reading.</param>
        /// <returns>A variable of type TireModelStruct.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // TireManufacturer then TireType, matching the order Write emits; both come back
                // as strings, empty where null was written.
                return new TireModelStruct
                {
                    TireManufacturer = reader.ReadString(),
                    TireType = reader.ReadString()
                };
            }
            catch (Exception e)
            {
                // Logged and rethrown so the outer Tire read fails as well and no partial object
                // is returned.
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTireModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }


        /// <summary>
        /// Writes the variable of the TireModelStruct type to a file using the specified writer.
        /// </summary>
        /// <param name="writer">The IBinaryWriter instance to use for writing.</param>
        /// <param name="graph">The object whose value should be written to file.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // If TireModelStruct is a value type, the cast unboxes a copy and the null
                // replacements do not reach the caller's object.
                var variable = (TireModelStruct)graph;
                // Empty string stands in for null because the string write is given a non-null
                // value; this change stays on the caller's graph.
                if (variable.TireManufacturer == null) variable.TireManufacturer = string.Empty;
                writer.Write(variable.TireManufacturer);
                if (variable.TireType == null) variable.TireType = string.Empty;
                writer.Write(variable.TireType);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTireModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }

        }
        #endregion
    }
}
