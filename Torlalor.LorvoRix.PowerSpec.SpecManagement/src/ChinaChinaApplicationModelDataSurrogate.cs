using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the serialization surrogate for the ChinaApplication class.
    /// </summary>
    public class ChinaChinaApplicationModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Initializes a new instance of the ChinaChinaApplicationModelDataSurrogate class.
        /// </summary>
        public ChinaChinaApplicationModelDataSurrogate() : base(typeof(ChinaApplication)) { }

        /// <summary>
        /// Deserializes a sequential value stream retrieved from the passed in IBinaryReader and constructs a ChinaApplication.
        /// </summary>
        /// <param name="reader">The IBinaryReader used to read the sequential value stream from serialization media.</param>
        /// <returns>A ChinaApplication object.</returns>
        public object Read(IBinaryReader reader)
        {
            // The enum is stored as an int with no range check, so enum numbering is part of the
            // file format.
            try
            {
                return new ChinaApplication
                {
                    Type = (ChinaApplication.LORVATROApplicationType)reader.ReadInt32()
                };
            }
            catch (Exception e)
            {
                // The exception is rethrown after logging so the ApplicationModel read fails too.
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaChinaApplicationModelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Serializes the ChinaApplication object passed in to the value stream retrieved from the 
        /// passed in IBinaryWriter.
        /// </summary>
        /// <param name="writer">The IBinaryWriter used to write the sequential value stream to serialization media.</param>
        /// <param name="graph">The ChinaApplication object to serialize.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                // The graph must be a ChinaApplication, or the cast throws.
                ChinaApplication ChinaApplicationData = (ChinaApplication)graph;

                // The int cast must agree with the LORVATROApplicationType cast in Read.
                writer.Write((int)ChinaApplicationData.Type);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.HIGH, e,
                                  "Surrogate Error: ChinaChinaApplicationModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
