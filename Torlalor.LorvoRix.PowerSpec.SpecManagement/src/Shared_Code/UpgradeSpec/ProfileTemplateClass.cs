/*
 * Lists profile template classes as consecutive codes 0 to 19. Default sits at zero, so an unset
 * value of this type reads as Default.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum ProfileTemplateClass
    {
        Default = 0,
        HDD = 1,
        MR = 2,
        Authorized = 3,
        NonAuthorized = 4,
        LTL = 5,
        VOC = 6,
        OO = 7,
        RV = 8,
        FIRE = 9,
        BUS = 10,
        TBUS = 11,
        SBUS = 12,
        ISX = 13,
        ISM = 14,
        ISL  = 15,
        ISC = 16,
        ISB = 17,
        ISBe = 18,
        ISX15 = 19
    }
}
