/*
 * Defines the answer-side view model and a simple profile entry. AnswerInfo mirrors the question
 * model for a result row: only Value and SelectedValue notify bound views, the constructor places
 * its value argument in SelectedValue, and validation reports no errors. ProfileInfo is a plain
 * pair of profile and answer strings with no change notification.
 */
using System;
using System.ComponentModel;
  

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    #region AnswerInfo

    public class AnswerInfo : INotifyPropertyChanged, IDataErrorInfo
	{
		#region --Class Variables
 
		private bool m_IsAnswerVisible; 
		private string m_AnswerString;
        private string m_AnswerUnitLabel;
		private Type m_AnswerType;
		/// <summary>
		/// Set only through the Value property; the constructor leaves it null.
		/// </summary>
		private string m_Value; 
		private string m_SelectedValue; 
		private bool m_IsSelectLinkVisible;
        private bool m_IsAnswerTextBoxEnabled;
        private CalculationId m_CalculationId;

		#endregion
 
		#region --Class Properties
 
		public bool IsAnswerVisible 
		{ 
			get { return m_IsAnswerVisible; } 
			set { m_IsAnswerVisible = value; } 
		} 
 
	 
		public string AnswerString
		{
			get { return m_AnswerString; }
			set { m_AnswerString = value; }
		}
 
	 
		/// <summary>
		/// Unlike the question's unit label, changing this raises no PropertyChanged, so a bound
		/// label is not told about the new text.
		/// </summary>
		public string AnswerUnitLabel
		{
			get { return m_AnswerUnitLabel; }
            set { m_AnswerUnitLabel = value; }
		}
        
		public Type AnswerType
		{
			get { return m_AnswerType; }
			set { m_AnswerType = value; }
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

		public bool IsSelectLinkVisible
		{
			get { return m_IsSelectLinkVisible; }
			set { m_IsSelectLinkVisible = value; }
		}

        public bool IsAnswerTextBoxEnabled
        {
            get { return m_IsAnswerTextBoxEnabled; }
            set { m_IsAnswerTextBoxEnabled = value; }
        }

        public CalculationId CalculationId 
		{ 
			get { return m_CalculationId; } 
			set { m_CalculationId = value; } 
		}

		#endregion
 
		public AnswerInfo
				( CalculationId id 
				, string answerString
				, string unitLabel
				, Type qType
                , string value
				, bool linkVisible
                , bool textboxEnabled
				, bool answerVisible
				)
		{ 
            // Goes through the property, whose setter only stores the field, so this has the same
            // effect as the direct assignments below and raises no event.
            this.CalculationId = id; 
			m_AnswerString = answerString;
            m_AnswerUnitLabel = unitLabel;
			m_AnswerType = qType;
			m_SelectedValue = value;
			m_IsSelectLinkVisible = linkVisible;
            m_IsAnswerTextBoxEnabled = textboxEnabled;
			m_IsAnswerVisible = answerVisible;
		}

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged with the property name when a handler is attached; with none,
        /// the call does nothing.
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

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an empty string for any column name, so bound inputs never show a validation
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

	#endregion AnswerInfo

	#region ProfileInfo

	/// <summary>
	/// Implements no change notification, so setting either property after construction raises no
	/// event for bound views.
	/// </summary>
	public class ProfileInfo
	{
		private string m_ProfileString; 
		private string m_AnswerString;

		public string ProfileString
		{
			get { return m_ProfileString; }
			set { m_ProfileString = value; }
		}
 
	 
		public string AnswerString
		{
			get { return m_AnswerString; }
			set { m_AnswerString = value; } 
		}

		/// <summary>
		/// Stores the two strings as given; null is accepted and kept.
		/// </summary>
		public ProfileInfo(string profile, string answer)
		{
			m_AnswerString = answer;
			m_ProfileString = profile; 
		}
	}
	#endregion ProfileInfo
 
}
