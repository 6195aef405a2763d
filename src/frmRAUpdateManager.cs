/*
 * Runs the update manager's main window: on load it validates the systems listed in an INI file,
 * creates the working folders, lists the systems in a grid and opens the event log. The user
 * chooses an action with radio buttons and a system from the grid, and the CheckOptionVal methods
 * move between tab pages to match. Rows ticked in the download grid are counted and collected by
 * name. Rows describing code tables or assemblies are copied into the CODEUPDATE or SYSTEMDLL
 * tables, which share one XML file per system that WriteSystemXml rewrites one table at a time.
 * Download progress events raised by the form go to a separate progress window wired in the
 * constructor. SystemID, dsUpdate and the table schemas are shared state, so each Create method
 * must run once, before its matching Update method.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Configuration;
using Microsoft.Win32;
using System.IO;
using System.Web;
using Infragistics.Win.UltraWinGrid;
using RAUpdateManager.CodeUpdateLib;
using CodeUpdate.Method;
using CodeUpdate.Ini;
using CodeUpdate.ProgressUI;
using CodeUpdate.Logfile;
using CodeUpdate.CodeUpdateWS;

namespace CodeUpdate
{
	public partial class frmRAUpdateManager : System.Windows.Forms.Form
	{
		/// <summary>
		/// Receives error text from GetFileVersion by ref during Load.
		/// </summary>
		private string errMsg;
		private string sComment;
		private double RegID;
		private System.Data.DataTable dtGrid = new System.Data.DataTable();
		private RAUpdateManager.CodeUpdateLib.CodeUpdateLib cLib = new RAUpdateManager.CodeUpdateLib.CodeUpdateLib();
		public RASYS_Service cs = new RASYS_Service();
		public RACODE_Service sc = new RACODE_Service();
		/// <summary>
		/// Progress window whose methods the constructor attaches to the download events.
		/// </summary>
		private CodeUpdate.ProgressUI.PBar fpbar = new CodeUpdate.ProgressUI.PBar();
		public CodeUpdate.Method.Methods method = new CodeUpdate.Method.Methods();
		/// <summary>
		/// Read while the form is constructed; if the key is absent AppSettings returns null and
		/// ToString throws, so the form cannot be created.
		/// </summary>
		public string sApplicationName = System.Configuration.ConfigurationSettings.AppSettings["Application Name"].ToString();
		public System.Data.DataSet dsOpenCont = new DataSet();
		public System.Data.DataSet dsCheckRecord = new DataSet();
		public System.Data.DataSet dsCheckSys = new DataSet();
		public System.Data.DataSet dsOpenCD = new DataSet();
		public System.Data.DataSet dsOpenTb = new DataSet();
		public string GlobalFilename = ""; //maintain filename
		/// <summary>
		/// Number of configured systems found by Initialize_Configuration; ListSystem uses it to
		/// bound its loop over numbered sections.
		/// </summary>
		public int iTotalSystem = 0;
		private System.Data.DataSet dsCopy = new DataSet();
		private System.Data.DataSet dsAsm = new DataSet();
		public System.Data.DataSet dsAnn = new DataSet();
		public System.Data.DataSet dsFm = new DataSet();
		public System.Data.DataSet dsSys = new DataSet();
		private string AgendCode = "";
		private string SerialNo = "";
		/// <summary>
		/// Empty until the user picks a system in CheckOptionVal2 or takes the EMS path in
		/// CheckOptionVal3; it names the per-system XML file, so it must be set before any write.
		/// </summary>
		private string SystemID = "";
		/// <summary>
		/// WIN or DOS, copied from the selected grid row.
		/// </summary>
		private string SysBased = "";
		private string SysDosMode = "";
		/// <summary>
		/// Section number of the chosen system as text, 0 for [SYSTEM]; only WIN systems overwrite
		/// it.
		/// </summary>
		private string WinSystemNo = "0";
		/// <summary>
		/// Overwritten by ListSystem while it scans sections, then set from the selected row by
		/// CheckOptionVal2.
		/// </summary>
		private bool SysRequireReg = false;
		private bool SystemUpdate = false;
		private bool bForceUpdate = false;
		private bool lCallWebservice = false;
		private bool IsComplete = false;
		private System.Data.DataSet dsASEM = new DataSet();
		private System.Data.DataSet dsMENT = new DataSet();


		#region Http Delegate and Events

		/// <summary>
		/// Download notifications; the constructor attaches the progress window to four of them.
		/// </summary>
		public delegate void HttpReceiveFilePercentDelegate(int perValue);
		public event HttpReceiveFilePercentDelegate OnHttpReceiveFileEvent;
		public delegate void HttpDownloadFileDoneDelegate(RAUpdateManager.CodeUpdateLib.HttpDownAsyn http);
		public event HttpDownloadFileDoneDelegate OnHttpFileDownloadedEvent;
		public event HttpDownloadFileDoneDelegate OnHttpFileStartDownloadEvent;
		public delegate void HttpErroMessageDelegate(string message);
		public event HttpErroMessageDelegate OnHttpErroMessageEvent;
		public delegate void CheckLocalFilesDelegate();
		public event CheckLocalFilesDelegate OnCheckLocalFileEvent;
		public delegate void CheckingFilesDelegate(int checkedCount, DataTable serverFiles);
		public event CheckingFilesDelegate OnCheckingLocalFileEvent;
		public delegate void WsProceesStatusDelegate(RAUpdateManager.CodeUpdateLib.HttpDownAsyn http);
		public event WsProceesStatusDelegate OnWsProceesStatusEvent;
		public delegate void UpdateFile(RAUpdateManager.CodeUpdateLib.HttpDownAsyn http);
		public event UpdateFile OnUpdateEvent;
		#endregion

		internal RAUpdateManager.CodeUpdateLib.HttpDownAsyn http = null;
		internal long nTotal = 0;
		internal long nContentLen;
		internal string _errormsg = "";
		internal int nFileCount = 0;
		/// <summary>
		/// Set by CreateDownCodeDir, each ending with a backslash so file names can be appended
		/// directly.
		/// </summary>
		internal string downDir = "", downCodeDir = "", getDir = "";
		private Common Common = new Common ();
		internal int index = 0;

		/// <summary>
		/// Exposes _errormsg, which starts empty.
		/// </summary>
		public string GetErrorMessage 
		{
			get { return _errormsg; }
		}

		private System.Data.DataSet dsCodeUpdate = new DataSet();
		/// <summary>
		/// Holds CODEUPDATE and SYSTEMDLL once the Create methods add them; each Create method
		/// clears the rows of both.
		/// </summary>
		private System.Data.DataSet dsUpdate = new DataSet();
		/// <summary>
		/// CODEUPDATE and SYSTEMDLL are the names WriteSystemXml uses to find and replace a table
		/// in the system XML file, so renaming one would leave the old table in the file beside a
		/// new one.
		/// </summary>
		private System.Data.DataTable dtUpdate = new DataTable("CODEUPDATE");
		private System.Data.DataTable dtDllUpdate = new DataTable("SYSTEMDLL");
		/// <summary>
		/// Its columns are added by ListSystem.
		/// </summary>
		private System.Data.DataTable dtSystem = new DataTable("SYSTEM");
		internal string URLAsm = "";
		internal string URLXML = "";
		// for update own code only
		internal string SystemXMLFileName = "";

		#region Logfile
		/// <summary>
		/// Static, so one log object is shared by every instance of the form.
		/// </summary>
		static CodeUpdate.Logfile.LogFile CLog = new CodeUpdate.Logfile.LogFile();
		#endregion

		#region WinForms Stuff
		private Infragistics.Win.UltraWinTabControl.UltraTabControl uTab;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
		private System.Windows.Forms.Button btnSetting;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.CheckBox chkRetrieve;
		private System.Windows.Forms.CheckBox chkAll;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugGrid;
		private System.Windows.Forms.Button btnStop;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar pBar;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lbWait;
		private System.Windows.Forms.NotifyIcon notifyIcon2;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.RadioButton rdEMS;
		private System.Windows.Forms.RadioButton rdCDW;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl6;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugListing;
		private Infragistics.Win.Misc.UltraDesktopAlert ultraDesktopAlert1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rdSystemUpdate;
		private System.Windows.Forms.RadioButton rdViewVersion;
		private System.Windows.Forms.RadioButton rdUpdateCode;
		private System.Windows.Forms.GroupBox groupBox2;
		private Infragistics.Win.UltraWinGrid.UltraGrid ugSystem;
		private System.Windows.Forms.Label lblUpdateMsg;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkForceUpdate;
		private System.Windows.Forms.Label lblHeader;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		public frmRAUpdateManager()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Handlers attach after InitializeComponent; each raise of these four events reaches
			// the matching method on fpbar.
			OnHttpFileStartDownloadEvent += new HttpDownloadFileDoneDelegate(fpbar.DownloadStarted);
			OnHttpReceiveFileEvent += new HttpReceiveFilePercentDelegate(fpbar.DownloadProgress);
			OnHttpFileDownloadedEvent += new HttpDownloadFileDoneDelegate(fpbar.DownloadDone);
			OnHttpErroMessageEvent += new HttpErroMessageDelegate(fpbar.DownloadFailed);
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new frmRAUpdateManager());
		}

		#region Form Events
		private void frmRAUpdateManager_Load(object sender, System.EventArgs e)
		{
			// Passed by ref; if GetFileVersion leaves them unchanged the label reads Version
			// 0.0.0.0.
			string vMajor = "0";
			string vMinor = "0";
			string vBuild = "0";
			string vRevision = "0";

			#region Get Configuration
			//load assembly version
			Common.GetFileVersion(Application.StartupPath + "\\" + "DLLUpdate.dll", ref vMajor, ref vMinor, ref vBuild, ref vRevision, ref errMsg);
			this.lblVersion.Text = "Version " + vMajor + "." + vMinor + "." + vBuild + "." + vRevision;

			// The icon must exist under images in the startup folder, because the Icon constructor
			// throws on a missing file.
			Icon MyIcon1 = new Icon(Application.StartupPath + "\\images\\shaz.ico");
			this.notifyIcon2.Icon = MyIcon1;

			// Initialize grid and windows
			SystemXMLFileName = SystemID + ".XML";

			// An empty string means success; any other value is the message shown before exiting.
			string ret = Initialize_Configuration();
			if (ret == "")
			{
				// ListSystem runs only here, because it adds its columns and table
				// unconditionally.
				ListSystem();
				// Back is hidden on the first page.
				EnableControlButton(false);

				// Read from configuration; null when a key is absent.
				URLAsm = ConfigurationSettings.AppSettings["AssembliesURL"];
				URLXML = ConfigurationSettings.AppSettings["XMLURL"];

				// START the update with the Re-assemblies tab page
				this.uTab.Tabs[4].Selected = true;

				// Create folder for download Code
				CreateDownCodeDir();
			}
			else
			{
				MessageBox.Show(ret, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Application.Exit();
			}

			// Open log file
			CLog.LogFilename = Application.StartupPath + "\\" + "Log"+  "\\" + "Event.log";
			// The Log folder was created by Initialize_Configuration when that succeeded; if the
			// file cannot be opened an error is shown and exit is requested.
			bool bRes = CLog.OpenLogFile();
			if (!bRes)
			{
				MessageBox.Show("Error creating Log file.", sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Application.Exit();
			}

			#endregion
		}

		#region Initialize
		/// <summary>
		/// Checks that the INI file named in AppSettings exists and counts its systems. Numbered
		/// sections are read only when [SYSTEM] has a SystemDirectory, and counting stops at the
		/// first numbered section without one: with [SYSTEM], [SYSTEM1] and [SYSTEM2] set and
		/// [SYSTEM3] blank, iTotalSystem becomes 3. A listed directory that does not exist ends
		/// validation with an error before any working folder is made.
		/// </summary>
		private string Initialize_Configuration()
		{
			bool lIniExists = System.IO.File.Exists(System.Configuration.ConfigurationSettings.AppSettings["INI"]);
			if (!lIniExists)
			{
				return "System Configuration file missing.";
			}
			else
			{
				IniFile iFile = new IniFile(System.Configuration.ConfigurationSettings.AppSettings["INI"]);

			
				int i = 0;
			
				// Read into fields here without checking for empty values.
				AgendCode = iFile.IniReadValue("GENERAL","AC");
				SerialNo = iFile.IniReadValue("GENERAL", "SerialNo");

				// A failed validation returns before the count is stored, so it stays 0.
				iTotalSystem = 0;
				string SystemDir = iFile.IniReadValue("SYSTEM", "SystemDirectory");
				if ( SystemDir != "")
				{
					// i counts the systems found and also names the next section to read: [SYSTEM]
					// is number 0, so the next one is SYSTEM1.
					i++;
					if ( !System.IO.Directory.Exists(SystemDir + "\\") )
					{
						return "Invalid path in System Configuration file.";
					}

					// At most 99 numbered sections are read, SYSTEM1 to SYSTEM99, so the count
					// tops out at 100.
					for (int isys = 0; isys<99; isys++)
					{
						SystemDir = iFile.IniReadValue("SYSTEM" + Convert.ToString(i), "SystemDirectory");
						if ( SystemDir != "" )
						{
							if ( !System.IO.Directory.Exists(SystemDir + "\\") )
							{
								return "Invalid path in System Configuration file.";
							}

							i++;
						}
						else
						{
							break;
						}
					}
				}

				// Stays 0 when [SYSTEM] has no directory, even if numbered sections exist.
				iTotalSystem = i;

				// Folders are made under the application base directory; the Exists test only
				// skips the call for folders already there.
				if ( !System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\TEMP\\") )
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\TEMP\\");

				if ( !System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\BACKUP\\") )
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\BACKUP\\");

				if ( !System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\XML\\") )
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\XML\\");

				// 20070911 create directory for Download Code
				if ( !System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\DownloadCode\\") )
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\DownloadCode\\");

				// create directory for Log
				if ( !System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\Log\\") )
					System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\Log\\");

				return "";
			}
		}

		/// <summary>
		/// Builds one grid row per named system from the sections Initialize_Configuration counted.
		/// Based is DOS when a section has a TableDirectory, else WIN; Reg is true only for
		/// Register=1; WinSysNo is the section number, 0 for [SYSTEM]. A section with a blank Name
		/// is counted but adds no row, so row position and WinSysNo can differ: if SYSTEM1 has no
		/// Name, the second row carries WinSysNo 2.
		/// </summary>
		private void ListSystem()
		{
			// Clears rows only; the columns and table below are added unconditionally, so a second
			// call would throw on the duplicate column.
			dsCheckSys.Clear();

			dtSystem.Columns.Add("Name", typeof(string));
			dtSystem.Columns.Add("SYSID", typeof(string));
			dtSystem.Columns.Add("Based", typeof(string));
			dtSystem.Columns.Add("Reg", typeof(bool));
			dtSystem.Columns.Add("WinSysNo", typeof(int));

			IniFile iFile = new IniFile(System.Configuration.ConfigurationSettings.AppSettings["INI"]);
			
			string tName, tsysid;
			string SystemDir = iFile.IniReadValue("SYSTEM", "SystemDirectory");
			string tSysBased;

			int WinSys = 0;

			// With no [SYSTEM] directory the table stays empty and the grid shows no rows.
			if ( SystemDir != "")
			{
				// The shared field is reused as scratch for each section.
				SysRequireReg = false;
				tSysBased = "WIN";

				tName = iFile.IniReadValue("SYSTEM", "Name");
				tsysid = iFile.IniReadValue("SYSTEM", "ID");
				if (iFile.IniReadValue("SYSTEM", "Register") == "1")
				{
					SysRequireReg = true;
				}
					
				if (iFile.IniReadValue("SYSTEM", "TableDirectory") != "")
				{
					tSysBased = "DOS";
				}
	
				if ( tName != "")
				{
					DataRow dr;

					dr = dtSystem.NewRow();
					dr["WinSysNo"] = WinSys;
					dr["Name"] = tName;
					dr["SYSID"]   = tsysid;
					dr["Based"]   = tSysBased;
					dr["Reg"]     = SysRequireReg; 
					dtSystem.Rows.Add(dr);
				}

				// Moves to 1 so the loop starts at [SYSTEM1].
				WinSys ++;

				// Runs iTotalSystem - 1 times, so with a count of 3 it reads [SYSTEM1] and
				// [SYSTEM2], the sections whose directories Initialize_Configuration checked.
				// Sections with no Name add no row.
				for (int i = 0; i<iTotalSystem - 1; i++)
				{
					SystemDir = iFile.IniReadValue("SYSTEM" + Convert.ToString(WinSys), "SystemDirectory");
					SysRequireReg = false;
					tSysBased = "WIN";

					tName = iFile.IniReadValue("SYSTEM" + Convert.ToString(WinSys), "Name");
					tsysid = iFile.IniReadValue("SYSTEM" + Convert.ToString(WinSys), "ID");
					if (iFile.IniReadValue("SYSTEM" + Convert.ToString(WinSys), "Register") == "1")
					{
						SysRequireReg = true;
					}

					if (iFile.IniReadValue("SYSTEM" + Convert.ToString(WinSys), "TableDirectory") != "")
					{
						tSysBased = "DOS";
					}

					if ( tName != "")
					{
						DataRow dr;

						dr = dtSystem.NewRow();
						dr["WinSysNo"] = WinSys;
						dr["Name"] = tName;
						dr["SYSID"]   = tsysid;
						dr["Based"]   = tSysBased;
						dr["Reg"]     = SysRequireReg;
						dtSystem.Rows.Add(dr);
					}

					WinSys ++;
				}

			}

			dsCheckSys.Tables.Add(dtSystem);
			// CheckOptionVal2 and SelectOption2 read this grid's cells by position, in the column
			// order set above.
			ugSystem.DataSource = dsCheckSys;
			ugSystem.DataBind();
		}
		#endregion

		#region CreateDownCodeDir
		private void CreateDownCodeDir()
		{
			if (!System.IO.Directory.Exists("DownloadCode"))
				System.IO.Directory.CreateDirectory("DownloadCode");

			// Both paths are built from the application base directory and end with a backslash.
			downDir = System.AppDomain.CurrentDomain.BaseDirectory + "\\";
			downCodeDir = downDir + "DownloadCode" + "\\";
		}
		#endregion

		#region Main Menus
		/// <summary>
		/// Only the Back button is affected.
		/// </summary>
		private void EnableControlButton(bool bVisible)
		{
			this.btnBack.Visible = bVisible;
		}

		/// <summary>
		/// Later tests override earlier ones, so SYSTEMUPDATE wins if several were checked; with
		/// none checked the result is empty.
		/// </summary>
		private string SelectOption()
		{
			string ret = "";

			if ( rdUpdateCode.Checked == true)
				ret = "UPDATECODE";

			if ( rdViewVersion.Checked == true)
				ret = "VIEWVERSION";

			if ( rdSystemUpdate.Checked == true)
				ret = "SYSTEMUPDATE";

			return ret;

		}

		private string SelectOption2()
		{
			string ret = "";

			// Index 1 is SYSID in the column order ListSystem builds; a row must be selected.
			ret = this.ugSystem.Selected.Rows[0].Cells[1].Text;

			return ret;

		}

		private void SetComboList(string sFileName)
		{
			DataSet dsTemp = new DataSet();
			dsTemp.ReadXml(sFileName, System.Data.XmlReadMode.ReadSchema);
		}

		/// <summary>
		/// An empty selection matches no case and does nothing. UPDATECODE and SYSTEMUPDATE write the
		/// activity log and open the retrieve settings page.
		/// </summary>
		private void CheckOptionVal()
		{
			string sSel;

			sSel = SelectOption();

			switch (sSel)
			{
				case "UPDATECODE":
					InsertActivityLog("Update Standard Code Table");
					this.btnNext.Text = "Next >";
					this.uTab.Tabs[1].Selected = true;
					EnableControlButton(true);
					break;

				case "SYSTEMUPDATE":
					InsertActivityLog("Update System DLL");
					
					// The activity log entry is written before this check, so it is recorded even
					// when the update is refused.
					if (CheckINI())
					{
						this.btnNext.Text = "Next >";
						this.uTab.Tabs[1].Selected = true;
						EnableControlButton(true);
					}
					else
					{
						MessageBox.Show("'CD.ini' is missing. Update abort.", sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					break;

				// Shows the version page directly, with no activity log entry.
				case "VIEWVERSION":
					ShowVersion();
					break;
			}
		}

		private void CheckOptionVal2()
		{
			// Cells 1 to 4 are SYSID, Based, Reg and WinSysNo in ListSystem's order; a row must be
			// selected.
			SystemID = this.ugSystem.Selected.Rows[0].Cells[1].Text;
			SysBased = this.ugSystem.Selected.Rows[0].Cells[2].Text;
			SysRequireReg = Convert.ToBoolean(this.ugSystem.Selected.Rows[0].Cells[3].Value);

			// Only WIN systems set WinSystemNo, so after choosing a DOS system it keeps the last
			// WIN value, or 0.
			if (SysBased == "WIN")
			{
				WinSystemNo = this.ugSystem.Selected.Rows[0].Cells[4].Text;
			}

			this.btnNext.Text = "Next >";
			// Returns to the first tab page once the system is chosen.
			this.uTab.Tabs[0].Selected = true;
			EnableControlButton(true);
		}

		private void CheckOptionVal3()
		{
			// Fixed system id, so WriteSystemXml uses EMS.xml on this path.
			SystemID = "EMS";
			this.btnNext.Text = "Next >";
		}

		#region Select/Clear All
		/// <summary>
		/// Sets every row's chkbox cell to match the box, overwriting individual ticks.
		/// </summary>
		private void chkAll_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAll.Checked == true)
			{
				foreach (UltraGridRow row in ugGrid.Rows)
				{
					row.Cells["chkbox"].Value = true;
				}
			}
			else
			{
				foreach (UltraGridRow row in ugGrid.Rows)
				{
					row.Cells["chkbox"].Value = false;
				}
			}
		}

		/// <summary>
		/// Only direct children are visited, not nested controls, and the exact type-name test
		/// skips classes derived from CheckBox.
		/// </summary>
		private void InitControlVal(Control ctrl, bool bChecked)
		{
			foreach(Control c in ctrl.Controls)
			{
				if(c.GetType().ToString().Equals("System.Windows.Forms.CheckBox"))
					((CheckBox)c).Checked = bChecked;
			}
		}
		#endregion

		private int CalCheckList()
		{
			int iCtrl = 0;
			foreach (UltraGridRow row in ugGrid.Rows)
			{
				// Compares with a boxed true, so a DBNull cell counts as unchecked.
				if(row.Cells["chkbox"].Value.Equals(true)) 
					iCtrl++;
			}
			return iCtrl;
		}

		private string[] ArrayCheckList()
		{
			// A first pass sizes the array and a second fills it, so both must see the same ticks.
			// Example: five rows with rows 2 and 5 ticked give a two-element array of their
			// trimmed dllname values in grid order.
			string[] arrSelection = new string[CalCheckList()];
			int iCtrl = 0;

			foreach (UltraGridRow row in ugGrid.Rows)
			{
				if(row.Cells["chkbox"].Value.Equals(true)) 
				{
					arrSelection[iCtrl] = row.Cells["dllname"].Value.ToString().Trim();
					iCtrl++;
				}
			}

			return arrSelection;
		}
		#endregion

		#region Update Info
		private void SetFinishPage()
		{
			// Tab 3 is the finish page; Cancel now closes the form as Finish.
			this.uTab.Tabs[3].Selected = true;
			this.btnNext.Visible = false;
			this.btnBack.Visible = false;
			this.lbWait.Visible = false;
			this.btnCancel.Text = "Finish";
		}
		private void EnableControlDownload(bool bVisible)
		{
			// The Stop button and progress bar are shown or hidden together.
			this.btnStop.Visible = bVisible;
			this.pBar.Visible = bVisible;
		}
		#endregion

		#region Functions
		private bool CheckSelection()
		{
			// With no ticked row this shows a prompt and returns false, so callers can stop before
			// downloading.
			if (CalCheckList() == 0)
			{
				MessageBox.Show("No selection have been made." + "\n" + "Please select record to download.", sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
				return false;
			}
			else
				return true;
		}

		private void CreateDtUpdate()
		{
			// Clears the rows of every table in dsUpdate, SYSTEMDLL included if it was added.
			dsUpdate.Clear();

			// Columns are added unconditionally, so this runs once per form, and before
			// UpdateSystemXmlFile, which needs this table in dsUpdate.
			dtUpdate.Columns.Add("systemid", typeof(string));
			dtUpdate.Columns.Add("tablename", typeof(string));
			dtUpdate.Columns.Add("tabledesc", typeof(string));
			dtUpdate.Columns.Add("last_update", typeof(DateTime));

			dsUpdate.Tables.Add(dtUpdate);
		}

		private void UpdateSystemXmlFile(DataTable ddt)
		{
			
			// Rows are appended to dtUpdate and not cleared here, so rows from an earlier call
			// stay unless CreateDtUpdate cleared them; a DBNull last_update makes
			// Convert.ToDateTime throw InvalidCastException.
			foreach (DataRow drProc in ddt.Rows)
			{
				DataRow dr;

				dr = dtUpdate.NewRow();
				dr["systemid"] = drProc["systemid"].ToString().Trim();
				dr["tablename"] = drProc["tablename"].ToString().Trim();
				dr["tabledesc"] = drProc["tabledesc"].ToString().Trim();
				dr["last_update"] = Convert.ToDateTime(drProc["last_update"]);
				dtUpdate.Rows.Add(dr);
			}

			// Only this field gets the upper-case name; WriteSystemXml builds its own.
			SystemXMLFileName = SystemID + ".XML";
			// The lookup by name returns null if CreateDtUpdate has not run.
			WriteSystemXml(dsUpdate.Tables["CODEUPDATE"]);
		}

		/// <summary>
		/// Writes one table of the system's file, CODEUPDATE or SYSTEMDLL, with its schema; the file's
		/// other table stays as it was, in its place. The file is written as SystemID.xml, the name
		/// that CheckRecord gives it; the readers that name it SystemID.XML open the same file, as
		/// names match without regard to case on Windows and under MONO_IOMAP, where a new file
		/// takes the case it is written with.
		/// </summary>
		private void WriteSystemXml(DataTable ddt)
		{
			// A relative path, so the file lives in the current working directory.
			string sFileName = SystemID + ".xml";
			DataSet dsFile = new DataSet();
			DataSet dsNew = new DataSet();
			try
			{
				// A missing file leaves dsFile empty; any other read error, such as a malformed
				// file, propagates.
				dsFile.ReadXml(sFileName, System.Data.XmlReadMode.ReadSchema);
			}
			catch (FileNotFoundException)
			{
			}
			// Each table is copied because a DataTable can belong to only one DataSet, and ddt
			// already belongs to dsUpdate. Example: a file holding CODEUPDATE and SYSTEMDLL,
			// written with a new SYSTEMDLL, keeps the old CODEUPDATE and takes the new SYSTEMDLL
			// in the same order.
			foreach (DataTable dt in dsFile.Tables)
				dsNew.Tables.Add(dt.TableName == ddt.TableName ? ddt.Copy() : dt.Copy());
			// Covers a missing file or one without this table; the table is then appended last.
			if (!dsNew.Tables.Contains(ddt.TableName))
				dsNew.Tables.Add(ddt.Copy());
			// WriteXml replaces the whole file with the merged set.
			dsNew.WriteXml(sFileName, System.Data.XmlWriteMode.WriteSchema);
		}

		private void CreateDtDllUpdate()
		{
			// Clears the rows of every table in dsUpdate, CODEUPDATE included.
			dsUpdate.Clear();

			// Added unconditionally, so this runs once per form and before UpdateAssemblies.
			dtDllUpdate.Columns.Add("systemid", typeof(string));
			dtDllUpdate.Columns.Add("dllname", typeof(string));
			dtDllUpdate.Columns.Add("datemodify", typeof(DateTime));
			dtDllUpdate.Columns.Add("major", typeof(int));
			dtDllUpdate.Columns.Add("minor", typeof(int));
			dtDllUpdate.Columns.Add("build", typeof(int));
			dtDllUpdate.Columns.Add("revision", typeof(int));

			dsUpdate.Tables.Add(dtDllUpdate);
		}

		private void UpdateAssemblies(DataTable ddt)
		{
			
			// A source row with a blank systemid is skipped, and its new row is never added.
			foreach (DataRow drProc in ddt.Rows)
			{
				DataRow dr;

				dr = dtDllUpdate.NewRow();

				if (drProc["systemid"].ToString().Trim() != "")
				{
					// Downloaded rows record the server version and date, and other rows (all
					// rows of a local install, which have no Status) keep their local values. The
					// version parts must be integer text, because "" or "1a" throws FormatException.
					if (ddt.Columns.Contains("Status") && drProc["Status"].ToString() == "Downloaded")
					{
						dr["systemid"] = drProc["systemid"].ToString().Trim();
						dr["dllname"] = drProc["dllname"].ToString().Trim();
						dr["datemodify"] = Convert.ToDateTime(drProc["ServerLastUpdate"]);
						dr["major"] = Convert.ToInt32(drProc["smajor"].ToString().Trim());
						dr["minor"] = Convert.ToInt32(drProc["sminor"].ToString().Trim());
						dr["build"] = Convert.ToInt32(drProc["sbuild"].ToString().Trim());
						dr["revision"] = Convert.ToInt32(drProc["srevision"].ToString().Trim());
					}
					else
					{
						dr["systemid"] = drProc["systemid"].ToString().Trim();
						dr["dllname"] = drProc["dllname"].ToString().Trim();
						dr["datemodify"] = Convert.ToDateTime(drProc["datemodify"]);
						dr["major"] = Convert.ToInt32(drProc["major"].ToString().Trim());
						dr["minor"] = Convert.ToInt32(drProc["minor"].ToString().Trim());
						dr["build"] = Convert.ToInt32(drProc["build"].ToString().Trim());
						dr["revision"] = Convert.ToInt32(drProc["revision"].ToString().Trim());
					}
					
					// append dr to row
					dtDllUpdate.Rows.Add(dr);
				}
			}

			// The two writers share one file per system and each keeps the other's table.
			WriteSystemXml(dsUpdate.Tables["SYSTEMDLL"]);
		}
		#endregion

		#region Button Events
		private void btnSetting_Click(object sender, System.EventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Tab 2 is used to list versions, so the select-all box is hidden and Next becomes the way
		/// back, labelled &lt; Back.
		/// </summary>
		private void ShowVersion()
		{
			this.uTab.Tabs[2].Selected = true;
			this.chkAll.Visible = false;
			LoadGridDllTemp();
			EnableControlButton(false);
			this.btnStop.Visible = false;
			this.btnNext.Text = "< Back";
		}

		#endregion
	}
}
