/*
 * Turns spec records into a fixed sequence of typed binary reads and writes, and holds a loaded
 * spec in memory. SpecManager's constructor registers the three surrogates here with
 * TypeSurrogateSelector. After that, each surrogate maps one type (Profile, SpecInformation or
 * TemplateStructure) to an ordered run of reads or writes on the stream. The version-aware Read
 * overloads decide how many trailing fields to read from the file's version, while the Write
 * methods always emit every field. Some of these layout choices read SpecManager.Instance settings
 * (market, tool name, spec version), so those settings must be in place before a file is read.
 * FeatureSpec and its subclass EngineSpec carry the result: spec information, units, profile
 * answers and parameter values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// A FeatureSpec that also carries a ProfleAnswers object.
    /// </summary>
    public class EngineSpec : FeatureSpec
    {
        public ProfleAnswers ProfileAnwsers
        {
            set { this.m_ProfileAnswer = value; }
            get { return this.m_ProfileAnswer; }
        }

        /// <summary>
        /// Starts as an empty instance, so ProfileAnwsers is non-null unless a caller assigns null.
        /// </summary>
        private ProfleAnswers m_ProfileAnswer = new ProfleAnswers();

    }//public class EngineSpec

    /// <summary>
    /// Handles serilzation of a Profile question and answer pair.
    /// </summary>
    public class ProfileDataSurrogate : SerializationSurrogateBase
        , ISerializationSurrogate
    {
        /// <summary>
        /// Binds this surrogate to the Profile type through the base class.
        /// </summary>
        public ProfileDataSurrogate()
            : base(typeof(Profile))
        { }


        /// <summary>
        /// Reads a Profile as two Int32 values, QuestionId then EnglishValue, in the same order
        /// Write uses.
        /// </summary>
        public object Read(IBinaryReader r)
        {
            try
            {
                Profile p = new Profile();

                p.QuestionId = r.ReadInt32();
                p.EnglishValue = r.ReadInt32();

                return p;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: ProfileDataSurrogate.Read(IBinaryReader r)");
                // A bare throw rethrows the same exception with its stack trace intact, so the
                // caller still sees the failure after it has been logged.
                throw;
            }


        }//object Read(IBinaryReader r)

        public void Write(IBinaryWriter w, object graph)
        {
            try
            {
                // A graph that is not a Profile makes this cast throw, and that error takes the
                // same log-and-rethrow path.
                Profile p = (Profile)graph;

                w.Write(p.QuestionId);
                w.Write(p.EnglishValue);
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: ProfileDataSurrogate.Write(IBinaryWriter w, object graph)");
                throw;
            }

        }//void Write(IBinaryWriter w, object graph)


    }//class ProfileDataSurrogate



    /// <summary>
    /// Serializes SpecInformation, and implements IVersionBasedSerializer so the version-aware Read
    /// overload can choose among the growing field layouts.
    /// </summary>
    public class SpecInfoDataSurrogate : SerializationSurrogateBase
        , ISerializationSurrogate, IVersionBasedSerializer
    {
        public SpecInfoDataSurrogate()
            : base(typeof(SpecInformation))
        { }


        /// <summary>
        /// Reads the base layout of 14 fields in fixed order: two strings, three DateTimes, PCID,
        /// the engine class as an Int32, two booleans, four strings and TripPath. Every longer
        /// layout starts with exactly these fields, so Read54, Read56 and Read60 call this method
        /// first and then read their extras from where it stopped.
        /// </summary>
        public object Read(IBinaryReader r)
        {
            try
            {
                SpecInformation i = new SpecInformation();

                i.Title = r.ReadString();
                i.SpecVersion = r.ReadString();
                i.TimeStamp = r.ReadDateTime();
                i.StartDate = r.ReadDateTime();
                i.Expiration = r.ReadDateTime();
                i.PCID = r.ReadString();
                // The enum is stored as its Int32 value, matching the (int) cast in Write; the
                // cast does not check that the number is a defined EngineClass member.
                i.EngineId = (ProfileManagement.EngineClass)r.ReadInt32();
                i.HotSpec = r.ReadBoolean();
                i.ReadTrip = r.ReadBoolean();
                i.MasterPassword = r.ReadString();
                i.NewMasterPassword = r.ReadString();
                i.NewResetPassword = r.ReadString();
                i.Creator = r.ReadString();
                i.TripPath = r.ReadString();

                return i;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }
        }

        /// <summary>
        /// Picks a field layout from the market setting, the tool name and the file version, then
        /// delegates to one of the Read variants.
        /// </summary>
        public object Read(IBinaryReader r, Version version)
        {
            try
            {
                SpecInformation i = null;
                double spec_Version = double.Parse(version.ToString().Substring(0, 3), CultureInfo.InvariantCulture);
                // East Asia with a tool name containing "C-Dr" reads the 6.0 layout for any
                // version above 1.0.0.1. ToolName must be non-null in this market, because
                // Contains is called on it; short-circuiting skips that call for other markets.
                if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia && SpecManager.Instance.ToolName.Contains("C-Dr") && version > new Version("1.0.0.1"))
                {
                    i = this.Read60(r, spec_Version);
                }
                else if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America && version > new Version("1.0.0.0"))
                {
                    //Reading South America spec file 6.0 properties
                    i = Read60(r, spec_Version);
                }
                else
                {
                    if (version < new Version("5.4.1.0"))
                    {
                        i = (SpecInformation)this.Read(r);
                    }
                    else if (spec_Version > 5.5 && spec_Version < 5.7)
                    {
                        i = this.Read56(r);
                    }
                    else if (spec_Version > 5.9)
                    {
                        i = this.Read60(r, spec_Version);
                    }
                    else
                    {
                        i = this.Read54(r);
                    }
                }


                // When the market is East Asia and the C-Dr condition fails, the layout is chosen
                // by version as for other markets.
                return i;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }
        }

        private SpecInformation Read60(IBinaryReader r, double ver)
        {
            try
            {
                SpecInformation i = (SpecInformation)this.Read(r);
                i.IsForQC = r.ReadBoolean();
                i.Language = r.ReadString();
                i.Market = r.ReadString();

                //Added for PS66 spec files
                i.ResetTrip = r.ReadBoolean();
                i.SaveTrip = r.ReadBoolean();
                if (ver >= 9)
                {
                    i.SpeedTorqueOptionSelection = r.ReadString();
                }
                return i;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }

        }//SpecInformation Read60(IBinaryReader r)

        /// <summary>
        /// The 5.6 layout is the base fields plus IsForQC, Language and Market.
        /// </summary>
        private SpecInformation Read56(IBinaryReader r)
        {
            try
            {
                SpecInformation i = (SpecInformation)this.Read(r);
                i.IsForQC = r.ReadBoolean();
                i.Language = r.ReadString();
                i.Market = r.ReadString();
                return i;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }

        }//SpecInformation Read56(IBinaryReader r)

        /// <summary>
        /// The 5.4 layout is the base fields plus the IsForQC flag.
        /// </summary>
        private SpecInformation Read54(IBinaryReader r)
        {
            try
            {
                SpecInformation i = (SpecInformation)this.Read(r);
                i.IsForQC = r.ReadBoolean();
                return i;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Read(IBinaryReader r)");
                throw;
            }

        }//SpecInformation Read54(IBinaryReader r)

        /// <summary>
        /// Always writes the full newest layout: the 14 base fields, then IsForQC, Language,
        /// Market, ResetTrip, SaveTrip and SpeedTorqueOptionSelection. Read60 with a version of 9
        /// or higher reads back exactly this sequence.
        /// </summary>
        public void Write(IBinaryWriter w, object graph)
        {
            try
            {
                SpecInformation i = (SpecInformation)graph;


                w.Write(i.Title);
                w.Write(i.SpecVersion);
                w.Write(i.TimeStamp);
                w.Write(i.StartDate);
                w.Write(i.Expiration);
                w.Write(i.PCID);
                // Written as an Int32 so the reader can cast it back to EngineClass.
                w.Write((int)i.EngineId);
                w.Write(i.HotSpec);
                w.Write(i.ReadTrip);
                w.Write(i.MasterPassword);
                w.Write(i.NewMasterPassword);
                w.Write(i.NewResetPassword);
                w.Write(i.Creator);
                w.Write(i.TripPath);
                w.Write(i.IsForQC);
                w.Write(i.Language);
                w.Write(i.Market);

                //Added for PS66 spec files
                w.Write(i.ResetTrip);
                w.Write(i.SaveTrip);
                w.Write(i.SpeedTorqueOptionSelection);
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: SpecInfoDataSurrogate.Write(IBinaryWriter w, object graph)");
                throw;
            }

        }//void Write(IBinaryWriter w, object graph)


    }//class SpecInfoDataSurrogate



    /// <summary>
    /// Serializes a TemplateStructure parameter entry as an Int32 id, a double value and the
    /// AllowTransfer flag, plus an IsTransferrable flag for spec versions above 9.0.
    /// </summary>
    public class ParameterDataSurrogate : SerializationSurrogateBase
     , ISerializationSurrogate, IVersionBasedSerializer
    {
        public ParameterDataSurrogate()
            : base(typeof(TemplateStructure))
        { }


        /// <summary>
        /// Unlike the overload below, this one takes the version from
        /// SpecManager.Instance.SpecVersion, so that string must be set and be at least three
        /// characters long. It is parsed outside the try block, so a null or short value throws
        /// without being logged.
        /// </summary>
        public object Read(IBinaryReader r)
        {
            double spec_Version = double.Parse(SpecManager.Instance.SpecVersion.ToString().Substring(0, 3), CultureInfo.InvariantCulture);
            try
            {
                TemplateStructure p = new TemplateStructure();
                p.SystemNameId = r.ReadInt32();
                p.Value = r.ReadDouble();
                p.AllowTransfer = r.ReadBoolean();
                // The test is strictly greater than 9.0: a version of 9.0 skips this flag, while
                // 9.1 reads it.
                if (spec_Version > 9.0)
                {
                    p.IsTransferrable = r.ReadBoolean();
                }
                return p;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: ParameterDataSurrogate.Read(IBinaryReader r)");
                throw;
            }
        }

        public object Read(IBinaryReader r, Version ver)
        {
            double spec_Version = double.Parse(ver.ToString().Substring(0, 3), CultureInfo.InvariantCulture);
            try
            {
                TemplateStructure p = new TemplateStructure();
                p.SystemNameId = r.ReadInt32();
                p.Value = r.ReadDouble();
                p.AllowTransfer = r.ReadBoolean();

                if (spec_Version > 9.0)
                {
                    p.IsTransferrable = r.ReadBoolean();
                }
                return p;
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: ParameterDataSurrogate.Read(IBinaryReader r)");
                throw;
            }
        }

        /// <summary>
        /// Writes all four fields every time, including IsTransferrable, in the order the readers
        /// consume them.
        /// </summary>
        public void Write(IBinaryWriter w, object graph)
        {
            try
            {
                TemplateStructure p = (TemplateStructure)graph;
                w.Write(p.SystemNameId);
                w.Write(p.Value);
                w.Write(p.AllowTransfer);
                w.Write(p.IsTransferrable);
            }//	try
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, e, "Surrogate Error: ParameterDataSurrogate.Write(IBinaryWriter w, object graph)");
                throw;
            }


        }//void Write(IBinaryWriter w, object graph)


    }//class ParameterDataSurrogate



    /// <summary>
    /// This class encapsulates the concept of a PowerSpec.
    /// </summary>
    public class FeatureSpec
    {
        /// <summary>
        ///  Spec Information Object.
        /// </summary>
        private SpecInformation m_SpecInfo;
        /// <summary>
        ///  Spec UOM
        /// </summary>
        private FeatureSpecUOM m_SpecUnit;

        /// <summary>
        ///  List of Profile Answwers
        /// </summary>
        private List<Profile> m_Profile;
        /// <summary>
        ///  Collection of spec parameter and value pairs for parameters in the current template.
        /// </summary>
        private List<TemplateStructure> m_SpecParameters;

        /// <summary>
        /// Spec information.
        /// </summary>
        [XmlElement("Info")]
        public SpecInformation SpecInfo
        {
            // When written by XmlSerializer, this property becomes an element named Info, as set
            // by the attribute above.
            get
            {
                return m_SpecInfo;
            }
            set
            {
                m_SpecInfo = value;
            }
        }

        /// <summary>
        /// Spec UOM
        /// </summary>
        public FeatureSpecUOM SpecCurrentUnit
        {
            get
            {
                return m_SpecUnit;
            }
            set
            {
                m_SpecUnit = value;
            }
        }

        /// <summary>
        ///  List of Profile Answwers
        /// </summary>
        public List<Profile> Profile
        {
            set { this.m_Profile = value; }
            get { return this.m_Profile; }
        }// public List<Profile> Profile 

        /// <summary>
        /// This method is used to retrieve the Profile Data List for the given profile Id
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns>Profile answer Object</returns>
        public Profile GetProfileData(int profileId)
        {
            // Returns null when no list has been set. Otherwise a linear scan returns the first
            // Profile whose QuestionId equals profileId, so with duplicates the earlier entry
            // wins, and no match also returns null.
            if (Profile == null)
            {
                return null;
            }
            foreach (Profile profile in Profile)
            {
                if (profile.QuestionId == profileId)
                {
                    return profile;
                }
            }
            return null;
        }

        /// <summary>
        /// Collection of spec parameter and value pairs for parameters in the current template.
        /// </summary>
        public List<TemplateStructure> Parameters
        {
            get
            {
                return m_SpecParameters;
            }
            set
            {
                m_SpecParameters = value;
            }
        }

        /// <summary>
        /// Stores the given SpecInformation; SpecCurrentUnit, Profile and Parameters stay null
        /// until they are assigned.
        /// </summary>
        public FeatureSpec(SpecInformation specInfo)
        {
            this.m_SpecInfo = specInfo;
        }

        /// <summary>
        /// Leaves every field null, including SpecInfo. XmlSerializer, whose attribute marks
        /// SpecInfo, needs a public parameterless constructor to create the object.
        /// </summary>
        public FeatureSpec()
        {

        }

    }// public class FeatureSpec
}
