/*
 * Stores a BrazilApplication as a single 32-bit integer holding its Type enum value. On read, that
 * integer is cast back to BrazilApplication.BrazilApplicationType.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilBrazilApplicationModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// The handled type is BrazilApplication, the same type BrazilApplicationModelDataSurrogate
        /// names for its Application part.
        /// </summary>
        public BrazilBrazilApplicationModelDataSurrogate() : base(typeof (BrazilApplication)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                    // Casting an int to an enum does not check that the value is defined, so an
                    // unknown number from the stream becomes an unnamed enum value rather than an
                    // error.
                    return new BrazilApplication
                    {
                        Type = (BrazilApplication.BrazilApplicationType)reader.ReadInt32(),
                };
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilBrazilApplicationModelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilApplication)graph);

                // The enum goes out as its underlying number, so renumbering BrazilApplicationType
                // members would change how existing streams read back.
                writer.Write((int)data.Type);
            }
            catch (Exception x)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, x, "Surrogate Error: BrazilBrazilApplicationModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
