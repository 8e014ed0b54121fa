/*
 * Exercises scheduled actions through the actions manager: creating, modifying, copying, stopping
 * and removing them, the XML file each saved action leaves in the Actions folder, loading and
 * saving, and rolling repeating actions forward. The tests name the main form's handlers and the
 * dialogs' controls as strings, and they all share Common.ActionsList. Tests that replace the
 * list's contents keep a copy and put it back in a finally block. Find, Second, ActionFile and
 * Running are the helpers the fixtures are built from.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

namespace ExecuteManager.Tests
{
	public class ActionTests
	{
		/// <summary>
		/// Linear search of the shared list by exact, case-sensitive name that returns the first
		/// match. Null means no action has that name, which is how tests assert that an action was
		/// removed or renamed.
		/// </summary>
		static ExecuteManager.Action Find(string name)
		{
			foreach (ExecuteManager.Action a in Common.ActionsList)
				if (a.actionName == name) return a;
			return null;
		}

		/// <summary>
		/// Drops the fraction of a second so that times built from the result are whole seconds.
		/// For example, 10:15:03.742 becomes 10:15:03. The result's Kind is Unspecified.
		/// </summary>
		static DateTime Second(DateTime t)
		{
			return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
		}

		/// <summary>
		/// Expected path of a saved action's file, Actions/&lt;name&gt;.xml under Ui.Dir. Tests
		/// check that it exists after a save and is gone after a rename or removal.
		/// </summary>
		static string ActionFile(string name)
		{
			return Path.Combine(Ui.Dir, "Actions", name + ".xml");
		}

		/// <summary>An action added to the list as the program keeps it, inside its time window.</summary>
		static ExecuteManager.Action Running(string name)
		{
			// The window opened 5 seconds ago and closes in 5 minutes, so the current time already
			// lies inside it while the status is still Wait.
			ExecuteManager.Action a = new ExecuteManager.Action(name, Target.Program(name), DateTime.Now.AddSeconds(-5), DateTime.Now.AddMinutes(5),
				ActionStatus.Wait, ProcessWindowStyle.Normal, "120", false, ShutDownStyle.None);
			// Adding the action and calling UpdateActionsTimes in one step gives the form an
			// action inside its window. The assertion below requires that to move it to Run.
			Ui.Do(() => { Common.ActionsList.Add(a); Ui.Call(Ui.Main, "UpdateActionsTimes"); });
			Assert.Equal(ActionStatus.Run, a.status);
			return a;
		}

		[Fact]
		public void NewActionRunsFromItsStartToItsEndThenLogsOff()
		{
			Ui.Click("buttonActionsManager_Click");
			Common.appOptions.playSoundActionsStart = Common.appOptions.playSoundActionsFinish = true;
			// The start is 3 whole seconds ahead, so the action is still waiting when the dialog
			// saves it. For example, 10:00:00.600 gives a start of 10:00:03 and an end of
			// 10:00:06.
			DateTime start = Second(DateTime.Now).AddSeconds(3);
			Ui.Dialog("NewAction", () => Ui.Click("buttonNewAction_Click"), f =>
			{
				Ui.Find(f, "ActionNameE").Text = "emact";
				Ui.Find(f, "FileNameE").Text = Target.Program("emact");
				Ui.Find(f, "CommandE").Text = "120";
				((DateTimePicker)Ui.Find(f, "StartTime")).Value = start;
				((DateTimePicker)Ui.Find(f, "EndTime")).Value = start.AddSeconds(3);
				((CheckBox)Ui.Find(f, "ShutDown")).Checked = true;
				((ComboBox)Ui.Find(f, "SDAction")).SelectedIndex = 2;
				Ui.Press(f, "OK");
				return 0;
			});
			ExecuteManager.Action a = Find("emact");
			Assert.Equal(ShutDownStyle.Logout, a.sdAction);
			Assert.True(File.Exists(ActionFile("emact")));
			Assert.Contains("emact", Ui.Rows());
			// Between its start and end the action must reach Run, have exactly one process named
			// emact, reach Finished, and then leave no such process.
			Assert.True(Ui.Wait(() => a.status == ActionStatus.Run));
			Assert.Single(Process.GetProcessesByName("emact"));
			Assert.True(Ui.Wait(() => a.status == ActionStatus.Finished));
			Assert.True(Ui.Wait(() => Process.GetProcessesByName("emact").Length == 0));
			// Finishing with a logout choice leaves the main window visible.
			Assert.True(Ui.Do(() => Ui.Main.Visible));

			// Where the system folder holds shutdown.exe, that program is asked to log off.
			string shutdown = Environment.GetFolderPath(Environment.SpecialFolder.System) + "/shutdown.exe";
			string record = Path.Combine(Ui.Dir, "shutdown.txt");
			Target.Recorder(shutdown, record);
			try
			{
				// ExitWindows is called directly, and the only argument recorded must be -l.
				Common.ExitWindows(ShutDownStyle.Logout);
				Assert.Equal("-l", Target.Recorded(record));
			}
			finally
			{
				// Removes the recorder at the system path and its record, even when the assertion
				// fails.
				File.Delete(shutdown);
				File.Delete(record);
			}
		}

		[Fact]
		public void ARefusedNameKeepsTheDialogOpen()
		{
			Ui.Click("buttonActionsManager_Click");
			// The action is finished and lies a day ahead, yet its name still counts as taken.
			Ui.Do(() => Common.ActionsList.Add(new ExecuteManager.Action("emtaken", "/bin/true", DateTime.Now.AddDays(1), DateTime.Now.AddDays(2), ActionStatus.Finished, ProcessWindowStyle.Normal, "", false, ShutDownStyle.None)));
			Ui.Shown dialog = Ui.Show("NewAction", () => Ui.Click("buttonNewAction_Click"));
			Ui.Do(() => Ui.Find(dialog.Form, "ActionNameE").Text = "emtaken");
			Assert.Equal("This action name is already exist !)", Ui.Message("OK", () => Ui.Press(dialog.Form, "OK")));
			// After the refusal the dialog is still open, so it has to be cancelled and ended
			// here.
			Assert.True(Ui.Do(() => dialog.Form.Visible));
			Ui.Do(() => Ui.Press(dialog.Form, "Cancel"));
			dialog.End();
			// Exactly one emtaken row remains, so the refused dialog added nothing.
			Assert.Single(Array.FindAll(Ui.Rows(), r => r == "emtaken"));
		}

		[Fact]
		public void ModifyWritesTheValuesAndARenameLeavesNoOldFile()
		{
			Ui.Click("buttonActionsManager_Click");
			// SaveActions writes emold's file, so the rename can be checked to delete it.
			Ui.Do(() => { Common.ActionsList.Add(new ExecuteManager.Action("emold", "/bin/true", DateTime.Now.AddDays(1), DateTime.Now.AddDays(2), ActionStatus.Wait, ProcessWindowStyle.Normal, "", false, ShutDownStyle.None)); ExecuteManager.Action.SaveActions(); });
			// The manager is opened again after the add, so its rows include emold before it is
			// selected.
			Ui.Click("buttonActionsManager_Click");
			Ui.Select("emold");
			Ui.Dialog("NewAction", () => Ui.Click("buttonModifyAction_Click"), f =>
			{
				// The modify dialog opens filled with the selected action's values.
				Assert.Equal("/bin/true", Ui.Find(f, "FileNameE").Text);
				Ui.Find(f, "ActionNameE").Text = "emnew";
				((ComboBox)Ui.Find(f, "StartStyle")).SelectedIndex = 3;
				Ui.Press(f, "OK");
				return 0;
			});
			Assert.Null(Find("emold"));
			Assert.Equal(ProcessWindowStyle.Maximized, Find("emnew").startStyle);
			// A rename must delete the old file and write a file under the new name.
			Assert.False(File.Exists(ActionFile("emold")));
			Assert.True(File.Exists(ActionFile("emnew")));
		}

		[Fact]
		public void CopiedActionIsPastedUnderASuggestedName()
		{
			Ui.Click("buttonActionsManager_Click");
			Ui.Do(() => { Common.ActionsList.Add(new ExecuteManager.Action("emcopy", "/bin/true", DateTime.Now.AddDays(1), DateTime.Now.AddDays(2), ActionStatus.Wait, ProcessWindowStyle.Hidden, "x", false, ShutDownStyle.None)); ExecuteManager.Action.SaveActions(); });
			Ui.Click("buttonActionsManager_Click");
			Ui.Select("emcopy");
			Ui.Click("copyAction_Click");
			// Returns the name the paste dialog proposes, read before Paste is pressed.
			string name = Ui.Dialog("PasteAction", () => Ui.Click("pasteAction_Click"), f =>
			{
				string n = Ui.Find(f, "ActionNameE").Text;
				Ui.Press(f, "Paste");
				return n;
			});
			// The proposed name begins with "action". The copy keeps the Hidden style and gets its
			// own file, and the original remains.
			Assert.StartsWith("action", name);
			Assert.Equal(ProcessWindowStyle.Hidden, Find(name).startStyle);
			Assert.True(File.Exists(ActionFile(name)));
			Assert.NotNull(Find("emcopy"));
		}

		[Fact]
		public void StoppedActionFinishesAndFinishedOnesAreRemoved()
		{
			Ui.Click("buttonActionsManager_Click");
			// Running has already asserted Run, so the stop below acts on an action that is
			// running.
			ExecuteManager.Action a = Running("emstop");
			Ui.Click("buttonActionsManager_Click");
			Ui.Select("emstop");
			Ui.Click("stopAction_Click");
			// Stopping ends the action as Finished instead of deleting it, so the remove-finished
			// command is what takes it out.
			Assert.True(Ui.Wait(() => a.status == ActionStatus.Finished));
			Ui.Click("removeFinishedActions_Click");
			Assert.Null(Find("emstop"));
			Assert.DoesNotContain("emstop", Ui.Rows());
		}

		[Fact]
		public void RemoveAllEmptiesTheListAndTheFolder()
		{
			Ui.Click("buttonActionsManager_Click");
			Ui.Do(() => { Common.ActionsList.Add(new ExecuteManager.Action("emall", "/bin/true", DateTime.Now.AddDays(1), DateTime.Now.AddDays(2), ActionStatus.Wait, ProcessWindowStyle.Normal, "", false, ShutDownStyle.None)); ExecuteManager.Action.SaveActions(); });
			// The confirmation is answered Yes. Afterwards no row is left and the Actions folder
			// holds no file at all.
			Ui.Message("Yes", () => Ui.Click("removeAllActions_Click"));
			Assert.Empty(Ui.Rows());
			Assert.Empty(Directory.GetFiles(Path.Combine(Ui.Dir, "Actions")));
		}

		[Fact]
		public void ToDateTimeReadsTheSavedFormats()
		{
			// Dots separate the time and the date reads day.month.year: "14.05.09" with "7.3.2024"
			// is 14:05:09 on 7 March 2024.
			Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 9), ExecuteManager.Action.ToDateTime("14.05.09", "7.3.2024"));
			// Colons and a one-digit hour are read as well.
			Assert.Equal(new DateTime(2024, 3, 7, 9, 5, 0), ExecuteManager.Action.ToDateTime("9:05:00", "7.3.2024"));
			// Without a date the result falls on 1 January of year 1, the same base as the
			// repeatTime values in these tests.
			Assert.Equal(new DateTime(1, 1, 1, 2, 30, 0), ExecuteManager.Action.ToDateTime("2:30:00"));
			// A time with four parts throws FormatException.
			Assert.Throws<FormatException>(() => ExecuteManager.Action.ToDateTime("1:2:3:4"));
		}

		[Fact]
		public void SavedActionsLoadWithEveryValue()
		{
			Assert.NotNull(Ui.Main);
			DateTime start = new DateTime(2030, 1, 2, 3, 4, 5);
			object[] kept = Ui.Do(() =>
			{
				// The current actions are kept here and restored in the finally block, because the
				// list is cleared twice.
				object[] k = Common.ActionsList.ToArray();
				Common.ActionsList.Clear();
				// Every field differs from its default, including a command with quotes, so each
				// value has to survive the XML file.
				Common.ActionsList.Add(new ExecuteManager.Action("emsaved", "/bin/true", start, start.AddHours(1), ActionStatus.Finished,
					ProcessWindowStyle.Minimized, "a \"b\"", true, ShutDownStyle.Restart, true, new DateTime(1, 1, 1, 2, 0, 30), 3));
				ExecuteManager.Action.SaveActions();
				Common.ActionsList.Clear();
				return k;
			});
			// A file without its times is refused alone; the files after it still load.
			File.WriteAllText(ActionFile("embad"), "<action><propertie actionName=\"embad\" /></action>");
			try
			{
				// The bad file produces one message, taken in the current language from
				// Common.GetLang.
				Assert.Equal(Common.GetLang("Can not load action"), Ui.Message("OK", () => ExecuteManager.Action.LoadActions()));
				Ui.Do(() =>
				{
					Assert.Null(Find("embad"));
					ExecuteManager.Action a = Find("emsaved");
					// All fields are compared as one array, so any value lost in the file fails
					// the test and shows which one.
					Assert.Equal(new object[] { "/bin/true", start, start.AddHours(1), ActionStatus.Finished, ProcessWindowStyle.Minimized, "a \"b\"", true, ShutDownStyle.Restart, true, new DateTime(1, 1, 1, 2, 0, 30), 3 },
						new object[] { a.fileName, a.startTime, a.endTime, a.status, a.startStyle, a.command, a.shutDown, a.sdAction, a.repeat, a.repeatTime, a.repeatDays });
				});
			}
			finally
			{
				File.Delete(ActionFile("embad"));
				File.Delete(ActionFile("emsaved"));
				Ui.Do(() => { Common.ActionsList.Clear(); Common.ActionsList.AddRange(kept); });
			}
		}

		[Fact]
		public void RepeatingActionIsRolledForwardPastNow()
		{
			Assert.NotNull(Ui.Main);
			// Whole seconds, 5 hours 10 minutes ago, with a repeat interval of 2 hours. At +2h the
			// window ends 2h40m ago and at +4h it ends 40 minutes ago. At +6h it starts 50 minutes
			// from now, so +6h is the first step whose window has not passed.
			DateTime start = Second(DateTime.Now).AddHours(-5).AddMinutes(-10);
			ExecuteManager.Action a = new ExecuteManager.Action("emrepeat", "/bin/true", start, start.AddMinutes(30), ActionStatus.Run,
				ProcessWindowStyle.Normal, "", false, ShutDownStyle.None, true, new DateTime(1, 1, 1, 2, 0, 0), 0);
			// The action is removed in the same step, so it does not stay in the shared list.
			Ui.Do(() => { Common.ActionsList.Add(a); Ui.Call(Ui.Main, "UpdateActionsTimes"); Common.ActionsList.Remove(a); });
			Assert.Equal(start.AddHours(6), a.startTime);
			Assert.Equal(start.AddHours(6).AddMinutes(30), a.endTime);
			// The action was built as Run, and rolling it forward sets it back to Wait.
			Assert.Equal(ActionStatus.Wait, a.status);
		}

		[Fact]
		public void DeleteCompletedActionsRemovesNeighbouringFinishedOnes()
		{
			Assert.NotNull(Ui.Main);
			Ui.Do(() =>
			{
				object[] kept = Common.ActionsList.ToArray();
				Common.ActionsList.Clear();
				// Two finished actions come first, one after the other, so taking out the first
				// must not make the second one be skipped.
				foreach (string n in new string[] { "emdone1", "emdone2", "emwait", "emdone3" })
					Common.ActionsList.Add(new ExecuteManager.Action(n, "/bin/true", DateTime.Now, DateTime.Now, n == "emwait" ? ActionStatus.Wait : ActionStatus.Finished, ProcessWindowStyle.Normal, "", false, ShutDownStyle.None));
				try
				{
					ExecuteManager.Action.DeleteCompletedActions();
					Assert.Single(Common.ActionsList);
					Assert.NotNull(Find("emwait"));
				}
				finally
				{
					Common.ActionsList.Clear();
					Common.ActionsList.AddRange(kept);
				}
			});
		}
	}
}
