using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace ExecuteManager.Tests
{
	/// <summary>
	/// The program started as the README starts it, from a copy of bin/, and driven through its
	/// windows with xdotool.
	/// </summary>
	public class InstanceTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "eminstance");
		readonly Process first;
		readonly string others;

		public InstanceTests()
		{
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			string bin = Path.GetFullPath(Path.Combine(Ui.Dir, "..", "..", "bin"));
			Directory.CreateDirectory(Path.Combine(dir, "Lang"));
			foreach (string f in new string[] { "ExecuteManager", "ExecuteManager.exe", "Common.dll", "Design.dll", "EMupdate.exe", "Lang/English-default.xml" })
				File.Copy(Path.Combine(bin, f), Path.Combine(dir, f));
			Process.Start("chmod", "+x " + Path.Combine(dir, "ExecuteManager")).WaitForExit();
			File.WriteAllText(Path.Combine(dir, "Options.xml"), "<options checkAVG=\"False\" />");
			others = Xdotool("search --name \"^Execute Manager 2.1$\"");
			first = Start();
			Assert.NotNull(Window(w => w.Contains("Geometry: 1272x")));
		}

		Process Start()
		{
			return Process.Start(new ProcessStartInfo(Path.Combine(dir, "ExecuteManager"), "ExecuteManager.exe") { UseShellExecute = false, WorkingDirectory = dir });
		}

		static string Xdotool(string args)
		{
			Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}

		/// <summary>
		/// The id of a window of the started programs, titled as the program's windows are, whose
		/// geometry fits.
		/// </summary>
		string Window(Func<string, bool> geometry)
		{
			for (int i = 0; i < 150; i++)
			{
				foreach (string id in Xdotool("search --name \"^Execute Manager 2.1$\"").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
					if (!others.Contains(id) && geometry(Xdotool("getwindowgeometry " + id))) return id;
				Thread.Sleep(100);
			}
			return null;
		}

		public void Dispose()
		{
			if (!first.HasExited)
				first.Kill();
		}

		[Fact]
		public void ASecondInstanceIsRefused()
		{
			Process second = Start();
			string box = Window(w => !w.Contains("Geometry: 1272x"));
			Assert.NotNull(box);
			Xdotool("windowfocus " + box);
			Xdotool("key --window " + box + " Return");
			Assert.True(second.WaitForExit(10000));
			Assert.False(first.HasExited);
		}

		[Fact]
		public void CheckForUpdatesStartsTheUpdaterAndCloses()
		{
			string main = Window(w => w.Contains("Geometry: 1272x"));
			// A click soon after the window shows can be lost while the program still starts.
			for (int i = 0; i < 10 && !first.HasExited; i++)
			{
				Xdotool("mousemove --window " + main + " 124 312 click 1");
				first.WaitForExit(2000);
			}
			Assert.True(first.HasExited);
			Process updater = Target.Started(Path.Combine(dir, "EMupdate.exe") + " restart");
			Assert.NotNull(updater);
			// The updater's restart starts the program in the runtime the updater runs in; the
			// updater, still running then, is no second instance.
			Process restarted = Process.Start(new ProcessStartInfo("mono-sgen", "ExecuteManager.exe") { UseShellExecute = false, WorkingDirectory = dir });
			Assert.NotNull(Window(w => w.Contains("Geometry: 1272x")));
			Assert.False(restarted.HasExited);
			restarted.Kill();
			updater.Kill();
		}
	}
}
