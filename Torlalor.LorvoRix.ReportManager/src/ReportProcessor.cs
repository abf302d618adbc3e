using Torlalor.LorvoRix.Common.EcmDataManagement;
using C1.WPF.C1Report;

namespace Torlalor.LorvoRix.ReportManager
{
}
