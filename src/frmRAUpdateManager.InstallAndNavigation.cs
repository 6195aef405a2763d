/*
 * Runs the download-and-install half of a wizard form. A chain of asynchronous HTTP downloads
 * fetches each checked file into a TEMP folder. The files are then copied to a BACKUP folder and
 * moved from TEMP into the system directory named in an INI file. StartDownloadingFiles and
 * OnHttpDone call each other, and the shared index field tracks the position in the check list;
 * when index reaches the count, completion is reported and the Next button becomes "Install Now".
 * The Next and Back buttons switch on the selected tab index to move between wizard pages, and the
 * Fire methods pass progress and errors to any handlers attached to the form's events.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using RAUpdateManager.CodeUpdateLib;
using CodeUpdate.CodeUpdateWS;
using Infragistics.Win.UltraWinGrid;
using System.Threading;
using System.Security.Permissions;
using System.Runtime.Remoting.Messaging;
using CodeUpdate.Ini;
using CodeUpdate.Logfile;

namespace CodeUpdate
{
	public partial class frmRAUpdateManager : System.Windows.Forms.Form
    {
        #region Move To Backup
        /// <summary>
        /// Copies each system-directory file whose name matches a check-list entry into BACKUP,
        /// replacing an earlier copy of the same name. Names are trimmed and compared
        /// case-sensitively, so "A.dll" does not match "a.dll". Any exception is logged and ends
        /// the whole backup, so entries later in the list are not copied.
        /// </summary>
        private void MoveToBackup()
        {
            try
            {
                // The folder is not created here; if it is absent, the first CopyTo throws
                // DirectoryNotFoundException and the catch ends the backup.
                string backupFolder = AppDomain.CurrentDomain.BaseDirectory + "BACKUP\\";
                CLog.WriteToLog("Backup Folder :" + backupFolder);
                DirectoryInfo sysDir = new DirectoryInfo(GetSysPath());
                FileInfo[] sysDll = sysDir.GetFiles("*.dll");
                FileInfo[] sysExe = sysDir.GetFiles("*.exe");
                // The table is read from "<SystemID>.xml" only when the data set does not hold it
                // yet, so data loaded earlier is reused.
                if (!dsASEM.Tables.Contains("SYSTEMDLL"))
                    dsASEM.ReadXml(SystemID + ".xml", XmlReadMode.ReadSchema);
                // Keying on dllname lets Rows.Find look rows up by file name. Setting the key
                // throws if two rows share a dllname, and the catch then logs the error and
                // nothing is backed up.
                dsASEM.Tables["SYSTEMDLL"].PrimaryKey = new DataColumn[] { dsASEM.Tables["SYSTEMDLL"].Columns["dllname"] };
                string[] arFileList = ArrayCheckList();
                for (int f = 0; f < arFileList.Length; f++)
                {
                    string curfilename = arFileList[f];

                    foreach (FileInfo fi1 in sysDll)
                    {
                        if (fi1.Name.Trim() == curfilename.Trim())
                        {
                            // CopyTo without the overwrite flag throws IOException when the target
                            // exists, so the old copy is removed first.
                            if (File.Exists(backupFolder + fi1.Name)) File.Delete(backupFolder + fi1.Name);
                            if (fi1.Name == "InitializedDLL.dll")
                            {
                                CLog.WriteToLog("Backing up " + backupFolder + curfilename);
                                fi1.CopyTo(backupFolder + curfilename);
                            }
                            else
                            {
                                CLog.WriteToLog("Backing up " + backupFolder + curfilename);
                                fi1.CopyTo(backupFolder + curfilename);
                            }
                        }
                    }
                    // Executables are matched against their own listing in the same way, so each
                    // entry finds its file in whichever listing holds its extension.
                    foreach (FileInfo fi1 in sysExe)
                    {
                        if (fi1.Name.Trim() == curfilename.Trim())
                        {
                            if (File.Exists(backupFolder + fi1.Name)) File.Delete(backupFolder + fi1.Name);
                            CLog.WriteToLog("Backing up " + backupFolder + curfilename);
                            fi1.CopyTo(backupFolder + curfilename);
                        }
                    }
                }
            }
            catch (Exception er) { CLog.WriteToLog("Error moving to backup : " + er.Message); }
        }
        #endregion

        #region System Path
        /// <summary>
        /// Reads SystemDirectory from the INI file named by the INI app setting. WinSystemNo "0"
        /// selects section "SYSTEM", and any other value is appended, so "2" reads section
        /// "SYSTEM2". A backslash is always appended so callers can concatenate file names; an
        /// empty value gives a lone backslash.
        /// </summary>
        private string GetSysPath()
        {
            IniFile ini = new IniFile(System.Configuration.ConfigurationSettings.AppSettings["INI"]);
            string sysPath = "";
            if (WinSystemNo == "0")
                sysPath = ini.IniReadValue("SYSTEM", "SystemDirectory");
            else
                sysPath = ini.IniReadValue("SYSTEM" + WinSystemNo, "SystemDirectory");
            return sysPath + "\\";
        }
        #endregion

        #region Move From Temp
        /// <summary>
        /// Installs downloaded files. For each check-list name found in downDir's TEMP folder, it
        /// stamps the SYSTEMDLL row's datemodify with today's date, removes any old copy at the
        /// destination and moves the new file in. InitializedDLL.dll goes to the startup folder,
        /// while other DLLs and all EXEs go to the system directory. An exception is logged and
        /// stops the remaining installs, which leaves later files in TEMP.
        /// </summary>
        private void MoveFromTemp()
        {
            // Declared outside the loop so the quoted path built for unregistering is reused to
            // register the new DLL after the move.
            string cmd = "";
            DirectoryInfo curDir = new DirectoryInfo(downDir + "TEMP\\");
            try
            {
                if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + SystemID))
                    System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + SystemID);

                DirectoryInfo sysDir = new DirectoryInfo(this.GetSysPath());
                CLog.WriteToLog("System Folder :" + sysDir);
                // Unlike MoveToBackup, these listings come from the TEMP download folder rather
                // than from the system directory.
                FileInfo[] sysDll = curDir.GetFiles("*.dll");
                FileInfo[] sysExe = curDir.GetFiles("*.exe");

                // The fallback file here is Assemblies.xml, while MoveToBackup uses
                // "<SystemID>.xml"; the table's contents depend on which load ran first.
                if (!dsASEM.Tables.Contains("SYSTEMDLL"))
                    dsASEM.ReadXml("Assemblies.xml", XmlReadMode.ReadSchema);
                dsASEM.Tables["SYSTEMDLL"].PrimaryKey = new DataColumn[] { dsASEM.Tables["SYSTEMDLL"].Columns["dllname"] };
                // A one-element array reused for every Rows.Find call, matching the single-column
                // primary key.
                object[] dllname = new object[1];

                string[] arFileList = ArrayCheckList();
                for (int f = 0; f < arFileList.Length; f++)
                {
                    string curfilename = arFileList[f];

                    foreach (FileInfo fi1 in sysDll)
                    {
                        if (fi1.Name.Trim() == curfilename.Trim())
                        {
                            dllname[0] = fi1.Name;
                            // Find returns null when no row has this name; the file is still
                            // installed, but no date is recorded.
                            DataRow DR = dsASEM.Tables["SYSTEMDLL"].Rows.Find(dllname);
                            if (DR != null)
                                DR["datemodify"] = DateTime.Today;

                            if (fi1.Name == "InitializedDLL.dll")
                            {
                                // MoveTo throws if the target exists, so the old file is deleted
                                // first.
                                if (File.Exists(Application.StartupPath + "\\" + curfilename))
                                    File.Delete(Application.StartupPath + "\\" + curfilename);
                                CLog.WriteToLog("Updating " + Application.StartupPath + "\\" + curfilename);
                                fi1.MoveTo(Application.StartupPath + "\\" + curfilename);
                                // Blocks the calling thread for 30 seconds after each DLL, so
                                // installing three DLLs takes at least 90 seconds.
                                System.Threading.Thread.Sleep(30000);
                            }
                            else
                            {
                                // With SysRequireReg set, the old DLL is unregistered silently
                                // with regsvr32 /u /s before it is replaced, and the new one is
                                // registered with /s after the move.
                                if (SysRequireReg == true)
                                {
                                    // Quoting keeps a path with spaces as one argument; for
                                    // example, system directory C:\Sys\ and a.dll give
                                    // "C:\Sys\a.dll" in quotes.
                                    cmd = "\"" + sysDir + "" + curfilename + "\"";
                                    Process.Start("regsvr32", cmd + " /u /s");
                                }
                                if (File.Exists(sysDir + "" + curfilename))
                                {
                                    CLog.WriteToLog("File exist, deleting " + sysDir + "" + curfilename);
                                    File.Delete(sysDir + "" + curfilename);
                                }
                                CLog.WriteToLog("Updating " + sysDir + "" + curfilename);
                                fi1.MoveTo(sysDir + "" + curfilename);
                                System.Threading.Thread.Sleep(30000);
                                if (SysRequireReg == true)
                                {
                                    Process.Start("regsvr32", cmd + " /s");
                                }
                            }
                        }
                    }
                    foreach (FileInfo fi1 in sysExe)
                    {
                        if (fi1.Name.Trim() == curfilename.Trim())
                        {
                            dllname[0] = fi1.Name;
                            DataRow DR = dsASEM.Tables["SYSTEMDLL"].Rows.Find(dllname);
                            if (DR != null)
                                DR["datemodify"] = DateTime.Today;

                            // Before an EXE is replaced, each running process with the same name
                            // is killed once the user acknowledges the message. WaitForExit holds
                            // the install until the process has ended, so the delete below is not
                            // blocked by that process.
                            Process[] proc = Process.GetProcesses();
                            for (int i = 0; i < proc.Length; i++)
                            {
                                // Removing the last four characters strips ".exe", so "Tool.exe"
                                // matches process "Tool"; the comparison is case-sensitive.
                                if (proc[i].ProcessName.Trim().Equals(fi1.Name.Substring(0, fi1.Name.Length - 4)))
                                {
                                    MessageBox.Show(proc[i].ProcessName + " application will be closed in order to install the new version.",
                                        sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    proc[i].Kill();
                                    proc[i].WaitForExit();
                                }
                            }
                            if (File.Exists(sysDir + "" + curfilename))
                            {
                                CLog.WriteToLog("File exist, deleting " + sysDir + "" + curfilename);
                                File.Delete(sysDir + "" + curfilename);
                            }
                            CLog.WriteToLog("Updating " + sysDir + "" + curfilename);
                            // Executables get no pause and no registration step after the move.
                            fi1.MoveTo(sysDir + "" + curfilename);
                        }
                    }
                }
            }
            catch (Exception er) { CLog.WriteToLog("Error updating system : " + er.Message); }
        }
        #endregion

        #region Http Method

        /// <summary>
        /// Drives the download chain. While index is below CalCheckList, it starts the download of
        /// entry index and advances index, and OnHttpDone calls back here when that file finishes,
        /// so files download one at a time. Once index reaches the count, it reports completion,
        /// runs CheckSelfNewFiles and, for a system update, switches the Next button.
        /// </summary>
        internal void StartDownloadingFiles()
        {
            this.pBar.Minimum = 0;
            // The maximum is one above the file count; for example, 3 files give a range of 0 to
            // 4, so index never exceeds it.
            this.pBar.Maximum = this.CalCheckList() + 1;

            if (CalCheckList() > this.index)
            {
                // If the list is empty while the count is positive, index advances recursively
                // until it reaches the completion branch. For example, count 2 goes 0→1→2, then
                // completion.
                if (ArrayCheckList().Length > 0)
                {
                    StartHttpDownload(ArrayCheckList()[index], URLAsm);
                    // Index advances after the download is started, so the next call picks the
                    // following entry.
                    this.index++;
                }
                else
                {
                    this.index++;
                    this.StartDownloadingFiles();
                }
            }
            else
            {
                FireOnWsProceesStatusEvent(true, "Process Completed Successfully.");
                CheckNewAssemblies.CheckSelfNewFiles();

                if (SystemUpdate == true)
                {
                    ChangeNextLbl CallChangeNextLbl = new ChangeNextLbl(ChangeBtnNext);
                    // Invoke runs ChangeBtnNext on the thread that owns the form, since this
                    // method is also reached from the download's completion handler.
                    this.Invoke(CallChangeNextLbl, new object[] { });
                }
            }
        }

		/// <summary>
		/// Creates a new downloader for each file and builds the URL as base/SystemID/filename; for
		/// example, base "B", SystemID "S1" and file "a.dll" give "B/S1/a.dll". The counters are
		/// reset so the progress percentage covers only this file.
		/// </summary>
		private void StartHttpDownload(string filename, string downloadUrl)
		{
			http = new RAUpdateManager.CodeUpdateLib.HttpDownAsyn();
			http.URL = downloadUrl + "/" + SystemID + "/" + filename;
			http.OnHttpError   += new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnHttpError);
			http.OnHttpDone    += new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnHttpDone);
			http.OnReceiveData += new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnReciveHttpData);
			http.OnReceiveHttpResponse += new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnReceiveHttpResponse);

            if (!System.IO.Directory.Exists(downDir + "TEMP"))
                System.IO.Directory.CreateDirectory(downDir + "TEMP");
            http.DownloadPath = downDir + "TEMP\\";
            nTotal = 0;
			nContentLen = 0;
			FireOnHttpFileStartDownloadEvent(filename);
			http.StartDownload();
		}

		/// <summary>
		/// Adds the received bytes to a running total and reports nTotal/nContentLen*100, rounded
		/// by Convert.ToInt32 and capped at 100. For example, 512 of 2048 bytes gives 25. While the
		/// content length is unknown (0), it reports 0.
		/// </summary>
		internal void OnReciveHttpData(object sender, RAUpdateManager.CodeUpdateLib.HttpEventArgs e)
		{
			nTotal = nTotal+e.ByteRecv;
			double percent = nContentLen > 0 ? (((double)nTotal/nContentLen) * 100) : 0;
			int value = Convert.ToInt32(percent);
			if(value > 100)value = 100;
			FireOnHttpReceiveFileEvent(value);
		}

        /// <summary>
        /// The download is written as name + ".jdw"; here any existing file with the final name is
        /// removed and the partial file is renamed. A failed rename only stores its message in
        /// _errormsg, and the chain still moves on to the next file.
        /// </summary>
        public virtual void OnHttpDone(object sender, RAUpdateManager.CodeUpdateLib.HttpEventArgs e)
		{
			try
			{
                if (File.Exists(downDir + "TEMP\\" + http.FileName))
                    File.Delete(downDir + "TEMP\\" + http.FileName);
                File.Move(downDir + "TEMP\\" + http.FileName + ".jdw", downDir + "TEMP\\" + http.FileName);
			}
			catch(Exception e1)
			{
				_errormsg = e1.Message;
			}
			// Set before PerformStepPBar runs, so that only this file's grid row is marked
			// Downloaded.
			GlobalFilename = http.FileName;
			FireOnHttpFileDownloadedEvent(http.FileName);
			// CloseHttp sets http to null, so FileName has to be read before this call.
			CloseHttp();

            if (SystemUpdate == true)
            {
                this.Invoke(new PerformProgressBar(PerformStepPBar));
            }

            nFileCount++;
            // Continues the chain with the next entry, or finishes it if this was the last one.
            StartDownloadingFiles();
		}

		/// <summary>
		/// An error ends the chain: the downloader is closed and StartDownloadingFiles is not
		/// called, so the remaining files are not fetched. The message stays in _errormsg.
		/// </summary>
		internal void OnHttpError(object sender, RAUpdateManager.CodeUpdateLib.HttpEventArgs e)
		{
			FireOnHttpErrorEvent(e.SockMsg);
			_errormsg = e.SockMsg;
            CloseHttp();
		}
		#endregion

		#region End Downloading Files
		/// <summary>
		/// Completion callback for a deleTask started with BeginInvoke. EndInvoke rethrows any
		/// exception raised by the task, and that exception is reported as a failure status.
		/// </summary>
		internal  void OnEndDownloadingFiles(IAsyncResult ar) 
		{ 
			try
			{
				// The AsyncResult cast gives access to the delegate that was invoked, so its
				// EndInvoke can be called.
				AsyncResult ar1 = (AsyncResult)ar; 
				deleTask delB = (deleTask)ar1.AsyncDelegate; 
				delB.EndInvoke(ar); 
				FireOnWsProceesStatusEvent(true,"Process successfully completed."); 
			}
			catch(Exception e)
			{
				FireOnWsProceesStatusEvent(false,"Error in Process " + e.Message);
			}
		}
		#endregion

		#region HttpReceiveResponse 
		internal  void OnReceiveHttpResponse(object sender,RAUpdateManager.CodeUpdateLib.HttpEventArgs e)
		{ 
			// Becomes the denominator for the percentages in OnReciveHttpData.
			nContentLen = e.CurrentContentLen; 
		}
		#endregion

        /// <summary>
        /// Stops the downloader, detaches the done and error handlers and drops the reference. When
        /// http is already null, the call does nothing.
        /// </summary>
        internal void CloseHttp()
        {
            if (http != null)
            {
                http.StopDownload();
                http.OnHttpError -= new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnHttpError);
                http.OnHttpDone -= new RAUpdateManager.CodeUpdateLib.CommonDelegate(OnHttpDone);
                http = null;
            }
        }


		#region UltraTab Control

		/// <summary>
		/// Runs the handler for the current tab; tabs 4 and 5 both run BtnNextTab5. Afterwards, the
		/// navigation buttons are enabled only when the newly selected tab is not 0, 4 or 5 and the
		/// option is none of VIEWVERSION, SYSTEMUPDATE or UPDATECODE.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			switch(this.uTab.SelectedTab.Index) 
			{
				case 0: BtnNextTab0();break;
				case 1: BtnNextTab1();break;
				case 2: BtnNextTab2();break;
				case 3: BtnNextTab3();break;
                case 4: BtnNextTab5(); break;
                case 5: BtnNextTab5(); break;
			}

            // The tab index is read again here, after the handler may have changed the selected
            // tab.
            if ((!this.uTab.SelectedTab.Index.Equals(0) && !SelectOption().Equals("VIEWVERSION") && !SelectOption().Equals("SYSTEMUPDATE")) && !SelectOption().Equals("UPDATECODE"))
            {
                if (this.uTab.SelectedTab.Index.Equals(5))
                {
                    EnableControlButton(false);
                }
                else if (this.uTab.SelectedTab.Index.Equals(4))
                {
                    EnableControlButton(false);
                }
                else
                {
                    EnableControlButton(true);
                }

            }

		}

		private void BtnNextTab0()
		{
			CheckOptionVal();	
		}

		/// <summary>
		/// With retrieve checked, it records the force flag and, if CheckRecord passes, fetches
		/// from the web service for the chosen option; otherwise it goes to the finish page.
		/// Without retrieve, it loads local data and jumps to tab 2 with the caption "Update".
		/// </summary>
		private void BtnNextTab1()
		{
            if (chkRetrieve.Checked == true)
            {
                bForceUpdate = chkForceUpdate.Checked;
                if (CheckRecord())
                {
                    lCallWebservice = true;
                    switch (SelectOption())
                    {
                        case "UPDATECODE": this.CallWebService(); break;
                        case "SYSTEMUPDATE": this.WSCheckAssemblies(); break;
                        default: break;
                    }
                }
                else
                {
                    SetFinishPage();
                }
            }
            else
            {
                switch (SelectOption())
                {
                    // Marks that the grid came from local data rather than from the web service.
                    case "UPDATECODE": lCallWebservice = false; LoadGridLocal(downCodeDir); break;
                    case "SYSTEMUPDATE": this.LoadGridDllTemp(); break;
                    default: break;
                }

                btnNext.Text = "Update";
                this.uTab.Tabs[2].Selected = true;
                EnableControlButton(false);
            }
            EnableControlButton(false);
		}

        /// <summary>
        /// True only when the file named by the INI app setting exists.
        /// </summary>
        public bool CheckINI()
        {
            if (System.IO.File.Exists(System.Configuration.ConfigurationSettings.AppSettings["INI"]))
                return true;
            else
                return false;
        }

		/// <summary>
		/// The button caption chooses the path: "Next &gt;" starts a download first, while any
		/// other caption, such as the "Update" set by BtnNextTab1 or "Install Now", installs
		/// straight away.
		/// </summary>
		private void BtnNextTab2()
		{
            string option = SelectOption();
            if(option != null)
            {
                switch(option)
                {
                   case "VIEWVERSION":
                        uTab.Tabs[0].Selected = true;
                        btnNext.Text = "Next >";
                        EnableControlButton(false);
                        break;
                    case "UPDATECODE":
                        if (btnNext.Text.Equals("Next >"))
                        {
                            if (CheckSelection())
                            {
                                EnableControlDownload(true);
                                if (chkRetrieve.Checked == true)
                                    this.DownloadCodeFromHost();
                                else
                                {
                                    this.UpdateFromLocalXML();
                                    SetFinishPage();
                                }
                            }
                        }
                        else if (CheckSelection())
                        {
                            UpdateFromLocalXML();
                            SetFinishPage();
                        }
                         break;
                    case "SYSTEMUPDATE":
                        if (btnNext.Text.Equals("Next >"))
                        {
                            if (CheckSelection())
                            {
                                EnableControlDownload(true);
                                btnNext.Enabled = false;
                                btnNext.Text = "Wait";
                                ugGrid.Enabled = false;
                                lblUpdateMsg.Text = "Please wait, download in progress ...";
                                lblUpdateMsg.Visible = true;

                                // Points downDir at the base directory, so StartHttpDownload
                                // writes into the TEMP folder checked below.
                                downDir = AppDomain.CurrentDomain.BaseDirectory + @"\";
                                DirectoryInfo curDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"\TEMP\");
                                if (!curDir.Exists) curDir.Create();
                                // Only the counts are compared, not the names: if TEMP holds as
                                // many files as there are checked entries, the download is
                                // skipped. An empty GlobalFilename then makes PerformStepPBar mark
                                // every checked row as Downloaded.
                                if (curDir.GetFiles().Length == CalCheckList())
                                {
                                    MessageBox.Show("The record had been downloaded.",
                                        sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    GlobalFilename = "";
                                    this.Invoke(new PerformProgressBar(PerformStepPBar));
                                    this.Invoke(new ChangeNextLbl(ChangeBtnNext));
                                }
                                else
                                {
                                    if (chkRetrieve.Checked == true)
                                    {
                                        // SystemUpdate makes OnHttpDone advance the progress bar,
                                        // and makes completion switch the button to "Install Now".
                                        SystemUpdate = true;
                                        StartDownloadingFiles();
                                    }
                                    else
                                    {
                                        this.UpdateNewDll();
                                        SetFinishPage();
                                    }
                                }
                            }
                        }
                        else if (CheckSelection())
                        {
                            this.UpdateNewDll();
                            SetFinishPage();
                        }
                        break;
                }
            }
		}

		private void BtnNextTab3()
		{
            this.UpdateFromLocalXML();
  		}

		private void BtnNextTab4()
		{
			// Runs CheckOptionVal3 and then selects tab 5.
			this.CheckOptionVal3();
            this.uTab.Tabs[5].Selected = true;
  		}

		private void BtnNextTab5()
		{

            // At least one row must be selected in ugSystem; otherwise the user is told to pick
            // one and nothing else happens.
            if (ugSystem.Selected.Rows.Count > 0)
            {
                this.CheckOptionVal2();
            }
            else
            {
                MessageBox.Show("Please select system to update",
                    sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
  		}

		#endregion
        
        #region UltraTab Back
		/// <summary>
		/// Back from tab 0 goes to tab 4 and from tab 1 to tab 0, and each of the others moves back
		/// one tab; the buttons are disabled whenever tab 0 ends up selected.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
            switch (this.uTab.SelectedTab.Index)
			{
				case 0:	BtnBackTab0();EnableControlButton(false);break;
				case 1:	BtnBackTab1();break;
				case 2:	BtnBackTab2();break;
                case 3: BtnBackTab3(); break;
           }

            if (this.uTab.SelectedTab.Index.Equals(0))
                EnableControlButton(false);

		}

		private void BtnBackTab0()
		{
            this.uTab.Tabs[4].Selected = true;

		}

		private void BtnBackTab1()
		{
            this.uTab.Tabs[0].Selected = true;
		}

		private void BtnBackTab2()
		{
            this.uTab.Tabs[1].Selected = true;
		}

        private void BtnBackTab3()
		{
            this.uTab.Tabs[2].Selected = true;
            // Resets the caption so that BtnNextTab2 treats the next press as the start of a new
            // download.
            btnNext.Text = "Next >";
		}
        #endregion

		#region Cancel Control

		/// <summary>
		/// "Cancel" deletes every file in the XML folder and exits; "Finish" just exits; any other
		/// caption, such as "Install Later", shows the finish page. If the XML folder does not
		/// exist, GetFiles throws DirectoryNotFoundException.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(btnCancel.Text.Equals("Cancel"))
			{
                DirectoryInfo curDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"\XML\");
                if (curDir.GetFiles().Length != 0)
                {
                    FileInfo[] curFiles = curDir.GetFiles();
                    foreach (FileInfo file in curFiles)
                        file.Delete();
                }
				Application.Exit();
			}
			else if(btnCancel.Text.Equals("Finish"))
                Application.Exit();
			else
				SetFinishPage();
		}

        #endregion

        #region Control Event

        private void uTab_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e)
        {

            switch (this.uTab.SelectedTab.Index)
            {
                case 0:
                    break;

                case 1:
                    break;

                case 2:
                    break;
            }

        }

        private void uTab_SelectedTabChanging(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventArgs e)
        {
            // Returns early when no tab is selected, so the Index read below is not done on null.
            if (this.uTab.SelectedTab == null)
                return;

            int x = this.uTab.SelectedTab.Index;
            switch (x)
            {
                case 1: if (!(this.uTab.ActiveTab.Index.Equals(0)) && (lCallWebservice == true))return;break;
            }
        }

        #endregion
        #region Progress Window

        /// <summary>
        /// ShowDialog blocks until DoSomeWork, which runs on a thread-pool thread, calls End on the
        /// window.
        /// </summary>
        private void ShowProgressUI()
        {
            ProgressWindow progressWnd = new ProgressWindow();
            progressWnd.Text = "Connecting...";

            WaitCallback callback = new WaitCallback(DoSomeWork);
            ThreadPool.QueueUserWorkItem(callback, progressWnd);
            progressWnd.ShowDialog();
        }

        /// <summary>
        /// Checks IsComplete every 100 ms. An abort seen before the sleep returns at once; an abort
        /// seen after it asks the user, where Yes keeps polling and No returns. The finally block
        /// closes the window on every exit path.
        /// </summary>
        private void DoSomeWork(object status)
        {
            IProgressCallback progressWnd = status as IProgressCallback;
            try
            {
                while (!IsComplete)
                {
                    if (progressWnd.IsAborting)
                    {
                        return;
                    }
                    Thread.Sleep(100);
                    if (progressWnd.IsAborting)
                    {
                        if (MessageBox.Show(
                            "You are about to disconnect the connection to web service.\nYou want to continue?",
                            sApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            == DialogResult.Yes) IsComplete = false; else return;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Passes over the error without handling it.
            }
            catch (ThreadInterruptedException)
            {
                // Ignores the error.
            }
            finally
            {
                if (progressWnd != null)
                {
                    progressWnd.End();
                }
            }
        }

        #endregion
        #region CallBack


        /// <summary>
        /// Stop is set to the opposite state, so it is usable only while the other controls are
        /// locked.
        /// </summary>
        private void EnableControlCallBack(bool bEnable)
        {
            this.btnNext.Enabled = bEnable;
            this.btnBack.Enabled = bEnable;
            this.btnCancel.Enabled = bEnable;
            this.ugGrid.Enabled = bEnable; btnStop.Enabled = !bEnable;
		}

		private void ShowCallBack(bool bVisible)
		{
            chkAll.Visible = bVisible;
		}

        /// <summary>
        /// With no error, it locks the checkbox column and changes the captions to "Install Now"
        /// and "Install Later"; otherwise it shows the error and exits the application.
        /// </summary>
        private void ChangeBtnNext()
		{
			if(GetErrorMessage.Equals(""))
			{
                this.ugGrid.DisplayLayout.Bands[0].Columns["chkbox"].CellActivation = Activation.Disabled;
                chkAll.Enabled = false;
                this.ugGrid.Enabled = true;
				lblUpdateMsg.Text = "Download completed.";
				lblUpdateMsg.Visible = true;
				btnNext.Text = "Install Now";
                btnNext.Enabled = true;
				btnCancel.Text = "Install Later";
                EnableControlDownload(false);
			}
			else
			{
				MessageBox.Show(GetErrorMessage + "\nApplication will be closed.",
                    sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Application.Exit();
			}
		}

		/// <summary>
		/// Sets the bar to index, which stays at or below the count and so within the maximum of
		/// count plus one. An empty GlobalFilename marks every checked row, and a name marks only
		/// the checked row with that dllname. Matching SYSTEMDLL rows are found by both dllname and
		/// systemid, and AcceptChanges keeps their new status from being left as a pending edit.
		/// </summary>
		private void PerformStepPBar()
		{
            pBar.Value = index;
            foreach (UltraGridRow gridRow in ugGrid.Rows)
            {
                if (GlobalFilename == "")
                {
                    if (gridRow.Cells["chkbox"].Value.Equals(true))
                    {
                        gridRow.Cells["Status"].Value = "Downloaded";
                        foreach (DataRow row in dsASEM.Tables["SYSTEMDLL"].Rows)
                        {
                            if ((row["dllname"].ToString() == gridRow.Cells["dllname"].Value.ToString())
                                && (row["systemid"].ToString() == gridRow.Cells["systemid"].Value.ToString()))
                            {
                                row.BeginEdit();
                                row["Status"] = "Downloaded";
                                row.EndEdit();
                                row.AcceptChanges();
                            }
                        }
                    }
                }
                else
                {
                    if (gridRow.Cells["chkbox"].Value.Equals(true)
                        && ((gridRow.Cells["dllname"].Value).ToString() == GlobalFilename))
                    {
                        gridRow.Cells["Status"].Value = "Downloaded";
                        foreach (DataRow row in dsASEM.Tables["SYSTEMDLL"].Rows)
                        {
                            if ((row["dllname"].ToString() == gridRow.Cells["dllname"].Value.ToString())
                                && (row["systemid"].ToString() == gridRow.Cells["systemid"].Value.ToString()))
                            {
                                row.BeginEdit();
                                row["Status"] = "Downloaded";
                                row.EndEdit();
                                row.AcceptChanges();
                            }
                        }
                    }
                }
            }
            
		}

		#endregion


		#region Public events
	
		internal void FireOnHttpErrorEvent(string Message)
		{
			// Forwards the message to any attached handler and echoes it to the console.
			if(OnHttpErroMessageEvent != null)OnHttpErroMessageEvent(Message);
			System.Console.WriteLine(Message);
		}

		internal void FireOnHttpFileDownloadedEvent(string FileName)
		{
			// Handlers receive the downloader object rather than the file name; the name only goes
			// to the console.
			if(OnHttpFileDownloadedEvent != null)OnHttpFileDownloadedEvent(http);
			System.Console.WriteLine(FileName);
		}

		internal void FireOnHttpFileStartDownloadEvent(string FileName)
		{
			if(OnHttpFileStartDownloadEvent != null)OnHttpFileStartDownloadEvent(http);
			System.Console.WriteLine(FileName);
		}

		internal void FireOnHttpReceiveFileEvent(int bytesReceive)
		{
			if(OnHttpReceiveFileEvent != null)OnHttpReceiveFileEvent(bytesReceive);
			System.Console.WriteLine(bytesReceive.ToString());
		}

		internal void FireOnCheckLocalFileEvent(bool Start,int totalFiles,string Message)
		{
			// None of the three parameters is passed on to the handler.
			if(OnCheckLocalFileEvent != null)OnCheckLocalFileEvent();
		}

		internal void FireOnCheckingFilesEvent(int numFiles)
		{
			if(OnCheckingLocalFileEvent != null)OnCheckingLocalFileEvent(numFiles, null);
		}

		internal void FireOnWsProceesStatusEvent(bool Sucess, string Message)
        {
            // Only http is passed; Sucess and Message are not forwarded. When reached after the
            // last OnHttpDone, CloseHttp has already set http to null, so handlers receive null.
            if (OnWsProceesStatusEvent != null)OnWsProceesStatusEvent(http);
		}


        private void frmRAUpdateManager_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

		#endregion
    }
}
