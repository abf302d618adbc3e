/*
 * Declares three event delegate signatures, each pairing a sender object with its own
 * event-argument type.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public delegate void ImportEventHandler(object sender, ImportEventArgs e);

    public delegate void ExportEventHandler(object sender, ExportEventArgs e);

    public delegate void AddRemovePCIDsEventHandler(object sender, AddRemovePCIDsEventArgs e);
}
