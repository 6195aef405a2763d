/*
 * Compares local code tables and assembly records with copies fetched from a host, and lists in
 * Infragistics grids what the host has that is newer. For code tables, DownloadCodeFromHost
 * fetches each checked grid row's table through sc. BindCode copies the host timestamps into
 * dsCodeUpdate and puts the form in its update-ready state, and OnCallBackDownload saves each
 * returned table as XML and marks that grid row's status. For assemblies, CheckRecord loads the
 * local per-system XML into dsAnn, pulls ASSEMBLIES.xml over HTTP while a progress dialog is
 * shown, merges host dates and versions by dll name, then asks cs for permission. DtGrid2 defines
 * the columns that BindGridData2 and BindGridData3 fill, and the HTTP handlers share the http,
 * nTotal and nContentLen fields during one download.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using Infragistics.Win.UltraWinGrid;
using CodeUpdate.DBHelper;
using CodeUpdate.Logfile;
using CodeUpdate.ProgressUI;
using RAUpdateManager.CodeUpdateLib;

namespace CodeUpdate
{
	public partial class frmRAUpdateManager:System.Windows.Forms.Form
	{
		/// <summary>
		/// Fetches host data for every checked code table, then hands the collected set to
		/// DownloadCode and switches to the third tab. The first failed fetch shows its error and
		/// stops the loop, so DownloadCode does not run and dsCopy keeps only the tables merged
		/// before it.
		/// </summary>
		private void DownloadCodeFromHost()
		{
            try
            {
                // dsCopy is rebuilt on each call so tables from an earlier run are not merged in a
                // second time.
                dsCopy = new DataSet();
                foreach (UltraGridRow row in ugGrid.Rows)
                {
                    // Only ticked rows are fetched, and the local last_update is sent to
                    // sc.GetHostTB along with the table name.
                    if (Convert.ToBoolean(row.Cells["chkbox"].Value))
                    {
                        string local_lastupdate = row.Cells["last_update"].Value.ToString().Trim();
                        string tablename = row.Cells["tableName"].Value.ToString().Trim();
                        if (!sc.GetHostTB(local_lastupdate, tablename, out errMsg, out dsOpenTb))
                        {
                            MessageBox.Show(errMsg, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // BindCode runs before the merge, so the grid and buttons already reflect
                        // this table. dsOpenTb is overwritten by each GetHostTB call, which is why
                        // its contents are merged into dsCopy straight away.
                        BindCode(dsOpenTb);
                        dsCopy.Merge(dsOpenTb);
                        GlobalFilename = "";
                    }
                }
                // Runs only after every checked table was fetched. Tabs[2] is the third tab
                // because the index is zero-based.
                DownloadCode();
                uTab.Tabs[2].Selected = true;

            }
            catch (Exception ex)
            {
                // IsComplete is set here too, so a failure ends the step the same way BindCode's
                // success does.
                MessageBox.Show("DownloadCodeFromHost " + ex.Message + ex.Source, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                IsComplete = true;
            }
		}

		/// <summary>
		/// Copies the host's last_update for the table in ds into the matching local CODEUPDATE
		/// rows, then puts the form in its update-ready state. Only the first table of ds is used,
		/// and its trimmed name is matched against the tablename column of both dsCodeUpdate and
		/// dsOpenCD. The button and grid changes run even when ds has no tables.
		/// </summary>
		private void BindCode(DataSet ds)
		{
            try
            {
                // ServerLastUpdate and Status are added on first use, so later calls skip the Add,
                // which would otherwise throw on a duplicate column name.
                if (!dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("ServerLastUpdate"))
                    dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("ServerLastUpdate", typeof(DateTime));
                if (!dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("Status"))
                    dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("Status", typeof(string));
                if (ds.Tables.Count > 0)
                {
                    DataRow[] localRows = dsCodeUpdate.Tables["CODEUPDATE"].Select("tablename='" + ds.Tables[0].TableName.Trim() + "'");
                    foreach (DataRow localRow in localRows)
                    {
                        // Every matching host row is assigned in turn, so if two host rows name
                        // the same table, the later one's last_update is kept.
                        foreach (DataRow hostRow in dsOpenCD.Tables["CODEUPDATE"].Select("tablename='" + ds.Tables[0].TableName.Trim() + "'"))
                            localRow["ServerLastUpdate"] = hostRow["last_update"];
                    }
                }
                IsComplete = true;

                // After a fetch, Next and Cancel become update choices. Ticking more tables is
                // blocked by making the check box column read-only and disabling chkAll.
                btnNext.Text = "Update Now";
                btnCancel.Text = "Update Later";
                ugGrid.DisplayLayout.Bands[0].Columns["chkbox"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
                chkAll.Enabled = false;
                EnableControlDownload(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("BindCode " + ex.Message + ex.Source, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                IsComplete = true;
            }
		}

		/// <summary>
		/// Completion callback for an asynchronous host download; the CallbackObj in AsyncState
		/// carries the result set and any error text. Each table is written to downCodeDir as its
		/// name plus .xml with its schema, and the first checked grid row with that table name gets
		/// a status. The file is written whether or not ErrMsg is empty. Exceptions are not shown
		/// here; they are stored back into the callback object's ErrMsg.
		/// </summary>
		private void OnCallBackDownload(IAsyncResult ar)
		{
            try
            {
                string ErrMsg = ((CodeUpdate.DBHelper.CallbackObj)ar.AsyncState).ErrMsg;
                // Working on a copy leaves the callback object's DataSet untouched while tables
                // are written and rebound.
                DataSet ds = ((CodeUpdate.DBHelper.CallbackObj)ar.AsyncState).ds.Copy();

                foreach (System.Data.DataTable table in ds.Tables)
                {
                    string tname = table.TableName.Trim();
                    foreach (UltraGridRow row in ugGrid.Rows)
                    {
                        // Only ticked rows are considered, and the break below stops at the first
                        // one whose table name matches.
                        if (row.Cells["chkbox"].Value.Equals(true))
                        {
                            if (row.Cells["tablename"].Value.ToString().Trim().Equals(tname))
                            {
                                // downCodeDir is joined to the name without a separator, so it has
                                // to end with one.
                                ds.Tables[tname].WriteXml(downCodeDir + tname + ".xml", XmlWriteMode.WriteSchema);
                                if (ErrMsg == "")
                                    row.Cells["Status"].Value = "Downloaded";
                                else
                                    row.Cells["Status"].Value = "Download Failed! " + ErrMsg;
                                break;
                            }
                        }
                    }
                }
                // The same DataSet then updates ServerLastUpdate and the form state through
                // BindCode.
                BindCode(ds);
            }
            catch (Exception ex)
            {
                ((CodeUpdate.DBHelper.CallbackObj)ar.AsyncState).ErrMsg = ex.Message;
            }
            finally { }
		}

		/// <summary>
		/// Refreshes the assembly listing against the host. Returns true only if the local file
		/// loaded, the host list opened, the download was read and cs.RequestPermission granted
		/// access. Any failure shows a message box and returns false. A denied permission shows
		/// sComment as information rather than as an error, after the grid has already been filled.
		/// </summary>
		public bool CheckRecord()
		{
			bool _isValid=true;	
			try
			{
                // The per-system file uses a relative path, so it resolves against the current
                // working directory, while the template copied into it on first run comes from the
                // startup folder.
                if (!File.Exists(SystemID + ".xml"))
                {
                    File.Copy(Application.StartupPath + "\\assemblies.xml", SystemID + ".xml");
                }
                // Clearing first keeps rows from a previous timer run out of the listing.
                // Constraints are turned off so that rows breaking the schema's keys still load.
                dsAnn.Clear();
                dsAnn.EnforceConstraints = false;
                dsAnn.ReadXml(SystemID + ".xml", XmlReadMode.ReadSchema);
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("systemid"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("systemid", typeof(string));

                // cs fills dsCheckRecord first, and the downloaded file below is read into the
                // same DataSet on top of it.
                if (!cs.OpenXMLAssemblies(SystemID, out errMsg, dsCheckRecord))
                {
                    MessageBox.Show(errMsg, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _isValid = false;
                    return _isValid;
                }
                string fileName = "ASSEMBLIES.xml";

                StartXMLHttpDownload(fileName, URLXML);
                // ShowDialog blocks until the progress form closes, so the file is opened only
                // after that. If the file is not there, opening it throws and control goes to the
                // catch below.
                fpbar.ShowDialog();

                // FileShare.ReadWrite lets the file open even while another handle still has it
                // open for writing. The finally closes the stream whether or not ReadXml succeeds.
                FileStream _file = new FileStream(downDir + @"XML\" + fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                try
                {
                    dsCheckRecord.ReadXml(_file);
                }
                finally
                {
                    _file.Close();
                }
                // ugListing is filled before the permission check, so the listing is shown even
                // when access is refused.
                BindDsDataAssemblies2(dsCheckRecord);

                if (!cs.RequestPermission(AgendCode, SerialNo, SystemID, out errMsg, out sComment))
                {
                    MessageBox.Show(sComment, sApplicationName, MessageBoxButtons.OK,MessageBoxIcon.Information);
                    _isValid = false;
                }
                
				return _isValid;
			}
			catch(Exception exp)
			{
				System.Windows.Forms.MessageBox.Show(exp.Message,sApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error);
				_isValid = false;
				return _isValid;
			}
		}

        /// <summary>
        /// Copies host dates and version numbers from ds into the matching local SYSTEMDLL rows of
        /// dsAnn by trimmed dllname, then binds the result to ugListing. Returns without binding or
        /// setting IsComplete when dsAnn is empty or ds has no SYSTEMDLL table. Every local row is
        /// compared with every host row; local rows with no match keep an empty ServerLastUpdate
        /// and are left out of the grid.
        /// </summary>
        private void BindDsDataAssemblies2(DataSet ds)
        {
            try
            {
                if (dsAnn.Tables.Count == 0)
                    return;
                if (!ds.Tables.Contains("SYSTEMDLL"))
                    return;
                // Missing columns are added so the assignments below have targets.
                // DataColumnCollection name lookups ignore case when only one column matches, so
                // the systemid column added in CheckRecord already satisfies the SystemID check.
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("ServerLastUpdate"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("ServerLastUpdate", typeof(DateTime));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("Path"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("Path", typeof(string));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("SystemID"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("SystemID", typeof(string));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("major"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("major", typeof(string));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("minor"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("minor", typeof(string));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("build"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("build", typeof(string));
                if (!dsAnn.Tables["SYSTEMDLL"].Columns.Contains("revision"))
                    dsAnn.Tables["SYSTEMDLL"].Columns.Add("revision", typeof(string));

                

                foreach (DataRow r in dsAnn.Tables["SYSTEMDLL"].Rows)
                {
                    foreach (DataRow n in ds.Tables["SYSTEMDLL"].Rows)
                    {
                        if (r["dllname"].ToString().Trim() != n["dllname"].ToString().Trim())
                        {
                            
                            continue;
                        }
                        else
                        {
                            // The host's datemodify becomes ServerLastUpdate locally, and the
                            // host's version parts overwrite the local major to revision values.
                            // Names match after trimming, so a local "a.dll " pairs with a host
                            // "a.dll". If the host has duplicate names, the last match wins.
                            r["ServerLastUpdate"] = n["datemodify"];
                            r["SystemID"] = n["SystemID"];
                            r["major"] = n["major"];
                            r["minor"] = n["minor"];
                            r["build"] = n["build"];
                            r["revision"] = n["revision"];
                            
                        }
                    }
                }
                BindGridData2(dsAnn.Tables["SYSTEMDLL"], "SYSTEMUPDATE", true);
                IsComplete = true;
            }
            catch (Exception e)
            {
                // Errors show the message, stack trace and source; IsComplete is left unchanged on
                // this path.
                System.Windows.Forms.MessageBox.Show(e.Message + e.StackTrace + e.Source, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same merge as BindDsDataAssemblies2, but against dsSys and bound to ugSystem, copying
        /// only the host date and SystemID. BindGridData3 still reads major, minor, build and
        /// revision from each row, so dsSys's SYSTEMDLL table must already have those columns or
        /// the indexer throws into the catch here.
        /// </summary>
        private void BindDsDataAssemblies3(DataSet ds)
        {
            try
            {
                if (dsSys.Tables.Count == 0)
                    return;
                if (!ds.Tables.Contains("SYSTEMDLL"))
                    return;
                if (!dsSys.Tables["SYSTEMDLL"].Columns.Contains("ServerLastUpdate"))
                    dsSys.Tables["SYSTEMDLL"].Columns.Add("ServerLastUpdate", typeof(DateTime));
                if (!dsSys.Tables["SYSTEMDLL"].Columns.Contains("Path"))
                    dsSys.Tables["SYSTEMDLL"].Columns.Add("Path", typeof(string));
                if (!dsSys.Tables["SYSTEMDLL"].Columns.Contains("SystemID"))
                    dsSys.Tables["SYSTEMDLL"].Columns.Add("SystemID", typeof(string));

                foreach (DataRow r in dsSys.Tables["SYSTEMDLL"].Rows)
                {
                    foreach (DataRow n in ds.Tables["SYSTEMDLL"].Rows)
                    {
                        if (r["dllname"].ToString().Trim() != n["dllname"].ToString().Trim())
                        {

                            continue;
                        }
                        else
                        {
                            r["ServerLastUpdate"] = n["datemodify"];
                            r["SystemID"] = n["SystemID"];
                            

                        }
                    }
                }
                BindGridData3(dsSys.Tables["SYSTEMDLL"], "SYSTEMUPDATE", true);
                IsComplete = true;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message + e.StackTrace + e.Source, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Builds a fresh GRIDTB table with the DtGrid2 layout, fills it from dt and binds it to
        /// ugListing, replacing the previous data source. Only the SYSTEMUPDATE module adds rows;
        /// any other module gives the grid an empty table. In web mode a row is listed only when
        /// its host date is later than its local datemodify, unless bForceUpdate is set; then every
        /// row with a host date is listed.
        /// </summary>
        private void BindGridData2(DataTable dt, string sModule, bool lWeb)
        {
            DataTable dtGrid = new DataTable("GRIDTB");

            DtGrid2(sModule, lWeb, ref dtGrid);
            foreach (DataRow dr in dt.Rows)
            {
                if (sModule.Equals("SYSTEMUPDATE"))
                {
                    if (lWeb)
                    {
                        // DBNull converts to an empty string, so rows the host merge never matched
                        // are skipped before any date conversion.
                        if (dr["ServerLastUpdate"].ToString().Equals(""))
                            continue;
                        if (!bForceUpdate)
                        {
                            // The test is strictly later: a host date one day after datemodify
                            // lists the row, and an equal date does not. An empty datemodify
                            // throws here, and the caller's catch reports it.
                            if (Convert.ToDateTime(dr["ServerLastUpdate"]) > Convert.ToDateTime(dr["datemodify"]))
                            {
                                DataRow row = dtGrid.NewRow();
                                row["systemid"] = dr["systemid"];
                                row["dllname"] = dr["dllname"];
                                row["major"] = dr["major"];
                                row["minor"] = dr["minor"];
                                row["build"] = dr["build"];
                                row["revision"] = dr["revision"];
                                row["datemodify"] = dr["datemodify"];
                                row["ServerLastUpdate"] = dr["ServerLastUpdate"];
                                dtGrid.Rows.Add(row);
                            }
                        }
                        else
                        {
                            DataRow row = dtGrid.NewRow();
                            row["systemid"] = dr["systemid"];
                            row["dllname"] = dr["dllname"];
                            row["major"] = dr["major"];
                            row["minor"] = dr["minor"];
                            row["build"] = dr["build"];
                            row["revision"] = dr["revision"];
                            row["datemodify"] = dr["datemodify"];
                            row["ServerLastUpdate"] = dr["ServerLastUpdate"];
                            dtGrid.Rows.Add(row);
                        }
                    }
                    else
                    {
                        // Local mode copies dllversion and dlldate instead of the two date
                        // columns, matching the non-web layout of DtGrid2. Neither branch fills
                        // the l-prefixed columns.
                        DataRow row = dtGrid.NewRow();
                        row["systemid"] = dr["systemid"];
                        row["dllname"] = dr["dllname"];
                        row["major"] = dr["major"];
                        row["minor"] = dr["minor"];
                        row["build"] = dr["build"];
                        row["revision"] = dr["revision"];
                        row["dllversion"] = dr["dllversion"];
                        row["dlldate"] = dr["dlldate"];
                        dtGrid.Rows.Add(row);
                    }
                }

            }
            ugListing.DataSource = dtGrid;
            ugListing.DataBind();
        }

        /// <summary>
        /// Works like BindGridData2 without the bForceUpdate path, so in web mode only rows whose
        /// host date is later than datemodify are listed. The table is bound to ugSystem.
        /// </summary>
        private void BindGridData3(DataTable dt, string sModule, bool lWeb)
        {
            DataTable dtGrid = new DataTable("GRIDTB");

            DtGrid2(sModule, lWeb, ref dtGrid);
            foreach (DataRow dr in dt.Rows)
            {
                if (sModule.Equals("SYSTEMUPDATE"))
                {
                    if (lWeb)
                    {
                        if (dr["ServerLastUpdate"].ToString().Equals(""))
                            continue;
                        
                        if (Convert.ToDateTime(dr["ServerLastUpdate"]) > Convert.ToDateTime(dr["datemodify"]))
                        {
                            DataRow row = dtGrid.NewRow();
                            row["systemid"] = dr["systemid"];
                            row["dllname"] = dr["dllname"];
                            row["major"] = dr["major"];
                            row["minor"] = dr["minor"];
                            row["build"] = dr["build"];
                            row["revision"] = dr["revision"];
                            row["datemodify"] = dr["datemodify"];
                            row["ServerLastUpdate"] = dr["ServerLastUpdate"];
                            dtGrid.Rows.Add(row);
                        }
                        
                    }
                    else
                    {
                        DataRow row = dtGrid.NewRow();
                        row["systemid"] = dr["systemid"];
                        row["dllname"] = dr["dllname"];
                        row["major"] = dr["major"];
                        row["minor"] = dr["minor"];
                        row["build"] = dr["build"];
                        row["revision"] = dr["revision"];
                        row["dllversion"] = dr["dllversion"];
                        row["dlldate"] = dr["dlldate"];
                        dtGrid.Rows.Add(row);
                    }
                }

            }
            ugSystem.DataSource = dtGrid;
            ugSystem.DataBind();
        }

        /// <summary>
        /// Adds the columns for the given module and mode to dtG, which is changed in place even
        /// though it is passed by ref. For CODEUPDATE the two modes differ only in ServerLastUpdate
        /// versus FileDateTime. SYSTEMUPDATE shares ten string columns, then adds datemodify and
        /// ServerLastUpdate for web, or dllversion and dlldate for local. An unknown module adds
        /// nothing, and calling this twice on the same table throws on the duplicate column names.
        /// </summary>
        private void DtGrid2(string sModule, bool lWeb, ref DataTable dtG)
        {
            switch (sModule)
            {
                case "CODEUPDATE":
                    {
                        if (lWeb)
                        {
                            dtG.Columns.Add("systemid", typeof(string));
                            dtG.Columns.Add("tablename", typeof(string));
                            dtG.Columns.Add("tabledesc", typeof(string));
                            dtG.Columns.Add("last_update", typeof(DateTime));
                            dtG.Columns.Add("ServerLastUpdate", typeof(DateTime));
                            dtG.Columns.Add("Status", typeof(string));
                        }
                        else
                        {
                            dtG.Columns.Add("systemid", typeof(string));
                            dtG.Columns.Add("tablename", typeof(string));
                            dtG.Columns.Add("tabledesc", typeof(string));
                            dtG.Columns.Add("last_update", typeof(DateTime));
                            dtG.Columns.Add("FileDateTime", typeof(DateTime));
                            dtG.Columns.Add("Status", typeof(string));
                        }
                        break;
                    }
                case "SYSTEMUPDATE":
                    {
                        if (lWeb)
                        {
                            dtG.Columns.Add("systemid", typeof(string));
                            dtG.Columns.Add("dllname", typeof(string));
                            dtG.Columns.Add("lmajor", typeof(string));
                            dtG.Columns.Add("lminor", typeof(string));
                            dtG.Columns.Add("lbuild", typeof(string));
                            dtG.Columns.Add("lrevision", typeof(string));
                            dtG.Columns.Add("major", typeof(string));
                            dtG.Columns.Add("minor", typeof(string));
                            dtG.Columns.Add("build", typeof(string));
                            dtG.Columns.Add("revision", typeof(string));
                            dtG.Columns.Add("datemodify", typeof(DateTime));
                            dtG.Columns.Add("ServerLastUpdate", typeof(DateTime));
                        }
                        else
                        {
                            dtG.Columns.Add("systemid", typeof(string));
                            dtG.Columns.Add("dllname", typeof(string));
                            dtG.Columns.Add("lmajor", typeof(string));
                            dtG.Columns.Add("lminor", typeof(string));
                            dtG.Columns.Add("lbuild", typeof(string));
                            dtG.Columns.Add("lrevision", typeof(string));
                            dtG.Columns.Add("major", typeof(string));
                            dtG.Columns.Add("minor", typeof(string));
                            dtG.Columns.Add("build", typeof(string));
                            dtG.Columns.Add("revision", typeof(string));
                            dtG.Columns.Add("dllversion", typeof(string));
                            dtG.Columns.Add("dlldate", typeof(DateTime));
                        }



                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Each tick reruns the whole CheckRecord sequence, including the modal progress dialog and
        /// any message boxes, and discards its result.
        /// </summary>
        private void check_timer_Tick(object sender, System.EventArgs e)
        {
            CheckRecord();
        }
        /// <summary>
        /// Restores the window from the tray icon and gives it focus.
        /// </summary>
        private void notifyIcon2_MouseDoubleClick_1(object sender, MouseEventArgs e)
        {
            WindowState = FormWindowState.Normal;
            Show();
            this.Focus();
        }
        /// <summary>
        /// Restores the window when the alert's link is clicked, without the Focus call the tray
        /// handler makes.
        /// </summary>
        private void ultraDesktopAlert1_DesktopAlertLinkClicked(object sender, Infragistics.Win.Misc.DesktopAlertLinkClickedEventArgs e)
        {
            WindowState = FormWindowState.Normal;
            Show();
        }

        /// <summary>
        /// Styles ugListing and arranges its columns under three header groups, with the
        /// notification caption over the dll name. It looks up systemID, dllname, datemodify and
        /// ServerLastUpdate, which the web SYSTEMUPDATE layout from DtGrid2 provides.
        /// </summary>
        private void ugListing_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            ugListing.DisplayLayout.AutoFitColumns = true;
            ugListing.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
            ugListing.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            ugListing.DisplayLayout.Override.RowAlternateAppearance.BackColor = Color.WhiteSmoke;
            ugListing.DisplayLayout.Appearance.BackColor = Color.White;
            ugListing.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            ugListing.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            ugListing.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
            ugListing.DisplayLayout.Override.BorderStyleRowSelector = Infragistics.Win.UIElementBorderStyle.None;
            ugListing.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Free;
            ugListing.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;

            Infragistics.Win.UltraWinGrid.UltraGridBand band = e.Layout.Bands[0];

            // Groups are cleared before being rebuilt, since this handler runs again each time
            // ugListing gets a new data source.
            band.Groups.Clear();

            band.Groups.Add("SystemID");
            band.Groups.Add("Tablename");
            band.Groups.Add("LastUpdate");

            band.Groups["SystemID"].Header.Caption = "";
            band.Groups["Tablename"].Header.Caption = " NEW NOTIFICATION ALERT";
            band.Groups["LastUpdate"].Header.Caption = "";

            band.Groups["SystemID"].Columns.Add(band.Columns["systemID"]);
            band.Groups["Tablename"].Columns.Add(band.Columns["dllname"]);
            band.Groups["LastUpdate"].Columns.Add(band.Columns["datemodify"]);
            band.Groups["LastUpdate"].Columns.Add(band.Columns["ServerLastUpdate"]);

            e.Layout.Bands[0].Columns["SystemID"].Header.Caption = "SystemID";
            e.Layout.Bands[0].Columns["dllname"].Header.Caption = "Dll Name";
            e.Layout.Bands[0].Columns["datemodify"].Header.Caption = "Local";
            e.Layout.Bands[0].Columns["ServerLastUpdate"].Header.Caption = "Host";

            e.Layout.Bands[0].Columns["dllname"].Width = 160;
            e.Layout.Bands[0].Columns["datemodify"].Width = 100;
            // Both date columns show the day, the abbreviated month name and a four-digit year,
            // centred and read-only.
            e.Layout.Bands[0].Columns["datemodify"].Format = "dd/MMM/yyyy";
            e.Layout.Bands[0].Columns["datemodify"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ugListing.DisplayLayout.Bands[0].Columns["datemodify"].CellAppearance.TextHAlign = Infragistics.Win.HAlign.Center;

            e.Layout.Bands[0].Columns["ServerLastUpdate"].Width = 100;
            e.Layout.Bands[0].Columns["ServerLastUpdate"].Format = "dd/MMM/yyyy";
            e.Layout.Bands[0].Columns["ServerLastUpdate"].CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ugListing.DisplayLayout.Bands[0].Columns["ServerLastUpdate"].CellAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
        }

        /// <summary>
        /// Starts an asynchronous download of downloadUrl/filename into the XML folder under
        /// downDir, using a new HttpDownAsyn held in http. The four handlers drive progress,
        /// completion and errors. nTotal and nContentLen are reset so each file's percentage starts
        /// from zero.
        /// </summary>
        private void StartXMLHttpDownload(string filename, string downloadUrl)
        {
            http = new HttpDownAsyn();

            http.URL = downloadUrl + "/" + filename;

            http.OnHttpError += new CommonDelegate(OnHttpError2);
            http.OnHttpDone += new CommonDelegate(OnHttpDone2);
            http.OnReceiveData += new CommonDelegate(OnReciveHttpData2);
            http.OnReceiveHttpResponse += new CommonDelegate(OnReceiveHttpResponse2);

            // The folder is created before DownloadPath is set so the download has somewhere to
            // write.
            if (!Directory.Exists(downDir + @"XML"))
                Directory.CreateDirectory(downDir + @"XML");
            http.DownloadPath = downDir + @"XML\";

            nTotal = 0;
            nContentLen = 0;
            FireOnHttpFileStartDownloadEvent(filename);

            http.StartDownload();
        }

        /// <summary>
        /// Adds each chunk to nTotal and reports it as a whole percentage of the length stored by
        /// OnReceiveHttpResponse2. For example, 500 of 2000 bytes gives 0.25 and reports 25. An
        /// unknown length of zero reports 0, and the cap holds any overshoot at 100.
        /// </summary>
        internal void OnReciveHttpData2(object sender, HttpEventArgs e)
        {
            nTotal += e.ByteRecv;
            double per = nContentLen > 0 ? (double)nTotal / nContentLen : 0;
            int n = Convert.ToInt32(per * 100);
            if (n > 100)
                n = 100;
            FireOnHttpReceiveFileEvent(n);
        }

        /// <summary>
        /// Runs when the HTTP download finishes. The data arrives in a file with a .jdw suffix,
        /// which then replaces any earlier file of the same name. A failed delete or rename is only
        /// recorded in _errormsg; the downloaded event and the next download still follow.
        /// </summary>
        public virtual void OnHttpDone2(object sender, HttpEventArgs e)
        {
            try
            {
                if (File.Exists(downDir + @"XML\" + http.FileName))
                    File.Delete(downDir + @"XML\" + http.FileName);

                File.Move(downDir + @"XML\" + http.FileName + ".jdw",
                    downDir + @"XML\" + http.FileName);
            }
            catch (System.Exception e2)
            {
                _errormsg = e2.Message;
            }
            // http.FileName is read before CloseHttp2 sets http to null, so this order has to
            // stay.
            FireOnHttpFileDownloadedEvent(http.FileName);
            CloseHttp2();
            nFileCount++;

            //download files
            StartDownloadingFiles();
        }

        /// <summary>
        /// Reports the socket message, keeps it in _errormsg and releases the downloader. Unlike
        /// OnHttpDone2, it neither counts the file nor starts further downloads.
        /// </summary>
        internal void OnHttpError2(object sender, HttpEventArgs e)
        {
            FireOnHttpErrorEvent(e.SockMsg);
            _errormsg = e.SockMsg;
            CloseHttp2();
        }

        /// <summary>
        /// Completion callback for a deleTask started with BeginInvoke. The delegate is recovered
        /// from the AsyncResult, and EndInvoke finishes the call and rethrows any exception the
        /// task threw, which is reported as a failed status.
        /// </summary>
        internal void OnEndDownloadingFiles2(IAsyncResult ar)
        {
            try
            {
                AsyncResult result = (AsyncResult)ar;
                deleTask del = (deleTask)result.AsyncDelegate;
                del.EndInvoke(ar);
                FireOnWsProceesStatusEvent(true, "Process successfully completed.");
            }
            catch (Exception e)
            {
                FireOnWsProceesStatusEvent(false, "Error in Process " + e.Message);
            }
        }

        /// <summary>
        /// The reported content length becomes the divisor that OnReciveHttpData2 uses for
        /// percentages.
        /// </summary>
        internal void OnReceiveHttpResponse2(object sender, HttpEventArgs e)
        {
            nContentLen = e.CurrentContentLen;
        }

        /// <summary>
        /// Stops the current download and drops the reference; the null check makes repeat calls
        /// return early. Removing a handler through a new delegate works because delegates compare
        /// equal by target and method. Only the error and done handlers are detached here.
        /// </summary>
        internal void CloseHttp2()
        {
            if (http == null)
                return;
            http.StopDownload();
            http.OnHttpError -= new CommonDelegate(OnHttpError2);
            http.OnHttpDone -= new CommonDelegate(OnHttpDone2);
            http = null;
        }

        /// <summary>
        /// Renames the NAME column and hides the id and flag columns of ugSystem; those keys must
        /// exist in whatever table is bound to it.
        /// </summary>
        private void ugSystem_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            ugSystem.DisplayLayout.AutoFitColumns = true;

            e.Layout.Bands[0].Columns["NAME"].Header.Caption = "Available System";

            e.Layout.Bands[0].Columns["SYSID"].Hidden = true;
            e.Layout.Bands[0].Columns["Based"].Hidden = true;
            e.Layout.Bands[0].Columns["Reg"].Hidden = true;
            e.Layout.Bands[0].Columns["WinSysNo"].Hidden = true;
        }

        
        /// <summary>
        /// Writes an activity entry through cs.InsertLog. A false result is ignored, and only
        /// exceptions are written with CLog.WriteToLog.
        /// </summary>
        private void InsertActivityLog(string sActivity)
        {
            try
            {
                if (!cs.InsertLog(AgendCode, sActivity, out errMsg))
                {
                }
            }
            catch (Exception ex)
            {
                CLog.WriteToLog("Insert Activity Log Error : " + ex.Message);
            }
        }
	}

}
