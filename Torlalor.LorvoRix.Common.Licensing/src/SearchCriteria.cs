/*
 * Selects the field kind passed to IDataAccessPoint.SearchLicense alongside the search text.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    public enum SearchCriteria
    {
        Pcid,
        UserId,
        Name,
        Region
    }
}
