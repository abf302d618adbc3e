/*
 * Value type that records the outcome of one export: a message builder, a status, the target
 * format and file name, and whether several specs were written. Message holds a StringBuilder
 * reference, so copies of a state share one builder, and appending through a copy changes the text
 * the original shows.
 */
using System.Text;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public struct ExportState
    {
        private StringBuilder m_Message;
        /// <summary>
        /// Export status
        /// </summary>
        private ExportStatus m_Status;

        private SpecFileFormat m_Format;

        private string m_FileName;
        private bool m_MultiSpec;

        /// <summary>
        /// Messages resulted from export
        /// </summary>
        public StringBuilder Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        /// <summary>
        /// Status of the export
        /// </summary>
        public ExportStatus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public SpecFileFormat SpecFormat
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public bool HasMultipleSpec
        {
            get { return m_MultiSpec; }
            set { m_MultiSpec = value; }
        }

        /// <summary>
        /// HasMultipleSpec always starts false, and callers set it afterwards for multi-spec
        /// exports. msg is stored as given, so a null builder leaves Message null.
        /// </summary>
        public ExportState(StringBuilder msg, ExportStatus status, string fileName, SpecFileFormat format)
        {

            this.m_Message = msg;
            this.m_Status = status;
            this.m_FileName = fileName;
            m_Format = format;
            m_MultiSpec = false;
        }
    }

}
