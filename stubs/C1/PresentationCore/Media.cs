// Run-time stand-in for WPF's PresentationCore, a renderer that Mono does not have. The report code
// (part 003) and the C1 stand-in are compiled against the real reference assemblies and touch only these
// media types on their text paths: the colours of report fields and the value lists of chart series.
// Mono loads this assembly in place of PresentationCore from the program's folder. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media
{
	public struct Color
	{
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
		public static Color FromRgb(byte r, byte g, byte b) { return FromArgb(255, r, g, b); }

		public static bool operator ==(Color x, Color y) { return x.A == y.A && x.R == y.R && x.G == y.G && x.B == y.B; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }
		public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B); }
	}

	/// <summary>The named colours the reports use (WPF's values).</summary>
	public static class Colors
	{
		public static Color Black { get { return Color.FromRgb(0x00, 0x00, 0x00); } }
		public static Color DarkGray { get { return Color.FromRgb(0xA9, 0xA9, 0xA9); } }
		public static Color DarkOrange { get { return Color.FromRgb(0xFF, 0x8C, 0x00); } }
		public static Color DarkRed { get { return Color.FromRgb(0x8B, 0x00, 0x00); } }
		public static Color Gray { get { return Color.FromRgb(0x80, 0x80, 0x80); } }
		public static Color Green { get { return Color.FromRgb(0x00, 0x80, 0x00); } }
		public static Color LightGray { get { return Color.FromRgb(0xD3, 0xD3, 0xD3); } }
		public static Color Red { get { return Color.FromRgb(0xFF, 0x00, 0x00); } }
		public static Color White { get { return Color.FromRgb(0xFF, 0xFF, 0xFF); } }
		public static Color Yellow { get { return Color.FromRgb(0xFF, 0xFF, 0x00); } }
	}

	/// <summary>A list of doubles (chart series values).</summary>
	public sealed class DoubleCollection : IEnumerable<double>
	{
		private readonly List<double> m_Values;

		public DoubleCollection() { m_Values = new List<double>(); }
		public DoubleCollection(int capacity) { m_Values = new List<double>(capacity); }

		public int Count { get { return m_Values.Count; } }
		public double this[int index] { get { return m_Values[index]; } set { m_Values[index] = value; } }
		public void Add(double value) { m_Values.Add(value); }
		public void Clear() { m_Values.Clear(); }

		public IEnumerator<double> GetEnumerator() { return m_Values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
