/*
 * Holds one profile answer as a question identifier pair plus an integer answer, with both fields
 * marked for XML serialization as attributes.
 */
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public struct ProfileQuestion
    {
        /// <summary>
        /// Both fields are zero in a newly created struct.
        /// </summary>
        public int Value;
        public int Id;
    }
}

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Answer structrue for specifc profile quesiton
    /// </summary>
    public class QuestionAnswerStructure
    {
        [System.Xml.Serialization.XmlAttribute("ID")]
        public ProfileQuestion ProfileQuestionID;
        [System.Xml.Serialization.XmlAttribute("Answer")]
        public int Answer;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when reading
        /// XML.
        /// </summary>
        public QuestionAnswerStructure() { }      
    }
}
