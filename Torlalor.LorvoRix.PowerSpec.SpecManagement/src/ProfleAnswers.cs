using System.Linq;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This Class gets and sets the the Answers in Profile.
    /// </summary>
    public class ProfleAnswers
    {
        /// <summary>
        /// This object holds the Answers from Profile questions.
        /// </summary>
        private List<ProfileQuestion> m_ProfileAnswers;
        /// <summary>
        /// Gets and sets the the Answers in Profile.
        /// </summary>
        public List<ProfileQuestion> Answers
        {
            get { return m_ProfileAnswers; }
            set { m_ProfileAnswers = value; }
        }

        /// <summary>
        /// Constructor to initialize the Property with the parameterized list.
        /// </summary>
        /// <param name="list">Answers from Profile questions.</param>
        public ProfleAnswers(List<ProfileQuestion> list)
        {
            // Stores the caller's list itself, so later changes the caller makes to it show up
            // here.
            m_ProfileAnswers = list;
        }

        /// <summary>
        /// Constructor to initialize the Property.
        /// </summary>
        public ProfleAnswers()
        {
            // Starts with an empty list, so Answers is never null after default construction.
            m_ProfileAnswers = new List<ProfileQuestion>();
        }
    }
}
