using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ExecuteManager.Tests
{
	/// <summary>A process of a name of its own (a copy of sleep) for the program to act on.</summary>
	sealed class Target : IDisposable
	{
		public readonly string Name;
		public readonly string Path;
		public readonly Process Process;

		public Target(string name)
		{
			Name = name;
			Path = Program(name);
			Process = Process.Start(new ProcessStartInfo(Path, "120") { UseShellExecute = false });
			// Until it runs the copy, the new process bears the name of the test host.
			for (int i = 0; i < 100 && File.ReadAllText("/proc/" + Process.Id + "/comm").Trim() != name; i++)
				Thread.Sleep(10);
		}

		/// <summary>The copy of sleep of that name, not started.</summary>
		public static string Program(string name)
		{
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
			File.Copy("/bin/sleep", path, true);
			return path;
		}

		/// <summary>
		/// Waits up to ten seconds for a process, started by the program, whose command line
		/// holds that text (arguments apart by spaces); null if none comes.
		/// </summary>
		public static Process Started(string commandLine)
		{
			for (int i = 0; i < 100; i++)
			{
				Thread.Sleep(100);
				foreach (Process p in Process.GetProcesses())
				{
					try
					{
						if (File.ReadAllText("/proc/" + p.Id + "/cmdline").Replace('\0', ' ').Contains(commandLine))
							return p;
					}
					catch (IOException) { }
				}
			}
			return null;
		}

		/// <summary>
		/// Writes a program that records its arguments, apart by spaces, in the file record: whole,
		/// since it moves them there once written.
		/// </summary>
		public static void Recorder(string program, string record)
		{
			File.Delete(record);
			File.WriteAllText(program, "#!/bin/sh\nprintf '%s' \"$*\" > " + record + ".new && mv " + record + ".new " + record + "\n");
			Process.Start("chmod", "+x " + program).WaitForExit();
		}

		/// <summary>Waits up to five seconds for what a Recorder recorded; null if nothing comes.</summary>
		public static string Recorded(string record)
		{
			for (int i = 0; i < 50 && !File.Exists(record); i++)
				Thread.Sleep(100);
			return File.Exists(record) ? File.ReadAllText(record) : null;
		}

		public bool Ended(int ms = 10000)
		{
			return Process.WaitForExit(ms);
		}

		public void Dispose()
		{
			if (!Process.HasExited)
				Process.Kill();
			Process.WaitForExit();
		}
	}
}
