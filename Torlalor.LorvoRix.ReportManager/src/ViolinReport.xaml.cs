using System.Windows;

using C1.WPF.C1Chart;
using C1.WPF.C1Chart3D;
using C1.WPF.C1Report;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Torlalor.LorvoRix.ReportManager;


namespace Torlalor.LorvoRix.ReportManager
{
}
