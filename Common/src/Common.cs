/*
 * Holds the application-wide static state: colors, options, the language table, and the shared
 * lists of actions, runs, log entries and process records. It also holds helpers that act on that
 * state. ItemList is persisted line by line in processes.log and can be exported as an HTML table.
 * Other helpers export a process's module list to HTML, open help or commands, shut down through
 * shutdown.exe, show errors and strip Czech diacritics. appOptions is never assigned here, yet
 * every method that builds a path from startPath dereferences it. AppExit ties the pieces
 * together: it settles running actions, then saves actions, options, process records and the log
 * in that order.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using ExecuteManager;

namespace ExecuteManager
{	
	public sealed class Common
	{
		public static Color fontColor		= Color.FromArgb(47, 51, 151);
		public static Color bgPanelColor	= Color.FromArgb(216, 228, 248);
        public static Options appOptions;
			
		public static Languages lang = new Languages();
		public static ArrayList ActionsList = new ArrayList();
		/// <summary>
		/// Holds Run objects, which AppExit matches to ActionsList entries by comparing runName
		/// with actionName.
		/// </summary>
		public static ArrayList RunList = new ArrayList();
		/// <summary>
		/// Holds plain strings; the foreach loops cast every element to string.
		/// </summary>
		public static ArrayList ItemList = new ArrayList();
		public static ArrayList BlocateProcessList = new ArrayList();
		public static bool isVisibled = true;
		public static bool changeLang = false;

		public static void GetCommandLine()
		{
			// Element 0 is the program path, so argv[1] is the first user argument; only the exact
			// lowercase "hide" hides the window, and any further arguments are ignored.
			string[] argv = Environment.GetCommandLineArgs ();
			if (argv.Length > 1)
			{
				if (argv[1] == "hide")
				{
					isVisibled = false;
				}
			}
		}
		
		public static string GetLang(string key)
		{
			return lang.GetValue (key); 
		}

		public static void OpenHelp(string page, Control control)
		{
			try
			{
				
				// The cs-CZ culture opens Help_cz.chm and every other culture opens Help_en.chm,
				// with page used as the topic id; any exception shows a localized error box
				// instead of reaching the caller.
				Help.ShowHelp (control, 
					(Application.CurrentCulture.Name == "cs-CZ" ? Common.appOptions.startPath + "\\Help\\Help_cz.chm" : Common.appOptions.startPath + "\\Help\\Help_en.chm"),
					HelpNavigator.TopicId,
					page);
			}
			catch
			{
				MessageBox.Show(Common.GetLang("Can not open Help documents"), "Execute Manager 2.1", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public static void WriterSave (string fileName)
		{	
			// File.Create overwrites an existing file; the text is written as UTF-16
			// (Encoding.Unicode).
			FileStream fs = File.Create(fileName);
			StreamWriter sw = new StreamWriter (fs, System.Text.Encoding.Unicode);
			sw.WriteLine ("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">");
			sw.WriteLine ("<html>");
			sw.WriteLine ("<head>");
			sw.WriteLine ("</head>");
			sw.WriteLine ("<body bgColor=\"#7a96df\">");
			sw.WriteLine ("<font face=\"Arial\">");
			sw.WriteLine ("<P align=\"center\"><b>Created by Execute Manager 2.1 </b>");
			sw.WriteLine ("<br>");
			sw.WriteLine ("</P>");
			sw.WriteLine ("<table border=\"1\" width=\"90%\">");
			sw.WriteLine ("<tr bgcolor=\"#316ac5\">");
			sw.WriteLine ("<td align=\"left\"><font color=\"LightCyan\" size=\"3\">" + GetLang("Entries") + "</font></td>");
			sw.WriteLine ("</tr>");
			foreach (string s in Common.ItemList)
			{
				sw.WriteLine ("<tr bgcolor=\"#ffffe1\">");
				sw.WriteLine ("<td align=\"left\"><font size=\"3\">" + s + "</font></td>");
				sw.WriteLine ("</tr>");
			}
			sw.WriteLine ("</table>");
			sw.WriteLine ("</font>");
			sw.WriteLine ("</body>");
			sw.WriteLine ("</html>");
			sw.Close ();
		}                                                                                                  

		public static void WriterLogSave ()
		{	
			// This constructor overwrites the log and uses the default UTF-8 encoding, unlike the
			// UTF-16 HTML exports.
			StreamWriter sw = new StreamWriter (appOptions.startPath + "\\processes.log");
			foreach (string s in Common.ItemList)
			{
				sw.WriteLine (s);
			}		
			sw.Close ();
		}

		public static void WriterLogLoad ()
		{	
			if (File.Exists (appOptions.startPath + "\\processes.log"))
			{
				StreamReader sr = new StreamReader (appOptions.startPath + "\\processes.log");
				// ItemList is cleared only when the file exists; each line becomes one entry, so
				// an entry saved with an embedded newline such as "a\nb" comes back as two
				// entries.
				Common.ItemList.Clear ();
				string line;
				while ((line = sr.ReadLine() ) != null)
				{
					Common.ItemList.Add (line);
				}
				sr.Close ();
			}
			else
			{
				// Closing the FileStream returned by File.Create releases the handle, so later
				// writes can open the file.
				File.Create (appOptions.startPath + "\\processes.log").Close ();
			}
		}

		public static bool WriterLogClear ()
		{	
			if (MessageBox.Show (Common.GetLang("Do you want clear all log entries ?"), 
								"Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
				== DialogResult.Yes)
			{
				Common.ItemList.Clear ();
				// Both branches leave an empty log file on disk, matching the emptied ItemList.
				if (File.Exists (appOptions.startPath + "\\processes.log"))
				{
					File.Delete (appOptions.startPath + "\\processes.log");
					File.Create (appOptions.startPath + "\\processes.log").Close ();
				}
				else
				{
					File.Create (appOptions.startPath + "\\processes.log").Close ();
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Reading Modules or PriorityClass of a process that has exited or is protected throws,
		/// and only after File.Create, so a partial, closed file may remain.
		/// </summary>
		public static void SaveModules(string fileName, Process s)
		{
			ProcessModuleCollection modulesCollection = s.Modules;
			FileStream fs = File.Create(fileName);
			StreamWriter sw = new StreamWriter (fs, System.Text.Encoding.Unicode);
			try
			{
				sw.WriteLine ("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">");
				sw.WriteLine ("<html>");
				sw.WriteLine ("<head>");
				sw.WriteLine ("</head>");
				sw.WriteLine ("<body bgColor=\"#7a96df\">");
				sw.WriteLine ("<font face=\"Arial\">");
				sw.WriteLine ("<P align=\"center\"><b>Created by Execute Manager 2.1 </b>");
				sw.WriteLine ("<br>");
				sw.WriteLine ("</P>");
				sw.WriteLine ("<table border=\"0\">");
				sw.WriteLine ("<tr>");
				sw.WriteLine ("<td><font color=\"blue\"><b>" + GetLang("Process name:") + "</b></font></td>");
				sw.WriteLine ("<td>" + s.ProcessName + "</td>");
				sw.WriteLine ("</tr>");
				sw.WriteLine ("<tr>");
				sw.WriteLine ("<td><font color=\"blue\"><b>" + GetLang("Count of modules:") + "</b></font></td>");
				sw.WriteLine ("<td>" + s.Modules.Count.ToString() + "</td>");
				sw.WriteLine ("</tr>");
				sw.WriteLine ("<tr>");
				sw.WriteLine ("<td><font color=\"blue\"><b>" + GetLang("Priority class:") + "</b></font></td>");
				sw.WriteLine ("<td>" + s.PriorityClass.ToString() + "</td>");
				sw.WriteLine ("</tr>");
				sw.WriteLine ("</table>");
				sw.WriteLine ("<br />");

				sw.WriteLine ("<table border=\"1\" cellpadding=\"1\">");
				sw.WriteLine ("<tr bgcolor=\"#316ac5\">");
				sw.WriteLine ("<td align=\"center\"><font color=\"LightCyan\" size=\"2\">" + GetLang("Module name:") + "</font></td>");
				sw.WriteLine ("<td align=\"center\"><font color=\"LightCyan\" size=\"2\">" + GetLang("File name:") + "</font></td>");
				sw.WriteLine ("<td align=\"center\"><font color=\"LightCyan\" size=\"2\">" + GetLang("File version:") + "</font></td>");
				sw.WriteLine ("<td align=\"center\"><font color=\"LightCyan\" size=\"2\">" + GetLang("Language:")+ "</font></td>");
				sw.WriteLine ("<td align=\"center\"><font color=\"LightCyan\" size=\"2\">" + GetLang("Legal copyright:") + "</font></td>");			
				sw.WriteLine ("</tr>");
				int k;	
				// Writes one table row per module; a null FileVersionInfo field becomes an empty
				// cell, because concatenating null gives an empty string.
				for (k = 0; k < modulesCollection.Count; k++)
				{
					sw.WriteLine ("<tr bgcolor=\"#ffffe1\">");
					sw.WriteLine ("<td align=\"center\"><font size=\"2\">" + modulesCollection[k].ModuleName + "</font></td>");
					sw.WriteLine ("<td align=\"center\"><font size=\"2\">" + modulesCollection[k].FileName + "</font></td>");
					sw.WriteLine ("<td align=\"center\"><font size=\"2\">" + modulesCollection[k].FileVersionInfo.FileVersion + "</font></td>");
					sw.WriteLine ("<td align=\"center\"><font size=\"2\">" + modulesCollection[k].FileVersionInfo.Language + "</font></td>");
					sw.WriteLine ("<td align=\"center\"><font size=\"2\">" + modulesCollection[k].FileVersionInfo.LegalCopyright + "</font></td>");
					sw.WriteLine ("</tr>");
				}				
				sw.WriteLine ("</table>");
				sw.WriteLine ("</font>");
				sw.WriteLine ("</body>");
				sw.WriteLine ("</html>");
			}
			finally
			{
				// Closing the writer also closes the FileStream, even when a property read throws
				// partway through.
				sw.Close ();
			}
		}
		
		public static void OpenIExplorer(string command)
		{
			try
			{
				Process p = new Process ();
				// command can be any command line or document path; any failure to start it shows
				// the localized error box.
				p.StartInfo = new ProcessStartInfo (command);
				p.Start ();
			}
			catch
			{
				MessageBox.Show(Common.GetLang("Can not open Internet Explorer"), "Execute Manager 2.1", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Uses shutdown.exe when it exists, with a zero-second delay to shut down or restart;
		/// LogOff runs only when the exe is absent.
		/// </summary>
		public static void ExitWindows (ShutDownStyle action)
		{
			// SpecialFolder.System is the Windows system directory, where shutdown.exe is looked
			// for.
			string windowsPath = Environment.GetFolderPath (System.Environment.SpecialFolder.System);
			if (File.Exists(windowsPath + "\\shutdown.exe"))
			{
				ProcessStartInfo psi = new ProcessStartInfo(windowsPath + "\\shutdown.exe");
				Process shutDown = new Process();
				switch (action)
				{
					case ShutDownStyle.ShutDown:
						// -s shuts down, -r restarts and -l logs off; "-t 00" sets a zero-second
						// delay. An enum value outside these three cases leaves Arguments empty.
						psi.Arguments = "-s -t 00";
						break;
					case ShutDownStyle.Restart:
						psi.Arguments = "-r -t 00";
						break;
					case ShutDownStyle.Logout:
						psi.Arguments = "-l";
						break;
				}
				shutDown.StartInfo = psi;
				// The started process is not waited on, so the method returns at once.
				shutDown.Start();
			}
			else
			{
				if (action == ShutDownStyle.Logout)
				{
					WinAPI.LogOff();
				}
			}
		}

      	public static void SendError (System.Exception ex)
		{
			ErrorForm ef = new ErrorForm(ex);
			// ShowDialog blocks the caller until the error form is closed.
			ef.ShowDialog();
		}	

		//Provede vycisteni retezce od ceske diakritiky
		public static string CleanString (string ss)
		{
			// Only these eleven lowercase and eleven uppercase letters change, so "Čeština"
			// becomes "Cestina"; any other character is kept as it is.
			string result = ss;
			result = result.Replace("ě","e");
			result = result.Replace("š","s");
			result = result.Replace("č","c");
			result = result.Replace("ř","r");
			result = result.Replace("ž","z");
			result = result.Replace("ý","y");
			result = result.Replace("á","a");
			result = result.Replace("í","i");
			result = result.Replace("é","e");
			result = result.Replace("ú","u");
			result = result.Replace("ů","u");
			result = result.Replace("Ě","E");
			result = result.Replace("Š","S");
			result = result.Replace("Č","C");
			result = result.Replace("Ř","R");
			result = result.Replace("Ž","Z");
			result = result.Replace("Ý","Y");
			result = result.Replace("Á","A");
			result = result.Replace("Í","I");
			result = result.Replace("É","E");
			result = result.Replace("Ú","U");
			result = result.Replace("Ů","U");
			return result;
		}
		
		public static void AppExit()
		{
			// A run with no action of the same name is neither killed nor marked; on Yes, Kill is
			// called once for each matching action.
			if(RunList.Count > 0)
			{
				if	(MessageBox.Show (	GetLang("Any actions are still runnig, can program terminate this actions ?"), 
										"Execute Manager 2.1", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
						== DialogResult.Yes)
				{
					foreach(Run r in Common.RunList)
					{
						foreach(Action a in Common.ActionsList)
						{
							if (a.actionName == r.runName)
							{
								a.status = ActionStatus.Finished;
								r.Kill();
							}
						}
					}
				}
				else
				{
					MessageBox.Show (
						Common.GetLang("Running actions have status as finished."), 
						"Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					foreach(Run r in Common.RunList)
					{
						foreach(Action a in Common.ActionsList)
						{
							if (a.actionName == r.runName)
							{
								a.status = ActionStatus.Finished;
							}
						}
					}
				}
			}

			// This runs after the status updates above, so actions just marked Finished are
			// already in that state when the delete and save steps run.
			if (Common.appOptions.deleteCompletedActions)
			{
				Action.DeleteCompletedActions();
			}
			if (Common.appOptions.saveActions)
			{
				Action.SaveActions();
			}

			// Saves run in a fixed order; the bool from SaveBlocateProcesses is ignored, and an
			// exception from WriterLogSave propagates.
			Common.appOptions.SaveOptions();
			BlocateProcess.SaveBlocateProcesses();
			Common.WriterLogSave();
		}
	}
}
