/*
 * Runs each job of the update wizard from start to finish, as a user would, through a Wizard
 * helper. Each test builds a fresh wizard, clicks buttons, ticks options and selects grid rows. It
 * then checks the page shown, the messages raised, grid cells, and files written under Wizard.Bin
 * and the client directory. The pages the tests expect run 4 (system list), 0 (options), 1, 2
 * (component or table grid) and 3 (end). Where the host refuses the licence check, a test calls
 * the wizard's own methods by name to reach the steps behind it.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace CodeUpdate.Tests
{
	/// <summary>
	/// One test a job of the wizard, each run from the start as a user runs it.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// Joins the parts onto Wizard.Bin, so Bin("Log", "Event.log") names the event log under
		/// the program directory.
		/// </summary>
		private static string Bin(params string[] parts)
		{
			return Path.Combine(new[] { Wizard.Bin }.Concat(parts).ToArray());
		}

		private static string Version(string path)
		{
			return FileVersionInfo.GetVersionInfo(path).FileVersion;
		}

		/// <summary>
		/// Reading with the embedded schema keeps column types, so last_update comes back as a
		/// DateTime and numeric filters in Select work.
		/// </summary>
		private static DataSet SystemXml()
		{
			DataSet ds = new DataSet();
			ds.ReadXml(Bin("ACC.xml"), XmlReadMode.ReadSchema);
			return ds;
		}

		/// <summary>
		/// Yields one column's text per row in grid order, so a whole column can be compared at
		/// once.
		/// </summary>
		private static string[] Cells(UltraGridRow[] rows, string column)
		{
			return rows.Select(r => r.Cells[column].Text).ToArray();
		}

		[Fact]
		public void StartListsTheSystemsAndTheLibraryVersion()
		{
			using (Wizard w = new Wizard().Start())
			{
				Assert.Equal(4, w.Page);
				Assert.Equal(new[] { "Accounting", "Payroll" }, Cells(w.Rows("ugSystem"), "Name"));
				Assert.Equal("Version 1.0.0.0", w.Get<Label>("lblVersion").Text);
				// After Start each working folder and the event log must exist, and no message may
				// be shown.
				foreach (string dir in new[] { "TEMP", "BACKUP", "XML", "DownloadCode", "Log" })
					Assert.True(Directory.Exists(Bin(dir)), dir);
				Assert.True(File.Exists(Bin("Log", "Event.log")));
				Assert.Empty(w.Messages);
			}
		}

		[Fact]
		public void ChoosingTheSystemTakesItsRowAndTheOptionIsLogged()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.Click("btnNext");
				// Next with no row selected only prompts and stays on the system list.
				Assert.Equal(new[] { "Please select system to update" }, w.Messages);
				Assert.Equal(4, w.Page);

				w.SelectRow("ugSystem", 1);
				w.Click("btnNext");
				Assert.Equal(0, w.Page);
				// Row 1 is Payroll, whose ID, base and registration flag are copied into the
				// form's fields.
				Assert.Equal("PAY", w.Get<string>("SystemID"));
				Assert.Equal("DOS", w.Get<string>("SysBased"));
				Assert.True(w.Get<bool>("SysRequireReg"));

				w.Check("rdUpdateCode", true);
				w.Click("btnNext");
				Assert.Equal(1, w.Page);
				// Choosing an option appends a tab-separated line to the host's activity log that
				// ends with the agent code and the option's description.
				Assert.EndsWith("AG001\tUpdate Standard Code Table", File.ReadAllLines(Bin("host", "activity.log")).Last());
			}
		}

		[Fact]
		public void ViewVersionShowsTheRecordedComponents()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.SelectRow("ugSystem", 0);
				w.Click("btnNext");
				w.Check("rdViewVersion", true);
				w.Click("btnNext");
				// While Bin holds no folder for the system, the version view refuses and Next
				// turns into "< Back", which returns to page 0.
				Assert.Equal(new[] { "Sorry.The File For This System Do Not Exist." }, w.Messages);
				Assert.Equal("< Back", w.Get<Button>("btnNext").Text);
				w.Click("btnNext");
				Assert.Equal(0, w.Page);

				// Once the folder exists the view opens with no new message and lists both
				// recorded components, although only AccCore.dll was copied, with the majors 1 and
				// 2 of the older client copies.
				Directory.CreateDirectory(Bin("ACC"));
				File.Copy(Path.Combine(w.Client, "ACC", "AccCore.dll"), Bin("ACC", "AccCore.dll"));
				w.Click("btnNext");
				Assert.Single(w.Messages);
				Assert.Equal(2, w.Page);
				Assert.Equal(new[] { "AccCore.dll", "AccReport.exe" }, Cells(w.Rows("ugGrid"), "dllname"));
				Assert.Equal(new[] { "1", "2" }, Cells(w.Rows("ugGrid"), "major"));
			}
		}

		[Fact]
		public void ComponentsFromTheHost_TheLicenceCheckRefuses()
		{
			using (Wizard w = new Wizard().Start())
			{
				// True chooses the host as the source, as in the other tests. The refusal sends
				// the wizard to page 3 with Finish, while ugListing still lists the components.
				w.ChooseOption("rdSystemUpdate", true);
				w.Click("btnNext");
				Assert.Equal(new[] { "The host refused permission to update system ACC for agent AG001." }, w.Messages);
				Assert.Equal(3, w.Page);
				Assert.Equal("Finish", w.Get<Button>("btnCancel").Text);
				Assert.Equal(new[] { "AccCore.dll", "AccReport.exe" }, Cells(w.Rows("ugListing"), "dllname"));
			}
			// started from another working directory, which holds the INI that the setting names
			using (Wizard w = new Wizard().Start())
			{
				File.Copy(Bin("System.ini"), Path.Combine(w.Client, "System.ini"));
				Environment.CurrentDirectory = w.Client;
				w.ChooseOption("rdSystemUpdate", true);
				w.Click("btnNext");
				// The working directory is restored before the assertions, so later tests resolve
				// paths from Bin again.
				Environment.CurrentDirectory = Wizard.Bin;
				Assert.Equal(new[] { "The host refused permission to update system ACC for agent AG001." }, w.Messages);
			}
		}

		[Fact]
		public void ComponentsFromTheHost_BehindTheLicenceCheck()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.ChooseOption("rdSystemUpdate", true);
				// Calling these two methods directly skips the refused licence check and fills
				// page 2, where lmajor holds the client's version and major the host's.
				w.Call("CheckRecord");
				w.Call("WSCheckAssemblies");
				Assert.Equal(2, w.Page);
				UltraGridRow[] rows = w.Rows("ugGrid");
				Assert.Equal(new[] { "AccCore.dll", "AccReport.exe" }, Cells(rows, "dllname"));
				Assert.Equal(new[] { "1.0.0.0", "2.0.0.0" }, Cells(rows, "lmajor"));
				Assert.Equal(new[] { "1.2.0.0", "2.1.0.0" }, Cells(rows, "major"));

				// Only ticked rows are downloaded, and TEMP must be created again after its
				// deletion.
				rows[0].Cells["chkbox"].Value = false;
				Directory.Delete(Bin("TEMP"));
				w.Click("btnNext");
				// The download runs in the background, so WaitFor polls for up to 20000 ms until
				// Next reads "Install Now".
				Assert.True(w.WaitFor(() => w.Get<Button>("btnNext").Text == "Install Now", 20000));
				Assert.Equal(new[] { "", "Downloaded" }, Cells(rows, "Status"));
				Assert.Equal(new[] { "AccReport.exe" }, Directory.GetFiles(Bin("TEMP")).Select(Path.GetFileName).ToArray());

				w.Click("btnNext");
				Assert.Equal(3, w.Page);
				Assert.Equal("2.1.0.0", Version(Path.Combine(w.Client, "ACC", "AccReport.exe")));
				Assert.Equal("2.0.0.0", Version(Bin("BACKUP", "AccReport.exe")));
				Assert.Equal("1.0.0.0", Version(Path.Combine(w.Client, "ACC", "AccCore.dll")));
				DataSet ds = SystemXml();
				Assert.Single(ds.Tables["SYSTEMDLL"].Select("dllname = 'AccReport.exe' AND major = 2 AND minor = 1"));
				Assert.Equal(2, ds.Tables["CODEUPDATE"].Rows.Count);
			}
		}

		[Fact]
		public void ComponentsFromLocalFilesAreInstalledFromTemp()
		{
			using (Wizard w = new Wizard().Start())
			{
				// From local files, the grid offers only what TEMP holds, and installing it raises
				// no message.
				Directory.CreateDirectory(Bin("ACC"));
				File.Copy(Bin("host", "assemblies", "ACC", "AccReport.exe"), Bin("ACC", "AccReport.exe"));
				File.Copy(Bin("host", "assemblies", "ACC", "AccReport.exe"), Bin("TEMP", "AccReport.exe"));
				w.ChooseOption("rdSystemUpdate", false);
				w.Click("btnNext");
				Assert.Equal(2, w.Page);
				Assert.Equal(new[] { "AccReport.exe" }, Cells(w.Rows("ugGrid"), "dllname"));

				w.Click("btnNext");
				Assert.Empty(w.Messages);
				Assert.Equal(3, w.Page);
				Assert.Equal("2.1.0.0", Version(Path.Combine(w.Client, "ACC", "AccReport.exe")));
				Assert.Equal("2.0.0.0", Version(Bin("BACKUP", "AccReport.exe")));
				Assert.Equal(2, SystemXml().Tables["CODEUPDATE"].Rows.Count);
			}
			// the update manager's own InitializedDLL.dll is installed beside the program, which
			// holds a copy already, and the system's copy goes to BACKUP
			using (Wizard w = new Wizard().Start())
			{
				string own = Bin("InitializedDLL.dll");
				File.Copy(Path.Combine(w.Client, "ACC", "AccCore.dll"), Path.Combine(w.Client, "ACC", "InitializedDLL.dll"));
				File.Copy(Path.Combine(w.Client, "ACC", "AccCore.dll"), own);
				Directory.CreateDirectory(Bin("ACC"));
				File.Copy(own, Bin("ACC", "InitializedDLL.dll"));
				File.Copy(Bin("host", "assemblies", "ACC", "AccCore.dll"), Bin("TEMP", "InitializedDLL.dll"));
				try
				{
					w.ChooseOption("rdSystemUpdate", false);
					w.Click("btnNext");
					w.Click("btnNext");
					Assert.Equal(3, w.Page);
					Assert.Equal("1.2.0.0", Version(own));
					Assert.Equal("1.0.0.0", Version(Bin("BACKUP", "InitializedDLL.dll")));
				}
				finally
				{
					File.Delete(own);
				}
			}
		}

		[Fact]
		public void CodeTablesFromTheHost_BehindTheLicenceCheck()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.ChooseOption("rdUpdateCode", true);
				// Called directly for the same reason as WSCheckAssemblies, it lists both code
				// tables from the host.
				w.Call("CallWebService");
				Assert.Equal(2, w.Page);
				UltraGridRow[] rows = w.Rows("ugGrid");
				Assert.Equal(new[] { "title", "country" }, Cells(rows, "tablename"));

				// With country unticked, only title.xml is downloaded into DownloadCode, and Next
				// becomes "Update Now".
				rows[1].Cells["chkbox"].Value = false;
				w.Click("btnNext");
				Assert.Empty(w.Messages);
				Assert.Equal(new[] { "Downloaded", "" }, Cells(rows, "Status"));
				Assert.True(File.Exists(Bin("DownloadCode", "title.xml")));
				Assert.Equal("Update Now", w.Get<Button>("btnNext").Text);

				w.Click("btnNext");
				Assert.Empty(w.Messages);
				Assert.Equal(3, w.Page);
				// The update inserts title's three rows and none for country. It records the host
				// file's write time as title's last_update and leaves SYSTEMDLL at two rows.
				Assert.Equal(3L, Wizard.Sql("SELECT count(*) FROM title"));
				Assert.Equal(0L, Wizard.Sql("SELECT count(*) FROM country"));
				DataSet ds = SystemXml();
				Assert.Equal(File.GetLastWriteTime(Bin("host", "code", "ACC", "title.xml")), (DateTime)ds.Tables["CODEUPDATE"].Select("tablename = 'title'")[0]["last_update"]);
				Assert.Equal(2, ds.Tables["SYSTEMDLL"].Rows.Count);
			}
		}

		[Fact]
		public void CodeTablesFromLocalFiles()
		{
			using (Wizard w = new Wizard().Start())
			{
				// Every host code file is placed in DownloadCode, so both tables are offered and
				// inserted, and each CODEUPDATE row gets today's date.
				foreach (string file in Directory.GetFiles(Bin("host", "code", "ACC")))
					File.Copy(file, Bin("DownloadCode", Path.GetFileName(file)));
				w.ChooseOption("rdUpdateCode", false);
				w.Click("btnNext");
				Assert.Equal(2, w.Page);
				Assert.Equal(new[] { "title", "country" }, Cells(w.Rows("ugGrid"), "tablename"));

				w.Click("btnNext");
				Assert.Empty(w.Messages);
				Assert.Equal(3, w.Page);
				Assert.Equal(3L, Wizard.Sql("SELECT count(*) FROM title"));
				Assert.Equal(2L, Wizard.Sql("SELECT count(*) FROM country"));
				Assert.All(SystemXml().Tables["CODEUPDATE"].Rows.Cast<DataRow>(), r => Assert.Equal(DateTime.Today, ((DateTime)r["last_update"]).Date));
			}
		}

		[Fact]
		public void NavigationBackSelectAllLaterAndCancel()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.SelectRow("ugSystem", 0);
				w.Click("btnNext");
				// Back from page 0 returns to the system list and hides Back. Choosing the local
				// code option lands on page 1, from which Back goes to page 0.
				w.Click("btnBack");
				Assert.Equal(4, w.Page);
				Assert.False(w.Get<Button>("btnBack").Visible);
				w.ChooseOption("rdUpdateCode", false);
				Assert.Equal(1, w.Page);
				w.Click("btnBack");
				Assert.Equal(0, w.Page);

				File.Copy(Bin("host", "code", "ACC", "title.xml"), Bin("DownloadCode", "title.xml"));
				w.Click("btnNext");
				w.Click("btnNext");
				Assert.Equal(2, w.Page);
				// Unticking chkAll clears every row's box, so Next asks for a selection.
				w.Check("chkAll", false);
				Assert.Equal(new object[] { false }, w.Rows("ugGrid").Select(r => r.Cells["chkbox"].Value).ToArray());
				w.Click("btnNext");
				Assert.Equal(new[] { "No selection have been made.\nPlease select record to download." }, w.Messages);

				// Cancel empties the XML folder and closes the form without inserting anything.
				File.WriteAllText(Bin("XML", "ASSEMBLIES.xml"), "");
				w.Click("btnCancel");
				Assert.Empty(Directory.GetFiles(Bin("XML")));
				Assert.False(w.Form.Visible);
				Assert.Equal(0L, Wizard.Sql("SELECT count(*) FROM title"));
			}
			using (Wizard w = new Wizard().Start())
			{
				w.ChooseOption("rdUpdateCode", true);
				w.Call("CallWebService");
				w.Click("btnNext");
				// After a download, Cancel reads "Update Later" and goes to page 3 without
				// inserting. A second Cancel closes the form.
				Assert.Equal("Update Later", w.Get<Button>("btnCancel").Text);
				w.Click("btnCancel");
				Assert.Equal(3, w.Page);
				Assert.Equal(0L, Wizard.Sql("SELECT count(*) FROM title"));
				w.Click("btnCancel");
				Assert.False(w.Form.Visible);
			}
		}

		[Fact]
		public void TrayIconDoubleClickRestoresTheWindow()
		{
			using (Wizard w = new Wizard().Start())
			{
				w.Form.WindowState = FormWindowState.Minimized;
				w.Form.Hide();
				NotifyIcon icon = w.Get<NotifyIcon>("notifyIcon2");
				// OnMouseDoubleClick is protected, so reflection raises the tray icon's
				// double-click, which must show the form again in the normal state.
				typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
				Assert.True(w.Form.Visible);
				Assert.Equal(FormWindowState.Normal, w.Form.WindowState);
			}
		}
	}
}
