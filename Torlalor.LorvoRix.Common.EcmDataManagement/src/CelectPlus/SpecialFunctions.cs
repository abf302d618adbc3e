using System.Linq;
   

namespace Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus
{
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {

        public SpecialFunctions(Librarian library) : base(library)
        {
        }

        public override bool Execute(string functionName, OperationTypes operations, ref string message)
        {
			

            // Only one function name is handled; any other name returns false.
            if (functionName == "SpecFunCelectSetINSITEBits")
            {
                return SpecialFunctionCelectSetINSITEBits();
            }
            else
            {
                return false;
            }
        }

        private bool SpecialFunctionCelectSetINSITEBits()
        {
            ushort toolStorage;
            TrimStructure toolStorageNWRec, highwayApplicationRec, transmissionTypeRec;

            // Rebuilds Tool_Storage from the two feature values, keeping every bit above the low
            // two.
            toolStorageNWRec = Library.TrimData.RetrieveTrimRecord(SystemName.Tool_Storage);
            toolStorage = (ushort)toolStorageNWRec.NewValue;

            highwayApplicationRec = Library.TrimData.RetrieveTrimRecord(SystemName.Highway_Application);
            transmissionTypeRec = Library.TrimData.RetrieveTrimRecord(SystemName.Transmission_Type);
            //This function sets the Tool_Storage's MSB and LSB access to parameter (ints).  The 2 bits are described as a 2 bit unsigned integer with
            //(F/F) defaulting to 0 (or no access).  The other 3 bits are combinations of the 4 tri-state inputs simulated by the bench or Information Prducts using
            //the INSITE hardware interface
            //EATON (F/F) -> 0
            //EATON (F/H) -> 1
            //SPICER (H/F) -> 2
            //SPICER (H/H) -> 3

            //Highway_Application_Parameter (22)LSB and Transmission_Type (23) MSB should
            //ultimately be driven from Tool_Storage via this special function
            //0 -> Highway_Application_Parameter = No and Transmission_Type = Automatic
            //1 -> Highway_Application_Parameter = Yes and Transmission_Type = Automatic
            //2 -> Highway_Application_Parameter = No and Transmission_Type = Manual
            //3 -> Highway_Application_Parameter = Yes and Transmission_Type = Manual

            if (highwayApplicationRec.NewValue == 1)
            {
                // Highway_Application goes into bit 0 and Transmission_Type into bit 1, the
                // bit order that AuxiliaryFunction2 reads back.
                toolStorage |= 1;
            }
            else
            {
                toolStorage &= unchecked((ushort)~1);
            }

            if (transmissionTypeRec.NewValue == 1)
            {
                toolStorage |= 2;
            }
            else
            {
                toolStorage &= unchecked((ushort)~2);
            }

            // For example, Tool_Storage 0x10 with highway 1 and transmission 0 becomes 0x11.
            toolStorageNWRec.NewValue = toolStorage;
            Library.TrimData.SetTrimRecord(toolStorageNWRec);


            return true;
        }
    }
}
