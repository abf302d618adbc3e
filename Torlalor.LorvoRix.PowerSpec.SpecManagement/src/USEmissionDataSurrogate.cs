/*
 * Stores a USEmission in a binary stream as nothing but its Type, written and read as a 16-bit
 * integer; the base constructor ties this surrogate to the USEmission type. Read builds a fresh
 * USEmission and sets Type from the stream, while Write does the reverse, so both must keep the
 * same width. Errors are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USEmissionDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USEmissionDataSurrogate()
            : base(typeof(USEmission))
        {
        }

        #region ISerializationSurrogate Members

        public object Read(IBinaryReader reader)
        {
            try
            {
                USEmission usEmission = new USEmission();
                usEmission.Type = (USEmission.USEmissionType)reader.ReadInt16();
                return usEmission;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USEmissionDataSurrogate.Read(IBinaryReader reader)");
                // A bare throw keeps the original stack trace, so callers see the reader's own
                // failure after it has been logged.
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object oUSEmissionType)
        {
            try
            {
                USEmission usEmission = (USEmission)oUSEmissionType;
                writer.Write((Int16)usEmission.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USEmissionDataSurrogate.Write(IBinaryWriter writer, object oUSEmissionType)");
                throw;
            }
        }

        #endregion
    }
}
