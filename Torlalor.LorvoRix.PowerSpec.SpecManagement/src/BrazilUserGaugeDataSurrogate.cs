/*
 * Stores a BrazilUserGauge as one 32-bit integer holding its UserGaugeType value, and rebuilds it
 * by casting the integer back to BrazilUserGauge.UserGaugeType.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilUserGaugeDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilUserGauge to the base constructor; BrazilGearingProfileModelDataSurrogate
        /// asks for this type for its UserGauge part.
        /// </summary>
        public BrazilUserGaugeDataSurrogate() : base(typeof(BrazilUserGauge)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // Any integer is accepted by the enum cast, including one that matches no declared
                // UserGaugeType member.
                return new BrazilUserGauge
                {
                    Type = (BrazilUserGauge.UserGaugeType) reader.ReadInt32()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilUserGaugeDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilUserGauge)graph);
                // Only the underlying number is written, so UserGaugeType members must keep their
                // values for older streams to decode correctly.
                writer.Write((int)data.Type);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilUserGaugeDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
