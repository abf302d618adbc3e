namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This enum contains lists of gear down input types to check the enable/disable condition of gear down parameters.
    /// </summary>
    public enum Geardown_Input_Type
    {
        NONE,
        Engine_Type,
        Engine_Govener_Speed,
        Transmission_Type,
        Top_Gear_Ratio,
        Gear_Down_Ratio,
        Torque_Peak_RPM,
        Rear_Axle_Ratio,
        Tire_Size,
        IsFamily1,
        Question_Id,
        IsISX15,
        Road_Speed,
    }
}
