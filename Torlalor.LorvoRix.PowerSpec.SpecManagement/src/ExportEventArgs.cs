/*
 * Carries an ExportState as the payload of the ExportCompleted event, so that handlers read the
 * outcome of a spec export.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class ExportEventArgs : EventArgs
    {
        #region Member Variables

        private ExportState m_State;

        #endregion

        #region Constructors

        /// <summary>
        /// The state is stored once here, and callers can only read it through the getter.
        /// </summary>
        public ExportEventArgs(ExportState state)
        {
            m_State = state;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Status of the spec export
        /// </summary>
        public ExportState ExportState
        {
            get
            {
                return m_State;
            }
        }       

        #endregion

    }
}
