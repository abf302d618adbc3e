/*
 * Serializes a USSleeper as its Type, written and read as a 32-bit integer, with the base class
 * registered for USSleeper. Read turns one stored value into null instead of an object, and Write
 * casts its argument to USSleeper before writing. Errors on either side are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USSleeperDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USSleeperDataSurrogate()
            : base(typeof(USSleeper))
        {
        }

        #region ISerializationSurrogate Members

        public object Read(IBinaryReader reader)
        {
            try
            {
                USSleeper sleeper = new USSleeper();
                sleeper.Type = (USSleeper.SleeperStyle)reader.ReadInt32();

                // Enum ToString gives the name for a defined value and the bare number otherwise,
                // so this matches a stored -1 only while SleeperStyle has no member with that
                // value; Read then returns null.
                if(sleeper.Type.ToString() == "-1")
                {
                    sleeper = null;
                }

                return sleeper;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USSleeperDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USSleeper sleeper = (USSleeper)graph;
                writer.Write((int)sleeper.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USSleeperDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

        #endregion
    }
}
