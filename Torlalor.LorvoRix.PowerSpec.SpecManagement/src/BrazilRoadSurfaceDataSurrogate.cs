/*
 * Stores a BrazilRoadSurface as one 32-bit integer holding its SurfaceType value, and restores it
 * by casting the integer back to BrazilRoadSurface.SurfaceType.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilRoadSurfaceDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilRoadSurface to the base constructor; BrazilApplicationModelDataSurrogate
        /// names this type for its RoadSurface part.
        /// </summary>
        public BrazilRoadSurfaceDataSurrogate() : base(typeof(BrazilRoadSurface)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // The enum cast accepts any integer, so a number with no matching SurfaceType
                // member passes through without an error.
                return new BrazilRoadSurface
                {
                    Type = (BrazilRoadSurface.SurfaceType)reader.ReadInt32()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilRoadSurfaceDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilRoadSurface)graph);
                // Only the numeric value is written, so SurfaceType members must keep their
                // numbers for saved streams to read back the same surface.
                writer.Write((int)data.Type);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilRoadSurfaceDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
