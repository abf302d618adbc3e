/*
 * Encodes a BrazilGearingProfileModel, the largest record in this group. It writes two nested
 * objects, six numbers, one string and four more nested objects, and reads all thirteen values
 * back in the identical order. Nested parts such as the application model, axle and tire go
 * through ReadObjectAs and WriteObjectAs with their declared types, so their layouts live
 * elsewhere. Several numeric properties are written through .Value, so they must be set before
 * writing. Any exception is logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingProfileModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilGearingProfileModel to the base constructor as the handled type.
        /// </summary>
        public BrazilGearingProfileModelDataSurrogate() : base(typeof (BrazilGearingProfileModel)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // The thirteen reads follow Write exactly: ApplicationModel and Engine, then six
                // ReadInt32 values, then TransmissionRatios, then UserGauge, AxleRatio, Tire and
                // Transmission. Inserting or moving any field on one side misaligns every value
                // after it.
                return new BrazilGearingProfileModel
                {
                    ApplicationModel = (BrazilApplicationModel)reader.ReadObjectAs(typeof(BrazilApplicationModel)),
                    Engine = (BrazilListItem)reader.ReadObjectAs(typeof(BrazilListItem)),
                    HP = reader.ReadInt32(),
                    Torque = reader.ReadInt32(),
                    PercentCityHw = reader.ReadInt32(),
                    MaxWeight = reader.ReadInt32(),
                    CruiseSpeed = reader.ReadInt32(),
                    NominalVehicleSpeed = reader.ReadInt32(),
                    TransmissionRatios = reader.ReadString(),
                    UserGauge = (BrazilUserGauge)reader.ReadObjectAs(typeof(BrazilUserGauge)),
                    AxleRatio = (Axle)reader.ReadObjectAs(typeof(Axle)),
                    Tire = (BrazilTire)reader.ReadObjectAs(typeof(BrazilTire)),
                    Transmission = (BrazilTransmission)reader.ReadObjectAs(typeof(BrazilTransmission))
            };
        }
            catch (Exception x)
        {
            LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingProfileModelDataSurrogate.Read(IBinaryReader reader)");
            throw;
        }
    }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilGearingProfileModel)graph);
                writer.WriteObjectAs(data.ApplicationModel,typeof(BrazilApplicationModel));
                writer.WriteObjectAs(data.Engine,typeof(BrazilListItem));
                // HP, Torque, MaxWeight, CruiseSpeed and NominalVehicleSpeed are written through
                // .Value, so each must hold a value. A null one throws InvalidOperationException,
                // which is logged and rethrown, and the fields before it are already in the stream
                // by then.
                writer.Write(data.HP.Value);
                writer.Write(data.Torque.Value);
                // PercentCityHw is written directly rather than through .Value; Read restores it
                // with ReadInt32 in this position.
                writer.Write(data.PercentCityHw);
                writer.Write(data.MaxWeight.Value);
                writer.Write(data.CruiseSpeed.Value);
                writer.Write(data.NominalVehicleSpeed.Value);
                writer.Write(data.TransmissionRatios);
                writer.WriteObjectAs(data.UserGauge,typeof(BrazilUserGauge));
                // The AxleRatio property holds a whole Axle object, so it is encoded by type Axle
                // rather than as a number.
                writer.WriteObjectAs(data.AxleRatio,typeof(Axle));
                writer.WriteObjectAs(data.Tire,typeof(BrazilTire));
                writer.WriteObjectAs(data.Transmission,typeof(BrazilTransmission));
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilGearingProfileModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
