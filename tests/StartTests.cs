/*
 * Checks how the main window starts and ends: the saved start panel, the hide argument, hiding to
 * the tray and restoring from it, exiting while an action runs, and how an exception that escapes
 * Main is shown. The tests share one main form with Common's options and lists, and put back what
 * they change.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

namespace ExecuteManager.Tests
{
	public class StartTests
	{
		static bool Visible()
		{
			return Ui.Do(() => Ui.Main.Visible);
		}

		[Fact]
		public void StartsOnTheSavedPanel()
		{
			Assert.NotNull(Ui.Main);
			Assert.Equal("Actions manager", Ui.StartLabel);
			Assert.True(Visible());
		}

		[Fact]
		public void HideArgumentSendsTheWindowToTheTray()
		{
			Assert.NotNull(Ui.Main);
			Ui.Args("hide");
			Common.GetCommandLine();
			Ui.Args();
			// With hide passed, the window goes to the tray, and a double click on the icon brings
			// it back.
			Assert.True(Ui.Wait(() => !Ui.Main.Visible));
			Ui.Click("notifyIcon_DoubleClick");
			Assert.True(Visible());
		}

		[Fact]
		public void TrayHidesRestoresAndSwitches()
		{
			Ui.Click("appHide_Click");
			Assert.False(Visible());
			// While the window is hidden the list shows no rows.
			Assert.Empty(Ui.Rows());
			Ui.Click("notifyIcon_DoubleClick");
			Assert.True(Visible());

			Ui.Click("appHide_Click");
			Ui.Click("showProcessBlocator_Click");
			Assert.True(Visible());
			Assert.Equal("Process manager - Process blocator", Ui.Do(() => Ui.Get<Label>(Ui.Main, "mainLabel").Text));

			// The popup handler runs before each click, as it would when the tray menu opens.
			Ui.Click("notifyIconMenu_Popup");
			Ui.Click("processBlocator_Click");
			Assert.False(Common.appOptions.allowProcessBlocator);
			// Turning the blocator off also stops its timer. The second click turns it back on for
			// the tests that follow.
			Assert.False(Ui.Do(() => Ui.Get<Timer>(Ui.Main, "blocatorTimer").Enabled));
			Ui.Click("notifyIconMenu_Popup");
			Ui.Click("processBlocator_Click");
			Assert.True(Common.appOptions.allowProcessBlocator);
		}

		[Fact]
		public void ExitEndsRunningActionsAndSavesEverything()
		{
			Assert.NotNull(Ui.Main);
			string name = "emexit";
			ExecuteManager.Action a = new ExecuteManager.Action(name, Target.Program(name), DateTime.Now.AddSeconds(-5), DateTime.Now.AddMinutes(5),
				ActionStatus.Wait, ProcessWindowStyle.Normal, "120", false, ShutDownStyle.None);
			Ui.Do(() => { Common.ActionsList.Add(a); Ui.Call(Ui.Main, "UpdateActionsTimes"); });
			Process run = Process.GetProcessesByName(name)[0];
			// The log and blocate files are deleted first, so finding them after exit shows that
			// AppExit wrote them.
			File.Delete(Path.Combine(Ui.Dir, "processes.log"));
			File.Delete(Path.Combine(Ui.Dir, "BlocateProcesses.xml"));
			// The Yes answer must end the running process within 5 seconds, finish the action and
			// take it out of the list.
			Assert.Equal("Any actions are still runnig, can program terminate this actions ?", Ui.Message("Yes", Common.AppExit));
			Assert.True(run.WaitForExit(5000));
			Assert.Equal(ActionStatus.Finished, a.status);
			Assert.False(Common.ActionsList.Contains(a));
			Assert.True(File.Exists(Path.Combine(Ui.Dir, "processes.log")));
			Assert.True(File.Exists(Path.Combine(Ui.Dir, "BlocateProcesses.xml")));
			Assert.Contains("selectedMainPanel", File.ReadAllText(Path.Combine(Ui.Dir, "Options.xml")));
			// Empties RunList so no entry from this test reaches the next one.
			Ui.Do(() => Common.RunList.Clear());
		}

		[Fact]
		public void AnExceptionThatEscapesMainIsShown()
		{
			Assert.NotNull(Ui.Main);
			Options kept = Common.appOptions;
			string file = Path.Combine(Ui.Dir, "Options.xml");
			// An unknown panel name makes Main throw an ArgumentException whose text names that
			// value.
			File.WriteAllText(file, "<options selectedMainPanel=\"Nowhere\" />");
			try
			{
				string text = Ui.Dialog("ErrorForm", () => Ui.Call(Ui.Main, "Main"), f => { string t = Ui.Find(f, "ErrorText").Text; Ui.Press(f, "Close"); return t; });
				Assert.StartsWith("System.ArgumentException", text);
				Assert.Contains("Nowhere", text);
			}
			finally
			{
				// The kept options are put back and saved, so the bad Options.xml is overwritten.
				Common.appOptions = kept;
				kept.SaveOptions();
			}
		}
	}
}
