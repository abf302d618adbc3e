namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    // The codes the checks write into a record's ErrorCode. The families that write plain numbers
    // use 2 for a value out of range or corrected, 957 for one that cannot be adjusted and 960
    // (0x03C0) for a rule conflict; these names stand for the same numbers.

    public enum ErrorCodes
    {
        NumericOutOfRange = 2,
        EcmTrimDisabled = 960,
    }

    public static class LibraryErrorCodes
    {
        public const int ErrorInNewValues = 2;
        public const int InvalidRange = 957;
    }

    public enum VerificationResult
    {
        VR_WarningOrInformation = 2,
    }

    public enum OperationCodes
    {
        VERIFYPROBLEM = 960,
    }

    public enum TrimErrorValues
    {
        ERROR_CODE_FCE_ERROR = 2,
    }

    public static class EcmTypes
    {
        /// <summary>Bits of a password record's operation flags read by Cryptography.</summary>
        public enum PasswordFlags : uint
        {
            UsingCY2010 = 0x80000000,
        }
    }

    /// <summary>
    /// RoadRelay log records: the NTN of a count, or the base NTN that the record number (from 1)
    /// is ORed into.
    /// </summary>
    public enum RoadRelayTripLogIndex : short
    {
        NumOfTrips = 0x7000,
        NumOfDriverId = 0x7100,
        DriverID = 0x7200,
        Parameters = 0x7400,
    }

    public enum RoadRelayFaultLogIndex : short
    {
        NumOfFaults = 0x7800,
        FaultParameters = 0x7C00,
    }
}
