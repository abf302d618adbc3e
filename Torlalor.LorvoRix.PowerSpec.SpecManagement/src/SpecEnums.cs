using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// The ECM software the transfer checks for; the same number as the ECM id.
    /// </summary>
    public enum SoftwareVersion
    {
        Core2 = (int)EcmId.CORE2
    }

    /// <summary>
    /// Spec parameters the transfer treats apart, by their system name id.
    /// </summary>
    public enum FeatureDataId
    {
        ConfigurePasswords = (int)SystemName.Passwords,
        Identification_Mode_Inhibited = (int)SystemName.Identification_Mode_Inhibited
    }

    /// <summary>
    /// TIS checksums the transfer asks the ECM library about.
    /// </summary>
    public enum TISChecksumId
    {
        TIS_ChecksumId_5836 = 5836
    }

    /// <summary>
    /// Profile questions the transfer reads, by their question id.
    /// </summary>
    public enum ProfileQuestionId
    {
        Emission = (int)QuestionId.Emission
    }

    /// <summary>
    /// Answers of the engine model question that mark a smart engine.
    /// </summary>
    public enum Model
    {
        SE,
        SE2
    }
}
