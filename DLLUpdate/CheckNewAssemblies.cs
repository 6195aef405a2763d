using System;
using System.IO;

namespace RAUpdateManager.CodeUpdateLib
{
	public class CheckNewAssemblies
	{
		/// <summary>
		/// Installs at once the downloads in TEMP that are the update manager's own files (a file of
		/// that name stands in its folder), keeping the old copy in BACKUP; the rest wait in TEMP.
		/// </summary>
		public static void CheckSelfNewFiles()
		{
			string appDir = AppDomain.CurrentDomain.BaseDirectory;
			DirectoryInfo temp = new DirectoryInfo(Path.Combine(appDir, "TEMP"));
			if (!temp.Exists)
				return;
			foreach (FileInfo file in temp.GetFiles())
			{
				string own = Path.Combine(appDir, file.Name);
				if (!File.Exists(own))
					continue;
				File.Copy(own, Path.Combine(Path.Combine(appDir, "BACKUP"), file.Name), true);
				File.Delete(own);
				file.MoveTo(own);
			}
		}
	}
}
