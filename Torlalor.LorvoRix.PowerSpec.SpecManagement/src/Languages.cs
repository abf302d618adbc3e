namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Types of languages supported by PowerSpec, written here in English.
    /// </summary>
    public enum Languages
    {
        None,
        EN,
        FR,
        ZH,
        ES,
        PT,
        
    }
}
