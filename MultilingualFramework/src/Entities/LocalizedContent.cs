/*
 * Keeps one key-to-text table per instance and a static list of supported languages shared by
 * every instance. Codes are stored upper-case and lookups upper-case their argument, so code
 * matching ignores case.
 */
using System.Collections.Generic;

namespace MultilingualFramework.Entities
{
	public class LocalizedContent
	{
		private Dictionary<string, string> mContent;
		public Dictionary<string, string> Content
		{
			get { return mContent; }
			set { mContent = value; }
		}

		private bool mIsLoaded;
		public bool IsLoaded
		{
			get { return mIsLoaded; }
			set { mIsLoaded = value; }
		}

		/// <summary>
		/// Shared by all instances; each LanguageModel construction clears and refills it.
		/// </summary>
		private static List<Language> mSupportedLanguageList;
		public static List<Language> SupportedLanguageList
		{
			get { return mSupportedLanguageList; }
			set { mSupportedLanguageList = value; }
		}

		static LocalizedContent()
		{
			mSupportedLanguageList = new List<Language>();
		}

		internal LocalizedContent()
		{
			this.mContent = new Dictionary<string, string>();
			mIsLoaded = false;
		}

		public static void AddSupportedLanguage(string _code, string _display)
		{
			mSupportedLanguageList.Add(new Language(_code.ToUpper(), _display));
		}

		public static string GetLanguageName(string _code)
		{
			foreach (Language language in mSupportedLanguageList)
			{
				if (language.Code == _code.ToUpper())
				{
					return language.Display;
				}
			}

			return null;
		}

		public static Language GetLanguage(string _code)
		{
			// A null code yields null instead of reaching ToUpper.
			if (_code != null)
			{
				foreach (Language language in mSupportedLanguageList)
				{
					if (language.Code == _code.ToUpper())
					{
						return language;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Key matching is case-sensitive, and a missing key gives an empty string rather than an
		/// exception.
		/// </summary>
		public string GetLocalizedContent(string _contentKey)
		{
			if (this.Content.ContainsKey(_contentKey))
			{
				return this.Content[_contentKey];
			}

			return string.Empty;
		}
	}
}
