using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the CabStyle class.
    /// </summary>
    public class ChinaCabStyleDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaCabStyleDataSurrogate class.
        /// </summary>
        public ChinaCabStyleDataSurrogate() : base(typeof(CabStyle)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a CabStyle.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A CabStyle object.</returns>
        public object Read(IBinaryReader reader)
        {
            // CabStyle.Style is stored by number, so renumbering its members changes what stored
            // files mean.
            try
            {
                // An unknown number is accepted and becomes an undefined Style value.
                return new CabStyle
                {
                    Type = (CabStyle.Style)reader.ReadInt32()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaCabStyleDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the CabStyle object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The CabStyle object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a CabStyle, or the cast throws.
                CabStyle CabStyleData = (CabStyle)graph;

                // Written as an int to mirror Read.
                writer.Write((int)CabStyleData.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaCabStyleDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
