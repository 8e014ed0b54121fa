/*
 * Covers the startup-programs list read from the registry Run keys, adding, renaming and removing
 * entries through the dialog, the options dialog and what it saves, the choice of language, and
 * the About box. Options opens the properties dialog, lets a test set controls and saves. Registry
 * values and language files the tests create are removed in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Microsoft.Win32;
using Xunit;

namespace ExecuteManager.Tests
{
	public class StartupOptionsTests
	{
		const string Run = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

		/// <summary>
		/// Joins columns 2 to 4 of the row with that name, which hold command, root and key, or
		/// gives null when no row matches.
		/// </summary>
		static string Row(string name)
		{
			return Ui.Do(() => { foreach (ListViewItem i in Ui.List.Items) if (i.Text == name) return i.SubItems[1].Text + "|" + i.SubItems[2].Text + "|" + i.SubItems[3].Text; return null; });
		}

		[Fact]
		public void StartupListShowsTheFiveKeys()
		{
			Assert.NotNull(Ui.Main);
			string[][] keys = { new[] { "HKLM", Run }, new[] { "HKLM", Run + "Once" }, new[] { "HKLM", Run + "OnceEx" }, new[] { "HKCU", Run }, new[] { "HKCU", Run + "Once" } };
			for (int i = 0; i < keys.Length; i++)
				(keys[i][0] == "HKLM" ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(keys[i][1], true).SetValue("emkey" + i, "/bin/true " + i);
			try
			{
				Ui.Click("buttonStartupPrograms_Click");
				for (int i = 0; i < keys.Length; i++)
					Assert.Equal("/bin/true " + i + "|" + keys[i][0] + "|" + keys[i][1], Row("emkey" + i));

				// A system without RunOnceEx lists the other keys.
				Registry.LocalMachine.DeleteSubKeyTree(keys[2][1]);
				Ui.Click("buttonStartupPrograms_Click");
				Assert.Equal("/bin/true 4|HKCU|" + Run + "Once", Row("emkey4"));
			}
			finally
			{
				// RunOnceEx is created again, so later tests find every key. DeleteValue with
				// false does not throw for a value already gone.
				Registry.LocalMachine.CreateSubKey(keys[2][1]).Close();
				for (int i = 0; i < keys.Length; i++)
					(keys[i][0] == "HKLM" ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(keys[i][1], true).DeleteValue("emkey" + i, false);
			}
		}

		[Fact]
		public void StartupEntryIsWrittenRenamedAndRemoved()
		{
			// Opened afresh each time: under Mono a key that the program closes no longer sees later writes.
			Func<string, object> runOnce = name => Registry.CurrentUser.OpenSubKey(Run + "Once").GetValue(name);
			Ui.Click("buttonStartupPrograms_Click");
			Ui.Dialog("StartupProgram", () => Ui.Click("buttonAddSU_Click"), f =>
			{
				Ui.Find(f, "EntryNameE").Text = "emstart";
				Ui.Find(f, "FileNameE").Text = "/bin/true";
				((ComboBox)Ui.Find(f, "Key")).SelectedIndex = 2;
				((ComboBox)Ui.Find(f, "Root")).SelectedItem = "HKCU";
				Assert.Equal(Run, ((ComboBox)Ui.Find(f, "Key")).SelectedItem);
				Assert.False(((ComboBox)Ui.Find(f, "Key")).Items.Contains(Run + "OnceEx"));
				((ComboBox)Ui.Find(f, "Key")).SelectedIndex = 1;
				Ui.Press(f, "OK");
				return 0;
			});
			Assert.Equal("/bin/true", runOnce("emstart"));
			Assert.Equal("/bin/true|HKCU|" + Run + "Once", Row("emstart"));

			Ui.Select("emstart");
			Ui.Dialog("StartupProgram", () => Ui.Click("buttonModifySU_Click"), f =>
			{
				Ui.Find(f, "EntryNameE").Text = "emrenamed";
				Ui.Press(f, "OK");
				return 0;
			});
			// A rename writes the new value and deletes the old one from the same key.
			Assert.Null(runOnce("emstart"));
			Assert.Equal("/bin/true", runOnce("emrenamed"));

			Ui.Select("emrenamed");
			Assert.Equal("Do you want remove emrenamed?", Ui.Message("Yes", () => Ui.Click("buttonRemoveSU_Click")));
			Assert.Null(runOnce("emrenamed"));
			Assert.Null(Row("emrenamed"));
		}

		static void Options(Action<Form> set)
		{
			// Save is found through Common.GetLang, so the helper still works after the language
			// changes.
			Ui.Dialog("Properties", () => Ui.Click("buttonOptions_Click"), f => { set(f); Ui.Press(f, Common.GetLang("Save")); return 0; });
		}

		static CheckBox Box(Form f, string name)
		{
			return (CheckBox)Ui.Find(f, name);
		}

		[Fact]
		public void OptionsAreKeptAcrossRuns()
		{
			Assert.NotNull(Ui.Main);
			string actions = Common.appOptions.actionsPath;
			Options(f => { Box(f, "Save_Action_WithExit").Checked = false; Box(f, "ActionsStartSound").Checked = true; Box(f, "Start_With_Windows").Checked = true; });
			ExecuteManager.Options saved = new ExecuteManager.Options();
			saved.LoadOptions();
			Assert.False(saved.isFirstTime);
			Assert.False(saved.saveActions);
			Assert.True(saved.playSoundActionsStart);
			// Start with Windows writes a value under HKLM Run whose data is the quoted program
			// path followed by hide.
			Assert.Equal("\"" + Ui.Dir + "\\ExecuteManager\" hide", Registry.LocalMachine.OpenSubKey(Run).GetValue("ExecuteManager"));

			// Default options also reset the actions path, so the old path is typed back before
			// saving.
			Options(f => { Ui.Press(f, "Default options"); Ui.Find(f, "Action_Path").Text = actions; });
			saved.LoadOptions();
			Assert.True(saved.saveActions && saved.deleteCompletedActions);
			Assert.False(saved.playSoundActionsStart || saved.playSoundActionsFinish);
			Assert.Null(Registry.LocalMachine.OpenSubKey(Run).GetValue("ExecuteManager"));
		}

		[Fact]
		public void CaptionsFollowTheChosenLanguage()
		{
			Assert.NotNull(Ui.Main);
			// This file declares a compatibility that GetLanguages must reject, so the list below
			// holds Czech only.
			File.WriteAllText(Path.Combine(Ui.Dir, "Lang", "Old.xml"), "<language><name value=\"Old\" /><version value=\"1.0\" /><copywrite value=\"x\" /><compatibleWith value=\"2.0\" /></language>");
			try
			{
				string[] languages = Ui.Do(() => Array.ConvertAll(Languages.GetLanguages().ToArray(), l => ((SelectedLanguage)l).name));
				Assert.Equal(new[] { "Czech" }, languages);
				Options(f => { ComboBox c = (ComboBox)Ui.Find(f, "Language"); c.SelectedIndex = c.FindString("Czech"); });
				// Both the button and the menu captions change as soon as the language is saved.
				Assert.Equal("Správce procesů", Ui.Do(() => Ui.Get<exButton>(Ui.Main, "buttonProcessManager").Text));
				Assert.Equal("Ukončit program", Ui.Do(() => Ui.Get<MenuItem>(Ui.Main, "exit").Text));
				Options(f => { ComboBox c = (ComboBox)Ui.Find(f, "Language"); c.SelectedIndex = c.FindString("English-default"); });
				Assert.Equal("Process manager", Ui.Do(() => Ui.Get<exButton>(Ui.Main, "buttonProcessManager").Text));
			}
			finally
			{
				File.Delete(Path.Combine(Ui.Dir, "Lang", "Old.xml"));
			}
		}

		[Fact]
		public void AboutNamesTheProgramAndItsAuthor()
		{
			Assert.NotNull(Ui.Main);
			// Reads the third and second controls by position and joins them with a space.
			string text = Ui.Dialog("About", () => Ui.Click("buttonAbout_Click"), f => { string t = f.Controls[2].Text + " " + f.Controls[1].Text; Ui.Press(f, "Close"); return t; });
			Assert.Equal("Execute Manager 2.1 (c) Tomas Kovar 2004-2005", text);
		}
	}
}
