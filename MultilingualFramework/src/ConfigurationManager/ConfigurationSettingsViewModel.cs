using System.IO;
using System.Xml;

namespace ConfigurationManager.ViewModels
{
	/// <summary>
	/// The program's view settings: the language selected on screen and the language saved in the
	/// settings file, written when the selection is applied.
	/// </summary>
	public class ConfigurationSettingsViewModel
	{
		private readonly string m_SettingsFile;

		public ConfigurationSettings ConfigurationSettings { get; private set; }

		public string SelectedLanguageCode { get; set; }

		public ConfigurationSettingsViewModel(string _settingsFile)
		{
			m_SettingsFile = _settingsFile;
			ConfigurationSettings = new ConfigurationSettings();
			if (File.Exists(m_SettingsFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(m_SettingsFile);
				XmlNode node = doc.SelectSingleNode("//Language");
				ConfigurationSettings.LangSettings.SavedSettings.SelectedLanguageCode = node == null ? null : node.InnerText;
			}
			SelectedLanguageCode = ConfigurationSettings.LangSettings.SavedSettings.SelectedLanguageCode;
		}

		/// <summary>Saves the selected language as the saved one.</summary>
		public void ApplyChanges()
		{
			ConfigurationSettings.LangSettings.SavedSettings.SelectedLanguageCode = SelectedLanguageCode;
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("Settings");
			doc.AppendChild(root);
			root.AppendChild(doc.CreateElement("Language")).InnerText = SelectedLanguageCode;
			doc.Save(m_SettingsFile);
		}
	}

	public class ConfigurationSettings
	{
		public LanguageSettings LangSettings { get; } = new LanguageSettings();
	}

	public class LanguageSettings
	{
		public SavedLanguageSettings SavedSettings { get; } = new SavedLanguageSettings();
	}

	public class SavedLanguageSettings
	{
		public string SelectedLanguageCode { get; set; }
	}
}
