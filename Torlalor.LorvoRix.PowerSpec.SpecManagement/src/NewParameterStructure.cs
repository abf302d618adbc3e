/*
 * Holds a specification title together with a list of new parameter names, as a plain data holder.
 */
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class NewParameterStructure
    {
        private string m_SpecTitle;
        public string SpecTitle
        {
            get
            {
                return m_SpecTitle;
            }
            set
            {
                m_SpecTitle = value;
            }
        }

        public List<string> NewParameterList
        {
            get
            {
                return m_NewParameterList;
            }
            set
            {
                m_NewParameterList = value;
            }
        }
        /// <summary>
        /// Starts as an empty list, so NewParameterList is non-null until a caller assigns null
        /// through the setter.
        /// </summary>
        private List<string> m_NewParameterList = new List<string>();
    }
}
