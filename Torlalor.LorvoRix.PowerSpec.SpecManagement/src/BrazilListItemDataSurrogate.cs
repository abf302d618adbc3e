/*
 * Stores a BrazilListItem as two strings, Display and then Value, and reads them back in the same
 * order. BrazilGearingProfileModelDataSurrogate uses this type for its Engine entry. Unlike the
 * other string-carrying surrogates here, Write passes both strings to the writer as they are.
 * Failures are logged and rethrown.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilListItemDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilListItem to the base constructor as the type this surrogate is built for.
        /// </summary>
        public BrazilListItemDataSurrogate() : base(typeof (BrazilListItem)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                    // Display must be read first and Value second, matching the two writes below.
                    return new BrazilListItem()
                        {
                            Display = reader.ReadString(),
                            Value = reader.ReadString()
                        };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilListItemDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilListItem)graph);

                    // The strings are handed to the writer unchanged, with no null-to-empty
                    // replacement.
                    writer.Write(data.Display);
                    writer.Write(data.Value);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilListItemDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
