/*
 * Holds the embedded-resource names, format templates and XML attribute and XPath names used to
 * find and parse the language list and content files, plus the fallback language code.
 */
namespace MultilingualFramework
{
    public class Constants
    {
        internal const string LangDefaultLanguageCode = "EN";
        internal const string LangListPath = "MultilingualFramework.Contents.LanguageList.xml";
        /// <summary>
        /// {0} takes the component name and {1} the upper-case code, so component Foo with code DE
        /// gives MultilingualFramework.Contents.Foo.DEContent.xml.
        /// </summary>
        internal const string LangComponentContentPathTemplate = "MultilingualFramework.Contents.{0}.{1}Content.xml";
        internal const string LangContentPathTemplate = "MultilingualFramework.Contents.{0}Content.xml";
        internal const string LangContentPathTemplateForChina = "MultilingualFramework.Contents_China.{0}Content.xml";
        internal const string LangCodeAttr = "Code";
        internal const string LangNameAttr = "Name";

        internal const string TextEntryXPath = "//Contents/Entry";
        internal const string TextEntryKeyAttr = "Key";
    }
}
