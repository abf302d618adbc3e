/*
 * Names the trip report's distance, time and fuel charts and columns in matching order, so each
 * pair shares a number from 0 to 2.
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
    public enum TripCharts
    {
        Distance,
        Time,
        Fuel
    }

    public enum TripDataSeriesColumns
    {
        Distance,
        Time,
        Fuel
    }
}
