/*
 * Declares single-member enums for the compare report's one chart and its one data-series column,
 * each member being 0.
 */
using System.Windows;

using C1.WPF.C1Chart;
using C1.WPF.C1Report;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Torlalor.LorvoRix.ReportManager
{
    public enum CompareReportCharts
    {
        Compare
    };
    public enum CompareReportDataSeriesColums
    {
        Compare
    };
}
