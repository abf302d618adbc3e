/*
 * Reads the embedded language list into the shared supported-language list when constructed, then
 * on request loads one language's embedded XML content file into a fresh LocalizedContent. A
 * component name selects a component-specific file, and no name selects the top-level one. Loading
 * reports failure as false and keeps whatever content was loaded before, since the new object is
 * only assigned after the XML has been parsed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;

using MultilingualFramework.Entities;

namespace MultilingualFramework.Models
{
	public class LanguageModel
	{
		#region Member Variables

		private string m_ComponentName;
		public string ComponentName
		{
			get { return m_ComponentName; }
		}

		private LocalizedContent m_LocalizedContent;
		public LocalizedContent LocalizedContent
		{
			get { return m_LocalizedContent; }
		}

		List<string> m_DuplicatedKey = new List<string>();
		List<string> m_DuplicatedValue = new List<string>();

		#endregion

		/// <summary>
		/// The language list is loaded here, so any GetLanguage lookup on the shared list depends
		/// on a LanguageModel having been built first.
		/// </summary>
		public LanguageModel(string _componentName = null)
		{
			m_ComponentName = _componentName;

			LoadLanguageList();
		}

		private void LoadLanguageList()
		{
			Stream xmlDoc = Assembly.GetExecutingAssembly().GetManifestResourceStream(Constants.LangListPath);
			XmlDocument langXml = new XmlDocument();
			langXml.Load(xmlDoc);

			XmlNodeList entryNodes = langXml.DocumentElement.ChildNodes;

			// Clearing first keeps repeated construction from duplicating entries in the static
			// list.
			LocalizedContent.SupportedLanguageList.Clear();
			foreach (XmlNode entryNode in entryNodes)
			{
				XmlAttribute code = entryNode.Attributes[Constants.LangCodeAttr];
				// Entries whose Code is exactly ZH or PT are skipped and never become selectable;
				// this comparison is case-sensitive on the raw attribute.
				if (code != null &&
					(code.Value == "ZH" ||
					code.Value == "PT"))
				{
					continue;
				}

				if (code != null && !string.IsNullOrEmpty(code.Value))
				{
					// The code is lower-cased here, but AddSupportedLanguage upper-cases it again,
					// so the stored code is upper-case; the element text becomes the display name.
					LocalizedContent.AddSupportedLanguage(code.Value.ToLower(), entryNode.InnerText);
				}
			}
		}

		/// <summary>
		/// Loads the localized content of the given language.
		/// With a component name the format is: [_componentName].[language_code]Content.xml.
		/// </summary>
		/// <returns>True when the content was loaded.</returns>
		public bool LoadLocalizedContent(Language _currentLanguage)
		{
			if (_currentLanguage == null)
			{
				return false;
			}

			try
			{
				/**
				 * load localized content file
				 */
				Stream xmlDoc = null;
				string path;

				if (m_ComponentName != null)
				{
					// For component Foo and language de this builds
					// MultilingualFramework.Contents.Foo.DEContent.xml.
					path = string.Format(Constants.LangComponentContentPathTemplate, m_ComponentName, _currentLanguage.Code.ToUpper());
				}
				else
				{
					path = string.Format(Constants.LangContentPathTemplate, _currentLanguage.Code.ToUpper());
				}

				// A missing resource makes the load below fail, and the catch turns that into
				// false.
				xmlDoc = Assembly.GetExecutingAssembly().GetManifestResourceStream(path);

				XmlDocument langXml = new XmlDocument();
				langXml.Load(xmlDoc);

				m_LocalizedContent = new LocalizedContent();

				// Use XPath to find the text entries
				XmlNodeList entryNodes = langXml.DocumentElement.SelectNodes(Constants.TextEntryXPath);
				m_LocalizedContent.Content.Clear();

				m_DuplicatedKey.Clear();

				foreach (XmlNode entryNode in entryNodes)
				{
					XmlAttribute entryKey = entryNode.Attributes[Constants.TextEntryKeyAttr];
					if (entryKey != null && !string.IsNullOrEmpty(entryKey.Value))
					{
						// The first entry for a key wins; later entries with the same key are only
						// recorded in m_DuplicatedKey, while text repeated under a new key is
						// recorded but still added.
						if (!m_LocalizedContent.Content.ContainsKey(entryKey.Value))
						{
							if (m_LocalizedContent.Content.ContainsValue(entryNode.InnerText))
							{
								m_DuplicatedValue.Add(entryNode.InnerText);
							}
							m_LocalizedContent.Content.Add(entryKey.Value, entryNode.InnerText);
						}
						else
						{
							m_DuplicatedKey.Add(entryKey.Value);
						}
					}
				}

				// Set only after every entry has been read.
				m_LocalizedContent.IsLoaded = true;
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
