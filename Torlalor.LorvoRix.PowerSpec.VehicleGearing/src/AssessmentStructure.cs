/*
 * A mutable value type that carries one assessment result: a message key, an extra message key,
 * the displayed assessment text, a colour code, a smart-advantage message and an
 * automatic-transmission note. The constructor fills each of these from its parameters except the
 * note. The properties read and write the fields directly, with no checks. An instance made with
 * default or a parameterless new has all strings null rather than empty.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Assessment result text with its message keys and display colour.
    /// </summary>
    public struct AssessmentStructure
    {
        private string m_MessageKey;
        private string m_ExtraMessageKey;
        private string m_SmartAdvantageMessage;
        private string m_AutomaticTransmissionNote;

        private String m_Assessment;
        /// <summary>
        /// Holds the enum's zero value when the struct is created without the five-argument
        /// constructor.
        /// </summary>
        private AssessmentColorCode m_ColorCode;

        public String MessageKey
        {
            get { return m_MessageKey; }
            set { m_MessageKey = value; }
        }

        public String ExtraMessageKey
        {
            get { return m_ExtraMessageKey; }
            set { m_ExtraMessageKey = value; }
        }

        public String SmartAdvantageMessage
        {
            get { return m_SmartAdvantageMessage; }
            set { m_SmartAdvantageMessage = value; }
        }

        public String AutomaticTransmissionNote
        {
            get { return m_AutomaticTransmissionNote; }
            set { m_AutomaticTransmissionNote = value; }
        }

        public String Assessment
        {
            get { return m_Assessment; }
            set { m_Assessment = value; }
        }

        public AssessmentColorCode ColorCode
        {
            get { return m_ColorCode; }
            set { m_ColorCode = value; }
        }

        /// <summary>
        /// The automatic transmission note has no parameter and always starts as an empty string;
        /// set it through its property afterwards.
        /// </summary>
        public AssessmentStructure(String msgKey, String extraKey, 
                                   String msg, AssessmentColorCode color,
                                   String smartMsg)
        {
            // The parameter order is key, extra key, message, colour, smart message, while the
            // assignments run in another order; callers must follow the parameter order.
            m_MessageKey = msgKey;
            m_Assessment = msg;
            m_ColorCode = color;
            m_SmartAdvantageMessage = smartMsg;
            m_ExtraMessageKey = extraKey;
            m_AutomaticTransmissionNote = string.Empty;
        }
    }
}
