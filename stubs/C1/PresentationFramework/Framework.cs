// Run-time stand-in for WPF's PresentationFramework, a renderer that Mono does not have. The gearing reports
// (part 003) keep a static field of the C1 chart control, whose base type is FrameworkElement, so their
// classes load only where that type does. Mono loads this assembly in place of PresentationFramework from
// the program's folder. Nothing is drawn: no chart control is ever made here.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
	public class FrameworkElement
	{
	}
}
