/*
 * Converts a BrazilApplicationModel to and from a binary stream. Each of its four parts is handed
 * to ReadObjectAs or WriteObjectAs with its declared type, so this class never encodes their
 * contents itself. Read and Write must visit Application, CabStyle, RoadSurface and Topography in
 * the same order, because the stream carries no field names. Reordering one side alone would hand
 * each part's bytes to the wrong decoder. Any failure is logged at error level and then rethrown
 * unchanged.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilApplicationModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilApplicationModel to the base constructor as the type this surrogate is built
        /// for.
        /// </summary>
        public BrazilApplicationModelDataSurrogate() : base(typeof(BrazilApplicationModel)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // Object initializer assignments run in written order, so the four reads consume
                // the stream in the same sequence that Write produced.
                return new BrazilApplicationModel
                {
                    Application = (BrazilApplication)reader.ReadObjectAs(typeof(BrazilApplication)),
                    CabStyle = (BrazilCabStyle)reader.ReadObjectAs(typeof(BrazilCabStyle)),
                    RoadSurface = (BrazilRoadSurface)reader.ReadObjectAs(typeof(BrazilRoadSurface)),
                    Topography = (BrazilTopography) reader.ReadObjectAs(typeof(BrazilTopography))
            };
        }
            catch (Exception x)
        {
            LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilApplicationModelDataSurrogate.Read(IBinaryReader reader)");
            // The bare throw keeps the original exception and stack trace after logging, so
            // callers still see the real failure.
            throw;
        }
    }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The cast throws InvalidCastException if graph is any other type; the catch below
                // logs it and rethrows.
                var data = ((BrazilApplicationModel)graph);
                writer.WriteObjectAs(data.Application,typeof(BrazilApplication));
                writer.WriteObjectAs(data.CabStyle,typeof(BrazilCabStyle)); 
                writer.WriteObjectAs(data.RoadSurface,typeof(BrazilRoadSurface));
                writer.WriteObjectAs(data.Topography, typeof(BrazilTopography));
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilApplicationModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
