using System;
using System.Diagnostics;

namespace RAUpdateManager.CodeUpdateLib
{
	public class Common
	{
		/// <summary>
		/// The file's version parts as text; when the file can't be read, errMsg says why and the
		/// parts keep their values.
		/// </summary>
		public void GetFileVersion(string path, ref string major, ref string minor, ref string build, ref string revision, ref string errMsg)
		{
			try
			{
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(path);
				major = info.FileMajorPart.ToString();
				minor = info.FileMinorPart.ToString();
				build = info.FileBuildPart.ToString();
				revision = info.FilePrivatePart.ToString();
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
		}
	}
}
