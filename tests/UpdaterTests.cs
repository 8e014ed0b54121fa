/*
 * Runs the updater's main form against a local HTTP stub that serves a mirror folder written by
 * each test. The constructor builds a fresh app folder from the repository's bin files and a fresh
 * mirror, starts the stub, routes the default web proxy to it and sets the process command line to
 * EMupdate.exe in the app folder; Dispose restores the test folder's command line and stops the
 * stub. The tests read the status bar and list, and call the form's private handlers on the
 * message loop through Ui.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ExecuteManager.Tests
{
	/// <summary>
	/// EMupdate run from a folder of its own, as installed beside Execute Manager, against
	/// stubs/mirror.py serving a mirror folder that the test writes.
	/// </summary>
	public class UpdaterTests : IDisposable
	{
		static readonly string Repo = Path.GetFullPath(Path.Combine(Ui.Dir, "..", ".."));
		readonly string app = Path.Combine(Path.GetTempPath(), "emupdate-app");
		readonly string mirror = Path.Combine(Path.GetTempPath(), "emupdate-mirror");
		readonly Process server;

		public UpdaterTests()
		{
			// Each test starts from an empty app folder and an empty mirror, so installs made by
			// one test never reach the next.
			foreach (string d in new string[] { app, mirror })
				if (Directory.Exists(d)) Directory.Delete(d, true);
			Directory.CreateDirectory(Path.Combine(app, "Lang"));
			foreach (string f in new string[] { "ExecuteManager.exe", "Common.dll", "Design.dll", "EMupdate.exe", "Lang/Czech.xml", "Lang/English-default.xml" })
				File.Copy(Path.Combine(Repo, "bin", f), Path.Combine(app, f));
			File.WriteAllText(Path.Combine(app, "Options.xml"), "<options checkAVG=\"False\" />");
			Write("update/actualversions.txt", "2.1.5:120\n2.1.0:80\n2.1.1:40\n");
			Write("update/21/languages.txt", "Czech*1.1\nGerman*1.0\n");
			Write("update/install.txt", "512\n");
			// The mirror's Czech file is the installed one with version 1.0 changed to 1.1, so the
			// updater offers it as "Czech language|1.1".
			Write("download/21/languages/Czech.xml", File.ReadAllText(Path.Combine(app, "Lang", "Czech.xml")).Replace("<version value=\"1.0\" />", "<version value=\"1.1\" />"));
			Write("download/21/languages/German.xml", "<language><name value=\"German\" /><version value=\"1.0\" /><copywrite value=\"x\" /><compatibleWith value=\"2.1\" /></language>");
			// The copy needs download/21 to exist already; writing download/21/languages just
			// above creates it.
			File.Copy(Path.Combine(app, "ExecuteManager.exe"), Path.Combine(mirror, "download/21/ExecuteManager.exe"));

			// Binding to port 0 lets the system pick a free port. The listener is stopped right
			// away so the stub can bind the same port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			server = Process.Start(new ProcessStartInfo("python3", Path.Combine(Repo, "stubs", "mirror.py") + " " + mirror + " " + port) { UseShellExecute = false });
			// Tries to connect for up to ten seconds (100 × 100 ms) until the stub accepts. If it
			// never does, the loop just ends and the test goes on.
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); break; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			// Requests that use the default proxy reach the stub, whatever host they name.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
			// Application.StartupPath now points at the app folder. The "restart" argument goes
			// with it.
			Ui.Command(Path.Combine(app, "EMupdate.exe"), "restart");
		}

		void Write(string file, string text)
		{
			string path = Path.Combine(mirror, file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		public void Dispose()
		{
			// Later tests expect the command line of ExecuteManager.exe in the test folder, with
			// no arguments.
			Ui.Args();
			server.Kill();
			server.WaitForExit();
		}

		static string Status(Form f)
		{
			return Ui.Do(() => Ui.Get<StatusBar>(f, "StatusBar").Text);
		}

		static string[] Rows(Form f)
		{
			return Ui.Do(() =>
			{
				ListView list = Ui.Get<ListView>(f, "ListView");
				string[] rows = new string[list.Items.Count];
				for (int i = 0; i < rows.Length; i++)
					rows[i] = list.Items[i].Text + "|" + list.Items[i].SubItems[1].Text + "|" + list.Items[i].SubItems[2].Text;
				return rows;
			});
		}

		/// <summary>Waits for the status, and for the check that sets it to end.</summary>
		static bool WaitFor(Form f, string status)
		{
			// Polls for up to 30 seconds. Both conditions must hold: the status begins with the
			// text, and Check is enabled again.
			for (int i = 0; i < 300; i++)
			{
				if (Status(f).StartsWith(status) && Ui.Do(() => Ui.Get<Button>(f, "Check").Enabled)) return true;
				Thread.Sleep(100);
			}
			return false;
		}

		[Fact]
		public void InstallsSelectedUpdatesChecksAgainAndRestartsTheProgram()
		{
			// The mirror holds no Design.dll. Even though its row gets checked, the file must stay
			// byte for byte as it was, with no *.backup left behind.
			byte[] design = File.ReadAllBytes(Path.Combine(app, "Design.dll"));
			Form form = Ui.Do(() => { Form f = new EMupdate.MainForm(); f.Show(); return f; });
			Assert.True(WaitFor(form, "4 updates found"), Status(form));
			Assert.Equal(new[] { "Update of ExecuteManager.exe|2.1.5|120 Kb", "Update of Design.dll|2.1.1|40 Kb", "Czech language|1.1| 13 Kb", "German language|1.0| 13 Kb" }, Rows(form));

			Ui.Do(() => { foreach (ListViewItem item in Ui.Get<ListView>(form, "ListView").Items) item.Checked = true; Ui.Call(form, "InstallSelected_Click", null, EventArgs.Empty); });
			Assert.True(WaitFor(form, "2 updates found"), Status(form));
			Assert.Equal(new[] { "Update of ExecuteManager.exe|2.1.5|120 Kb", "Update of Design.dll|2.1.1|40 Kb" }, Rows(form));
			Assert.Contains("<version value=\"1.1\" />", File.ReadAllText(Path.Combine(app, "Lang", "Czech.xml")));
			Assert.True(File.Exists(Path.Combine(app, "Lang", "German.xml")));
			Assert.Equal(design, File.ReadAllBytes(Path.Combine(app, "Design.dll")));
			Assert.Empty(Directory.GetFiles(app, "*.backup"));

			// Because of the "restart" argument, closing the form is expected to start
			// ExecuteManager.exe from the app folder. Target.Started finds it by its command line.
			Ui.Do(() => form.Close());
			Process restarted = Target.Started(Path.Combine(app, "ExecuteManager.exe"));
			Assert.NotNull(restarted);
			restarted.Kill();
		}

		[Fact]
		public void OffersANewVersionWhenTheMinorVersionGrows()
		{
			// All three lines carry 2.2.0, so a single "New version" row appears. Its 512 Kb comes
			// from update/install.txt.
			Write("update/actualversions.txt", "2.2.0:900\n2.2.0:80\n2.2.0:40\n");
			Form form = Ui.Do(() => { Form f = new EMupdate.MainForm(); f.Show(); return f; });
			Assert.True(WaitFor(form, "1 updates found"), Status(form));
			Assert.Equal(new[] { "New version of Execute Manager|2.2|512 Kb" }, Rows(form));

			// A later check that finds a newer build alone installs it with a backup, which comes back
			// when the download fails. Install, run on the form's thread, ends before Do returns.
			Write("update/actualversions.txt", "2.1.0:120\n2.1.0:80\n2.1.1:40\n");
			Ui.Do(() => Ui.Call(form, "CheckUpdates"));
			// Rows is read with no WaitFor, right after CheckUpdates has run on the loop.
			Assert.Equal("Update of Design.dll|2.1.1|40 Kb", Rows(form)[0]);
			Ui.Do(() => { Ui.Get<ListView>(form, "ListView").Items[0].Checked = true; Ui.Call(form, "Install"); });
			Assert.True(File.Exists(Path.Combine(app, "Design.dll")));
			Assert.True(WaitFor(form, "3 updates found"), Status(form));

			// The mirror has no em_setup.msi: the failed download is marked, and nothing is started.
			Write("update/actualversions.txt", "2.2.0:900\n2.2.0:80\n2.2.0:40\n");
			// The install downloads nothing, since the mirror has no em_setup.msi.
			Ui.Do(() => Ui.Call(form, "CheckUpdates"));
			Ui.Do(() => { Ui.Get<ListView>(form, "ListView").Items[0].Checked = true; Ui.Call(form, "Install"); });
			Assert.Equal("Downloading of New version of Execute Manager copmlete", Status(form));
			Ui.Do(() => form.Close());
		}
	}
}
