/*
 * Converts a USDriveLines value to and from a binary stream by storing only its Type as a 16-bit
 * integer. The base class is given the USDriveLines type. Read and Write form a pair: Read must
 * consume exactly the width that Write emits, so changing one side means changing both. Any
 * failure on either side is logged with the method's signature and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USDriveLinesDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        public USDriveLinesDataSurrogate()
            : base(typeof(USDriveLines))
        {
        }

        #region ISerializationSurrogate Members
        public object Read(IBinaryReader reader)
        {
            try
            {
                USDriveLines usDriveLines = new USDriveLines();
                // The raw 16-bit value is cast with no range check, so a number with no named
                // member still becomes the Type.
                usDriveLines.Type = (USDriveLines.USDriveLinesType)reader.ReadInt16();
                return usDriveLines;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USDriveLinesDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object oUSDriveLinesType)
        {
            try
            {
                USDriveLines usDriveLines = (USDriveLines)oUSDriveLinesType;
                writer.Write((Int16)usDriveLines.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ExceptionLevel, e,
                    "Surrogate Error: USDriveLinesDataSurrogate.Write(IBinaryWriter writer, object oUSDriveLinesType)");
                throw;
            }
        }
        
        #endregion
    }
}
