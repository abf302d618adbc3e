/*
 * Names the duty cycle report's three charts and their data-series columns in the same order, so
 * each chart and its column share a number from 0 to 2.
 */
using System.Windows;

using C1.WPF.C1Chart;
using C1.WPF.C1Report;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Torlalor.LorvoRix.ReportManager;

namespace Torlalor.LorvoRix.ReportManager
{
    public enum DutyCycleCharts
    {
        LongTermMap,
        ShortTermMap1,
        ShortTermMap2
    };
    public enum DutyCycleDataSeriesColumns
    {
        LongTermMap,
        ShortTermMap1,
        ShortTermMap2        
    };
}
