/*
 * Stores a BrazilCabStyle as one 32-bit integer holding its Style value, and rebuilds it by
 * casting that integer back to BrazilCabStyle.Style.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilCabStyleDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilCabStyle to the base constructor; BrazilApplicationModelDataSurrogate names
        /// this type for its CabStyle part.
        /// </summary>
        public BrazilCabStyleDataSurrogate() : base(typeof(BrazilCabStyle)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // An out-of-range integer is not rejected here; the enum cast simply carries the
                // number through as an unnamed Style value.
                return new BrazilCabStyle
                {
                    Type = (BrazilCabStyle.Style)reader.ReadInt32()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilCabStyleDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilCabStyle)graph);
                // Only the numeric value is stored, so Style members must keep their numbers for
                // older streams to decode to the same cab style.
                writer.Write((int)data.Type);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilCabStyleDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
