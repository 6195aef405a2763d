using System;
using System.Windows.Forms;

namespace CodeUpdate
{
	public interface IProgressCallback
	{
		bool IsAborting { get; }
		void End();
	}

	/// <summary>
	/// A waiting window: closing it asks the work to abort; End() closes it from the work's
	/// thread.
	/// </summary>
	public class ProgressWindow : Form, IProgressCallback
	{
		private volatile bool aborting = false;

		public bool IsAborting
		{
			get { return aborting; }
		}

		public void End()
		{
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(Close));
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			aborting = true;
			base.OnFormClosing(e);
		}
	}
}
