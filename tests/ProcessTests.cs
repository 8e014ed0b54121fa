/*
 * Drives the process explorer against real child processes: listing, terminating, setting
 * priority, showing and saving modules, the search command, blocating, and running the configured
 * AVG program. It also covers the AVG question at first start and FileSearcher on its own. Most
 * tests first call Explorer to reach the explorer list. They wrap their Target in using, so it is
 * disposed when the test ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

namespace ExecuteManager.Tests
{
	public class ProcessTests
	{
		/// <summary>
		/// Calls the process manager handler and then the process explorer handler, with a null
		/// sender and empty args, to reach the explorer list.
		/// </summary>
		static void Explorer()
		{
			Ui.Do(() => { Ui.Call(Ui.Main, "buttonProcessManager_Click", null, EventArgs.Empty); Ui.Call(Ui.Main, "buttonProcessExplorer_Click", null, EventArgs.Empty); });
		}

		[Fact]
		public void ExplorerListsARunningProcessWithItsFile()
		{
			using (Target t = new Target("emlist"))
			{
				Explorer();
				// Joins the second and fifth columns of the row whose text is the target's name,
				// or gives null if there is no such row. The expected columns are the file path
				// and 1.
				string row = Ui.Do(() => { foreach (ListViewItem i in Ui.List.Items) if (i.Text == t.Name) return i.SubItems[1].Text + "|" + i.SubItems[4].Text; return null; });
				Assert.Equal(t.Path + "|1", row);
			}
		}

		[Fact]
		public void ListingsOutliveProcessesThatEndMeanwhile()
		{
			Explorer();
			// A blocate entry is added so that each blocator tick has a rule to check the listed
			// processes against.
			Ui.Do(() => Common.BlocateProcessList.Add(new BlocateProcess("emnothing", false, true)));
			// Runs /bin/true 6000 times, so processes start and end while the list is being read.
			Process churn = Process.Start(new ProcessStartInfo("sh", "-c 'for i in $(seq 6000); do /bin/true; done'") { UseShellExecute = false });
			try
			{
				// Up to 400 rounds of list refresh and blocator tick while the churn runs. The
				// test passes if none of them throws on a process that ended between being listed
				// and being read.
				for (int i = 0; i < 400 && !churn.HasExited; i++)
					Ui.Do(() => { Ui.Call(Ui.Main, "UpdateListView"); Ui.Call(Ui.Main, "blocatorTimer_Tick", null, EventArgs.Empty); });
			}
			finally
			{
				churn.WaitForExit();
				// Removes the last entry, which is the one added above.
				Ui.Do(() => Common.BlocateProcessList.RemoveAt(Common.BlocateProcessList.Count - 1));
			}
		}

		[Fact]
		public void TerminateKillsTheSelectedProcessAfterTheQuestion()
		{
			using (Target t = new Target("emterm"))
			{
				Explorer();
				Ui.Select(t.Name);
				Assert.Equal("Do you want terminate emterm process?", Ui.Message("No", () => Ui.Click("buttonTerminateProcess_Click")));
				// After the No answer the process must still be alive 500 ms later.
				Assert.False(t.Ended(500));
				// The item is selected again before the second attempt, which is answered Yes.
				Ui.Select(t.Name);
				Ui.Message("Yes", () => Ui.Click("buttonTerminateProcess_Click"));
				Assert.True(t.Ended());
				Assert.DoesNotContain(t.Name, Ui.Rows());
			}
		}

		[Fact]
		public void PrioritySetIsMarkedInTheSubmenu()
		{
			using (Target t = new Target("emprio"))
			{
				Explorer();
				Ui.Select(t.Name);
				Ui.Click("belowNormal_Click");
				// Refresh drops the cached process data, so PriorityClass reads the value just
				// set.
				t.Process.Refresh();
				Assert.Equal(ProcessPriorityClass.BelowNormal, t.Process.PriorityClass);
				Ui.Select(t.Name);
				// The popup handler sets the check marks, so it runs before they are read.
				Ui.Click("changePriority_Popup");
				Assert.True(Ui.Do(() => Ui.Get<MenuItem>(Ui.Main, "belowNormal").Checked && !Ui.Get<MenuItem>(Ui.Main, "normal").Checked));
			}
		}

		[Fact]
		public void ModulesAreShownAndSavedAsHtml()
		{
			using (Target t = new Target("emmods"))
			{
				Explorer();
				Ui.Select(t.Name);
				string html = Path.Combine(Ui.Dir, "modules.htm");
				int count = Ui.Dialog("ShowModules", () => Ui.Click("buttonShowProcessModules_Click"), f =>
				{
					ListView modules = (ListView)Ui.Find(f, "Modules");
					// The module list fills while the dialog is open. Messages are pumped for up
					// to 50 rounds of 100 ms until the status ends in "modules found".
					for (int i = 0; i < 50 && !Ui.Find(f, "Status").Text.EndsWith("modules found"); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
					Ui.Get<SaveFileDialog>(f, "SaveFileDialog").FileName = html;
					// Sets the file name and calls the FileOk handler directly, so no save dialog
					// is shown.
					Ui.Call(f, "SaveFileDialog_FileOk", null, new System.ComponentModel.CancelEventArgs());
					f.Close();
					return modules.Items.Count;
				});
				Assert.True(count > 0);
				string saved = File.ReadAllText(html);
				Assert.Contains("<td>emmods</td>", saved);
				// The saved page holds the process name and a cell with the module count seen in
				// the dialog.
				Assert.Contains("<td>" + count + "</td>", saved);
			}
		}

		[Fact]
		public void SearchByGoogleSaysWhenNoBrowserOpens()
		{
			using (Target t = new Target("emsearch"))
			{
				Explorer();
				Ui.Select(t.Name);
				Assert.StartsWith("Can not open Internet Explorer", Ui.Message("OK", () => Ui.Click("google_Click")));
			}
		}

		[Fact]
		public void BlocateThisProcessAddsAnEntryOnceOnly()
		{
			using (Target t = new Target("emconv"))
			{
				Explorer();
				Ui.Select(t.Name);
				string name = Ui.Dialog("NewBlocateProcess", () => Ui.Click("convertToBlocateProcess_Click"), f =>
				{
					string n = Ui.Find(f, "ProcessNameE").Text;
					Ui.Press(f, "OK");
					return n;
				});
				Assert.Equal(t.Name, name);
				Assert.Equal(1, Blocated(t.Name));
				Explorer();
				Ui.Select(t.Name);
				// A second attempt on the same process is refused, and the count stays at 1.
				Assert.StartsWith("This process is already blocate", Ui.Message("OK", () => Ui.Click("convertToBlocateProcess_Click")));
				Assert.Equal(1, Blocated(t.Name));
			}
		}

		/// <summary>
		/// Counts the blocate entries whose name matches exactly, so a duplicate would give 2.
		/// </summary>
		static int Blocated(string name)
		{
			int n = 0;
			foreach (BlocateProcess bp in Common.BlocateProcessList)
				if (bp.ProcessName == name) n++;
			return n;
		}

		[Fact]
		public void AvgChecksTheModulesOfTheSelectedProcess()
		{
			string record = Path.Combine(Ui.Dir, "avg.txt");
			string avg = Path.Combine(Ui.Dir, "avgrecord.sh");
			Target.Recorder(avg, record);
			// The AVG path is pointed at the recorder and restored in the finally block.
			string old = Common.appOptions.avg;
			Common.appOptions.avg = avg;
			try
			{
				using (Target t = new Target("emavg"))
				{
					Explorer();
					Ui.Select(t.Name);
					Ui.Click("avg_Click");
					// The recorded arguments start with /SE, then the process's file path and a
					// semicolon.
					Assert.StartsWith("/SE " + t.Path + ";", Target.Recorded(record));
				}
			}
			finally
			{
				Common.appOptions.avg = old;
			}
		}

		[Fact]
		public void FirstStartAsksWhetherToLookForAvgAgain()
		{
			Options o = Common.appOptions;
			bool first = o.isFirstTime;
			// Both flags are set to true so that CheckAVG asks its question. A No answer turns
			// checkAVG off and sets avg to "none".
			o.isFirstTime = o.checkAVG = true;
			try
			{
				Assert.StartsWith("AVG system not found", Ui.Message("No", () => Ui.Call(Ui.Main, "CheckAVG")));
				Assert.False(o.checkAVG);
				Assert.Equal("none", o.avg);
			}
			finally
			{
				o.isFirstTime = first;
			}
		}

		[Fact]
		public void FileSearcherFindsAFileInAFolderAndBelowIt()
		{
			string root = Path.Combine(Path.GetTempPath(), "emsearchroot");
			Directory.CreateDirectory(Path.Combine(root, "a", "b"));
			File.WriteAllText(Path.Combine(root, "avgw.exe"), "");
			File.WriteAllText(Path.Combine(root, "a", "b", "avgw.exe"), "");
			FileSearcher fs = new FileSearcher("avgw.exe");
			System.Collections.ArrayList found = new System.Collections.ArrayList();
			bool finished = false;
			fs.FileFound += (s, e) => found.Add(e.fileName);
			fs.Finished += (s, e) => finished = true;
			fs.directories.Add(root);
			// A folder that does not exist is listed too, and the search still finishes and
			// reports what it found.
			fs.directories.Add(Path.Combine(root, "missing"));
			// Search returns only after Finished has been raised, so the flag is already true
			// below.
			fs.Search();
			Assert.True(finished);
			// The file at the root is reported before the one two levels below it.
			Assert.Equal(new object[] { Path.Combine(root, "avgw.exe"), Path.Combine(root, "a", "b", "avgw.exe") }, found.ToArray());
		}
	}
}
