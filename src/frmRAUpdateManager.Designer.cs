namespace CodeUpdate
{
	partial class frmRAUpdateManager
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// Pages of uTab by index: 0 options, 1 retrieve settings, 2 list, 3 finish, 4 system list
		/// (the start page), 5 EMS/CDW.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.uTab = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraTabPageControl6 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rdUpdateCode = new System.Windows.Forms.RadioButton();
			this.rdSystemUpdate = new System.Windows.Forms.RadioButton();
			this.rdViewVersion = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.chkRetrieve = new System.Windows.Forms.CheckBox();
			this.chkForceUpdate = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.chkAll = new System.Windows.Forms.CheckBox();
			this.ugGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.lblUpdateMsg = new System.Windows.Forms.Label();
			this.lbWait = new System.Windows.Forms.Label();
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.btnStop = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.ugListing = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ugSystem = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.label6 = new System.Windows.Forms.Label();
			this.rdEMS = new System.Windows.Forms.RadioButton();
			this.rdCDW = new System.Windows.Forms.RadioButton();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSetting = new System.Windows.Forms.Button();
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
			this.ultraDesktopAlert1 = new Infragistics.Win.Misc.UltraDesktopAlert(this.components);
			this.SuspendLayout();
			//
			// lblHeader
			//
			this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.lblHeader.Location = new System.Drawing.Point(12, 9);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(360, 24);
			this.lblHeader.Text = "Update Manager";
			//
			// lblVersion
			//
			this.lblVersion.Location = new System.Drawing.Point(380, 12);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(170, 20);
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// uTab
			//
			this.uTab.Location = new System.Drawing.Point(12, 40);
			this.uTab.Name = "uTab";
			this.uTab.Size = new System.Drawing.Size(540, 330);
			this.uTab.Tabs.Add(this.ultraTabPageControl1);
			this.uTab.Tabs.Add(this.ultraTabPageControl2);
			this.uTab.Tabs.Add(this.ultraTabPageControl3);
			this.uTab.Tabs.Add(this.ultraTabPageControl4);
			this.uTab.Tabs.Add(this.ultraTabPageControl5);
			this.uTab.Tabs.Add(this.ultraTabPageControl6);
			this.uTab.SelectedTabChanging += new Infragistics.Win.UltraWinTabControl.SelectedTabChangingEventHandler(this.uTab_SelectedTabChanging);
			this.uTab.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.uTab_SelectedTabChanged);
			//
			// ultraTabPageControl1: options
			//
			this.ultraTabPageControl1.Controls.Add(this.label2);
			this.ultraTabPageControl1.Controls.Add(this.groupBox1);
			this.label2.Location = new System.Drawing.Point(10, 10);
			this.label2.Size = new System.Drawing.Size(500, 20);
			this.label2.Text = "Choose what to do for the selected system.";
			this.groupBox1.Controls.Add(this.rdUpdateCode);
			this.groupBox1.Controls.Add(this.rdSystemUpdate);
			this.groupBox1.Controls.Add(this.rdViewVersion);
			this.groupBox1.Location = new System.Drawing.Point(10, 40);
			this.groupBox1.Size = new System.Drawing.Size(500, 130);
			this.groupBox1.Text = "Options";
			this.rdUpdateCode.Location = new System.Drawing.Point(20, 25);
			this.rdUpdateCode.Size = new System.Drawing.Size(300, 24);
			this.rdUpdateCode.Text = "Update Standard Code Table";
			this.rdSystemUpdate.Location = new System.Drawing.Point(20, 55);
			this.rdSystemUpdate.Size = new System.Drawing.Size(300, 24);
			this.rdSystemUpdate.Text = "Update System DLL";
			this.rdViewVersion.Location = new System.Drawing.Point(20, 85);
			this.rdViewVersion.Size = new System.Drawing.Size(300, 24);
			this.rdViewVersion.Text = "View Version";
			//
			// ultraTabPageControl2: retrieve settings
			//
			this.ultraTabPageControl2.Controls.Add(this.label3);
			this.ultraTabPageControl2.Controls.Add(this.chkRetrieve);
			this.ultraTabPageControl2.Controls.Add(this.chkForceUpdate);
			this.label3.Location = new System.Drawing.Point(10, 10);
			this.label3.Size = new System.Drawing.Size(500, 20);
			this.label3.Text = "Where should the updates come from?";
			this.chkRetrieve.Location = new System.Drawing.Point(20, 40);
			this.chkRetrieve.Size = new System.Drawing.Size(300, 24);
			this.chkRetrieve.Text = "Retrieve from host";
			this.chkForceUpdate.Location = new System.Drawing.Point(20, 70);
			this.chkForceUpdate.Size = new System.Drawing.Size(300, 24);
			this.chkForceUpdate.Text = "Force update";
			//
			// ultraTabPageControl3: list
			//
			this.ultraTabPageControl3.Controls.Add(this.label4);
			this.ultraTabPageControl3.Controls.Add(this.chkAll);
			this.ultraTabPageControl3.Controls.Add(this.ugGrid);
			this.ultraTabPageControl3.Controls.Add(this.lblUpdateMsg);
			this.ultraTabPageControl3.Controls.Add(this.lbWait);
			this.ultraTabPageControl3.Controls.Add(this.pBar);
			this.ultraTabPageControl3.Controls.Add(this.btnStop);
			this.label4.Location = new System.Drawing.Point(10, 10);
			this.label4.Size = new System.Drawing.Size(500, 20);
			this.label4.Text = "Tick the items to update.";
			this.chkAll.Checked = true;
			this.chkAll.Location = new System.Drawing.Point(10, 35);
			this.chkAll.Size = new System.Drawing.Size(200, 20);
			this.chkAll.Text = "Select all";
			this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
			this.ugGrid.Location = new System.Drawing.Point(10, 60);
			this.ugGrid.Name = "ugGrid";
			this.ugGrid.Size = new System.Drawing.Size(515, 190);
			this.ugGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugGrid_InitializeLayout);
			this.lblUpdateMsg.Location = new System.Drawing.Point(10, 255);
			this.lblUpdateMsg.Size = new System.Drawing.Size(400, 20);
			this.lblUpdateMsg.Visible = false;
			this.lbWait.Location = new System.Drawing.Point(410, 255);
			this.lbWait.Size = new System.Drawing.Size(110, 20);
			this.lbWait.Text = "Please wait ...";
			this.lbWait.Visible = false;
			this.pBar.Location = new System.Drawing.Point(10, 280);
			this.pBar.Size = new System.Drawing.Size(420, 20);
			this.pBar.Visible = false;
			this.btnStop.Location = new System.Drawing.Point(440, 278);
			this.btnStop.Size = new System.Drawing.Size(85, 24);
			this.btnStop.Text = "Stop";
			this.btnStop.Visible = false;
			//
			// ultraTabPageControl4: finish
			//
			this.ultraTabPageControl4.Controls.Add(this.label1);
			this.ultraTabPageControl4.Controls.Add(this.label5);
			this.ultraTabPageControl4.Controls.Add(this.ugListing);
			this.label1.Location = new System.Drawing.Point(10, 10);
			this.label1.Size = new System.Drawing.Size(500, 40);
			this.label1.Text = "The update manager has finished. Click Finish to close it.";
			this.label5.Location = new System.Drawing.Point(10, 60);
			this.label5.Size = new System.Drawing.Size(500, 20);
			this.label5.Text = "New components on the host:";
			this.ugListing.Location = new System.Drawing.Point(10, 85);
			this.ugListing.Name = "ugListing";
			this.ugListing.Size = new System.Drawing.Size(515, 200);
			this.ugListing.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugListing_InitializeLayout);
			//
			// ultraTabPageControl5: system list
			//
			this.ultraTabPageControl5.Controls.Add(this.label8);
			this.ultraTabPageControl5.Controls.Add(this.groupBox2);
			this.label8.Location = new System.Drawing.Point(10, 10);
			this.label8.Size = new System.Drawing.Size(500, 20);
			this.label8.Text = "Select the system to update.";
			this.groupBox2.Controls.Add(this.ugSystem);
			this.groupBox2.Location = new System.Drawing.Point(10, 40);
			this.groupBox2.Size = new System.Drawing.Size(515, 260);
			this.groupBox2.Text = "Systems";
			this.ugSystem.Location = new System.Drawing.Point(10, 20);
			this.ugSystem.Name = "ugSystem";
			this.ugSystem.Size = new System.Drawing.Size(495, 230);
			this.ugSystem.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugSystem_InitializeLayout);
			//
			// ultraTabPageControl6: EMS/CDW
			//
			this.ultraTabPageControl6.Controls.Add(this.label6);
			this.ultraTabPageControl6.Controls.Add(this.rdEMS);
			this.ultraTabPageControl6.Controls.Add(this.rdCDW);
			this.label6.Location = new System.Drawing.Point(10, 10);
			this.label6.Size = new System.Drawing.Size(500, 20);
			this.label6.Text = "Choose the module.";
			this.rdEMS.Location = new System.Drawing.Point(20, 40);
			this.rdEMS.Size = new System.Drawing.Size(200, 24);
			this.rdEMS.Text = "EMS";
			this.rdCDW.Location = new System.Drawing.Point(20, 70);
			this.rdCDW.Size = new System.Drawing.Size(200, 24);
			this.rdCDW.Text = "CDW";
			//
			// buttons
			//
			this.btnSetting.Location = new System.Drawing.Point(12, 380);
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.Size = new System.Drawing.Size(85, 26);
			this.btnSetting.Text = "Setting";
			this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
			this.btnBack.Location = new System.Drawing.Point(285, 380);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(85, 26);
			this.btnBack.Text = "< Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.btnNext.Location = new System.Drawing.Point(375, 380);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(85, 26);
			this.btnNext.Text = "Next >";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			this.btnCancel.Location = new System.Drawing.Point(467, 380);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(85, 26);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// notifyIcon2
			//
			this.notifyIcon2.Text = "Update Manager";
			this.notifyIcon2.Visible = true;
			this.notifyIcon2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon2_MouseDoubleClick_1);
			//
			// ultraDesktopAlert1
			//
			this.ultraDesktopAlert1.DesktopAlertLinkClicked += new Infragistics.Win.Misc.DesktopAlertLinkClickedEventHandler(this.ultraDesktopAlert1_DesktopAlertLinkClicked);
			//
			// frmRAUpdateManager
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(564, 418);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.uTab);
			this.Controls.Add(this.btnSetting);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "frmRAUpdateManager";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Update Manager";
			this.Load += new System.EventHandler(this.frmRAUpdateManager_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRAUpdateManager_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
