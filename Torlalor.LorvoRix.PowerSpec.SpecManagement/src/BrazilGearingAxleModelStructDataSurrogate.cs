/*
 * Stores an AxleModelStruct as two strings, AxleManufacturer and then AxleRating, and reads them
 * back in that order. Null strings are written as empty strings, so a missing value comes back
 * from Read as empty rather than null. This is the nested piece that
 * BrazilGearingAxelDataSurrogate writes last for each Axle. Failures are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingAxleModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands AxleModelStruct to the base constructor as the type this surrogate is built for.
        /// </summary>
        public BrazilGearingAxleModelStructDataSurrogate() : base(typeof(AxleModelStruct)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // Two ReadString calls in Write's order; swapping them would exchange manufacturer
                // and rating without any error.
                return new AxleModelStruct
                {
                    AxleManufacturer = reader.ReadString(),
                    AxleRating = reader.ReadString()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilGearingAxleModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((AxleModelStruct)graph);
                // Each null is swapped for an empty string on data before writing, so Write always
                // emits two strings.
                if (data.AxleManufacturer == null) { data.AxleManufacturer = string.Empty; }
                writer.Write(data.AxleManufacturer);
                if (data.AxleRating == null) { data.AxleRating = string.Empty; }
                writer.Write(data.AxleRating);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilGearingAxleModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
