using System.Windows;

using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
}
