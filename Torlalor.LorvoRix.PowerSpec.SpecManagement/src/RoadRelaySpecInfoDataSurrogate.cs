/*
 * Writes a RoadRelaySpecInfo to a binary stream as eight values in a fixed order, and reads them
 * back in the same order into a new instance. Any failure is logged and then rethrown.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Surrogate for the RoadRelaySpecInfo type
    /// 
    /// </summary>

    public class RoadRelaySpecInfoDataSurrogate : SerializationSurrogateBase
    {
        public RoadRelaySpecInfoDataSurrogate() : base(typeof(RoadRelaySpecInfo)) { }

        /// <summary>
        /// Read the object from the IBinaryReader
        /// </summary>
        /// <param name="r"></param>
        public object Read(IBinaryReader r)
        {
            try
            {
                // SpecId and SpecCurrentUnit are not in the stream, so an object read here keeps
                // the constructor's id of -1 and the default unit.
                RoadRelaySpecInfo item = new RoadRelaySpecInfo();

                item.Title = r.ReadString();
                item.Version = r.ReadString();
                item.TimeStamp = r.ReadDateTime();
                // The Int32 is cast without a range check. An undefined number therefore becomes
                // an enum value with no named member, and RoadRelayIdText returns an empty string
                // for it.
                item.RoadRelayId = (RoadRelayType)r.ReadInt32();
                item.PowerUpBannerText = r.ReadString();
                item.Creator = r.ReadString();
                // The driver list travels here as the plain DriverIdList text, not as the
                // encrypted EncodedDriverIDList value that the XML attribute carries.
                item.DriverIdList = r.ReadString();
                item.DriverPassword = r.ReadString();                
                
                return item;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: RoadRelaySpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }
        }

        /// <summary>
        /// Write the object to the IBinaryWriter
        /// </summary>
        /// <param name="w"></param>
        public void Write(IBinaryWriter w, object graph)
        {
            try
            {
                // The field order must stay identical to Read, since the stream holds no names or
                // markers.
                RoadRelaySpecInfo p = (RoadRelaySpecInfo)graph;

                w.Write(p.Title);
                w.Write(p.Version);
                w.Write(p.TimeStamp);
                w.Write((Int32)p.RoadRelayId);
                w.Write(p.PowerUpBannerText);
                w.Write(p.Creator);
                w.Write(p.DriverIdList);
                w.Write(p.DriverPassword);               
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex, "Surrogate Error: RoadRelaySpecInfoDataSurrogate.Write(IBinaryWriter w, object graph)");
                throw;
            }
        }
    }
}
