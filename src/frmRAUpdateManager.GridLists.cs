/*
 * Fills the update grid from three sources and applies the rows the user checks. The sources are
 * the XML files found under a folder, the CODEUPDATE table re-read from SystemID.XML, and the .dll
 * and .exe files in the system folder. GetFiles and CheckFileInFolder produce a flat list of
 * alternating file name and write-time text, which LoadGridVersion and LoadGridLocal match against
 * CODEUPDATE rows by tablename plus ".xml". DtGrid shapes a display table and BindGridData fills
 * it, choosing code tables by a later date and program files by a higher four-part version, then
 * binds the grid. DownloadCode writes checked dsCopy tables to downCodeDir, and
 * UpdateFromLocalXML2 reads files at that same path, stamps last_update and saves CODEUPDATE.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Text;
using System.Web.Services.Protocols;
using Infragistics.Win.UltraWinGrid;

namespace CodeUpdate
{
	public partial class frmRAUpdateManager : System.Windows.Forms.Form
	{  
        /// <summary>
        /// Lists the code tables whose XML file under foldername was written at or before the
        /// recorded last_update, collecting them in the shared dtGrid and binding it through the
        /// one-argument BindGridData, which applies no further filter. Any exception, such as a
        /// missing folder or unreadable XML, ends in a message box instead of propagating.
        /// </summary>
        private void LoadGridVersion(string foldername)
        {
            try
            {
                ArrayList arrList = new ArrayList();
                // arrList comes back as name, time, name, time, with names only and no paths, so
                // same-named files in different subfolders each appear once per copy.
                CheckFileInFolder(foldername, ref arrList);

                #region " ข้อมูลที่ client ใช้เทียบกับ ที่server"

                string filename = "";
                // ReadXml adds rows to an existing table, so dropping CODEUPDATE first makes the
                // file's rows replace those of an earlier load instead of merging with them.
                if (dsCodeUpdate.Tables.Contains("CODEUPDATE"))
                    dsCodeUpdate.Tables.Remove("CODEUPDATE");
                // A bare file name, so ReadXml resolves it against the process's current
                // directory.
                SystemXMLFileName = SystemID + ".XML";
                dsCodeUpdate.ReadXml(SystemXMLFileName, XmlReadMode.Auto);

                if (dsCodeUpdate.Tables.Count > 0)
                {
                    dtGrid.Clear();
                    // Columns are added only on the first call; dtGrid is a field and Clear
                    // removes rows but keeps columns, so later calls reuse them.
                    if (dtGrid.Columns.Contains("tablename") == false)
                    {
                        dtGrid.Columns.Add("tablename", typeof(System.String));
                        dtGrid.Columns.Add("tabledesc", typeof(System.String));
                        dtGrid.Columns.Add("fileversion", typeof(System.DateTime));
                        dtGrid.Columns.Add("dbversion", typeof(System.DateTime));
                        dtGrid.Columns.Add("filename", typeof(System.String));
                        dtGrid.Columns.Add("Status", typeof(System.String));
                    }
                    
                    foreach (DataRow codeRow in dsCodeUpdate.Tables["CODEUPDATE"].Rows)
                    {
                        // The scan also visits the time entries, but only a name entry can equal a
                        // name ending in ".xml", so on a match arrList[i + 1] is that file's time
                        // text.
                        for (int i = 0; i <= arrList.Count - 1; i++)
                        {
                            // The comparison is exact and case-sensitive, so a file named
                            // "ABC.XML" on disk does not match a tablename of "ABC".
                            filename = codeRow["tablename"].ToString().Trim() + ".xml";

                            if (arrList[i].ToString().Trim() == filename)
                            {
                                // Example: last_update 1 Jan 10:00 and a file written 1 Jan 09:00
                                // gives a row; a file written 10:30 does not. When several copies
                                // share the name, each qualifying copy adds its own row.
                                if (Convert.ToDateTime(arrList[i + 1]) <= Convert.ToDateTime(codeRow["last_update"]))
                                {                                   
                                    DataRow drGrid;
                                    drGrid = dtGrid.NewRow();
                                    
                                    drGrid["tablename"] = codeRow["tablename"];
                                    drGrid["tabledesc"] = codeRow["tabledesc"];
                                    drGrid["filename"] = filename;
                                    drGrid["fileversion"] = Convert.ToDateTime(arrList[i + 1]);                                    
                                    drGrid["dbversion"] = codeRow["last_update"];
                                    
                                    dtGrid.Rows.Add(drGrid);                                 
                                }
                            }
                        }                        
                    }

                    // Binds dtGrid as it is, since rows were already chosen above.
                    BindGridData(dtGrid);
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                // Message and Source are joined with no separator.
                MessageBox.Show(ex.Message + ex.Source, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Appends the recursive file list to arrList, then copies it pairwise into rows of the
        /// local dtFrom table.
        /// </summary>
        private void CheckFileInFolder(string sFolderName, ref ArrayList arrList)
        {
            string searchPattern = "*.xml";
            // Constructing DirectoryInfo does not check the folder; a missing folder throws in
            // GetFiles below.
            DirectoryInfo dinfo = new DirectoryInfo(sFolderName);
            GetFiles(dinfo, searchPattern, ref arrList);
			
            DataTable dtFrom = new DataTable();
            dtFrom.Columns.Add("path");
            dtFrom.Columns.Add("last_update");
            DataRow rowX = null;
			int lncount = 0;
            for (int i = 0; i <= arrList.Count - 1; i++)
            {
                // The indexes read are lncount + i and lncount + i + 1, which equal 2k and 2k + 1
                // at step k. Example: two files give 4 entries; steps 0 and 1 read (0,1) and
                // (2,3), then lncount is 2, equal to 4 / 2, and the last two steps add nothing.
                if (lncount != arrList.Count / 2)
                {
                    rowX = dtFrom.NewRow();
                    rowX["path"] = arrList[lncount + i].ToString();
                    rowX["last_update"] = arrList[lncount + i + 1].ToString();
                    dtFrom.Rows.Add(rowX);
                    lncount = lncount + 1;
                }
            }
        }

        /// <summary>
        /// Appends, for each file in di matching searchPattern, its name and then its write-time
        /// text, then recurses into every subdirectory. The resulting order is the folder's own
        /// files first, then each subfolder depth-first. The caller's list is only appended to,
        /// never cleared.
        /// </summary>
        private void GetFiles(DirectoryInfo di, string searchPattern, ref ArrayList MyFiles)
        {    //Add Files in Directory       

            FileInfo[] finfo = di.GetFiles(searchPattern);

            for (int i = 0; i < finfo.Length; i++)
            {
                FileInfo file = finfo[i];
                // Only the file name, without a directory; callers compare it with tablename +
                // ".xml".
                MyFiles.Add(file.Name);
                // The date and time of day, to the second. The text is parsed back with
                // Convert.ToDateTime under the current culture, so writing and reading must run
                // under the same culture.
                MyFiles.Add(file.LastWriteTime.ToString());
            }
            // Add files in all of Sub Directory
            DirectoryInfo[] dinfoArray = di.GetDirectories();
            for (int i = 0; i < dinfoArray.Length; i++)
            {
                DirectoryInfo dinfo1 = dinfoArray[i];
                // Each subfolder's entries follow all entries of the current folder, which decides
                // which copy of a repeated name is seen last.
                GetFiles(dinfo1, searchPattern, ref MyFiles);
            }
        }

        /// <summary>
        /// Lists the .dll and .exe files directly inside the application folder's SystemID
        /// subfolder, with their file version and creation time. It binds them in local
        /// SYSTEMUPDATE mode and shows an error instead when that folder is missing.
        /// </summary>
        private void LoadGridDllTemp()
        {
            DataTable dtGridSys = new DataTable();
            dtGridSys.Columns.Add("systemid", typeof(System.String));
            dtGridSys.Columns.Add("dllname", typeof(System.String));
            dtGridSys.Columns.Add("dllversion", typeof(System.String));
            dtGridSys.Columns.Add("dlldate", typeof(System.DateTime));

            // The folder created here is named from the SystemID app setting, while di below uses
            // the SystemID field. When both hold the same text the folder already exists by the
            // time di.Exists is checked.
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["SystemID"]))
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["SystemID"]);

            DirectoryInfo dinfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["SystemID"] + @"\");
            DirectoryInfo di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + SystemID + @"\");

            if (!di.Exists)
            {
                MessageBox.Show("Sorry.The File For This System Do Not Exist.", sApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // A pattern without a SearchOption searches only this folder, not its subfolders.
                FileInfo[] nDllFiles = di.GetFiles("*.dll");                
                FileInfo[] nExeFiles = di.GetFiles("*.exe");                
               
                FileVersionInfo dllVersionInfo;

                // DLL rows are added before EXE rows, so that is the table's order before any grid
                // sorting.
                foreach (FileInfo nDll in nDllFiles)
                {
                    dllVersionInfo = FileVersionInfo.GetVersionInfo(nDll.FullName);

                    DataRow dataRowTemp = dtGridSys.NewRow();
                    dataRowTemp["systemid"] = SystemID;       
                    dataRowTemp["dllname"] = nDll.Name;
                    dataRowTemp["dllversion"] = dllVersionInfo.FileVersion;
                    // Creation time is used here, whereas the XML scans use last write time.
                    dataRowTemp["dlldate"] = nDll.CreationTime;

                    dtGridSys.Rows.Add(dataRowTemp);
                }

                foreach (FileInfo nExe in nExeFiles)
                {
                    dllVersionInfo = FileVersionInfo.GetVersionInfo(nExe.FullName);

                    DataRow dataRowTemp = dtGridSys.NewRow();
                    dataRowTemp["systemid"] = SystemID;
                    dataRowTemp["dllname"] = nExe.Name;
                    dataRowTemp["dllversion"] = dllVersionInfo.FileVersion;
                    dataRowTemp["dlldate"] = nExe.CreationTime;

                    dtGridSys.Rows.Add(dataRowTemp);
                }

                // In local SYSTEMUPDATE mode BindGridData keeps only files that also exist under
                // GetSysPath(), copying dllversion and dlldate unchanged.
                BindGridData(dtGridSys, "SYSTEMUPDATE", false);
                chkAll.Location = new Point(53, 35);
            }
        }

        /// <summary>
        /// Runs the same folder scan as LoadGridVersion but stores each file's write time in a
        /// FileDateTime column of CODEUPDATE itself. BindGridData then keeps the rows whose file is
        /// newer than last_update. There is no try/catch, so file and XML errors propagate out of
        /// this method.
        /// </summary>
        private void LoadGridLocal(string foldername)
        {
            ArrayList arrList = new ArrayList();
            CheckFileInFolder(foldername, ref arrList);

            #region " ข้อมูลที่ client ใช้เทียบกับ ที่อ่าน folder การ merge เพื่อเอาให้ client ดึงโค๊ต"
            string filename = "";
            if (dsCodeUpdate.Tables.Contains("CODEUPDATE"))
                dsCodeUpdate.Tables.Remove("CODEUPDATE");
            SystemXMLFileName = SystemID + ".XML";
            dsCodeUpdate.ReadXml(SystemXMLFileName, XmlReadMode.Auto);
            if (dsCodeUpdate.Tables.Count > 0)
            {
                // Added only when SystemID.XML does not define them; FileDateTime is the column
                // BindGridData reads when lWeb is false.
                if (!dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("FileDateTime"))
                    dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("FileDateTime", typeof(System.DateTime));
                if (!dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("Status"))
                    dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("Status", typeof(System.String));

                foreach (DataRow codeRow in dsCodeUpdate.Tables["CODEUPDATE"].Rows)
                {
                    for (int i = 0; i <= arrList.Count - 1; i++)
                    {
                        filename = codeRow["tablename"].ToString().Trim() + ".xml";

                        // With several copies of one name, each match overwrites the value, so the
                        // copy GetFiles listed last wins. A row with no matching file keeps an
                        // empty FileDateTime, and BindGridData skips it.
                        if (arrList[i].ToString().Trim() == filename)
                        {
                            codeRow["FileDateTime"] = Convert.ToDateTime(arrList[i + 1]);
                        }
                    }                    
                }
                // Only rows whose FileDateTime is later than last_update reach the grid.
                BindGridData(dsCodeUpdate.Tables["CODEUPDATE"], "CODEUPDATE", false);
            }
            #endregion
        }

        private void UpdateFromLocalXML()
        {
            // The wait label is shown while the update runs; SetFinishPage hides it after.
            lbWait.Visible = true;
            // Refresh repaints at once, so the wait label is visible before UpdateFromLocalXML2
            // runs on this same thread.
            this.Refresh();
            UpdateFromLocalXML2();
        }

        /// <summary>
        /// Has the shape of an IAsyncResult callback. The try block holds no statements, so what it
        /// does comes from the finally block: hide the wait label and move to the finish page.
        /// </summary>
        private void OnCallBackUpdate(IAsyncResult ar)
        {
            #region  " Main "
            try
            {
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("OnCallBackUpdate :" + ex.Message, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                this.lbWait.Visible = false;
                SetFinishPage();
            }
            #endregion
        }

        /// <summary>
        /// For each checked grid row, loads downCodeDir plus tablename plus ".xml" through
        /// cLib.InsertRecordFromXML and, on success, copies the row's newer date into last_update
        /// in CODEUPDATE. Afterwards it calls CreateDtUpdate and saves the table with
        /// UpdateSystemXmlFile. An exception skips both final steps, though inserts for earlier
        /// rows have already run, and its source, message and stack trace are shown.
        /// </summary>
        private void UpdateFromLocalXML2()
        {
            try
            {
                DataTable myTable = dsCodeUpdate.Tables["CODEUPDATE"];
                object[] mykeys;

                DataColumn[] keysCOLUPDATEFROMLOCAL = new DataColumn[2];
                keysCOLUPDATEFROMLOCAL[0] = dsCodeUpdate.Tables["CODEUPDATE"].Columns["systemid"];
                keysCOLUPDATEFROMLOCAL[1] = dsCodeUpdate.Tables["CODEUPDATE"].Columns["tablename"];
                // The two-column key lets Rows.Find take a systemid and tablename pair. Setting it
                // throws when CODEUPDATE holds duplicate pairs or nulls in these columns.
                myTable.PrimaryKey = keysCOLUPDATEFROMLOCAL;

                // Values go in key order, systemid then tablename; the same array is refilled for
                // each row.
                mykeys = new Object[2];

                foreach (UltraGridRow row in ugGrid.Rows)
                {
                    // Equals(true) holds only for a boxed true, so unchecked cells and other
                    // values are passed over.
                    if (row.Cells["chkbox"].Value.Equals(true))
                    {
                        // This is the same path DownloadCode writes to, so the file must have been
                        // downloaded first.
                        cLib.InsertRecordFromXML(downCodeDir + row.Cells["tablename"].Value.ToString().Trim() + ".xml");

                        // A non-empty errMessage counts as failure: last_update is not stamped, so
                        // the table is listed again as newer next time.
                        if (!cLib.errMessage.Equals(""))
                            MessageBox.Show(cLib.errMessage, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                        {
                            mykeys[0] = row.Cells["systemid"].Value.ToString().Trim();
                            mykeys[1] = row.Cells["tablename"].Value.ToString().Trim();
                            // Find compares exact values, and the grid values were trimmed. A
                            // stored key with surrounding spaces finds nothing, and that table's
                            // date stays unchanged although its data was inserted.
                            DataRow myRow = dsCodeUpdate.Tables["CODEUPDATE"].Rows.Find(mykeys);
                            if (myRow != null)
                            {
                                // Only the web layout from DtGrid has ServerLastUpdate, and only
                                // the local layout has FileDateTime. Example: a local row with
                                // FileDateTime 1 Jan 10:05 sets last_update to 10:05, so
                                // BindGridData's later-than test no longer lists it.
                                if (row.Cells.Exists("ServerLastUpdate"))
                                {
                                    myRow["last_update"] = Convert.ToDateTime(row.Cells["ServerLastUpdate"].Value); //of xml data update
                                }
                                else
                                {
                                    if (row.Cells.Exists("FileDateTime"))
                                    {
                                        myRow["last_update"] = Convert.ToDateTime(row.Cells["FileDateTime"].Value); //of xml data update
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs before the save, while CODEUPDATE already holds the new dates.
                CreateDtUpdate();

                //write dataset into xml
                UpdateSystemXmlFile(dsCodeUpdate.Tables["CODEUPDATE"]);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("UpdateFromLocalXML2 " + ex.Source + "\n" + ex.Message + ex.StackTrace, sApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes each checked dsCopy table, with its schema, to downCodeDir as tablename plus
        /// ".xml" and marks that grid row Downloaded. It then locks the selection and relabels the
        /// buttons for the update step.
        /// </summary>
        private void DownloadCode()
        {
            string tableName = "";
            foreach (DataTable dataTable in dsCopy.Tables) //for download check
            {
                // This text is both compared with the grid's tablename and used to look up
                // dsCopy.Tables; the grid value is trimmed and the comparison is case-sensitive.
                tableName = dataTable.ToString();
                foreach (UltraGridRow row in ugGrid.Rows)
                {
                    if (row.Cells["chkbox"].Value.Equals(true))//ถ้า check ตรง datagrid
                    {
                        if (row.Cells["tablename"].Value.ToString().Trim().Equals(tableName))
                        {
                            // WriteSchema keeps column types in the file for when it is read back;
                            // an earlier file with the same name is replaced.
                            dsCopy.Tables[tableName].WriteXml(downCodeDir + tableName + ".xml", XmlWriteMode.WriteSchema);
                            row.Cells["Status"].Value = "Downloaded";
                        }
                    }
                }
            }
            btnNext.Text = "Update Now";
            btnCancel.Text = "Update Later";
            // With the checkbox column disabled, the chkbox values that UpdateFromLocalXML2 later
            // reads can no longer be changed in the grid.
            ugGrid.DisplayLayout.Bands[0].Columns["chkbox"].CellActivation = Activation.Disabled;
            chkAll.Enabled = false;
            EnableControlDownload(false);
        }

        /// <summary>
        /// Adds the display columns for sModule to dtG. The date column is ServerLastUpdate when
        /// lWeb is true and FileDateTime otherwise, which is the name BindGridData writes through
        /// sLastUpdate. Any other sModule adds no columns.
        /// </summary>
        private void DtGrid(string sModule, bool lWeb, ref DataTable dtG)
        {
            switch (sModule)
            {
                case "CODEUPDATE":
                    if (lWeb)
                    {
                        dtG.Columns.Add("systemid", typeof(System.String));
                        dtG.Columns.Add("tablename", typeof(System.String));
                        dtG.Columns.Add("tabledesc", typeof(System.String));
                        dtG.Columns.Add("last_update", typeof(System.DateTime));                        
                        dtG.Columns.Add("ServerLastUpdate", typeof(System.DateTime));
                        dtG.Columns.Add("Status", typeof(System.String));
                    }
                    else
                    {
                        dtG.Columns.Add("systemid", typeof(System.String));
                        dtG.Columns.Add("tablename", typeof(System.String));
                        dtG.Columns.Add("tabledesc", typeof(System.String));
                        dtG.Columns.Add("last_update", typeof(System.DateTime));                       
                        dtG.Columns.Add("FileDateTime", typeof(System.DateTime));
                        dtG.Columns.Add("Status", typeof(System.String));
                    }
                    break;
                case "SYSTEMUPDATE":
                    if (lWeb)
                    {
                        // BindGridData puts the whole dotted local version in lmajor and the whole
                        // server version in major; it does not fill lminor, lbuild, lrevision,
                        // minor, build or revision.
                        dtG.Columns.Add("systemid", typeof(System.String));
                        dtG.Columns.Add("dllname", typeof(System.String));
                        dtG.Columns.Add("lmajor", typeof(System.String));
                        dtG.Columns.Add("lminor", typeof(System.String));
                        dtG.Columns.Add("lbuild", typeof(System.String));
                        dtG.Columns.Add("lrevision", typeof(System.String));
                        dtG.Columns.Add("major", typeof(System.String));
                        dtG.Columns.Add("minor", typeof(System.String));
                        dtG.Columns.Add("build", typeof(System.String));
                        dtG.Columns.Add("revision", typeof(System.String));
                        dtG.Columns.Add("datemodify", typeof(System.DateTime));                       
                        dtG.Columns.Add("ServerLastUpdate", typeof(System.DateTime));
                        dtG.Columns.Add("Status", typeof(System.String));
                    }
                    else
                    {
                        dtG.Columns.Add("systemid", typeof(System.String));
                        dtG.Columns.Add("dllname", typeof(System.String));
                        dtG.Columns.Add("lmajor", typeof(System.String));
                        dtG.Columns.Add("lminor", typeof(System.String));
                        dtG.Columns.Add("lbuild", typeof(System.String));
                        dtG.Columns.Add("lrevision", typeof(System.String));
                        dtG.Columns.Add("major", typeof(System.String));
                        dtG.Columns.Add("minor", typeof(System.String));
                        dtG.Columns.Add("build", typeof(System.String));
                        dtG.Columns.Add("revision", typeof(System.String));
                        dtG.Columns.Add("dllversion", typeof(System.String));
                        dtG.Columns.Add("dlldate", typeof(System.DateTime));
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh display table from dt. A CODEUPDATE row is kept when its date column is
        /// set and later than last_update. A SYSTEMUPDATE row is checked against the version of the
        /// same file under GetSysPath(). The result is then bound, unless the VIEWVERSION option
        /// replaces it with dsASEM.
        /// </summary>
        private void BindGridData(System.Data.DataTable dt, string sModule, bool lWeb)
        {
            bool bServerNewer = false;
            int cLmajor = 0;
            int cLminor = 0;
            int cLbuild = 0;
            int cLrevision = 0;
            int cSmajor = 0;
            int cSminor = 0;
            int cSbuild = 0;
            int cSrevision = 0;

            DataTable dtG = new DataTable("GRIDTB");

            DtGrid(sModule, lWeb, ref dtG);

            // One name serves both to read dt and to write dtG, so the two tables must share it.
            string sLastUpdate = "";
            if (lWeb)
                sLastUpdate = "ServerLastUpdate"; 
            else
                sLastUpdate = "FileDateTime";

            foreach (DataRow codeUpdateRow in dt.Rows)
            {
                bServerNewer = false;

                if (sModule.Equals("CODEUPDATE")) //ดึง gridview ภาพรวม
                {
                    // Convert.ToString of DBNull gives "", so rows with no date are skipped before
                    // any date conversion.
                    if (!Convert.ToString(codeUpdateRow[sLastUpdate]).Equals(""))
                    {
                        // Example: last_update 1 Jan 10:00 and a date of 1 Jan 10:05 keeps the
                        // row; equal times drop it.
                        if (Convert.ToDateTime(codeUpdateRow[sLastUpdate]) > Convert.ToDateTime(codeUpdateRow["last_update"]))
                        {
                            DataRow dr = dtG.NewRow();
                            dr["systemid"] = codeUpdateRow["systemid"];
                            dr["tablename"] = codeUpdateRow["tablename"];
                            dr["tabledesc"] = codeUpdateRow["tabledesc"];
                            dr["last_update"] = codeUpdateRow["last_update"];
                            dr[sLastUpdate] = codeUpdateRow[sLastUpdate];
                            dr["Status"] = "";
                            dtG.Rows.Add(dr);
                        }
                    }
                }
                else if (sModule.Equals("SYSTEMUPDATE"))
                {
                    string localMajor = "0", localMinor = "0", localBuild = "0", localRevision = "0";
                    // A program missing from the local folder is skipped, even if the server lists
                    // it.
                    if (System.IO.File.Exists(GetSysPath() + codeUpdateRow["dllname"].ToString()))
                        this.Common.GetFileVersion(GetSysPath() + codeUpdateRow["dllname"].ToString(), ref localMajor, ref localMinor, 
                            ref localBuild, ref localRevision, ref errMsg);
                    else
                        continue;

                    // Parts start as "0", so any part that GetFileVersion does not set counts as
                    // 0.
                    cLmajor = Convert.ToInt32(localMajor);
                    cLminor = Convert.ToInt32(localMinor);
                    cLbuild = Convert.ToInt32(localBuild);
                    cLrevision = Convert.ToInt32(localRevision);

                    // An empty server part is not parsed and counts as 0; the counters start again
                    // for each row. Only the host's list has server parts.
                    cSmajor = 0; cSminor = 0; cSbuild = 0; cSrevision = 0;
                    if (lWeb && codeUpdateRow["smajor"].ToString() != "") cSmajor = Convert.ToInt32(codeUpdateRow["smajor"].ToString());
                    if (lWeb && codeUpdateRow["sminor"].ToString() != "") cSminor = Convert.ToInt32(codeUpdateRow["sminor"].ToString());
                    if (lWeb && codeUpdateRow["sbuild"].ToString() != "") cSbuild = Convert.ToInt32(codeUpdateRow["sbuild"].ToString());
                    if (lWeb && codeUpdateRow["srevision"].ToString() != "") cSrevision = Convert.ToInt32(codeUpdateRow["srevision"].ToString());

                    if (cSmajor > cLmajor)
                        bServerNewer = true;
                    else if (cSmajor == cLmajor)
                    {
                        if (cSminor > cLminor)
                            bServerNewer = true;
                        else if (cSminor == cLminor)
                        {
                            if (cSbuild > cLbuild)
                                bServerNewer = true;
                            else if (cSbuild == cLbuild)
                            {
                                if (cSrevision > cLrevision)
                                    bServerNewer = true;
                            }
                        }
                    }
                    if (lWeb)
                    {
                        // A web row without a server date is never listed.
                        if (!Convert.ToString(codeUpdateRow["ServerLastUpdate"]).Equals(""))
                        {
                            // With bForceUpdate set, only strictly newer versions are listed;
                            // without it, every program that has a server date is listed, even one
                            // at the same or an older version.
                            if (bForceUpdate)
                            {
                                if (bServerNewer == true)
                                {
                                    DataRow dr = dtG.NewRow();
                                    dr["systemid"] = codeUpdateRow["systemid"];
                                    dr["dllname"] = codeUpdateRow["dllname"];
                                    dr["lmajor"] = localMajor + "." + localMinor + "." + localBuild + "." + localRevision;
                                    // The raw server texts are joined, so an empty part shows as
                                    // nothing between dots, for example "1..0.5".
                                    dr["major"] = codeUpdateRow["smajor"].ToString() + "." + codeUpdateRow["sminor"].ToString() + "." + codeUpdateRow["sbuild"].ToString() + "." + codeUpdateRow["srevision"].ToString();
                                    dr["datemodify"] = codeUpdateRow["datemodify"];
                                    dr["ServerLastUpdate"] = codeUpdateRow["ServerLastUpdate"];
                                    dr["Status"] = "";
                                    dtG.Rows.Add(dr);
                                }
                            }
                            else
                            {
                                DataRow dr = dtG.NewRow();
                                dr["systemid"] = codeUpdateRow["systemid"];
                                dr["dllname"] = codeUpdateRow["dllname"];
                                dr["lmajor"] = localMajor + "." + localMinor + "." + localBuild + "." + localRevision;
                                dr["major"] = codeUpdateRow["smajor"].ToString() + "." + codeUpdateRow["sminor"].ToString() + "." + codeUpdateRow["sbuild"].ToString() + "." + codeUpdateRow["srevision"].ToString();
                                dr["datemodify"] = codeUpdateRow["datemodify"];
                                dr["ServerLastUpdate"] = codeUpdateRow["ServerLastUpdate"];
                                dr["Status"] = "";
                                dtG.Rows.Add(dr);
                            }
                        }
                    }
                    else
                    {
                        // Local mode does not check bServerNewer; every file also found under
                        // GetSysPath() is listed.
                        DataRow dr = dtG.NewRow();
                        dr["systemid"] = codeUpdateRow["systemid"];
                        dr["dllname"] = codeUpdateRow["dllname"];
                        dr["dllversion"] = codeUpdateRow["dllversion"];
                        dr["dlldate"] = codeUpdateRow["dlldate"];
                        dtG.Rows.Add(dr);
                    }

                }
            }

            // Under VIEWVERSION, dtG is discarded and the grid shows dsASEM, re-read from the
            // system's XML file with its schema.
            if (SelectOption().Equals("VIEWVERSION"))
            {
                this.dsASEM.Clear();
                // Clear empties old rows first, since ReadXml adds to existing ones, and with
                // constraints off, rows that break the schema's keys still load.
                dsASEM.EnforceConstraints = false;
                dsASEM.ReadXml(this.SystemID + ".xml", XmlReadMode.ReadSchema);
                ugGrid.DataSource = this.dsASEM;
            }
            else
            {
                ugGrid.DataSource = dtG; //grid dataview
                ugGrid.DataBind();
            }
        }

        /// <summary>
        /// Binds dt as it is, with no filtering; callers pass a table they have already chosen rows
        /// for.
        /// </summary>
        private void BindGridData(System.Data.DataTable dt)
        {
            ugGrid.DataSource = dt;
            ugGrid.DataBind();
        }

    }
}
