using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Legacy feature spec kept so specs saved by earlier versions can be read through
    /// XmlSerializer and upgraded. Only the public fields marked with XmlElement are written; the
    /// parameter collection is runtime state only.
    /// </summary>
    public class FeatureSpec
    {
        [XmlElement("Info")]
        public FeatureSpecInfo m_Info;
        /// <summary>
        /// Starts as an empty array in both constructors, so SetParameterCollection can
        /// test Length without a null check. The three-argument constructor leaves it empty when pts
        /// is empty.
        /// </summary>
        private ProfileTemplateStructure[] m_ParameterCollection;
        [XmlElement("Profile")]
        public ProfileAnswer m_ProfileAnswer;
        [XmlElement("Parameters")]
        public SpecData m_SpecData;
        private bool m_SaveAsNewSpec = false;

        public ProfileTemplateStructure[] ParameterCollection
        {
            get { return this.m_ParameterCollection; }
        }

        public bool SaveAsNewSpec
        {
            get { return m_SaveAsNewSpec; }
        }

        public bool IsHotSpec
        {
            get { return m_Info.m_IsHotSpec; }
        }

        public string EngineModel
        {
            get { return m_Info.m_Engine; }
        }

        public string ID
        {
            get { return m_Info.m_SpecID; }
        }

        /// <summary>
        /// Takes the collection only while the current one is empty and the new one is not. Later
        /// calls are ignored, and the passed array is kept by reference rather than copied.
        /// </summary>
        public void SetParameterCollection(ProfileTemplateStructure[] parameterCollection)
        {
            //only save the first time
            if (this.m_ParameterCollection.Length == 0 && parameterCollection.Length != 0)
            {
                // The stored collection is the caller's own array.
                this.m_ParameterCollection = parameterCollection;
            }
        }

        public FeatureSpec()
        {
            this.m_ParameterCollection = new ProfileTemplateStructure[0];
        }

        /// <summary>
        /// fsi may be null, which leaves m_Info null, and then IsHotSpec, EngineModel and ID throw.
        /// qac and pts must not be null because their Length is read, and an empty pts leaves the
        /// collection empty and m_SpecData null.
        /// </summary>
        public FeatureSpec(FeatureSpecInfo fsi, QuestionAnswerStructure[] qac, ProfileTemplateStructure[] pts)
        {
            this.m_ParameterCollection = new ProfileTemplateStructure[0];

            if (fsi != null)
            {
                this.m_Info = fsi;
            }

            if (qac.Length != 0)
            {
                this.m_ProfileAnswer = new ProfileAnswer(qac);
            }

            if (pts.Length != 0)
            {
                this.m_ParameterCollection = pts;
                this.SetSpecValueStructure();
            }
        }

        /// <summary>
        /// Rebuilds m_SpecData from the parameter collection, one SpecValueStructure per parameter
        /// in the same order. Calling it when the collection is empty leaves m_SpecData unchanged.
        /// </summary>
        public void SetSpecValueStructure()
        {
            if (this.m_ParameterCollection.Length != 0)
            {
                SpecValueStructure[] valueTemp = new SpecValueStructure[this.m_ParameterCollection.Length];

                for (int ii = 0; ii < this.m_ParameterCollection.Length; ii++)
                {
                    // The enum's numeric value is written as the SystemID text, and its name is
                    // written as the SystemName text.
                    int sysID = (int)this.m_ParameterCollection[ii].SystemNameID;
                    // Password parameters other than the presentation password store their
                    // Password string instead of the numeric Value.
                    if ((this.m_ParameterCollection[ii].FeatureID == Feature.PASSWORDS) && (this.m_ParameterCollection[ii].SystemNameID != SystemName.Presentation_Feature_Password))
                    {
                        valueTemp[ii] = new SpecValueStructure(this.m_ParameterCollection[ii].SystemNameID.ToString(), sysID.ToString(),
                        this.m_ParameterCollection[ii].Password, this.m_ParameterCollection[ii].Flags.ToString());
                    }
                    else
                    {
                        // Value is a double turned to text with the current culture, so the
                        // decimal separator depends on the machine's locale.
                        valueTemp[ii] = new SpecValueStructure(this.m_ParameterCollection[ii].SystemNameID.ToString(), sysID.ToString(),
                          this.m_ParameterCollection[ii].Value.ToString(), this.m_ParameterCollection[ii].Flags.ToString());
                    }
                }

                this.m_SpecData = new SpecData(valueTemp);
            }
        }
    }
}
