/*
 * Pairs a company's numeric id with its name as a plain value.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    public struct Company
    {
        #region Public_Members
        public int CompanyId;
        public string CompanyName;
        #endregion
    }
}
