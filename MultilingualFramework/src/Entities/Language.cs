/*
 * Pairs a language code with the display name read from the language list.
 */
namespace MultilingualFramework.Entities
{
	public class Language
	{
		public string Display { get; set; }
		public string Code { get; set; }

		public Language(string _code, string _display)
		{
			this.Code = _code;
			this.Display = _display;
		}
	}
}
