/*
 * Serializes a USUserGauge as only its Type, a 32-bit integer, through a surrogate whose base
 * class is given the USUserGauge type. Read creates a new instance and sets Type from the stream;
 * Write casts the object and writes Type back, so the two must agree on width. Failures are logged
 * with the method signature and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USUserGaugeDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USUserGaugeDataSurrogate()
            : base(typeof(USUserGauge))
        {
        }
#region ISerializationSurrogate Members

        public object Read(IBinaryReader reader)
        {
            try
            {
                USUserGauge usUserGauge = new USUserGauge();
                // Any 32-bit value is cast with no range check, and no value is mapped to null, so
                // Read always returns an instance unless the reader throws.
                usUserGauge.Type = (USUserGauge.USUserGaugeType)reader.ReadInt32();
                return usUserGauge;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USUserGaugeDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USUserGauge usUserGauge = (USUserGauge)graph;
                writer.Write((int)usUserGauge.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USUserGaugeDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
        #endregion
    }    
}
