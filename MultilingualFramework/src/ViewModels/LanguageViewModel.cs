/*
 * Connects a LanguageModel to configuration settings. The saved language code decides the current
 * language, and the pending code in the view settings decides which language's content is loaded.
 * Each load is then published to the shared CommonViewModel.
 */
using System;
using System.Globalization;

using MultilingualFramework.Entities;
using MultilingualFramework.Models;

using ConfigurationManager.ViewModels;

namespace MultilingualFramework.ViewModels
{
	public class LanguageViewModel : BaseViewModel
	{
		private LanguageModel m_LanguageModel;
		public string ComponentName
		{
			get { return m_LanguageModel.ComponentName; }
		}

		public LocalizedContent LocalizedContent
		{
			get { return m_LanguageModel.LocalizedContent; }
		}

		private ConfigurationSettingsViewModel m_ViewSettings;
		public ConfigurationSettingsViewModel ViewSettings
		{
			get { return m_ViewSettings; }
		}
		public Language CurrentLanguage
		{
			// Both lookups return null when the stored code is not in the supported-language list.
			get { return LocalizedContent.GetLanguage(m_ViewSettings.ConfigurationSettings.LangSettings.SavedSettings.SelectedLanguageCode); }
		}
		public Language SelectedLanguage
		{
			get { return LocalizedContent.GetLanguage(m_ViewSettings.SelectedLanguageCode); }
		}

		private Language m_SelectedLanguage;

		public event EventHandler LanguageChanged;

		public LanguageViewModel(ConfigurationSettingsViewModel _viewSettings, string _componentName = null)
		{
			m_LanguageModel = new LanguageModel(_componentName);
			m_ViewSettings = _viewSettings;

			// With no valid saved language, the OS culture is tried: a culture of de becomes DE
			// and is kept if supported, otherwise EN is used. The result is written to the view
			// settings and applied.
			if (this.CurrentLanguage == null)
			{
				string sCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper();

				m_SelectedLanguage = LocalizedContent.GetLanguage(sCode);
				if (m_SelectedLanguage == null)
				{
					sCode = Constants.LangDefaultLanguageCode;
				}

				m_ViewSettings.SelectedLanguageCode = sCode;
				m_ViewSettings.ApplyChanges();
			}

			// Must follow the LanguageModel construction above, which fills the list that
			// SelectedLanguage searches.
			m_LanguageModel.LoadLocalizedContent(this.SelectedLanguage);

			CommonViewModel.Current.SelectedLanguage = this.SelectedLanguage;
			CommonViewModel.Current.LocalizedContent = this.LocalizedContent;
		}

		/// <summary>
		/// Call after changing the view settings' selected code; it reloads and republishes
		/// content, then raises LanguageChanged even if the load failed.
		/// </summary>
		public void RefreshLocalizedContent()
		{
			m_LanguageModel.LoadLocalizedContent(this.SelectedLanguage);

			CommonViewModel.Current.SelectedLanguage = this.SelectedLanguage;
			CommonViewModel.Current.LocalizedContent = this.LocalizedContent;

			if (LanguageChanged != null)
			{
				LanguageChanged(this, new EventArgs());
			}
		}

		public string GetLocalizedContent(string _key)
		{
			return m_LanguageModel.LocalizedContent.GetLocalizedContent(_key);
		}
	}
}
