namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum Engine
    {
        ISX = 0x0000,
        ISM = 0x0001,
        ISL = 0x0002,
        ISC = 0x0003,
        ISB = 0x0004,
        ISC2 = 0x0005,
        ISC4 = 0x0006,
        ISX7 = 0x0007,
        ISB7 = 0x0008,
        ISM7 = 0x0009,
        ISX15 = 0x000A,
        ISX10 = 0x000B,
        ISF = 0x000C,
        /// <summary>
        /// These reserved values keep their numbers even when unused, so later entries do not
        /// shift.
        /// </summary>
        ISBG = 0x000D,      //reserve spaces for 13.58 and 15.73 gasoline engines        
        ISLG = 0x000E,      //reserved for the 8.9 Gasoline Engine
        ISX12G = 0x000F,    //reserved for the 12 natural gas engine
        NONE = 0x0010,        
    }
}
