/*
 * Stores a BrazilTireModelStruct as two strings, TireManufacturer and then TireType, and restores
 * them in that order. Null strings are written as empty strings, so Read never yields null for
 * either field. This is the nested part that BrazilGearingTireDataSurrogate writes after each
 * tire's own fields. Errors are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingTireModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilTireModelStruct to the base constructor as the handled type.
        /// </summary>
        public BrazilGearingTireModelStructDataSurrogate() : base(typeof(BrazilTireModelStruct)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // Two ReadString calls in Write's order; exchanging them would silently swap
                // manufacturer and type.
                return new BrazilTireModelStruct
                {
                    TireManufacturer = reader.ReadString(),
                    TireType = reader.ReadString()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilGearingTireModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilTireModelStruct)graph);
                // Each null is replaced with an empty string on data before it is written, so
                // exactly two strings are always emitted.
                if (data.TireManufacturer == null) { data.TireManufacturer = string.Empty; }
                writer.Write(data.TireManufacturer);
                if (data.TireType == null) { data.TireType = string.Empty; }
                writer.Write(data.TireType);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilGearingTireModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
