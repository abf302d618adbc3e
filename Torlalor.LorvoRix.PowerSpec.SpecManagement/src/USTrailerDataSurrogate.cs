/*
 * Stores a USTrailer in a binary stream as its Type, a 32-bit integer, through a surrogate
 * registered for USTrailer. Read rebuilds the object and returns null for one stored value; Write
 * writes the Type cast to int. Failures are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USTrailerDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USTrailerDataSurrogate()
            : base(typeof(USTrailer))
        {
        }
        #region ISerializationSurrogate Members

        public object Read(IBinaryReader reader)
        {
            try
            {
                USTrailer trailer = new USTrailer();
                trailer.Type = (USTrailer.TrailerStyle)reader.ReadInt32();

                // For example, a stream value of -1 with no TrailerStyle member of that value
                // makes ToString return "-1", so Read yields null; a named value returns its name
                // and never matches.
                if(trailer.Type.ToString() == "-1")
                {
                    trailer = null;
                }
                
                return trailer;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USTrailerDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USTrailer trailer = (USTrailer)graph;
                // This width must match the ReadInt32 call in Read.
                writer.Write((int)trailer.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USTrailerDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

        #endregion
    }
}
