using System;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Provides a serialization surrogate for the the Transmission class.
    /// </summary>
    public class ChinaGearingTransmissionDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ChinaGearingTransmissionDataSurrogate class.
        /// </summary>
        public ChinaGearingTransmissionDataSurrogate() : base(typeof(Transmission))
        {
        }
        #endregion
        #region ISerializationSurrogate Members
        /// <summary>
        /// Reads a variable of the Transmission type from a file using the specified reader.
        /// </summary>
        /// <param name="reader">The IBinaryReader instance to use for reading.</param>
        /// <returns>A variable of type Transmission.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                var oData = new Transmission();

                // The read order must match Write: gear-down ratio, low ratio, manufacturer,
                // model, gear count, top ratio, torque, nested model.
                oData.GearDownRatio = (float)reader.ReadDouble();
                // A stored -1 becomes null again, which undoes the substitution made in Write. A
                // ratio that really is -1 cannot round-trip.
                if (oData.GearDownRatio == -1) // Note: -1 marks a missing value
                    oData.GearDownRatio = null;
                // LowGearRatio and Torque have no sentinel, so a stored -1 comes back as -1.
                oData.LowGearRatio = (float)reader.ReadDouble();
                oData.Manufacturer = reader.ReadString();
                oData.Model = reader.ReadString();
                oData.NumberOfGears = reader.ReadInt32();
                if(oData.NumberOfGears == -1) // Note: -1 marks a missing value
                    oData.NumberOfGears = null;
                oData.TopGearRatio = (float)reader.ReadDouble();
                if (oData.TopGearRatio == -1) // Note: -1 marks a missing value
                    oData.TopGearRatio = null;
                oData.Torque = reader.ReadInt32();
                oData.TransmissionModel = (TransmissionModelStruct)reader.ReadObjectAs(typeof(TransmissionModelStruct));

                return oData;

            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTransmissionDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }

        }


        /// <summary>
        /// Writes the variable of the Transmission type to a file using the specified writer.
        /// </summary>
        /// <param name="writer">The IBinaryWriter instance to use for writing.</param>
        /// <param name="graph">The object whose value should be written to file.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                var variable = (Transmission)graph;
                // Null is written as -1 because the binary format has no null. The property on the
                // caller's object is also set to -1.
                if (variable.GearDownRatio == null) variable.GearDownRatio = -1; // Note: -1 marks a missing value.
                    writer.Write((double)variable.GearDownRatio);
                    writer.Write((double)variable.LowGearRatio);
                    if (variable.Manufacturer == null) variable.Manufacturer = string.Empty;
                    writer.Write(variable.Manufacturer);
                    if (variable.Model == null) variable.Model = string.Empty;
                    writer.Write(variable.Model);
                // Same sentinel for the gear count: a null count is written as int -1 and read
                // back as null.
                if (variable.NumberOfGears == null) variable.NumberOfGears = -1; // Note: -1 marks a missing value.
                    writer.Write((int)variable.NumberOfGears);
                    writer.Write((double)(variable.TopGearRatio ?? -1)); // Note: -1 marks a missing value.
                    // Torque and the low gear ratio are not nullable and need no marker.
                    writer.Write(variable.Torque);
                    // The nested model is delegated to the TransmissionModelStruct surrogate,
                    // which writes two strings.
                    writer.WriteObjectAs(variable.TransmissionModel, typeof(TransmissionModelStruct));
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, e, "Surrogate Error: ChinaGearingTransmissionDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
        #endregion
    }
}
