namespace Torlalor.LorvoRix.ReportManager.Import
{
}
