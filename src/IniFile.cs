using System;
using System.IO;

namespace CodeUpdate.Ini
{
	/// <summary>
	/// Reads the systems' configuration file: [Section] headers and Key=Value lines.
	/// </summary>
	public class IniFile
	{
		private string path;

		public IniFile(string INIPath)
		{
			path = INIPath;
		}

		/// <summary>
		/// The value, trimmed; "" when the file, the section or the key is absent. Section and key
		/// names match without regard to case.
		/// </summary>
		public string IniReadValue(string Section, string Key)
		{
			if (!File.Exists(path))
				return "";
			string current = "";
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
					current = line.Substring(1, line.Length - 2).Trim();
				else if (String.Equals(current, Section, StringComparison.OrdinalIgnoreCase) && line.IndexOf('=') > 0)
				{
					string name = line.Substring(0, line.IndexOf('=')).Trim();
					if (String.Equals(name, Key, StringComparison.OrdinalIgnoreCase))
						return line.Substring(line.IndexOf('=') + 1).Trim();
				}
			}
			return "";
		}
	}
}
