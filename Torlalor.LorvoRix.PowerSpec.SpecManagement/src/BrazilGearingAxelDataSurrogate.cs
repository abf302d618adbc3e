/*
 * Encodes an Axle as three strings and a double, followed by its nested AxleModelStruct. Decoding
 * uses the same order: AxleModelType, AxleRatings, AxleRatio, Manufacturer, AxleModel. Write turns
 * null strings into empty ones on the passed object before writing them, so a null comes back from
 * Read as an empty string. Errors on either side are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingAxelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands Axle to the base constructor; BrazilGearingProfileModelDataSurrogate asks for this
        /// type for its AxleRatio property.
        /// </summary>
        public BrazilGearingAxelDataSurrogate() : base(typeof(Axle)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                return new Axle
                {
                    AxleModelType = reader.ReadString(),
                    AxleRatings = reader.ReadString(),
                    AxleRatio = reader.ReadDouble(),
                    Manufacturer = reader.ReadString(),
                    AxleModel = (AxleModelStruct)reader.ReadObjectAs(typeof(AxleModelStruct))
            };
        }
            catch (Exception x)
        {
            LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingAxelDataSurrogate.Read(IBinaryReader reader)");
            throw;
        }
    }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((Axle)graph);
                // The empty-string assignment lands on data itself, which is the caller's object,
                // so after Write the caller's Axle holds empty strings where it had nulls.
                if (data.AxleModelType == null) { data.AxleModelType = string.Empty; }
                writer.Write(data.AxleModelType);
                if (data.AxleRatings == null) { data.AxleRatings = string.Empty; }
                writer.Write(data.AxleRatings);
                writer.Write(Convert.ToDouble(data.AxleRatio));
                if (data.Manufacturer == null) { data.Manufacturer = string.Empty; }
                writer.Write(data.Manufacturer);
                // The nested model is delegated by type, so its own layout is decided by whatever
                // WriteObjectAs uses for AxleModelStruct.
                writer.WriteObjectAs(data.AxleModel,typeof(AxleModelStruct)); 
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingAxelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
