using System;
using System.Drawing;
using System.Windows.Forms;
using RAUpdateManager.CodeUpdateLib;

namespace CodeUpdate.ProgressUI
{
	/// <summary>
	/// The dialog shown while a list downloads from the host: it shows the percentage received and
	/// closes itself when the download ends, done or failed, also when it ended before it opened.
	/// </summary>
	public class PBar : Form
	{
		private ProgressBar bar = new ProgressBar();
		private Label lblPercent = new Label();
		private volatile bool ended = false;

		public PBar()
		{
			this.Text = "Downloading ...";
			this.ClientSize = new Size(320, 70);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ControlBox = false;
			this.bar.SetBounds(10, 10, 300, 23);
			this.lblPercent.SetBounds(10, 40, 300, 20);
			this.Controls.Add(bar);
			this.Controls.Add(lblPercent);
		}

		public void DownloadStarted(HttpDownAsyn http)
		{
			ended = false;
			DownloadProgress(0);
		}

		public void DownloadProgress(int percent)
		{
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { bar.Value = percent; lblPercent.Text = percent + " %"; }));
		}

		public void DownloadDone(HttpDownAsyn http)
		{
			End();
		}

		public void DownloadFailed(string message)
		{
			End();
		}

		private void End()
		{
			ended = true;
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(delegate { if (Visible) Close(); }));
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (ended)
				Close();
		}
	}
}
