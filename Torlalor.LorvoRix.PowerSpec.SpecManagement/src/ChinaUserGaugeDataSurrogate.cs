using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the UserGauge class.
    /// </summary>
    public class ChinaUserGaugeDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaUserGaugeDataSurrogate class.
        /// </summary>
        public ChinaUserGaugeDataSurrogate() : base(typeof(UserGauge)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a UserGauge.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A UserGauge object.</returns>
        public object Read(IBinaryReader reader)
        {
            // The enum travels as its underlying int, so reordering or renumbering UserGaugeType
            // members changes the meaning of stored data.
            try
            {
                // The int is cast with no range check; an undefined number becomes an undefined
                // enum value rather than an error.
                return new UserGauge
                {
                    Type = (UserGauge.UserGaugeType)reader.ReadInt32()
                };
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaUserGaugeDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the UserGauge object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The UserGauge object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a UserGauge, or the cast throws.
                UserGauge UserGaugeData = (UserGauge)graph;

                // Written as an int to match Read.
                writer.Write((int)UserGaugeData.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaUserGaugeDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
