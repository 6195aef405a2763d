using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace CodeUpdate.Tests
{
	/// <summary>
	/// The program's form as a user drives it. The program runs from its folder (the test's output
	/// folder, where .ci/run laid out the sample host); each test gets the sample client afresh: the
	/// systems' folders in a temporary folder, their INI (the setting's System.ini), ACC.xml and
	/// empty working folders beside the program, empty code tables.
	/// </summary>
	public class Wizard : IDisposable
	{
		public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
		public string Client = Path.Combine(Path.GetTempPath(), "codeupdate-" + Guid.NewGuid().ToString("N"));
		public frmRAUpdateManager Form;
		public List<string> Messages = new List<string>();
		private System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();

		[DllImport("__Internal")]
		private static extern int mono_runtime_set_main_args(int argc, string[] argv);

		/// <summary>
		/// The form finds its files beside its exe (Application.StartupPath, read from the command
		/// line) and in its folder (the domain's base directory, which ends with a separator where
		/// the program runs): the test process's command line names the program's exe in this
		/// folder, and the test's domain takes the folder as the program's does.
		/// </summary>
		static Wizard()
		{
			mono_runtime_set_main_args(1, new string[] { Path.Combine(Bin, "CodeUpdate.exe") });
			PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
			((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain, null)).ApplicationBase = Bin;
		}

		public Wizard()
		{
			Environment.CurrentDirectory = Bin;
			foreach (string dir in new string[] { "TEMP", "BACKUP", "XML", "DownloadCode", "ACC" })
			{
				if (Directory.Exists(Path.Combine(Bin, dir)))
					Directory.Delete(Path.Combine(Bin, dir), true);
			}
			File.Copy(Path.Combine(Bin, "sample", "ACC.xml"), Path.Combine(Bin, "ACC.xml"), true);
			Directory.CreateDirectory(Path.Combine(Client, "ACC"));
			Directory.CreateDirectory(Path.Combine(Client, "PAY", "TABLES"));
			foreach (string file in Directory.GetFiles(Path.Combine(Bin, "client", "ACC")))
				File.Copy(file, Path.Combine(Client, "ACC", Path.GetFileName(file)));
			WriteIni("[GENERAL]\nAC=AG001\nSerialNo=SN-1\n[SYSTEM]\nName=Accounting\nID=ACC\nSystemDirectory=" + Client + "/ACC\n"
				+ "[SYSTEM1]\nName=Payroll\nID=PAY\nSystemDirectory=" + Client + "/PAY\nTableDirectory=" + Client + "/PAY/TABLES\nRegister=1\n");
			Sql("DELETE FROM title; DELETE FROM country");
			closer.Interval = 100;
			closer.Tick += new EventHandler(CloseMessageBoxes);
			closer.Start();
		}

		public void WriteIni(string text)
		{
			File.WriteAllText(Path.Combine(Bin, "System.ini"), text);
		}

		public static object Sql(string sql)
		{
			using (var conn = new Npgsql.NpgsqlConnection(ConfigurationManager.AppSettings["DBConnection"]))
			{
				conn.Open();
				return new Npgsql.NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		/// <summary>
		/// Creates the form and shows it, as the program's start does.
		/// </summary>
		public Wizard Start()
		{
			Form = new frmRAUpdateManager();
			Form.Show();
			Pump(300);
			return this;
		}

		public T Get<T>(string name)
		{
			return (T)typeof(frmRAUpdateManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(Form);
		}

		public void Set(string name, object value)
		{
			typeof(frmRAUpdateManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(Form, value);
		}

		public object Call(string name, params object[] args)
		{
			return typeof(frmRAUpdateManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, Type.GetTypeArray(args), null).Invoke(Form, args);
		}

		public int Page
		{
			get { return Get<Infragistics.Win.UltraWinTabControl.UltraTabControl>("uTab").SelectedTab.Index; }
		}

		public void Click(string button)
		{
			Get<Button>(button).PerformClick();
			Pump(200);
		}

		public void Check(string control, bool value)
		{
			Control c = Get<Control>(control);
			if (c is RadioButton) ((RadioButton)c).Checked = value; else ((CheckBox)c).Checked = value;
		}

		/// <summary>
		/// Selects row i of a grid as a click on it does.
		/// </summary>
		public void SelectRow(string grid, int i)
		{
			DataGridView view = (DataGridView)Get<UltraGrid>(grid).Controls[0];
			view.Rows[i].Selected = true;
		}

		public UltraGridRow[] Rows(string grid)
		{
			return Get<UltraGrid>(grid).Rows;
		}

		/// <summary>
		/// Chooses the sample system ACC and an option, and goes to the retrieve settings page.
		/// </summary>
		public void ChooseOption(string option, bool retrieve)
		{
			SelectRow("ugSystem", 0);
			Click("btnNext");
			Check(option, true);
			Click("btnNext");
			Check("chkRetrieve", retrieve);
		}

		public static void Pump(int ms)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < ms)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public bool WaitFor(Func<bool> done, int ms)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < ms)
				Pump(50);
			return done();
		}

		/// <summary>
		/// Closes each message box that the program shows and keeps its text.
		/// </summary>
		private void CloseMessageBoxes(object sender, EventArgs e)
		{
			foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
			{
				if (form.GetType().Name != "MessageBoxForm")
					continue;
				FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				Messages.Add((string)text.GetValue(form));
				form.Close();
			}
		}

		/// <summary>
		/// Ends the test's form; where the program called Application.Exit, its quit message would
		/// end the next modal loop at once, so a short modal loop takes it.
		/// </summary>
		public void Dispose()
		{
			closer.Stop();
			if (Form != null && !Form.IsDisposed)
				Form.Dispose();
			using (Form drain = new Form())
			{
				drain.Shown += delegate { drain.Close(); };
				drain.ShowDialog();
			}
			Directory.Delete(Client, true);
		}
	}

	internal static class FormsExtensions
	{
		public static IEnumerable<Form> Cast(this FormCollection forms)
		{
			foreach (Form form in forms)
				yield return form;
		}
	}
}
