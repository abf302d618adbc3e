/*
 * Numeric result codes for license checks: 0 means no error, 1 means not authorized, and negative
 * values name specific failures and warnings such as expiry, corruption or signature errors.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    public enum NativeLicenseErrorCode
    {
        None = 0,
        NonAuthorized = 1,
        LicenseException = -1,
        LicenseInvalidException = -2,
        LicenseCorruptException = -3,
        LicensePathException = -4,
        LicenseExpiredException = -5,
        LicensePendingExpirationWarning = -6,
        DigitalSignatureException = -7,
        LicenseWriteXmlException = -8,
        LicenseReadXmlException = -9
    }
}
