/*
 * Encodes a BrazilTire as four strings and a size, then its nested BrazilTireModelStruct. Read
 * follows the same order: Manufacturer, TireId, TireModelType, TireSize, WheelSize, TireModel.
 * TireSize travels as a double and comes back as a float. Write replaces null strings with empty
 * ones on the passed tire before writing, so nulls return as empty strings. Failures are logged
 * and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingTireDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilTire to the base constructor; BrazilGearingProfileModelDataSurrogate asks
        /// for this type for its Tire part.
        /// </summary>
        public BrazilGearingTireDataSurrogate() : base(typeof(BrazilTire)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // Field order must mirror Write. TireSize is read as a double and narrowed to
                // float, which gives back exactly the float that Write widened, for example 22.5
                // out and 22.5 in.
                return new BrazilTire
                {
                    Manufacturer = reader.ReadString(),
                    TireId = reader.ReadString(),
                    TireModelType = reader.ReadString(),
                    TireSize = (float)reader.ReadDouble(),
                    WheelSize = reader.ReadString(),
                    TireModel = (BrazilTireModelStruct)reader.ReadObjectAs(typeof(BrazilTireModelStruct))
            };
        }
            catch (Exception x)
        {
            LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingTireDataSurrogate.Read(IBinaryReader reader)");
            throw;
        }
    }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilTire)graph);
                // The empty-string assignments change the caller's BrazilTire, not a copy, since
                // data is the passed object.
                if (data.Manufacturer == null) { data.Manufacturer = string.Empty; }
                writer.Write(data.Manufacturer);
                if (data.TireId == null) { data.TireId = string.Empty; }
                writer.Write(data.TireId);
                if (data.TireModelType == null) { data.TireModelType = string.Empty; }
                writer.Write(data.TireModelType);
                // TireSize is read through .Value, so an unset size throws
                // InvalidOperationException here. By then the three strings before it are already
                // written.
                writer.Write((Double)data.TireSize.Value);
                if (data.WheelSize == null) { data.WheelSize = string.Empty; }
                writer.Write(data.WheelSize);
                // The nested tire model is written last, matching the final ReadObjectAs in Read.
                writer.WriteObjectAs(data.TireModel,typeof(BrazilTireModelStruct));
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingTireDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
