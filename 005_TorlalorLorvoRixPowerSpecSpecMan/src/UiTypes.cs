namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public enum UiTypes
    {
        Yes_No,
        Enable_Disable,
        Text_Field,
        Combo_Selection,
        Presentation_Feature,
        MultiText_Fields
    }
}
