using System;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This is a surrogate for generic US Applications.
    /// </summary>
    public class USApplicationModelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USApplicationModelDataSurrogate()
            : base(typeof(USApplicationModel))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            // Each field is read in the same order Write emits it, so a change to one method must
            // be matched in the other or every later field in the stream shifts.
            try
            {
                return new USApplicationModel
                {
                    Application = (USApplication)reader.ReadObjectAs(typeof(USApplication)),
                    CabStyle = (USCabStyle)reader.ReadObjectAs(typeof(USCabStyle)),
                    Trailer = (USTrailer)reader.ReadObjectAs(typeof(USTrailer)),
                    Sleeper = (USSleeper)reader.ReadObjectAs(typeof(USSleeper)),
                    AccessoryPowerLost = reader.ReadInt32()
                };

            }
            catch (Exception ex)
            {
                // The error is logged with its location and rethrown unchanged, so the caller
                // still sees the original exception and stack.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USApplicationModelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USApplicationModel obj = (USApplicationModel)graph;

                // Application is written without a null check, unlike the three fields below, so
                // it must be set before writing.
                writer.WriteObjectAs(obj.Application, typeof(USApplication));

                // A null cab style is stored as the int -1 in place of the object's data, which
                // the cab style reader turns back into null.
                if (obj.CabStyle == null)
                {
                    writer.Write((int)-1);
                }
                else
                {
                    writer.WriteObjectAs(obj.CabStyle, typeof(USCabStyle));
                }

                // Trailer uses the same -1 marker for null as cab style, so its reader must
                // recognise -1 in the same position.
                if (obj.Trailer == null)
                {
                    writer.Write((int)-1);
                }
                else
                {
                    writer.WriteObjectAs(obj.Trailer, typeof(USTrailer));
                }

                // Sleeper uses the same -1 marker for null, written where the sleeper's data would
                // otherwise go.
                if (obj.Sleeper == null)
                {
                    writer.Write((int)-1);
                }
                else
                {
                    writer.WriteObjectAs(obj.Sleeper, typeof(USSleeper));
                }

                // AccessoryPowerLost comes last as a 4-byte int, matching the ReadInt32 at the end
                // of Read.
                writer.Write((int)obj.AccessoryPowerLost);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USApplicationModelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

    }

    /// <summary>
    /// This is a surrogate for US Applications.
    /// </summary>
    public class USApplicationDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USApplicationDataSurrogate()
            : base(typeof(USApplication))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // The type is stored as its underlying int, so renumbering USApplicationType
                // members changes the meaning of files already saved.
                return new USApplication
                {
                    Type = (USApplication.USApplicationType)reader.ReadInt32()
                };

            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USApplicationDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USApplication obj = (USApplication)graph;
                writer.Write((int)obj.Type);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USApplicationDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }

    /// <summary>
    /// This is a surrogate for US cab styles.
    /// </summary>
    public class USCabStyleDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USCabStyleDataSurrogate()
            : base(typeof(USCabStyle))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // The int is cast to the enum before it is checked, because the writer stores -1
                // where a null cab style would be.
                USCabStyle temp = new USCabStyle();
                temp.Type = (USCabStyle.CabStyle)reader.ReadInt32();
                // An enum value with no named member formats as its number, so -1 gives "-1" here,
                // provided no CabStyle member is defined as -1.
                if (temp.Type.ToString() == "-1")
                {
                    temp = null;
                }

                return temp;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USCabStyleDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                USCabStyle obj = (USCabStyle)graph;
                // The type is written as its underlying int, the same width the model surrogate
                // uses for its -1 null marker.
                writer.Write((int)obj.Type);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USCabStyleDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }

    /// <summary>
    /// This is a surrogate for US road surfaces.
    /// </summary>
    public class USRoadSurfaceDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USRoadSurfaceDataSurrogate()
            : base(typeof(RoadSurface))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // The surface type is stored as its int value, so enum members must keep their
                // numbers for saved data to read back.
                return new RoadSurface
                {
                    Type = (RoadSurface.SurfaceType)reader.ReadInt32(),
                };

            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USRoadSurfaceDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                RoadSurface obj = (RoadSurface)graph;
                writer.Write((int)obj.Type);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USRoadSurfaceDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }

    /// <summary>
    /// This is a surrogate for US gearing axels.
    /// </summary>
    public class USGearingAxelDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingAxelDataSurrogate()
            : base(typeof(Axle))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Read order is model type, ratings, ratio, manufacturer, then the nested struct,
                // matching Write.
                return new Axle()
                {
                    AxleModelType = (string)reader.ReadString(),
                    AxleRatings = (string)reader.ReadString(),
                    AxleRatio = (double)reader.ReadDouble(),
                    Manufacturer = (string)reader.ReadString(),
                    AxleModel = (AxleModelStruct)reader.ReadObjectAs(typeof(AxleModelStruct))
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingAxelDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                Axle obj = (Axle)graph;
                writer.Write(obj.AxleModelType);
                writer.Write(obj.AxleRatings);
                // The ratio is stored as a double to match ReadDouble on the read side.
                writer.Write(Convert.ToDouble(obj.AxleRatio));
                writer.Write(obj.Manufacturer);
                // The nested struct is written last through its own surrogate, so it closes this
                // axle's record.
                writer.WriteObjectAs(obj.AxleModel, typeof(AxleModelStruct));
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingAxelDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }

    /// <summary>
    /// This is a surrogate for US gearing axel model struct.
    /// </summary>
    public class USGearingAxleModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingAxleModelStructDataSurrogate()
            : base(typeof(AxleModelStruct))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Manufacturer is read before rating, the order Write uses.
                return new AxleModelStruct()
                {
                    AxleManufacturer = (string)reader.ReadString(),
                    AxleRating = (string)reader.ReadString()
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingAxleModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                AxleModelStruct obj = (AxleModelStruct)graph;
                writer.Write(obj.AxleManufacturer);
                writer.Write(obj.AxleRating);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingAxleModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

    }

    /// <summary>
    /// This is a surrogate for US gearing tires.
    /// </summary>
    public class USGearingTireDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingTireDataSurrogate()
            : base(typeof(Tire))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Field order here must match Write: manufacturer, id, model type, size, wheel
                // size, then the nested struct.
                return new Tire()
                {
                    Manufacturer = (string)reader.ReadString(),
                    TireId = (string)reader.ReadString(),
                    TireModelType = (string)reader.ReadString(),
                    TireSize = (float)reader.ReadDouble(),
                    WheelSize = (string)reader.ReadString(),
                    TireModel = (TireModelStruct)reader.ReadObjectAs(typeof(TireModelStruct))
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTireDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                Tire obj = (Tire)graph;
                writer.Write(obj.Manufacturer);
                writer.Write(obj.TireId);
                writer.Write(obj.TireModelType);
                // TireSize is widened to double for storage and narrowed back to float on read, so
                // the saved value keeps only float precision.
                writer.Write((double)obj.TireSize);
                writer.Write(obj.WheelSize);
                writer.WriteObjectAs(obj.TireModel, typeof(TireModelStruct));
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTireDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }

    /// <summary>
    /// This is a surrogate for US gearing tire model struct.
    /// </summary>
    public class USGearingTireModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingTireModelStructDataSurrogate()
            : base(typeof(TireModelStruct))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Manufacturer comes before type, as in Write.
                return new TireModelStruct()
                {
                    TireManufacturer = (string)reader.ReadString(),
                    TireType = (string)reader.ReadString()
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTireModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                TireModelStruct obj = (TireModelStruct)graph;
                writer.Write(obj.TireManufacturer);
                writer.Write(obj.TireType);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTireModelStructDataSurrogates.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

    }

    /// <summary>
    /// This is a surrogate for US gearing transmission.
    /// </summary>
    public class USGearingTransmissionDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingTransmissionDataSurrogate()
            : base(typeof(Transmission))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Ratios are stored as doubles and gear count and torque as ints, in the same
                // order Write uses, and the float ratios are narrowed back on read.
                return new Transmission()
                {
                    GearDownRatio = (float)reader.ReadDouble(),
                    LowGearRatio = (float)reader.ReadDouble(),
                    Manufacturer = (string)reader.ReadString(),
                    Model = (string)reader.ReadString(),
                    NumberOfGears = (int)reader.ReadInt32(),
                    TopGearRatio = (float)reader.ReadDouble(),
                    Torque = (int)reader.ReadInt32(),
                    TransmissionModel = (TransmissionModelStruct)reader.ReadObjectAs(typeof(TransmissionModelStruct)),
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTransmissionDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                Transmission obj = (Transmission)graph;
                // Each float is widened to double so it matches ReadDouble on the read side.
                writer.Write((double)obj.GearDownRatio);
                writer.Write((double)obj.LowGearRatio);
                writer.Write(obj.Manufacturer);
                writer.Write(obj.Model);
                writer.Write((int)obj.NumberOfGears);
                writer.Write((double)obj.TopGearRatio);
                writer.Write((int)obj.Torque);
                // The nested model struct is written last, matching the read order.
                writer.WriteObjectAs(obj.TransmissionModel, typeof(TransmissionModelStruct));
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTransmissionDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

    }

    /// <summary>
    /// This is a surrogate for US gearing transmission model struct.
    /// </summary>
    public class USGearingTransmissionModelStructDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate
    {
        /// <summary>
        /// CTOR.
        /// </summary>
        public USGearingTransmissionModelStructDataSurrogate()
            : base(typeof(TransmissionModelStruct))
        {
        }

        /// <summary>
        /// Read the item from the serializer.
        /// </summary>
        /// <param name="reader">The serializer to read from.</param>
        /// <returns>The item.</returns>
        public object Read(IBinaryReader reader)
        {
            try
            {
                // Manufacturer is read before filter, the order Write uses.
                return new TransmissionModelStruct()
                {
                    TransmissionManufacturer = (string)reader.ReadString(),
                    TransmissionFilter = (string)reader.ReadString()
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTransmissionModelStructDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Write the item.
        /// </summary>
        /// <param name="writer">The serializer to write to.</param>
        /// <param name="graph">The item.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            try
            {
                TransmissionModelStruct obj = (TransmissionModelStruct)graph;
                writer.Write(obj.TransmissionManufacturer);
                writer.Write(obj.TransmissionFilter);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: USGearingTransmissionModelStructDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }
    }
}
