/*
 * Checks the rules and error paths beneath the wizard's jobs: how Start reads the INI sections and
 * fails, and which host components and local or host code tables are offered. It also covers what
 * a failed table insert keeps, the HTTP downloader's success and 404 paths, regsvr32 around
 * registered DLLs, the update manager's own files and GetFileVersion on a missing file. Tests that
 * rewrite the INI build the wizard without Start and start it afterwards; others call the library
 * classes directly.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RAUpdateManager.CodeUpdateLib;
using Xunit;

namespace CodeUpdate.Tests
{
	/// <summary>
	/// The rules, branches and error paths that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		private static string Bin(params string[] parts)
		{
			return Path.Combine(new[] { Wizard.Bin }.Concat(parts).ToArray());
		}

		private static string[] Cells(UltraGridRow[] rows, string column)
		{
			return rows.Select(r => r.Cells[column].Text).ToArray();
		}

		[Fact]
		public void Start_IniSectionsAreCountedAndListedWithTheirKind()
		{
			using (Wizard w = new Wizard())
			{
				// Section names and keys match regardless of case and spaces around "=", and
				// [general] is not counted as a system. Only B, with a TableDirectory and
				// Register=1, is listed as DOS and registered; Register=yes leaves D as WIN and
				// unregistered.
				w.WriteIni("[general]\nac = AG9\n[SYSTEM]\nName=A\nID=SA\nSystemDirectory = " + w.Client + "/ACC \n"
					+ "[SYSTEM1]\nNAME=B\nID=SB\nsystemdirectory=" + w.Client + "/PAY\nTableDirectory=" + w.Client + "/PAY/TABLES\nRegister=1\n"
					+ "[SYSTEM2]\nName=D\nID=SD\nSystemDirectory=" + w.Client + "/ACC\nRegister=yes\n");
				w.Start();
				Assert.Equal(3, w.Get<int>("iTotalSystem"));
				Assert.Equal("AG9", w.Get<string>("AgendCode"));
				UltraGridRow[] rows = w.Rows("ugSystem");
				Assert.Equal(new[] { "A", "B", "D" }, Cells(rows, "Name"));
				Assert.Equal(new[] { "WIN", "DOS", "WIN" }, Cells(rows, "Based"));
				Assert.Equal(new[] { "False", "True", "False" }, Cells(rows, "Reg"));
				Assert.Equal(new[] { "0", "1", "2" }, Cells(rows, "WinSysNo"));

				// Choosing row 2 sets WinSystemNo to "2", and choosing the DOS row 1 afterwards
				// leaves it at "2".
				w.SelectRow("ugSystem", 2);
				w.Click("btnNext");
				Assert.Equal("2", w.Get<string>("WinSystemNo"));
				w.Click("btnBack");
				w.SelectRow("ugSystem", 1);
				w.Click("btnNext");
				Assert.Equal("2", w.Get<string>("WinSystemNo"));
			}
		}

		[Fact]
		public void Start_MissingIniBadDirectoryOrLogEndTheProgram()
		{
			using (Wizard w = new Wizard())
			{
				// Each failure shows its message. A missing INI and a section whose directory does
				// not exist leave the form hidden. A directory named Event.log blocks the log, and
				// the finally block removes it for later tests.
				File.Delete(Bin("System.ini"));
				w.Start();
				Assert.Equal(new[] { "System Configuration file missing." }, w.Messages);
				Assert.False(w.Form.Visible);
			}
			using (Wizard w = new Wizard())
			{
				w.WriteIni("[SYSTEM]\nName=A\nID=SA\nSystemDirectory=" + w.Client + "/ACC\n[SYSTEM1]\nName=B\nSystemDirectory=" + w.Client + "/NONE\n");
				w.Start();
				Assert.Equal(new[] { "Invalid path in System Configuration file." }, w.Messages);
				Assert.False(w.Form.Visible);
			}
			using (Wizard w = new Wizard())
			{
				File.Delete(Bin("Log", "Event.log"));
				Directory.CreateDirectory(Bin("Log", "Event.log"));
				try
				{
					w.Start();
					Assert.Equal(new[] { "Error creating Log file." }, w.Messages);
				}
				finally
				{
					Directory.Delete(Bin("Log", "Event.log"));
				}
			}
		}

		/// <summary>
		/// The components that the host's list offers, after the local copies have been changed.
		/// </summary>
		private static string[] HostComponents(bool force, Action<Wizard> change)
		{
			using (Wizard w = new Wizard().Start())
			{
				// The change runs before the option is chosen, so the list is built from the
				// altered client files.
				change(w);
				w.ChooseOption("rdSystemUpdate", true);
				w.Set("bForceUpdate", force);
				w.Call("CheckRecord");
				w.Call("WSCheckAssemblies");
				return Cells(w.Rows("ugGrid"), "dllname");
			}
		}

		[Fact]
		public void HostList_ForceUpdateKeepsNewerVersionsAndMissingLocalFilesAreLeftOut()
		{
			Action<Wizard> sameCore = w => File.Copy(Bin("host", "assemblies", "ACC", "AccCore.dll"), Path.Combine(w.Client, "ACC", "AccCore.dll"), true);
			Assert.Equal(new[] { "AccCore.dll", "AccReport.exe" }, HostComponents(false, sameCore));
			Assert.Equal(new[] { "AccReport.exe" }, HostComponents(true, sameCore));
			Assert.Equal(new[] { "AccCore.dll" }, HostComponents(false, w => File.Delete(Path.Combine(w.Client, "ACC", "AccReport.exe"))));
		}

		private static void SetLastUpdate(string table, DateTime date)
		{
			DataSet ds = new DataSet();
			ds.ReadXml(Bin("ACC.xml"), XmlReadMode.ReadSchema);
			// Changes one table's last_update in ACC.xml and writes the schema back, so the wizard
			// reads it as a date.
			ds.Tables["CODEUPDATE"].Select("tablename = '" + table + "'")[0]["last_update"] = date;
			ds.WriteXml(Bin("ACC.xml"), XmlWriteMode.WriteSchema);
		}

		[Fact]
		public void CodeTables_OnlyNewerFilesOrTablesOnTheHostAreOffered()
		{
			using (Wizard w = new Wizard().Start())
			{
				// A local file whose write time equals last_update is not offered; one an hour
				// later is, so only strictly newer files count.
				SetLastUpdate("title", DateTime.Today);
				File.Copy(Bin("host", "code", "ACC", "title.xml"), Bin("DownloadCode", "title.xml"));
				File.SetLastWriteTime(Bin("DownloadCode", "title.xml"), DateTime.Today);
				w.ChooseOption("rdUpdateCode", false);
				w.Click("btnNext");
				Assert.Empty(w.Rows("ugGrid"));
			}
			using (Wizard w = new Wizard().Start())
			{
				SetLastUpdate("title", DateTime.Today);
				File.Copy(Bin("host", "code", "ACC", "title.xml"), Bin("DownloadCode", "title.xml"));
				File.SetLastWriteTime(Bin("DownloadCode", "title.xml"), DateTime.Today.AddHours(1));
				w.ChooseOption("rdUpdateCode", false);
				w.Click("btnNext");
				Assert.Equal(new[] { "title" }, Cells(w.Rows("ugGrid"), "tablename"));
			}
			string country = Bin("host", "code", "ACC", "country.xml");
			// With country.xml moved away, the host offers only title. The finally block restores
			// the file for later tests.
			File.Move(country, country + ".away");
			try
			{
				using (Wizard w = new Wizard().Start())
				{
					w.ChooseOption("rdUpdateCode", true);
					w.Call("CallWebService");
					Assert.Equal(new[] { "title" }, Cells(w.Rows("ugGrid"), "tablename"));
				}
			}
			finally
			{
				File.Move(country + ".away", country);
			}
		}

		[Fact]
		public void CodeTables_AFailedInsertKeepsItsDateAndInsertsNothing()
		{
			using (Wizard w = new Wizard().Start())
			{
				// A country file with a population column makes that insert fail with a message
				// naming the column. Country gets no rows and keeps its earlier date, while title
				// is still inserted and dated today.
				DataSet bad = new DataSet();
				DataTable table = bad.Tables.Add("country");
				table.Columns.Add("code", typeof(string));
				table.Columns.Add("population", typeof(int));
				table.Rows.Add("TH", 1);
				table.Rows.Add("MY", 2);
				bad.WriteXml(Bin("DownloadCode", "country.xml"), XmlWriteMode.WriteSchema);
				File.Copy(Bin("host", "code", "ACC", "title.xml"), Bin("DownloadCode", "title.xml"));
				w.ChooseOption("rdUpdateCode", false);
				w.Click("btnNext");
				w.Click("btnNext");

				Assert.Single(w.Messages);
				Assert.Contains("population", w.Messages[0]);
				Assert.Equal(0L, Wizard.Sql("SELECT count(*) FROM country"));
				Assert.Equal(3L, Wizard.Sql("SELECT count(*) FROM title"));
				DataSet ds = new DataSet();
				ds.ReadXml(Bin("ACC.xml"), XmlReadMode.ReadSchema);
				Assert.Equal(new DateTime(2020, 1, 1), ((DateTime)ds.Tables["CODEUPDATE"].Select("tablename = 'country'")[0]["last_update"]).Date);
				Assert.Equal(DateTime.Today, ((DateTime)ds.Tables["CODEUPDATE"].Select("tablename = 'title'")[0]["last_update"]).Date);
			}
		}

		[Fact]
		public void Download_AFileMissingOnTheHostRaisesTheErrorAndWritesNothing()
		{
			string url = System.Configuration.ConfigurationManager.AppSettings["AssembliesURL"] + "/ACC/";
			Directory.CreateDirectory(Bin("TEMP"));
			HttpDownAsyn http = new HttpDownAsyn();
			ManualResetEvent ended = new ManualResetEvent(false);
			string error = null;
			long received = 0, length = 0;
			// The handlers record the announced length and count the bytes received, and either
			// the done or the error event releases the wait. The file is written as the name plus
			// ".jdw".
			http.OnReceiveHttpResponse += (s, e) => length = e.CurrentContentLen;
			http.OnReceiveData += (s, e) => received += e.ByteRecv;
			http.OnHttpDone += (s, e) => ended.Set();
			http.OnHttpError += (s, e) => { error = e.SockMsg; ended.Set(); };
			http.DownloadPath = Bin("TEMP") + "/";
			http.URL = url + "AccCore.dll";
			http.StartDownload();
			Assert.True(ended.WaitOne(10000));
			Assert.Null(error);
			Assert.Equal(new FileInfo(Bin("host", "assemblies", "ACC", "AccCore.dll")).Length, received);
			Assert.Equal(received, length);
			Assert.Equal(received, new FileInfo(Bin("TEMP", "AccCore.dll.jdw")).Length);

			// After a reset, a missing file reports a 404 through SockMsg and leaves no .jdw file
			// behind.
			ended.Reset();
			http.URL = url + "Missing.dll";
			http.StartDownload();
			Assert.True(ended.WaitOne(10000));
			Assert.Contains("404", error);
			Assert.False(File.Exists(Bin("TEMP", "Missing.dll.jdw")));
		}

		[Fact]
		public void Install_RegisteredSystemsRunRegsvr32AroundTheDll()
		{
			using (Wizard w = new Wizard())
			{
				w.WriteIni("[SYSTEM]\nName=A\nID=ACC\nSystemDirectory=" + w.Client + "/ACC\nRegister=1\n");
				// The old log is deleted so only this run's lines count. WaitFor allows the two
				// lines to arrive after page 3 shows: unregister with /u /s, then register with
				// /s, on a path joining the INI's directory with a backslash.
				File.Delete(Bin("regsvr32.log"));
				w.Start();
				Directory.CreateDirectory(Bin("ACC"));
				File.Copy(Bin("host", "assemblies", "ACC", "AccCore.dll"), Bin("ACC", "AccCore.dll"));
				File.Copy(Bin("host", "assemblies", "ACC", "AccCore.dll"), Bin("TEMP", "AccCore.dll"));
				w.ChooseOption("rdSystemUpdate", false);
				w.Click("btnNext");
				w.Click("btnNext");
				Assert.Equal(3, w.Page);
				string dll = w.Client + "/ACC\\AccCore.dll";
				Assert.True(w.WaitFor(() => File.Exists(Bin("regsvr32.log")) && File.ReadAllLines(Bin("regsvr32.log")).Length == 2, 5000));
				Assert.Equal(new[] { dll + " /u /s", dll + " /s" }, File.ReadAllLines(Bin("regsvr32.log")));
			}
		}

		[Fact]
		public void OwnFiles_TheUpdateManagersDownloadsAreInstalledAtOnce()
		{
			Directory.CreateDirectory(Bin("TEMP"));
			Directory.CreateDirectory(Bin("BACKUP"));
			File.WriteAllText(Bin("OwnPart.txt"), "old");
			File.WriteAllText(Bin("TEMP", "OwnPart.txt"), "new");
			File.WriteAllText(Bin("TEMP", "Other.dll"), "other");
			try
			{
				// Each Bin file with a same-named copy in TEMP is replaced and its old copy moved
				// to BACKUP, while TEMP files with no counterpart in Bin stay.
				CheckNewAssemblies.CheckSelfNewFiles();
				Assert.Equal("new", File.ReadAllText(Bin("OwnPart.txt")));
				Assert.Equal("old", File.ReadAllText(Bin("BACKUP", "OwnPart.txt")));
				Assert.Equal(new[] { "Other.dll" }, Directory.GetFiles(Bin("TEMP")).Select(Path.GetFileName).ToArray());
			}
			finally
			{
				File.Delete(Bin("OwnPart.txt"));
				File.Delete(Bin("TEMP", "Other.dll"));
			}
		}

		[Fact]
		public void FileVersion_AnUnreadableFileLeavesThePartsAndSaysWhy()
		{
			// The parts start at "9" to show that a failed read leaves them untouched while error
			// is filled in.
			string major = "9", minor = "9", build = "9", revision = "9", error = "";
			new Common().GetFileVersion(Bin("NoSuchFile.dll"), ref major, ref minor, ref build, ref revision, ref error);
			Assert.Equal(new[] { "9", "9", "9", "9" }, new[] { major, minor, build, revision });
			Assert.NotEqual("", error);
		}
	}
}
