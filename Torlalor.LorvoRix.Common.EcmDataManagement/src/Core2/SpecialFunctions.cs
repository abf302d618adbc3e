namespace Torlalor.LorvoRix.Common.EcmDataManagement.Core2
{
    /// <summary>
    /// Special functions for Core2. Core2 names none of its own, so every name is unrecognised:
    /// Execute returns false and leaves message untouched, as the other families do.
    /// </summary>
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        public SpecialFunctions(Librarian library) : base(library)
        {
        }

        public override bool Execute(string functionName, OperationTypes operations, ref string message)
        {
            return false;
        }
    }
}
