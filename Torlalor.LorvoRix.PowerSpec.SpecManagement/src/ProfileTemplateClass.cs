namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// There are different PC classfications for power suite.
    /// HDD--Heavy duty
    /// MR--Midrange
    /// LTL--LessthanTruckLoad
    /// VOC--Vocational and oil field
    /// OO--owner operator
    /// RV--Recreational vehilicle
    /// Fire--Fire trucks and special application
    /// Bus--School buses, full,transit,shuttle
    /// ISX
    /// ISM
    /// ISL
    /// ISC
    /// ISB
    /// ISBe
    /// ISX15
    /// ISX12
    /// ISX12G
    /// ISLG
    /// ISX15_2013
    /// ISX12_2013
    /// Smart
    /// </summary>
    public enum ProfileTemplateClass
    {
        Default,
        HDD,
        MR,
        Authorized,
        NonAuthorized,
        LTL,
        VOC,
        OO,
        RV,
        FIRE,
        BUS,
        TBUS,
        SBUS,
        ISX,
        ISM,
        ISL,
        ISC,
        ISB,
        ISBe,
        ISX15,
        ISX12,
        ISX12G,
        ISLG,
        ISX15_2013,
        ISX12_2013,
        Smart
    }
}
