using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CodeUpdate.Tests
{
	public class JobTests
	{
		[Fact]
		public void J1_StartListsTheSystemsAndTheLibraryVersion()
		{
			using (Wizard w = new Wizard().Start())
			{
				Assert.Equal(4, w.Page);
				Assert.Equal(new[] { "Accounting", "Payroll" }, Array.ConvertAll(w.Rows("ugSystem"), r => r.Cells["Name"].Text));
				Assert.Equal("Version 1.0.0.0", w.Get<Label>("lblVersion").Text);
				foreach (string dir in new[] { "TEMP", "BACKUP", "XML", "DownloadCode", "Log" })
					Assert.True(Directory.Exists(Path.Combine(Wizard.Bin, dir)), dir);
				Assert.True(File.Exists(Path.Combine(Wizard.Bin, "Log", "Event.log")));
				Assert.Empty(w.Messages);
			}
		}
	}
}
