using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the RoadSurface class.
    /// </summary>
    public class ChinaRoadSurfaceDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaRoadSurfaceDataSurrogate class.
        /// </summary>
        public ChinaRoadSurfaceDataSurrogate() : base(typeof(RoadSurface)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a RoadSurface.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A RoadSurface object.</returns>
        public object Read(IBinaryReader reader)
        {
            // SurfaceType is stored by number, so its numbering must stay fixed for old data to
            // read correctly.
            try
            {
                // No range check is made, so an unknown number becomes an undefined SurfaceType.
                return new RoadSurface
                {
                    Type = (RoadSurface.SurfaceType)reader.ReadInt32()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaRoadSurfaceDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the RoadSurface object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The RoadSurface object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a RoadSurface, or the cast throws.
                RoadSurface RoadSurfaceData = (RoadSurface)graph;

                // Written as an int to mirror Read.
                writer.Write((int)RoadSurfaceData.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaRoadSurfaceDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
