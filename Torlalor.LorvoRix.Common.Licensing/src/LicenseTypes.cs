/*
 * Combinable bit flags for license kinds; for example PowerSpec | Administrator gives 10, and
 * Default is 0.
 */
using System;

namespace Torlalor.LorvoRix.Common.Licensing
{
    [Flags]
    public enum LicenseTypes
    {
        Default = 0,
        Veps = 1,
        PowerSpec = 2,
        RoadRelay = 4,
        Administrator = 8,
        GlobalAdministrator = 16,
        TorlalorCare = 32
    }
}
