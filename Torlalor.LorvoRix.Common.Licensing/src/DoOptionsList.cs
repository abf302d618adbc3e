/*
 * Holds engine DO option records as a list of rows, each giving an engine type, its DO options and
 * its emission value as plain strings.
 */
using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.Licensing
{
    public class DoOptionsList
    {
        /// <summary>
        /// Starts as an empty list, so EngineDoOptionList is non-null until a caller assigns null;
        /// the setter swaps in the caller's list reference.
        /// </summary>
        List<EngineDoOptionsData> m_DoOptionsList = new List<EngineDoOptionsData>();
        public List<EngineDoOptionsData> EngineDoOptionList
        {
            get { return m_DoOptionsList; }
            set { m_DoOptionsList = value; }
        }
    }

    public class EngineDoOptionsData
    {
        private string m_EngineType;
        private string m_DoOptions;
        private string m_EngineEmission;
        public string EngineType
        {
            get { return m_EngineType; }
            set { m_EngineType = value; }
        }
        public string DoOptions
        {
            get { return m_DoOptions; }
            set { m_DoOptions = value; }
        }

        public string EngineEmission
        {
            get { return m_EngineEmission; }
            set { m_EngineEmission = value; }
        }
    }
}
