/*
 * Reads and writes GearingSpecInformation in binary, choosing which field layout to read from the
 * stored version. Write always emits eight fields in a fixed order: title, time stamp, version,
 * language, market, gearing engine type as Int16, tool name and EA manufacturer. The versioned
 * Read compares the given version against fixed thresholds, and for older data also checks
 * SpecManager's current market and tool name, then calls one of the private readers, each of which
 * consumes a leading part of that layout. Every reader builds its result from SpecManager's
 * current language and market, logs any exception and rethrows it.
 */
using System;
using System.Text;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class GearingSpecInfoDataSurrogate : SerializationSurrogateBase, ISerializationSurrogate, IVersionBasedSerializer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GearingSpecInfoDataSurrogate"/> class.
        /// </summary>
        public GearingSpecInfoDataSurrogate() : base(typeof(GearingSpecInformation))
        {

        }

        #region ISerializationSurrogate Members

        /// <summary>
        /// Reads the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public object Read(IBinaryReader reader)
        {
            // Reads only the first three fields, title, time stamp and version, so anything
            // written after them stays in the stream for the next read.
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                // The builder only ever holds this one string, so Version ends up equal to it.
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //return spec information
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString()                    
                };
            }
            catch (Exception ex)
            {
                // Logs with this method's name and rethrows with a bare throw, which keeps the
                // original stack trace. When this method is reached through the versioned Read,
                // the same failure is logged a second time there.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Read(IBinaryReader reader)");
                throw;
            }
        }

        #endregion

        #region IVersionBasedSerializer Members

        /// <summary>
        /// Reads the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="version">The version.</param>
        public object Read(IBinaryReader reader, Version version)
        {
            try
            {
                if (version > new Version("6.1.0.0"))
                {
                    return Read61(reader);
                }
                else if (version > new Version("6.0.2.1"))
                {
                    return Read602(reader);
                }
                else if (version > new Version("5.5.2.5"))
                {
                    return Read60(reader);
                }
                else if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia && SpecManager.Instance.ToolName.Contains("C-Dr") && version > new Version("1.0.0.1"))
                {
                    return ReadC_Dr10(reader);
                }
                else if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America && version > new Version("1.0.0.0"))
                {
                    return ReadBrazil10(reader);
                }
                else
                {
                    // The cast holds because the three-field Read always builds a
                    // GearingSpecInformation.
                    return (GearingSpecInformation)Read(reader);
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Read(IBinaryReader reader, Version version)");
                throw;
            }
        }

        /// <summary>
        /// Consumes all eight fields in the order Write emits them. The gearing engine type comes
        /// back from its Int16 form by a plain cast, which does not check that the number names a
        /// defined member.
        /// </summary>
        private GearingSpecInformation Read61(IBinaryReader reader)
        {
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //retrieve the language selected
                string language = reader.ReadString();
                //retrieve the market selected
                string market = reader.ReadString();
                //retrieve gearing type
                GearingEngineType gearingEngineType = (GearingEngineType)reader.ReadInt16();

                //for extra
                //retrieve the tool name
                string toolname = reader.ReadString();
                //retrieve the EAmanufacturer
                string eaManufacturer = reader.ReadString();
                // The constructor arguments come from SpecManager's current settings, and the
                // Language and Market read from the stream are then assigned in the initializer.
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString(),
                    Language = language,
                    Market = market,
                    GearingEngineType = gearingEngineType,
                    ToolName = toolname,
                    EAManufacturer = eaManufacturer
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Read61(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Reads the same eight-field layout as Read61 and ReadBrazil10; only the market, tool-name
        /// and version tests in the versioned Read decide which of them runs.
        /// </summary>
        private GearingSpecInformation ReadC_Dr10(IBinaryReader reader)
        {
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //retrieve the language selected
                string language = reader.ReadString();
                //retrieve the market selected
                string market = reader.ReadString();
                //retrieve gearing type
                GearingEngineType gearingEngineType = (GearingEngineType)reader.ReadInt16();

                //for extra
                //retrieve the tool name
                string toolname = reader.ReadString();
                //retrieve the EAmanufacturer
                string eaManufacturer = reader.ReadString();
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString(),
                    Language = language,
                    Market = market,
                    GearingEngineType = gearingEngineType,
                    ToolName = toolname,
                    EAManufacturer = eaManufacturer
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.ReadC_Dr10(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Reads the first five fields, ending at market, so GearingEngineType, ToolName and
        /// EAManufacturer keep whatever the constructor gives them.
        /// </summary>
        private GearingSpecInformation Read60(IBinaryReader reader)
        {
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //retrieve the language selected
                string language = reader.ReadString();
                //retrieve the market selected
                string market = reader.ReadString();

                //return spec information
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString(),
                    Language = language,
                    Market = market
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Read60(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Reads six fields, adding the Int16 gearing engine type after market; ToolName and
        /// EAManufacturer are not read.
        /// </summary>
        private GearingSpecInformation Read602(IBinaryReader reader)
        {
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //retrieve the language selected
                string language = reader.ReadString();
                //retrieve the market selected
                string market = reader.ReadString();
                //retrieve gearing type
                GearingEngineType gearingEngineType = (GearingEngineType)reader.ReadInt16();

                //return spec information
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString(),
                    Language = language,
                    Market = market,
                    GearingEngineType = gearingEngineType
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Read602(IBinaryReader reader)");
                throw;
            }
        }

        private GearingSpecInformation ReadBrazil10(IBinaryReader reader)
        {
            try
            {
                //retrieve the information title
                string title = reader.ReadString();
                //retrieve the time stamp
                DateTime timeStamp = reader.ReadDateTime();
                //retrieve the spec version
                StringBuilder specVersion = new StringBuilder();
                string retrieveSpecVersion = reader.ReadString();
                specVersion.Append(retrieveSpecVersion);
                //retrieve the language selected
                string language = reader.ReadString();
                //retrieve the market selected
                string market = reader.ReadString();
                //retrieve gearing type
                GearingEngineType gearingEngineType = (GearingEngineType)reader.ReadInt16();

                //for extra
                //retrieve the tool name
                string toolname = reader.ReadString();
                //retrieve the EAmanufacturer
                string eaManufacturer = reader.ReadString();
                return new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting)
                {
                    Title = title,
                    TimeStamp = timeStamp,
                    Version = specVersion.ToString(),
                    Language = language,
                    Market = market,
                    GearingEngineType = gearingEngineType,
                    ToolName = toolname,
                    EAManufacturer = eaManufacturer
                };
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.ReadBrazil10(IBinaryReader reader)");
                throw;
            }
        }

        /// <summary>
        /// Writes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="graph">The graph.</param>
        public void Write(IBinaryWriter writer, object graph)
        {
            // Every reader depends on the order used here. Adding or moving a field changes what
            // all the layouts read, so a new field can only be read back by a reader chosen
            // through a new threshold. A graph that is not a GearingSpecInformation throws
            // InvalidCastException, which is logged and rethrown.
            try
            {
                //cast the graph to specification info
                GearingSpecInformation specInfo = (GearingSpecInformation)graph;
                //write the information title
                writer.Write(specInfo.Title);
                //write the time stamp
                writer.Write(specInfo.TimeStamp);
                //write the spec version
                writer.Write(specInfo.Version);
                //write the language selected
                writer.Write(specInfo.Language);
                //write the market selected
                writer.Write(specInfo.Market);
                //write gearing type
                writer.Write((Int16)specInfo.GearingEngineType);
                //for extra
                //write the tool name
                writer.Write(specInfo.ToolName);
                //write the EAmanufacturer
                writer.Write(specInfo.EAManufacturer);

            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex, "Surrogate Error: GearingSpecInfoDataSurrogate.Write(IBinaryWriter writer, object graph)");
                throw;
            }
        }

        #endregion
    }
}
