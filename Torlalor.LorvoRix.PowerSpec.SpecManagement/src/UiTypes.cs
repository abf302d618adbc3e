namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public enum UiTypes
    {
        Yes_No,
        Enable_Disable,
        Text_Field,
        Combo_Selection,
        Presentation_Feature,
        MultiText_Fields,
        // The names part 003's report settings use; two spellings of one thing share its value.
        Trim, CheckBox, Checkbox = CheckBox, TextBox, Textbox = TextBox, Switch, DropDown, Dropdown = DropDown, Group, MultiState,
        Boolean, Label, SwitchSelection, OnOff, Selection, ActionFeature, ActionNote, ActionNumeric, ActionTrim, StatusFeature,
        MultiLineText, NumericTextBox
    }
}
