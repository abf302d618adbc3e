/*
 * Names the sudden-deceleration report's charts and their data-series columns.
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
    public enum SuddenDecelCharts
    {
        VehicleSpeed,
        EngineRpm,
        LoadAndThrottle,
        Brake,
        Clutch        
    }

    public enum SuddenDecelDataSeriesColumns
    {
        VehicleSpeed,
        EngineRpm,
        /// <summary>
        /// Load and Throttle are separate columns drawn on one LoadAndThrottle chart, so the
        /// numbers diverge after it: Brake is 3 as a chart but 4 as a column.
        /// </summary>
        Load,
        Throttle,
        Brake,
        Clutch
    }  
}
