namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// There are different types of Rrs that vehicles can support.
    /// RoadRelay4 : Vehicle has the capabilities to support upto Road Relay 4.
    /// RoadRelay5 : Vehicle has the capabilities to support upto Road Relay 5.
    /// 
    /// None: A value is not provided, or the Road Relay is not set.
    /// </summary>
    public enum RoadRelayType
    {
        RoadRelay4,
        RoadRelay5,

        None,
    }
}
