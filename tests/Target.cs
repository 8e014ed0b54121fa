using System;
using System.Diagnostics;
using System.IO;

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
		}

		/// <summary>The copy of sleep of that name, not started.</summary>
		public static string Program(string name)
		{
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
			File.Copy("/bin/sleep", path, true);
			return path;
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
