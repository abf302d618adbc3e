using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the ChinaListItem class.
    /// </summary>
    public class ChinaChinaListItemDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaChinaListItemDataSurrogate class.
        /// </summary>
        public ChinaChinaListItemDataSurrogate() : base(typeof(ChinaListItem)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a ChinaListItem.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A ChinaListItem object.</returns>
        public object Read(IBinaryReader reader)
        {
            // Display is read before Value, the same order Write uses.
            try
            {
                return new ChinaListItem
                {
                    Display = reader.ReadString(),
                    Value = reader.ReadString()
                };
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown so the parent surrogate's read also fails.
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaChinaListItemDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the ChinaListItem object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The ChinaListItem object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a ChinaListItem, or the cast throws.
                ChinaListItem ChinaListItemData = (ChinaListItem)graph;

                // Unlike the other surrogates, no null-to-empty substitution is made before these
                // two strings are written.
                writer.Write(ChinaListItemData.Display);
                writer.Write(ChinaListItemData.Value);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaChinaListItemDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
