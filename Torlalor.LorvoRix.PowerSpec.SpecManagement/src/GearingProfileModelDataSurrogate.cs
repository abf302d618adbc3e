using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the GearingProfileModel class.
    /// </summary>
    public class GearingProfileModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the GearingProfileModelDataSurrogate class.
        /// </summary>
        public GearingProfileModelDataSurrogate() : base(typeof(GearingProfileModel)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a GearingProfileModel.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A GearingProfileModel object.</returns>
        public object Read(IBinaryReader reader)
        {
            // Read uses object initializer order, which C# evaluates top to bottom, so the stream
            // order below is kept.
            try
            {
                // The 14 fields must match Write's sequence exactly. Inserting a field anywhere
                // shifts every later read.
                return new GearingProfileModel
                {
                    // Serialized in the following order:
                    // 1. ApplicationModel
                    // 2. Engine
                    // 3. Emission
                    // 4. HP (Net Advertised)
                    // 5. Torque (Net Advertised)
                    // 6. PercentCityHw
                    // 7. MaxWeight
                    // 8. CruiseSpeed
                    // 9. MaximumVehicleSpeed
                    // 10.TransmissionRatios
                    // 11.UserGauge
                    // 12.AxleRatio
                    // 13.Tire
                    // 14.Transmission
                    ApplicationModel = (ApplicationModel)reader.ReadObjectAs(typeof(ApplicationModel)),
                    Engine = (ChinaListItem)reader.ReadObjectAs(typeof(ChinaListItem)),
                    Emission = (ChinaListItem)reader.ReadObjectAs(typeof(ChinaListItem)),
                    HP = reader.ReadInt32(),
                    Torque = reader.ReadInt32(),
                    PercentCityHw = reader.ReadInt32(),
                    MaxWeight = reader.ReadInt32(),
                    CruiseSpeed = reader.ReadInt32(),
                    MaximumVehicleSpeed = reader.ReadInt32(),
                    TransmissionRatios = reader.ReadString(),
                    UserGauge = (UserGauge)reader.ReadObjectAs(typeof(UserGauge)),
                    AxleRatio = (Axle)reader.ReadObjectAs(typeof(Axle)),
                    Tire = (Tire)reader.ReadObjectAs(typeof(Tire)),
                    Transmission = (Transmission)reader.ReadObjectAs(typeof(Transmission))
                };
            }
            catch (Exception e)
            {
                // The log names the failing surrogate, because a nested ReadObjectAs failure
                // surfaces here too.
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: GearingProfileModelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the GearingProfileModel object passed in to the value stream retrieved 
        /// from the passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream 
        /// to serialization media.</param>
        /// <param name="graph">The GearingProfileModel object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a GearingProfileModel, or the cast throws.
                GearingProfileModel GearingProfileModelData = (GearingProfileModel)graph;

                // Serialized in the following order:
                // 1. ApplicationModel
                // 2. Engine
                // 3. Emission
                // 4. HP (Net Advertised)
                // 5. Torque (Net Advertised)
                // 6. PercentCityHw
                // 7. MaxWeight
                // 8. CruiseSpeed
                // 9. MaximumVehicleSpeed
                // 10.TransmissionRatios
                // 11.UserGauge
                // 12.AxleRatio
                // 13.Tire
                // 14.Transmission

                writer.WriteObjectAs(GearingProfileModelData.ApplicationModel, typeof(ApplicationModel));
                writer.WriteObjectAs(GearingProfileModelData.Engine, typeof(ChinaListItem));
                writer.WriteObjectAs(GearingProfileModelData.Emission, typeof(ChinaListItem));
                // HP, Torque, MaxWeight, CruiseSpeed and MaximumVehicleSpeed are written through
                // .Value with no null marker, so a null in any of them aborts the write.
                writer.Write(GearingProfileModelData.HP.Value);//Net adv. horse power
                writer.Write(GearingProfileModelData.Torque.Value);//Net adv. torque
                // PercentCityHw is written directly, unlike the .Value fields around it.
                writer.Write(GearingProfileModelData.PercentCityHw);
                writer.Write(GearingProfileModelData.MaxWeight.Value);//Vehicle Max. weight.
                writer.Write(GearingProfileModelData.CruiseSpeed.Value);
                writer.Write(GearingProfileModelData.MaximumVehicleSpeed.Value);
                // TransmissionRatios is written as it stands, with no null-to-empty substitution
                // here.
                writer.Write(GearingProfileModelData.TransmissionRatios);
                writer.WriteObjectAs(GearingProfileModelData.UserGauge, typeof(UserGauge));
                writer.WriteObjectAs(GearingProfileModelData.AxleRatio, typeof(Axle));
                writer.WriteObjectAs(GearingProfileModelData.Tire, typeof(Tire));//Tire size
                // Transmission is written last, as Read expects.
                writer.WriteObjectAs(GearingProfileModelData.Transmission, typeof(Transmission));
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: GearingProfileModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
