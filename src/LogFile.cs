using System;
using System.IO;

namespace CodeUpdate.Logfile
{
	/// <summary>
	/// The event log: one dated line for each entry, appended to LogFilename.
	/// </summary>
	public class LogFile
	{
		public string LogFilename = "";
		private StreamWriter writer = null;

		/// <summary>
		/// Opens the file for appending, creating it; false when it can't.
		/// </summary>
		public bool OpenLogFile()
		{
			try
			{
				if (writer != null)
					writer.Close();
				writer = new StreamWriter(LogFilename, true);
				writer.AutoFlush = true;
				return true;
			}
			catch (Exception)
			{
				writer = null;
				return false;
			}
		}

		public void WriteToLog(string text)
		{
			lock (this)
			{
				if (writer != null)
					writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text);
			}
		}
	}
}
