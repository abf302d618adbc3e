using System.Collections;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Profile answer for the spec
    /// </summary>
    public class ProfileAnswer
    {
        /// <summary>
        /// Starts empty and is replaced when items is set with a non-null array.
        /// </summary>
        ArrayList m_Records = new ArrayList();

        public ProfileAnswer()
        {
        }

        public ProfileAnswer(QuestionAnswerStructure[] records)
        {
            this.items = records;
        }      

        /// <summary>
        /// The getter returns a new copy each time, so changing the returned array does not change
        /// the stored answers.
        /// </summary>
        [XmlElement("Answer")]
        public QuestionAnswerStructure[] items
        {

            get
            {
                QuestionAnswerStructure[] tempArray = new QuestionAnswerStructure[this.m_Records.Count];
                for (int i = 0; i < tempArray.Length; i++)
                    tempArray[i] = (QuestionAnswerStructure)this.m_Records[i];
                return tempArray;
            }
            set
            {
                // A null assignment is ignored and keeps whatever answers were already there.
                if (value == null) return;
                m_Records = new ArrayList();
                //Since we fixed the old question HD vs Emer to the new one, we decided to get rid of the old profile question coming into spec
                //If the spec is from an extremely old version, we won't get a merge with the current profile question data
                for (int i = 0; i < value.Length; i++)
                {
                    // Answers to the retired vehicle weight, powertrain and road class A to D
                    // questions are dropped on load, so they never reach the saved spec.
                    if ((value[i].ProfileQuestionID != ProfileQuestion.VEHICLE_WEIGHT) &&
                            (value[i].ProfileQuestionID != ProfileQuestion.POWERTRAIN) &&
                            (value[i].ProfileQuestionID != ProfileQuestion.ROAD_ClASS_A) &&
                            (value[i].ProfileQuestionID != ProfileQuestion.ROAD_ClASS_B) &&
                            (value[i].ProfileQuestionID != ProfileQuestion.ROAD_ClASS_C) &&
                            (value[i].ProfileQuestionID != ProfileQuestion.ROAD_ClASS_D))
                    {
                        m_Records.Add(value[i]);
                    }
                }

                // This array is built but never read; the answers are kept only in m_Records.
                QuestionAnswerStructure[] tempArray = new QuestionAnswerStructure[m_Records.Count];
                for (int i = 0; i < m_Records.Count; i++)
                    tempArray[i] = (QuestionAnswerStructure)m_Records[i];                
            }
        }

        /// <summary>
        /// Add a new item to the list
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(QuestionAnswerStructure item)
        {
            this.m_Records.Add(item);
        }
    }
}
