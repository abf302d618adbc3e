/*
 * Holds the display and input state of one question shown to the user: its prompt, unit label,
 * expected type, entered and selected values, precision, tab order and visibility flags. Only
 * QuestionUnitLabel, Value, SelectedValue, Precision and TabIndex raise PropertyChanged when set,
 * so a bound view sees changes to just those five, while the other properties change silently.
 * Validation through IDataErrorInfo always reports no error.
 */
using System;
using System.ComponentModel; 

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
	public class QuestionInfo : INotifyPropertyChanged, IDataErrorInfo
	{
		#region --Class Variables
 
		private bool m_IsInputLabelVisible; 
		private string m_QuestionString;
        private string m_QuestionUnitLabel;
		private Type m_QuestionType;
		/// <summary>
		/// Filled only through the Value setter; every constructor leaves it null.
		/// </summary>
		private string m_Value; 
		/// <summary>
		/// Receives the constructors' value argument, so a new instance starts with its initial
		/// value here rather than in Value.
		/// </summary>
		private string m_SelectedValue; 
		private int m_Precision;
        private int m_TabIndex;
		private bool m_IsSelectLinkVisible;
		/// <summary>
		/// Set only by the divider constructor or the property; the other constructors leave it at
		/// the enum's default.
		/// </summary>
		private GearingDataType m_GearingDataType;
		private CalculationId m_CalculationId;
		private string m_SelectedText; 

		#endregion

		#region --Class Properties
 
		public bool IsInputLabelVisible 
		{ 
			get { return m_IsInputLabelVisible; } 
			set { m_IsInputLabelVisible = value; } 
		} 
 
	 
		public string QuestionString
		{
			get { return m_QuestionString; }
			set { m_QuestionString = value; }
		}
 
	 
        public string QuestionUnitLabel
        {
            get { return m_QuestionUnitLabel; }
            set 
            { 
                m_QuestionUnitLabel = value;
                OnPropertyChanged("QuestionUnitLabel");
            }
        }
 
	 
		public Type QuestionType
		{
			get { return m_QuestionType; }
			set { m_QuestionType = value; }
		}
 
	 
		public string Value
		{
			get { return m_Value; }
			set 
            { 
                m_Value = value;
                OnPropertyChanged("Value"); 
            }
		}
 
	 
		public string SelectedValue
		{
			get { return m_SelectedValue; }
			set 
            { 
                m_SelectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
		}
 
	 
		public int Precision
		{
			get { return m_Precision; }
            set
            {
                m_Precision = value;
                OnPropertyChanged("Precision");
            }
		}

        public int TabIndex 
        { 
            get { return m_TabIndex; } 
            set 
            { 
                m_TabIndex = value;
                OnPropertyChanged("TabIndex"); 
            } 
        } 
 
	 
		public bool IsSelectLinkVisible
		{
			get { return m_IsSelectLinkVisible; }
			set { m_IsSelectLinkVisible = value; }
		}
 
	 
		public GearingDataType GearingDataType
		{
			get { return m_GearingDataType; }
			set { m_GearingDataType = value; }
		}

		public CalculationId CalculationId 
		{ 
			get { return m_CalculationId; } 
			set { m_CalculationId = value; } 
		} 
 
	 
		public string SelectedText
		{
			get { return m_SelectedText; }
			set { m_SelectedText = value; }
		}
		#endregion

		/// <summary>
		/// Assigns fields directly, so no PropertyChanged is raised while the object is built;
		/// GearingDataType keeps its default and Value stays null.
		/// </summary>
		public QuestionInfo(
				CalculationId id,
				string questionText, 
				string unitText, 
				Type qType, 
				string value,
				int precision,
                int tabindex,
				bool linkVisible,
				bool inputTextVisible,
				string selectText)
		{
			m_IsInputLabelVisible = inputTextVisible;
			m_CalculationId = id;
			m_QuestionString = questionText;
            m_QuestionUnitLabel = unitText;
			m_QuestionType = qType;
			m_SelectedValue = value;
			m_Precision = precision;
            m_TabIndex = tabindex;
			m_IsSelectLinkVisible = linkVisible;
			m_SelectedText = selectText;
		}

        /// <summary>
        /// Leaves every other field at its default: flags false, Precision and TabIndex 0,
        /// QuestionType and SelectedText null.
        /// </summary>
        public QuestionInfo(
                string questionText,
                string unitText,
                string value)
        {
            m_QuestionString = questionText;
            m_QuestionUnitLabel = unitText;
            m_SelectedValue = value;
        }

        
        //QuestionInfo constructor used for DividerType questions
        public QuestionInfo(string questionText, GearingDataType type)
        {
            m_GearingDataType = type;
            m_QuestionString = questionText; 
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event with the given property name when at least one handler is attached, and
        /// does nothing otherwise.
        /// </summary>
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion INotifyPropertyChanged Members

        #region XSDError Members

        /// <summary>
        /// Always null, so the object as a whole never reports an error.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty string for every column name, so no property ever reports a validation
        /// error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return "";
            }
        }

        #endregion  XSDError Members
    }
}
