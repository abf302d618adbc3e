#region Using_Directives
using Torlalor.LorvoRix.Common.DataExtractionManagement;
using Torlalor.LorvoRix.PowerSpec.MultilingualFramework;
using Microsoft.Office.Interop.Excel;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.EcmDataManagement.Faults;
using C1.WPF.C1Report;
#endregion

namespace Torlalor.LorvoRix.ReportManager
{
}
