// Stand-in for the host's system web service (RASYS_Service), compiled into the program. It does
// the host's work on the folder that the app setting HostFolder names (relative to the program's
// folder, as a host does not depend on the client's working directory), which an HTTP server serves
// at AssembliesURL (folder assemblies/) and XMLURL (folder xml/). The licence check always refuses.
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace CodeUpdate.CodeUpdateWS
{
	public class RASYS_Service
	{
		internal static string HostPath(string name)
		{
			return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["HostFolder"]), name);
		}

		/// <summary>
		/// Writes xml/ASSEMBLIES.xml, table SYSTEMDLL, with a row for each component that the host
		/// holds for the system and that file's version and date.
		/// </summary>
		public bool OpenXMLAssemblies(string systemId, out string errMsg, DataSet ds)
		{
			errMsg = "";
			DirectoryInfo dir = new DirectoryInfo(HostPath(Path.Combine("assemblies", systemId)));
			if (!dir.Exists)
			{
				errMsg = "The host has no components for system " + systemId + ".";
				return false;
			}
			DataTable table = new DataTable("SYSTEMDLL");
			table.Columns.Add("systemid", typeof(string));
			table.Columns.Add("dllname", typeof(string));
			table.Columns.Add("datemodify", typeof(DateTime));
			table.Columns.Add("major", typeof(int));
			table.Columns.Add("minor", typeof(int));
			table.Columns.Add("build", typeof(int));
			table.Columns.Add("revision", typeof(int));
			foreach (FileInfo file in dir.GetFiles())
			{
				string ext = file.Extension.ToLower();
				if (ext != ".dll" && ext != ".exe")
					continue;
				FileVersionInfo version = FileVersionInfo.GetVersionInfo(file.FullName);
				table.Rows.Add(systemId, file.Name, file.LastWriteTime, version.FileMajorPart, version.FileMinorPart, version.FileBuildPart, version.FilePrivatePart);
			}
			Directory.CreateDirectory(HostPath("xml"));
			table.WriteXml(HostPath(Path.Combine("xml", "ASSEMBLIES.xml")), XmlWriteMode.WriteSchema);
			return true;
		}

		public bool RequestPermission(string agentCode, string serialNo, string systemId, out string errMsg, out string comment)
		{
			errMsg = "";
			comment = "The host refused permission to update system " + systemId + " for agent " + agentCode + ".";
			return false;
		}

		/// <summary>
		/// Appends a dated line with the agent and the activity to the host's activity log.
		/// </summary>
		public bool InsertLog(string agentCode, string activity, out string errMsg)
		{
			errMsg = "";
			File.AppendAllText(HostPath("activity.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + agentCode + "\t" + activity + Environment.NewLine);
			return true;
		}
	}
}
