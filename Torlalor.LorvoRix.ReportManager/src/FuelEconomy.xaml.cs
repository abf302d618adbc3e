/*
 * Names the fuel economy report's single monthly chart and its data-series columns.
 */
#region Using_Directives
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using C1.WPF.C1Chart;
using C1.WPF.C1Report;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.ReportManager;

#endregion



namespace Torlalor.LorvoRix.ReportManager
{
    public enum FuelEconomyCharts
    {
        Month
    }

    public enum FuelEconomyDataSeriesColumns
    {
        Month,
        /// <summary>
        /// PreString aliases Month, so both are 0.
        /// </summary>
        PreString = Month
    }
}
