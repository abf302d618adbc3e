/*
 * Stores a BrazilTopography as one 32-bit integer holding its TopographyType value, and rebuilds
 * it by casting the integer back to BrazilTopography.TopographyType.
 */
using System;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilTopographyDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// Hands BrazilTopography to the base constructor; BrazilApplicationModelDataSurrogate
        /// names this type for its Topography part.
        /// </summary>
        public BrazilTopographyDataSurrogate() : base(typeof(BrazilTopography)) { }

        public object Read(IBinaryReader reader)
        {
            try
            {
                // No range check is made, so an integer outside the defined TopographyType members
                // becomes an unnamed enum value.
                return new BrazilTopography
                {
                    Type = (BrazilTopography.TopographyType)reader.ReadInt32()
                };
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilTopographyDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var data = ((BrazilTopography)graph);
                // The enum is stored by its number, so renumbering TopographyType members would
                // change the meaning of existing data.
                writer.Write((int)data.Type);
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.kError, exception, "Surrogate Error: BrazilTopographyDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
