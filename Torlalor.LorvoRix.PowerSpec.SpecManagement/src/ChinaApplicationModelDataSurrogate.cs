using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the ApplicationModel class.
    /// </summary>
    public class ChinaApplicationModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaApplicationModelDataSurrogate class.
        /// </summary>
        public ChinaApplicationModelDataSurrogate() : base(typeof(ApplicationModel)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a ApplicationModel.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A ApplicationModel object.</returns>
        public object Read(IBinaryReader reader)
        {
            // Application, CabStyle, RoadSurface and Topography are read in this fixed order, each
            // through its own surrogate.
            try
            {
                // This order must match the four WriteObjectAs calls in Write.
                return new ApplicationModel
                {
                    Application = (ChinaApplication)reader.ReadObjectAs(typeof(ChinaApplication)),
                    CabStyle = (CabStyle)reader.ReadObjectAs(typeof(CabStyle)),
                    RoadSurface = (RoadSurface)reader.ReadObjectAs(typeof(RoadSurface)),
                    Topography = (Topography)reader.ReadObjectAs(typeof(Topography))
                };
            }
            catch (Exception e)
            {
                // A failure in any nested surrogate is logged here as well and rethrown.
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaApplicationModelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the ApplicationModel object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The ApplicationModel object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be an ApplicationModel, or the cast throws.
                ApplicationModel ApplicationModelData = (ApplicationModel)graph;

                // The order here defines the stream layout that Read depends on.
                writer.WriteObjectAs(ApplicationModelData.Application, typeof(ChinaApplication));
                writer.WriteObjectAs(ApplicationModelData.CabStyle, typeof(CabStyle));
                writer.WriteObjectAs(ApplicationModelData.RoadSurface, typeof(RoadSurface));
                writer.WriteObjectAs(ApplicationModelData.Topography, typeof(Topography));
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaApplicationModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
