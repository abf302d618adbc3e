// Stand-in for the ComponentOne WPF charts (C1.WPF.C1Chart, C1.WPF.C1Chart3D) and the WPF report
// viewer namespace (C1.WPF.C1Report), which cannot be had here. The chart controls derive from WPF
// types so that the report code that draws them compiles; WPF does not run under Mono, so these are
// built, not run. The data series are plain classes that keep the values the report code gives them,
// so that the reports can build their chart data where WPF does not run.
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.C1Chart
{
	public enum ChartType { Column, Bar, Line, Pie, Area, XYPlot }

	/// <summary>A 2-D chart control, used by the report code as a WPF visual.</summary>
	public class C1Chart : FrameworkElement
	{
	}

	/// <summary>One series of chart values.</summary>
	public class DataSeries
	{
		public string Label { get; set; }
		public ChartType? ChartType { get; set; }
		public IEnumerable ItemsSource { get; set; }
		public IEnumerable ValuesSource { get; set; }
		public DoubleCollection Values { get; set; }
	}
}

namespace C1.WPF.C1Chart3D
{
	/// <summary>A 3-D chart control, used by the report code as a WPF visual.</summary>
	public class C1Chart3D : FrameworkElement
	{
	}

	/// <summary>A grid of Z values over X and Y.</summary>
	public class GridDataSeries
	{
		public double[,] ZData { get; set; }
	}
}

namespace C1.WPF.C1Report
{
	public enum ShowCorners { None, TopLeft, TopRight, BottomLeft, BottomRight, All }
}
