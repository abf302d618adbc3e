/*
 * Parses INI text line by line and reports each section header and each key/value pair through
 * events, passing the most recent section name with every pair.
 */
using System;
using System.IO;
namespace Torlalor.LorvoRix.Common.Licensing
{
	public class IniFileReader
	{
		public delegate void SectionHandler(string sectionName);
		public event SectionHandler SectionReadEventHandler;
		public delegate void KeyValueHandler(object sender, string section, string key, string value);
		public event KeyValueHandler KeyValueReadEventHandler;	
		public IniFileReader() { }
		public void ReadIniFile(string path)
		{
			StreamReader sr = new StreamReader(path);
			string inLine = null;
			string currSection = null;
			string[] targetPair =null;
			while (sr.Peek() != -1)
			{
				inLine=sr.ReadLine();	
				// Lines are trimmed, so "  [Db]  " is a header named "Db"; blank lines are
				// skipped.
				inLine = inLine.Trim();
				if (inLine.Length==0)
					continue;
				if ((inLine.StartsWith("[", StringComparison.OrdinalIgnoreCase)) && (inLine.EndsWith("]", StringComparison.OrdinalIgnoreCase)))
				{
					currSection=inLine.Substring(1, inLine.Length-2);
					SectionReadEventHandler(currSection);
				}
				else // it better be a key-value pair
				{	// get keys and values
					// Splitting into at most two parts keeps any later '=' in the value:
					// "conn=a=b" gives key "conn" and value "a=b". Key and value are not trimmed
					// separately, and lines without '=' are ignored.
					targetPair = inLine.Split(new Char[] {'='}, 2);
					if (targetPair.Length==2)
						KeyValueReadEventHandler(this, currSection, targetPair[0], targetPair[1]);
					// skip erroneous lines
				}
			}
			sr.Close(); sr=null;
		}
	}
}
