// Stand-in for the host's code-table web service (RACODE_Service), compiled into the program. The
// host's code tables are the files code/<SystemID>/<table>.xml (each written with its schema) in
// the folder that the app setting HostFolder names; the list it writes is served at XMLURL.
using System;
using System.Data;
using System.IO;

namespace CodeUpdate.CodeUpdateWS
{
	public class RACODE_Service
	{
		/// <summary>
		/// Writes xml/CODEUPDATE.xml, table CODEUPDATE, listing the code tables that the host holds
		/// for the system with their dates; false when it holds none.
		/// </summary>
		public bool GetNewCodeUpdate(string systemId, ref string errMsg, DataSet ds)
		{
			DirectoryInfo dir = new DirectoryInfo(RASYS_Service.HostPath(Path.Combine("code", systemId)));
			FileInfo[] files = dir.Exists ? dir.GetFiles("*.xml") : new FileInfo[0];
			if (files.Length == 0)
			{
				errMsg = "The host has no code tables for system " + systemId + ".";
				return false;
			}
			DataTable table = new DataTable("CODEUPDATE");
			table.Columns.Add("systemid", typeof(string));
			table.Columns.Add("tablename", typeof(string));
			table.Columns.Add("last_update", typeof(DateTime));
			foreach (FileInfo file in files)
				table.Rows.Add(systemId, Path.GetFileNameWithoutExtension(file.Name), file.LastWriteTime);
			Directory.CreateDirectory(RASYS_Service.HostPath("xml"));
			table.WriteXml(RASYS_Service.HostPath(Path.Combine("xml", "CODEUPDATE.xml")), XmlWriteMode.WriteSchema);
			return true;
		}

		/// <summary>
		/// The host's copy of the code table, as a DataSet whose table is named tableName.
		/// </summary>
		public bool GetHostTB(string lastUpdate, string tableName, out string errMsg, out DataSet ds)
		{
			errMsg = "";
			ds = new DataSet();
			DirectoryInfo code = new DirectoryInfo(RASYS_Service.HostPath("code"));
			FileInfo[] files = code.Exists ? code.GetFiles(tableName + ".xml", SearchOption.AllDirectories) : new FileInfo[0];
			if (files.Length == 0)
			{
				errMsg = "The host has no code table " + tableName + ".";
				return false;
			}
			ds.ReadXml(files[0].FullName, XmlReadMode.ReadSchema);
			ds.Tables[0].TableName = tableName;
			return true;
		}
	}
}
