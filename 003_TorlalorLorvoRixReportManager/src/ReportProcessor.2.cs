#region Using_Directives

using Torlalor.LorvoRix.Common.EcmDataManagement;
using C1.WPF.C1Report;
#endregion

namespace Torlalor.LorvoRix.ReportManager
{
}
