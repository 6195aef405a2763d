using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using System.Security.AccessControl;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;

namespace CodeUpdate
{
	public partial class frmRAUpdateManager : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lays out band 0 of the grid for the mode string returned by SelectOption(). Each branch
		/// indexes columns by name, so the bound table must already contain those names. In
		/// "UPDATECODE" mode the names depend on chkRetrieve: the table carries either
		/// ServerLastUpdate or FileDateTime. A mode matching none of the four strings gets only the
		/// shared appearance settings below.
		/// </summary>
		private void ugGrid_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			
	
			// These appearance settings and add/delete restrictions apply in every mode, before
			// the mode-specific layout.
			this.ugGrid.DisplayLayout.AutoFitColumns  = true;
			
			this.ugGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
		
			this.ugGrid.DisplayLayout.Override.BorderStyleCell= Infragistics.Win.UIElementBorderStyle.Dotted;

			this.ugGrid.DisplayLayout.Override.RowAlternateAppearance.BackColor = Color.WhiteSmoke;
			this.ugGrid.DisplayLayout.Appearance.BackColor = Color.White;
			this.ugGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			this.ugGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			this.ugGrid.DisplayLayout.Override.BorderStyleCell= Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugGrid.DisplayLayout.Override.BorderStyleRowSelector = Infragistics.Win.UIElementBorderStyle.Dotted;
			this.ugGrid.DisplayLayout.Override.RowSizing = RowSizing.Free;
			this.ugGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
			UltraGridBand b;
			if (SelectOption().Equals("UPDATECODE")) 
			{

				// Confirm Update
				if (chkRetrieve.Checked)
				{
					// Retrive From Database
					b = e.Layout.Bands[0];
					// Clearing the groups first means a later layout pass on a new binding does
					// not try to add the same group keys a second time.
					b.Groups.Clear();
					b.Groups.Add("Chkbox");
					b.Groups.Add("Tablename");
					b.Groups.Add("LastUpdate");
					b.Groups.Add("Status");

					b.Groups["Chkbox"].Header.Caption = "";
					b.Groups["Tablename"].Header.Caption = "";
					b.Groups["LastUpdate"].Header.Caption = "Last Update";	
					b.Groups["Status"].Header.Caption = "";

					// A group puts several columns side by side under one header. Here the local
					// and host dates both sit under "Last Update", and their own captions "Local"
					// and "Host" tell them apart.
					b.Groups["Tablename"].Columns.Add(b.Columns["tabledesc"]);
					b.Groups["LastUpdate"].Columns.Add(b.Columns["last_update"]);
					b.Groups["LastUpdate"].Columns.Add(b.Columns["ServerLastUpdate"]);
					b.Groups["Status"].Columns.Add(b.Columns["Status"]);

					// systemid and tablename stay in the data and are only hidden.
					// BindDsDataCodeUpdate matches rows on tablename, while the user sees
					// tabledesc.
					e.Layout.Bands[0].Columns["systemid"].Hidden = true;
					e.Layout.Bands[0].Columns["tablename"].Hidden = true;
					e.Layout.Bands[0].Columns["tabledesc"].Header.Caption = "Table Name";
					
					e.Layout.Bands[0].Columns["last_update"].Header.Caption = "Local";
	
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Header.Caption = "Host";

					e.Layout.Bands[0].Columns["Status"].Header.Caption = "Status";	
				
					e.Layout.Bands[0].Columns["tabledesc"].Width = 160;
					e.Layout.Bands[0].Columns["last_update"].Width = 100;
					// This pattern shows the day, the abbreviated month name and a four-digit
					// year, and drops the time of day.
					e.Layout.Bands[0].Columns["last_update"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["last_update"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Width = 100;
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["ServerLastUpdate"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["Status"].Width = 110;


					// The Chkbox group was created empty above so that CreateColumnChkBox can
					// place the new checkbox column in it.
					CreateColumnChkBox(e,b);
				} 
				else
				{
					// Without retrieval, the second date column is FileDateTime, captioned "Local
					// File". It is compared with the local database date instead of a host date.
					b = e.Layout.Bands[0];
					b.Groups.Clear();

					b.Groups.Add("Chkbox");
					b.Groups.Add("Tablename");
					b.Groups.Add("LastUpdate");
					b.Groups.Add("Status");

					b.Groups["Chkbox"].Header.Caption = "";
					b.Groups["Tablename"].Header.Caption = "";
					b.Groups["LastUpdate"].Header.Caption = "Last Update";	
					b.Groups["Status"].Header.Caption = "";

					b.Groups["Tablename"].Columns.Add(b.Columns["tabledesc"]);
					b.Groups["LastUpdate"].Columns.Add(b.Columns["last_update"]);
					b.Groups["LastUpdate"].Columns.Add(b.Columns["FileDateTime"]);
					b.Groups["Status"].Columns.Add(b.Columns["Status"]);

					e.Layout.Bands[0].Columns["systemid"].Hidden = true;
					e.Layout.Bands[0].Columns["tablename"].Hidden = true;
					e.Layout.Bands[0].Columns["tabledesc"].Header.Caption = "Table Name";
					
					e.Layout.Bands[0].Columns["last_update"].Header.Caption = "Local Database";
	
					e.Layout.Bands[0].Columns["FileDateTime"].Header.Caption = "Local File";

					e.Layout.Bands[0].Columns["Status"].Header.Caption = "Status";	
				
					e.Layout.Bands[0].Columns["tabledesc"].Width = 160;
					e.Layout.Bands[0].Columns["last_update"].Width = 100;
					e.Layout.Bands[0].Columns["last_update"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["last_update"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["FileDateTime"].Width = 100;
					e.Layout.Bands[0].Columns["FileDateTime"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["FileDateTime"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["Status"].Width = 110;

					CreateColumnChkBox(e,b);
				}

			}
			else if (SelectOption().Equals("")) {
				// The empty mode string lists DLLs by dllname, datemodify and ServerLastUpdate,
				// using the same four-group arrangement as the table layouts.
				b = e.Layout.Bands[0];
				b.Groups.Clear();
				b.Groups.Add("Chkbox");
				b.Groups.Add("Tablename");
				b.Groups.Add("LastUpdate");
				b.Groups.Add("Status");

				b.Groups["Chkbox"].Header.Caption = "";
				b.Groups["Tablename"].Header.Caption = "";
				b.Groups["LastUpdate"].Header.Caption = "Last Update";	
				b.Groups["Status"].Header.Caption = "";

				b.Groups["Tablename"].Columns.Add(b.Columns["dllname"]);
				b.Groups["LastUpdate"].Columns.Add(b.Columns["datemodify"]);
				b.Groups["LastUpdate"].Columns.Add(b.Columns["ServerLastUpdate"]);
				b.Groups["Status"].Columns.Add(b.Columns["Status"]);

				e.Layout.Bands[0].Columns["dllname"].Header.Caption = "Dll Name";
				
				e.Layout.Bands[0].Columns["datemodify"].Header.Caption = "Local";

				e.Layout.Bands[0].Columns["ServerLastUpdate"].Header.Caption = "Host";

				e.Layout.Bands[0].Columns["Status"].Header.Caption = "Status";	
			
				e.Layout.Bands[0].Columns["dllname"].Width = 160;
				e.Layout.Bands[0].Columns["datemodify"].Width = 100;
				e.Layout.Bands[0].Columns["datemodify"].Format = "dd/MMM/yyyy";
				this.ugGrid.DisplayLayout.Bands[0].Columns["datemodify"].CellAppearance.TextHAlign = HAlign.Center;
				e.Layout.Bands[0].Columns["ServerLastUpdate"].Width = 100;
				e.Layout.Bands[0].Columns["ServerLastUpdate"].Format = "dd/MMM/yyyy";
				this.ugGrid.DisplayLayout.Bands[0].Columns["ServerLastUpdate"].CellAppearance.TextHAlign = HAlign.Center;
				e.Layout.Bands[0].Columns["Status"].Width = 110;

				CreateColumnChkBox(e,b);


			}
			else if (SelectOption().Equals("VIEWVERSION")) {

				b = e.Layout.Bands[0];
				b.Groups.Clear();
				// This mode uses a flat layout. Groups are removed, and unbound columns are
				// cleared, including a chkbox column inserted during an earlier mode.
				b.Columns.ClearUnbound();

				ugGrid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
			
				// The loop hides ServerLastUpdate and Path by comparing each column's ToString()
				// with those names. The Contains checks below also blank their captions.
				for (int i=0; i< e.Layout.Bands[0].Columns.Band.Columns.Count; i++)
				{
					switch (e.Layout.Bands[0].Columns[i].ToString())
					{
						case "ServerLastUpdate" : 
						case "Path":
							e.Layout.Bands[0].Columns[i].Hidden = true;
							break;

					}

				}

				if ( e.Layout.Bands[0].Columns.Band.Columns.Contains("ServerLastUpdate") ) 
				{
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Hidden = true;
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Header.Caption = "";
				}

				if (e.Layout.Bands[0].Columns.Contains("Path") )
				{
					e.Layout.Bands[0].Columns["Path"].Hidden = true;
					e.Layout.Bands[0].Columns["Path"].Header.Caption = "";
				}
	

				e.Layout.Bands[0].Columns["systemid"].Header.Caption = "System";
				e.Layout.Bands[0].Columns["dllname"].Header.Caption = "File Name";
				e.Layout.Bands[0].Columns["datemodify"].Header.Caption = "Last Update";
				e.Layout.Bands[0].Columns["major"].Header.Caption = "Major";
				e.Layout.Bands[0].Columns["minor"].Header.Caption = "Minor";
				e.Layout.Bands[0].Columns["build"].Header.Caption = "Build";
				e.Layout.Bands[0].Columns["revision"].Header.Caption = "Revision";


				e.Layout.Bands[0].Columns["systemid"].Width = 80;
				e.Layout.Bands[0].Columns["dllname"].Width = 150;

				ugGrid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
				// The loop starts at 1, so column 0 keeps its default activation and every later
				// column is read-only. With CellClickAction.Edit, only the first column can enter
				// edit mode.
				for (int i=1; i< ugGrid.DisplayLayout.Bands[0].Columns.Count; i++)
					ugGrid.DisplayLayout.Bands[0].Columns[i].CellActivation = Activation.NoEdit;
		
			
			} 
			else if (SelectOption().Equals("SYSTEMUPDATE")) {
				// bForceUpdate takes the checkbox state at the moment this layout is built.
				bForceUpdate = chkForceUpdate.Checked;
				// Confirm Update
				if (chkRetrieve.Checked)
				{
					// Retrive From Database
					b = e.Layout.Bands[0];
					b.Groups.Clear();
					b.Groups.Add("Chkbox");
					b.Groups.Add("Tablename");
					b.Groups.Add("Local");
					b.Groups.Add("Server");
					b.Groups.Add("Status");

					b.Groups["Chkbox"].Header.Caption = "";
					b.Groups["Tablename"].Header.Caption = "";
					b.Groups["Local"].Header.Caption = "Local";
					b.Groups["Server"].Header.Caption = "Server";
					b.Groups["Status"].Header.Caption = "";

					// The Local and Server groups pair columns. lmajor and datemodify sit under
					// Local, and major and ServerLastUpdate under Server, so each version and date
					// reads across against its counterpart.
					b.Groups["Tablename"].Columns.Add(b.Columns["dllname"]);
					b.Groups["Local"].Columns.Add(b.Columns["lmajor"]);
					b.Groups["Server"].Columns.Add(b.Columns["major"]);
					b.Groups["Local"].Columns.Add(b.Columns["datemodify"]);
					b.Groups["Server"].Columns.Add(b.Columns["ServerLastUpdate"]);
					b.Groups["Status"].Columns.Add(b.Columns["Status"]);

					e.Layout.Bands[0].Columns["dllname"].Header.Caption = "Dll Name";
					e.Layout.Bands[0].Columns["lmajor"].Header.Caption = "Version";
					e.Layout.Bands[0].Columns["major"].Header.Caption = "Version";
					e.Layout.Bands[0].Columns["datemodify"].Header.Caption = "Last Update";
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Header.Caption = "Last Update";
					e.Layout.Bands[0].Columns["Status"].Header.Caption = "Status";	
				
					e.Layout.Bands[0].Columns["dllname"].Width = 160;
					e.Layout.Bands[0].Columns["lmajor"].Width = 100;
					e.Layout.Bands[0].Columns["major"].Width = 100;
					e.Layout.Bands[0].Columns["datemodify"].Width = 100;
					e.Layout.Bands[0].Columns["datemodify"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["datemodify"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Width = 100;
					e.Layout.Bands[0].Columns["ServerLastUpdate"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["ServerLastUpdate"].CellAppearance.TextHAlign = HAlign.Center;
					e.Layout.Bands[0].Columns["Status"].Width = 110;

					CreateColumnChkBox(e,b);
				} 
				else
				{
					// Without retrieval, the table carries dllname, dllversion and dlldate, and no
					// groups are built. That is why null is passed to CreateColumnChkBox, which
					// then skips placing the column in a group.
					e.Layout.Bands[0].Columns["dllname"].Header.Caption = "Dll Name";
					e.Layout.Bands[0].Columns["dllversion"].Header.Caption = "Version";
					e.Layout.Bands[0].Columns["dlldate"].Header.Caption = "Download Date";

					e.Layout.Bands[0].Columns["dllname"].Width = 160;
					e.Layout.Bands[0].Columns["dllversion"].Width = 100;
					e.Layout.Bands[0].Columns["dlldate"].Format = "dd/MMM/yyyy";
					this.ugGrid.DisplayLayout.Bands[0].Columns["dlldate"].CellAppearance.TextHAlign = HAlign.Center;

					CreateColumnChkBox(e,null);
				}

			}

		}

		/// <summary>
		/// Adds a leading Boolean "chkbox" column the first time, defaulting to true so rows start
		/// checked. On later calls it only reapplies the activation settings. Every column after
		/// index 0 is set to NoEdit, so inserting chkbox at index 0 is what keeps it as the
		/// editable column. When b is not null, it must contain a "Chkbox" group.
		/// </summary>
		private void CreateColumnChkBox(Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e, UltraGridBand b)
		{

			if (!(ugGrid.DisplayLayout.Bands[0].Columns.Exists("chkbox")))
			{
				e.Layout.Bands[0].Columns.Insert(0,"chkbox");
				e.Layout.Bands[0].Columns["chkbox"].DataType = Type.GetType("System.Boolean");
				e.Layout.Bands[0].Columns["chkbox"].Width = 25;
				e.Layout.Bands[0].Columns["chkbox"].Header.Caption = "";
				e.Layout.Bands[0].Columns["chkbox"].CellAppearance.TextHAlign = HAlign.Center;
				e.Layout.Bands[0].Columns["chkbox"].DefaultCellValue = true;
				if (b != null) b.Groups["Chkbox"].Columns.Add(b.Columns["chkbox"]);
			}
			e.Layout.Bands[0].Columns["chkbox"].CellActivation = Activation.AllowEdit;
			for (int i=1; i< this.ugGrid.DisplayLayout.Bands[0].Columns.Count; i++)
				e.Layout.Bands[0].Columns[i].CellActivation = Activation.NoEdit;
		

			// A click on a cell selects its row.
			e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
		}


		/// <summary>
		/// Loads the local snapshot named after SystemID, then asks sc for new code-update data. It
		/// downloads CODEUPDATE.xml, reads it into dsOpenCD and merges it into the grid. If the
		/// call fails, the error is shown and the tab switch is skipped. If the snapshot yields no
		/// tables, no call is made and the third tab is selected directly.
		/// </summary>
		private void CallWebService() 
		{
			//   update the code/codeupdate tables
			SystemXMLFileName = SystemID + ".XML";

			dsCodeUpdate.Clear();
			// With constraints off, ReadXml can load rows under the file's own schema even if they
			// conflict with keys or relations during loading.
			dsCodeUpdate.EnforceConstraints = false;
			dsCodeUpdate.ReadXml(SystemXMLFileName,XmlReadMode.ReadSchema);

			if (dsCodeUpdate.Tables.Count > 0) 
			{
					// A false result means failure, and errMsg, passed by ref, carries the text
					// shown in the else branch.
					if (sc.GetNewCodeUpdate(SystemID, ref errMsg, dsOpenCD) ) 
					{
						string fileName = "CODEUPDATE.xml";
				
						StartXMLHttpDownload(fileName,URLXML);
						// ShowDialog blocks here until fpbar closes, so the downloaded file is
						// opened only after that.
						fpbar.ShowDialog();

						// downDir is concatenated without a separator, so it must end in one for
						// the path to reach its XML subfolder.
						String filePath = downDir + "XML\\" + fileName;
						// FileShare.ReadWrite lets the open succeed even if another handle still
						// holds the file for writing.
						FileStream fs = new FileStream(filePath,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
						this.Refresh(); 
						try
						{
							dsOpenCD.ReadXml(fs);
						}
						finally
						{
							// Closing in finally releases the file even when ReadXml throws.
							fs.Close();
						}

						BindDsDataCodeUpdate(dsOpenCD);
					} 
					else 
					{
						MessageBox.Show(errMsg,sApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error); 
						return;
					}
			}

			uTab.Tabs[2].Selected = true;
		}

		/// <summary>
		/// Copies host dates from ds onto the local CODEUPDATE rows in dsCodeUpdate, then binds the
		/// grid. The extra columns are added only when absent, so repeated calls reuse them. Every
		/// local row is compared with every server row, so if several server rows share a
		/// tablename, the last one wins. IsComplete is set on every path, including the early
		/// return and the exception case.
		/// </summary>
		private void BindDsDataCodeUpdate(System.Data.DataSet ds) 
		{ 
			try 
			{

				if (!ds.Tables.Contains("CODEUPDATE")) 
				{
					IsComplete = true;
					return;
				}
				if (! dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("ServerLastUpdate")) 
					dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("ServerLastUpdate", typeof(DateTime));
				if (! dsCodeUpdate.Tables["CODEUPDATE"].Columns.Contains("Status")) 
					dsCodeUpdate.Tables["CODEUPDATE"].Columns.Add("Status", typeof(string));

				foreach ( DataRow dr in dsCodeUpdate.Tables["CODEUPDATE"].Rows) 
				{
					foreach ( DataRow dr1 in ds.Tables["CODEUPDATE"].Rows )
					{
						// Both sides are trimmed, so "ITEMS " and " ITEMS" count as the same
						// table.
						if ( ! ( dr["tablename"].ToString().Trim() == dr1["tablename"].ToString().Trim() ) ) continue;
						// Matching tables get the server's date. Tables that are not on the server
						// keep an empty server date.
						dr["ServerLastUpdate"] = dr1["last_update"];
					}
				}

				BindGridData(dsCodeUpdate.Tables["CODEUPDATE"],"CODEUPDATE",true);
				IsComplete = true;
			}
			catch(Exception e) 
			{
				MessageBox.Show(e.Message + e.StackTrace + e.Source,sApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error);
				IsComplete = true;
			}
		} 

		/// <summary>
		/// Loads the local assembly snapshot and the ASSEMBLIES.xml file from downDir's XML folder
		/// into dsOpenCont. It then merges them or, when the server lists no DLLs, shows a message
		/// and goes to the finish page. That file is not downloaded here, so it must already exist.
		/// Exceptions are reported by message only, and the selected tab stays as it was.
		/// </summary>
		private void WSCheckAssemblies() 
		{
			try 
			{
				dsASEM.Clear();
				dsASEM.EnforceConstraints = false;
				dsASEM.ReadXml(SystemID + ".xml",System.Data.XmlReadMode.ReadSchema);

				// Adding systemid when absent lets the merge below read it from every local row.
				if(!dsASEM.Tables["SYSTEMDLL"].Columns.Contains("systemid"))
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("systemid",typeof(string));

				if ( dsASEM.Tables.Count > 0) 
				{

					string fileName = "ASSEMBLIES.xml";
					String filePath = downDir + "XML\\" + fileName;
					FileStream fs = new FileStream(filePath,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
					try
					{
						dsOpenCont.ReadXml(fs);
					}
					finally
					{
						fs.Close();
					}
				}
	
				// A server list with at least one row leads to the comparison tab; an empty list
				// ends on the finish page.
				if (dsOpenCont.Tables["SYSTEMDLL"].Rows.Count > 0) 
				{
					BindDsDataAssemblies(dsOpenCont);
					uTab.Tabs[2].Selected = true;
				}
				else 
				{
					MessageBox.Show("Sorry,no DLL file or EXE file for this system",sApplicationName,MessageBoxButtons.OK, MessageBoxIcon.Information);
					SetFinishPage();
				}
			}
			catch(Exception e) 
			{
				MessageBox.Show(e.Message,sApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error); 
			}
		}

		/// <summary>
		/// Merges the server DLL list in ds into the local SYSTEMDLL table in dsASEM. Server
		/// version parts go into added s-prefixed columns, so the local major, minor, build and
		/// revision stay intact beside them. IsComplete is set only after a successful bind; the
		/// early returns and the catch leave it unchanged.
		/// </summary>
		private void BindDsDataAssemblies(System.Data.DataSet ds) 
		{
			bool bNotFound = true;
			try 
			{

				if (dsASEM.Tables.Count == 0) return;

				if (!ds.Tables.Contains("SYSTEMDLL")) return ;

				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("ServerLastUpdate")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("ServerLastUpdate", typeof(DateTime));

				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("Status")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("Status", typeof(string));
				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("Path")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("Path", typeof(string));

				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("smajor")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("smajor", typeof(string));
				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("sminor")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("sminor", typeof(string));
				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("sbuild")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("sbuild", typeof(string));
				if (! dsASEM.Tables["SYSTEMDLL"].Columns.Contains("srevision")) 
					dsASEM.Tables["SYSTEMDLL"].Columns.Add("srevision", typeof(string));

				foreach ( DataRow dr1 in ds.Tables["SYSTEMDLL"].Rows ) 
				{
					// bNotFound is reset for each server row and drops to false on any match. One
					// server DLL can therefore update several local rows, but it is appended at
					// most once.
					bNotFound = true;
					foreach (DataRow dr in dsASEM.Tables["SYSTEMDLL"].Rows)
					{
						// Only local rows for the current SystemID or for "UPMGR" take part in
						// matching. Rows with any other systemid never receive server data.
						if ( (dr["systemid"].ToString().Trim() == SystemID ) ||
							(dr["systemid"].ToString().Trim() == "UPMGR" ) )
						{
							if ( ! ( dr["dllname"].ToString().Trim() == dr1["dllname"].ToString().Trim() ) ) continue;
							dr["ServerLastUpdate"] = dr1["datemodify"];
							dr["smajor"] = dr1["major"];
							dr["sminor"] = dr1["minor"];
							dr["sbuild"] = dr1["build"];
							dr["srevision"] = dr1["revision"];
							bNotFound = false;
						}
					}
					if (bNotFound) 
					{
				
						DataRow drNew = dsASEM.Tables["SYSTEMDLL"].NewRow();
						drNew["systemid"] = dr1["systemid"];
						drNew["dllname"] = dr1["dllname"];
						drNew["major"] = "0";
						drNew["minor"] = "0";
						drNew["build"] = "0";
						drNew["revision"] = "0";
						drNew["smajor"] = dr1["major"];
						drNew["sminor"] = dr1["minor"];
						drNew["sbuild"] = dr1["build"];
						drNew["srevision"] = dr1["revision"];
						drNew["datemodify"] = dr1["datemodify"];
						drNew["ServerLastUpdate"] = dr1["datemodify"];
						
						dsASEM.Tables["SYSTEMDLL"].Rows.Add(drNew);
					}

				}

                BindGridData(dsASEM.Tables["SYSTEMDLL"], "SYSTEMUPDATE", true);
				IsComplete = true;
			}
			catch(Exception e) 
			{

				MessageBox.Show(e.Message + e.StackTrace + e.Source,sApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		} 


		/// <summary>
		/// Runs four steps in order: MoveToBackup, MoveFromTemp, CreateDtDllUpdate, and then
		/// UpdateAssemblies with the merged SYSTEMDLL table. Each step starts only after the
		/// previous one returns.
		/// </summary>
		private void UpdateNewDll()
		{
			MoveToBackup();
			MoveFromTemp();
			CreateDtDllUpdate();
			UpdateAssemblies(dsASEM.Tables["SYSTEMDLL"]);
		}

	}
}
