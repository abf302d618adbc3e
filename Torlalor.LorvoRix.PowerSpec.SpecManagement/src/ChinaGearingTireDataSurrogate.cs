using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Provides a serialization surrogate for the the Tire class.
    /// </summary>
    public class ChinaGearingTireDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ChinaGearingTireDataSurrogate class.
        /// </summary>
        public ChinaGearingTireDataSurrogate() : base(typeof(Tire))
        {
        }
        #endregion
        #region ISerializationSurrogate Members
        /// <summary>
        /// Reads a variable of the Tire type from a file using the specified reader.
        /// </summary>
        /// <param name="reader">The IBinaryReader instance to use for reading.</param>
        /// <returns>A variable of type Tire.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Fields are read in exactly the order Write emits them: manufacturer, id, model
                // type, tire size, wheel size, then the nested model. Reordering either side
                // shifts every later field.
                return new Tire
                {
                    Manufacturer = reader.ReadString(),
                    TireId = reader.ReadString(),
                    TireModelType = reader.ReadString(),
                    TireSize = (float)reader.ReadDouble(),
                    WheelSize = reader.ReadString(),
                    TireModel = (TireModelStruct)reader.ReadObjectAs(typeof(TireModelStruct))            
                };
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown unchanged, so callers still see the
                // original exception.
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTireDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }


        /// <summary>
        /// Writes the variable of the Tire type to a file using the specified writer.
        /// </summary>
        /// <param name="writer">The IBinaryWriter instance to use for writing.</param>
        /// <param name="graph">The object whose value should be written to file.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var variable = (Tire)graph;
                // Null strings are replaced with empty on the object itself before writing, so
                // Write changes the caller's Tire, and a read never gives back null for these
                // fields.
                if (variable.Manufacturer == null) variable.Manufacturer = string.Empty;
                writer.Write(variable.Manufacturer);
                if (variable.TireId == null) variable.TireId = string.Empty;
                writer.Write(variable.TireId);
                if (variable.TireModelType == null) variable.TireModelType = string.Empty;
                writer.Write(variable.TireModelType);
                // TireSize is nullable but has no -1 sentinel here, so a null size throws on
                // .Value and the record is not written; it is stored as a double and narrowed back
                // to float on read.
                writer.Write((double)variable.TireSize.Value);
                if (variable.WheelSize == null) variable.WheelSize = string.Empty;
                writer.Write(variable.WheelSize);
                // The nested model goes through the surrogate registered for TireModelStruct, so
                // its layout comes from that surrogate.
                writer.WriteObjectAs(variable.TireModel, typeof(TireModelStruct));
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTireDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }

        }
        #endregion
    }
}
