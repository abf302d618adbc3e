using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the Topography class.
    /// </summary>
    public class ChinaTopographyDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaTopographyDataSurrogate class.
        /// </summary>
        public ChinaTopographyDataSurrogate() : base(typeof(Topography)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a Topography.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A Topography object.</returns>
        public object Read(IBinaryReader reader)
        {
            // TopographyType is stored by number, so its member numbering is part of the format.
            try
            {
                // No range check is made, so an unknown number becomes an undefined
                // TopographyType.
                return new Topography
                {
                    Type = (Topography.TopographyType)reader.ReadInt32()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaTopographyDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the Topography object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The Topography object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a Topography, or the cast throws.
                Topography TopographyData = (Topography)graph;

                // Written as an int to mirror Read.
                writer.Write((int)TopographyData.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaTopographyDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
