using System.Data.SqlServerCe;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    /// <summary>
    /// Contains the special functions needed by  RoadRelay
    /// </summary>
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        public const uint VERSION_46L02E = 0x464C0245;
        public const uint VERSION_46D02S = 0x46440253;

        public AuxiliaryFunctions(LibraryBaseClass library) : base(library) { }
        /// <summary>
        ///  Disables the Fuel Adjustment Factor trim for software phases older than the 46D02S and 46L02E source files.
        /// </summary>
        public override void AuxiliaryFunction1()
        {
            // The top byte is the major phase and bits 8 to 15 are the minor. For example,
            // VERSION_46D02S gives major 0x46 and minor 0x02, so the trim stays enabled.
            uint major = (uint)(Library.SoftwarePhase & 0xFF000000) >> 24;
            uint minor = (uint)(Library.SoftwarePhase & 0x0000FF00) >> 8;

            // The bytes compare as an ordered pair: a phase older than major 0x46, minor 0x02 disables the trim.
            if(major < 0x46 || (major == 0x46 && minor < 0x02))
            {
                DisableTrim(SystemName.Fuel_Adjustment_Factor);
            }
        }

        /// <summary>
        /// The remaining hooks are deliberately empty, as this product needs no extra helper
        /// routine there.
        /// </summary>
        public override void AuxiliaryFunction2()
        {
        }

        public override void AuxiliaryFunction3()
        {
            
        }

        public override void AuxiliaryFunction4()
        {
            
        }

        public override void AuxiliaryFunction5()
        {            
        }   
    }
}
