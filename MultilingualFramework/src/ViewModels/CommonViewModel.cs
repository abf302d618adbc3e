/*
 * Lazily created single holder of the selected language and loaded content, which
 * LanguageViewModel fills after each load so static callers can fetch text through
 * GetLocalizedContent.
 */
using MultilingualFramework.Entities;

namespace MultilingualFramework.ViewModels
{
	public class CommonViewModel : BaseViewModel
	{
		static private CommonViewModel m_Current;

		private CommonViewModel()
		{
			m_LocalizedContent = null;
		}

		static public CommonViewModel Current
		{
			get
			{

				if (m_Current == null)
				{
					m_Current = new CommonViewModel();
				}

				return m_Current;
			}
		}

		#region Member Variables
		private Language m_SelectedLanguage;
		public Language SelectedLanguage
		{
			get
			{
				return m_SelectedLanguage;
			}

			set
			{
				m_SelectedLanguage = value;
			}
		}

		private LocalizedContent m_LocalizedContent;
		public LocalizedContent LocalizedContent
		{
			get
			{
				return m_LocalizedContent;
			}

			set
			{
				// Notifies only when a different object is assigned; each successful load creates
				// a new LocalizedContent, so every reload notifies.
				if (m_LocalizedContent != value)
				{
					m_LocalizedContent = value;
					OnPropertyChanged("LocalizedContent");
				}
			}
		}

		static public string GetLocalizedContent(string _key)
		{
			// Reads m_Current directly, so Current must already exist and hold content before this
			// is called.
			return m_Current.LocalizedContent.GetLocalizedContent(_key);
		}
		#endregion
	}
}
