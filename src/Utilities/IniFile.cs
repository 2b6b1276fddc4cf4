using System;
using System.IO;

namespace Utilities
{
	/// <summary>
	/// Reads values from a Windows-style ini file ([section] lines followed by key=value lines).
	/// </summary>
	public class IniFile
	{
		private string m_path;

		public IniFile(string a_path)
		{
			m_path = a_path;
		}

		/// <summary>
		/// The value of key in [section], or the default when the file, the section or the key
		/// is absent. Section and key names are compared without regard to case.
		/// </summary>
		public string IniReadValue(string a_section, string a_key, string a_default)
		{
			if (!File.Exists(m_path))
				return a_default;

			bool inSection = false;
			foreach (string rawLine in File.ReadAllLines(m_path))
			{
				string line = rawLine.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), a_section, StringComparison.OrdinalIgnoreCase);
				}
				else if (inSection)
				{
					int equals = line.IndexOf('=');
					if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), a_key, StringComparison.OrdinalIgnoreCase))
						return line.Substring(equals + 1).Trim();
				}
			}
			return a_default;
		}
	}
}
