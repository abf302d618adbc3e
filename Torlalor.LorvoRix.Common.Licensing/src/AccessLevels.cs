using System;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// Enumeration declaration for various levels of access provided by PowerSpec dataserver
    /// </summary>
    [Flags]
    public enum AccessLevels
    {
        ///<summary> PowerSpec dataserver does not authorize this data request.
        /// This will be returned if the userId and password combination does not exist.
        /// </summary>
        NotAuthorized = 0x1,
        ///<summary>
        /// CPP access will be returned for the specified engine, along with READ, WRITE and RESET if applicable.
        /// </summary>
        CppAccess = 0x2,
        ///<summary>
        /// RoadRelay access along with Read and Write on the specified version
        /// </summary>
        RoadRelayAccess = 4,
        ///<summary>
        /// Clip access along with Read, Write and Reset on the specified version
        /// </summary>
        ClipAccess = 0x8,
        ///<summary>
        /// Read access.
        /// </summary>
        Read = 0x10,
        ///<summary>
        /// Write to database and ECM access.
        /// </summary>
        Write = 0x20,
        ///<summary>
        /// Reset ECM access.
        /// </summary>
        Reset = 0x40,
        /// <summary>
        /// Zero flag; with [Flags], None and NotAuthorized are separate values, so test for
        /// NotAuthorized by its bit, not by zero.
        /// </summary>
        None = 0
    }
}
