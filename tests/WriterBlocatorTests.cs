/*
 * Drives the Writer (the process log) and the Blocator (the list of processes to kill) through the
 * single main window that Ui keeps for the whole run. Each test switches panels by running the
 * Process Manager handler and then a sub-panel handler, and answers dialogs through Ui.Dialog or
 * Ui.Message. The tests share Common.ItemList, Common.BlocateProcessList, and processes.log and
 * BlocateProcesses.xml in the test folder. They are not run in parallel, and several of them clear
 * or restore this shared state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

namespace ExecuteManager.Tests
{
	public class WriterBlocatorTests
	{
		/// <summary>
		/// Matches an entry by its ending only, so whatever text comes before the message does not
		/// matter.
		/// </summary>
		static bool Logged(string text)
		{
			foreach (string s in Common.ItemList)
				if (s.EndsWith(text)) return true;
			return false;
		}

		[Fact]
		public void WriterLogsProcessStartsAndEnds()
		{
			// Ui.Main waits for the monitor's first poll, so emwrite starts after it and gets
			// reported.
			Assert.NotNull(Ui.Main);
			using (Target t = new Target("emwrite"))
			{
				Assert.True(Ui.Wait(() => Logged("process emwrite.exe started")));
				// An end and a start between two polls leave the count of processes as it was.
				using (Target next = Ui.Do(() => { t.Process.Kill(); t.Process.WaitForExit(); return new Target("emwrite2"); }))
					Assert.True(Ui.Wait(() => Logged("process emwrite.exe terminated") && Logged("process emwrite2.exe started")));
			}
		}

		[Fact]
		public void WriterNamesProcessesThatEndBeforeTheirStartIsHandled()
		{
			Ui.Click("buttonProcessManager_Click");
			Ui.Click("buttonProcessExplorer_Click");
			// The list is cleared on the loop thread, so the "unknown error" check below sees only
			// entries written during this test.
			Ui.Do(() => Common.ItemList.Clear());
			// Batches of processes start together, apart from any ends, and end one after another,
			// some while the starts before theirs are still being handled.
			string path = Target.Program("emshort");
			// Runs four rounds. Each round starts six copies at once, sleeping 0.2 to 1.2 s, then
			// waits 2.5 s, so one batch has ended before the next starts. That makes 24 processes,
			// ending 0.2 s apart.
			Process sh = Process.Start(new ProcessStartInfo("sh", "-c 'for i in 1 2 3 4; do for t in 0.2 0.4 0.6 0.8 1 1.2; do " + path + " $t & done; sleep 2.5; done'") { UseShellExecute = false });
			sh.WaitForExit();
			// The monitor polls again, past all of them, before the next test starts processes.
			Assert.True(Ui.Wait(() => { foreach (Process p in Ui.Snapshot()) if (p.Id == sh.Id) return false; return true; }));
			Assert.True(Ui.Do(() => Logged("process emshort.exe started")));
			Assert.False(Ui.Do(() => Logged("unknown error")));
		}

		[Fact]
		public void WriterIsSwitchedClearedSavedAndKeptInItsLog()
		{
			Ui.Click("buttonProcessManager_Click");
			Ui.Click("buttonWriter_Click");
			// Answering No returns the prompt text and leaves the log as it was.
			Assert.Equal("Do you want clear all log entries ?", Ui.Message("No", () => Ui.Click("buttonClearWriterLog_Click")));
			Ui.Message("Yes", () => Ui.Click("buttonClearWriterLog_Click"));
			// After clearing, the single entry left is the "Entries cleaned" notice.
			Assert.Equal(1, Ui.Do(() => Common.ItemList.Count));
			Assert.Contains("Entries cleaned", Ui.Rows()[0]);

			Ui.Click("buttonWriterActivator_Click");
			Assert.False(Common.appOptions.allowWriter);
			Assert.Contains("Writer deactivated", File.ReadAllText(Path.Combine(Ui.Dir, "processes.log")));
			Ui.Do(() => Common.ItemList.Clear());
			// ItemList was emptied, yet three rows come back with the earlier "Entries cleaned"
			// first. So the rows shown on activation are rebuilt from more than the in-memory
			// list.
			Ui.Click("buttonWriterActivator_Click");
			Assert.True(Common.appOptions.allowWriter);
			string[] rows = Ui.Rows();
			Assert.Equal(3, rows.Length);
			Assert.Contains("Entries cleaned", rows[0]);
			Assert.Contains("Writer activated", rows[2]);

			string html = Path.Combine(Ui.Dir, "entries.htm");
			Ui.Do(() => Common.WriterSave(html));
			Assert.Contains("<td align=\"left\"><font size=\"3\">" + rows[2] + "</font></td>", File.ReadAllText(html));

			// A cancelled save dialog writes no file.
			string entries = Path.GetFullPath(Common.GetLang("Entries"));
			File.Delete(entries);
			Ui.Dialog("DialogForm", () => Ui.Click("buttonSaveWriter_Click"), f => { Ui.Press(f, "Cancel"); return 0; });
			Assert.False(File.Exists(entries));
		}

		/// <summary>
		/// Returns null when no entry has that name.
		/// </summary>
		static BlocateProcess Entry(string name)
		{
			foreach (BlocateProcess bp in Common.BlocateProcessList)
				if (bp.ProcessName == name) return bp;
			return null;
		}

		static void NewEntry(string name, bool active)
		{
			Ui.Dialog("NewBlocateProcess", () => Ui.Click("buttonNewBlocateProcess_Click"), f =>
			{
				Ui.Find(f, "ProcessNameE").Text = name;
				((CheckBox)Ui.Find(f, "IsActive")).Checked = active;
				Ui.Press(f, "OK");
				return 0;
			});
		}

		[Fact]
		public void BlocatorKillsTheProcessesOfActiveEntriesOnly()
		{
			Ui.Click("buttonProcessManager_Click");
			Ui.Click("buttonProcessBlocator_Click");
			NewEntry("emblock", true);
			NewEntry("emfree", false);
			// Only the name and IsActive were set in the dialog, so PlaySong shows the dialog's
			// default.
			Assert.True(Entry("emblock").PlaySong);
			Assert.Contains("processName=\"emblock\"", File.ReadAllText(Path.Combine(Ui.Dir, "BlocateProcesses.xml")));
			using (Target free = new Target("emfree"))
			using (Target blocked = new Target("emblock"))
			{
				// The active entry's process must end within ten seconds, and its HitCount must
				// reach 1. The inactive entry's process must still be running a second later.
				Assert.True(blocked.Ended());
				Assert.True(Ui.Wait(() => Entry("emblock").HitCount == 1));
				Assert.False(free.Ended(1000));
			}
		}

		[Fact]
		public void BlocatorEntriesAreModifiedToggledAndRemoved()
		{
			Ui.Click("buttonProcessManager_Click");
			Ui.Click("buttonProcessBlocator_Click");
			NewEntry("emmodify", false);
			// Adding a name that already exists brings up a message, and that dialog stays open.
			// It is closed here, and End waits for the handler to return.
			Ui.Shown again = Ui.Show("NewBlocateProcess", () => Ui.Click("buttonNewBlocateProcess_Click"));
			Ui.Do(() => Ui.Find(again.Form, "ProcessNameE").Text = "emmodify");
			Assert.Equal("This process is already blocate", Ui.Message("OK", () => Ui.Press(again.Form, "OK")));
			Ui.Do(() => again.Form.Close());
			again.End();
			Assert.Single(Array.FindAll(Ui.Rows(), r => r == "emmodify"));

			// The monitor rebuilds the list and reselects the first row, so the row is chosen
			// again right before each click.
			Ui.Select("emmodify");
			Ui.Dialog("NewBlocateProcess", () => Ui.Click("buttonModifyBlocateProcess_Click"), f =>
			{
				// The modify dialog opens with the entry's current values: it was created
				// inactive.
				Assert.False(((CheckBox)Ui.Find(f, "IsActive")).Checked);
				Ui.Find(f, "ProcessNameE").Text = "emmodified";
				((CheckBox)Ui.Find(f, "PlaySound")).Checked = false;
				Ui.Press(f, "OK");
				return 0;
			});
			Assert.Null(Entry("emmodify"));
			Assert.False(Entry("emmodified").PlaySong);
			Assert.Contains("emmodified", Ui.Rows());

			Ui.Select("emmodified");
			Ui.Click("activateBlocateProcess_Click");
			Assert.True(Entry("emmodified").IsActive);
			Ui.Click("deactivateAllBlocateProcesses_Click");
			Assert.False(Entry("emmodified").IsActive);
			Ui.Click("activateAllBlocateProcesses_Click");
			Assert.True(Entry("emmodified").IsActive);

			Ui.Select("emmodified");
			Ui.Message("Yes", () => Ui.Click("buttonRemoveBlocateProcess_Click"));
			Assert.Null(Entry("emmodified"));
			Assert.DoesNotContain("emmodified", File.ReadAllText(Path.Combine(Ui.Dir, "BlocateProcesses.xml")));
			Ui.Message("Yes", () => Ui.Click("removeAllBlocateProcesses_Click"));
			Assert.Empty(Ui.Rows());
		}

		[Fact]
		public void LoadingStopsAtABadHitCountAndKeepsWhatWasRead()
		{
			Assert.NotNull(Ui.Main);
			Ui.Do(() =>
			{
				// Runs on the loop thread. The entries are saved aside so the finally block can
				// put them back and write the file again for later tests.
				object[] kept = Common.BlocateProcessList.ToArray();
				string file = Path.Combine(Ui.Dir, "BlocateProcesses.xml");
				File.WriteAllText(file, "<blocateProcessesList><blocateProcess processName=\"emgood\" hitCount=\"4\" /><blocateProcess processName=\"embad\" hitCount=\"many\" /><blocateProcess processName=\"emafter\" /></blocateProcessesList>");
				Common.BlocateProcessList.Clear();
				try
				{
					// The second element's hitCount "many" is not a number. Loading reports false
					// and keeps only the element read before it; emafter, which comes after, is
					// not read.
					Assert.False(BlocateProcess.LoadBlocateProcesses());
					Assert.Equal(1, Common.BlocateProcessList.Count);
					Assert.Equal(4, Entry("emgood").HitCount);
				}
				finally
				{
					Common.BlocateProcessList.Clear();
					Common.BlocateProcessList.AddRange(kept);
					BlocateProcess.SaveBlocateProcesses();
				}
			});
		}
	}
}
