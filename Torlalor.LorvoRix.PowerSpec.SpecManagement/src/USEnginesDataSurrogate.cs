/*
 * Serializes a USEngines value as its Type alone, a 16-bit integer, with the base class registered
 * for USEngines. Write casts the incoming object to USEngines and writes the Type; Read reverses
 * this into a new instance. The two widths must stay equal, or later fields in the stream would be
 * misread.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USEnginesDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USEnginesDataSurrogate()
            : base(typeof(USEngines))
        {
        }

        #region ISerializationSurrogate Members

        public object Read(IBinaryReader reader)
        {
            try
            {
                USEngines usEngines = new USEngines();
                usEngines.Type = (USEngines.USEnginesType)reader.ReadInt16();
                return usEngines;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USEnginesDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object oUSEngineType)
        {
            try
            {
                // An object that is not a USEngines fails this cast; like any other error here, it
                // is logged and rethrown.
                USEngines usEngines = (USEngines)oUSEngineType;
                writer.Write((Int16)usEngines.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USEnginesDataSurrogate.Write(IBinaryWriter writer, object oUSEngineType)");
                throw;
            }
        }

        #endregion
    }
}
