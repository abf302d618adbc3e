/*
 * A mutable value type that holds the result for one gearing choice. It stores engine speeds at 55
 * mph, 65 mph and the intended cruise speed, a startability figure, assessment text with its
 * colour and ids, a smart-advantage message, two notes and a flag for whether the recommendation
 * is met. The constructor fills each field from its parameters except the gearing note. ToString
 * joins only the speeds, startability, assessment and flag.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Calculated engine speeds, startability and assessment text for one gearing choice.
    /// </summary>
    public struct GearingOutputStructure
    {
        private int m_RPM_At_65;
        private int m_RPM_At_55;
        private int m_RPM_At_IntendedCruise;
        private int m_Startability;
        private String m_SmartAdvantageMessage;
        private String m_Assessment;
        private String m_GearingNote;
        private String m_AutomaticTransmissionNote;
        /// <summary>
        /// Stays false when the struct is created without the constructor.
        /// </summary>
        private Boolean m_MeetRecommendation;
        /// <summary>
        /// The colour is kept as text, unlike the AssessmentColorCode enum in AssessmentStructure.
        /// </summary>
        private String m_AssessmentColor;

        private String m_AssessmentId;
        private String m_ExtraAssessmentId;

        public int RPM_At_65
        {
            get { return m_RPM_At_65; }
            set { m_RPM_At_65 = value; }
        }

        public int RPM_At_55
        {
            get { return m_RPM_At_55; }
            set { m_RPM_At_55 = value; }
        }

        public int RPM_At_IntendedCruise
        {
            get { return m_RPM_At_IntendedCruise; }
            set { m_RPM_At_IntendedCruise = value; }
        }

        public int Startability
        {
            get { return m_Startability; }
            set { m_Startability = value; }
        }

        public String SmartAdvantageMessage
        {
            get { return m_SmartAdvantageMessage; }
            set { m_SmartAdvantageMessage = value; }
        }

        public String Assessment
        {
            get { return m_Assessment; }
            set { m_Assessment = value; }
        }

        public String GearingNote
        {
            get { return m_GearingNote; }
            set { m_GearingNote = value; }
        }

        /// <summary>
        /// The property is spelled AutomaticTransmissiongNote, unlike its field, and code that
        /// reads it by name must use this spelling.
        /// </summary>
        public String AutomaticTransmissiongNote
        {
            get { return m_AutomaticTransmissionNote; }
            set { m_AutomaticTransmissionNote = value; }
        }

        public Boolean MeetRecommendation
        {
            get { return m_MeetRecommendation; }
            set { m_MeetRecommendation = value; }
        }

        public String AssessmentColor
        { 
            get {return m_AssessmentColor;}
            set {m_AssessmentColor = value;}
        }

        public String AssessmentId
        {
            get { return m_AssessmentId; }
            set { m_AssessmentId = value; }
        }

        public String ExtraAssessmentId
        {
            get { return m_ExtraAssessmentId; }
            set { m_ExtraAssessmentId = value; }
        }

        /// <summary>
        /// RPM parameters come 55 first, then 65, the reverse of the field declaration order.
        /// </summary>
        public GearingOutputStructure(int rpmAt55, int rpmAt65, 
                                      int rpmAtIntendedCruise, int startability, 
                                      String assessment, Boolean meet, String color, String id, String extraId, 
                                      string smartMsg, string autoNote)
        {
            m_RPM_At_55 = rpmAt55;
            m_RPM_At_65 = rpmAt65;
            m_RPM_At_IntendedCruise = rpmAtIntendedCruise;
            m_Startability = startability;
            m_Assessment = assessment;
            m_MeetRecommendation = meet;
            m_AssessmentColor = color;
            // The id and extra id are stored exactly as passed, so a null stays null.
            m_AssessmentId = id;
            m_SmartAdvantageMessage = smartMsg;
            m_ExtraAssessmentId = extraId;
            // The gearing note has no parameter and always starts empty; set it through the
            // GearingNote property.
            m_GearingNote = string.Empty;
            // The note is stored as passed, so a null argument leaves the property null and not
            // empty.
            m_AutomaticTransmissionNote = autoNote;
        }

        /// <summary>
        /// Concatenates values with no separators, e.g. 1400, 1650, 1500, 20 give "14001650150020"
        /// followed by the assessment and True/False, so it cannot be parsed back into fields.
        /// </summary>
        public override String ToString()
        {
            // The colour, ids, smart-advantage message and both notes are left out, so two results
            // that differ only in those give the same text; a null Assessment adds nothing.
            return RPM_At_55.ToString() + RPM_At_65.ToString() 
                    + RPM_At_IntendedCruise.ToString() + m_Startability.ToString() + Assessment 
                    + MeetRecommendation.ToString();
        }
    }
}
