using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExecuteManager.Tests
{
	/// <summary>
	/// Runs the program's forms on one message-loop thread, as the program itself does, from the
	/// test folder: the test host's first argument is set to ExecuteManager.exe there, so that
	/// Application.StartupPath, and so Options.startPath, is that folder.
	/// </summary>
	static class Ui
	{
		[DllImport("__Internal")]
		static extern int mono_runtime_set_main_args(int argc, string[] argv);

		public static readonly string Dir = Path.GetDirectoryName(typeof(Ui).Assembly.Location);
		static Control marshal;
		static MainForm main;
		static string selected;
		public static string StartLabel;

		static Ui()
		{
			Args();
			// The loop thread touches no static field of this class, whose initializer waits here.
			ManualResetEvent ready = new ManualResetEvent(false);
			Control c = null;
			Thread t = new Thread(() => { c = new Control(); IntPtr h = c.Handle; ready.Set(); Application.Run(); });
			t.IsBackground = true;
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			ready.WaitOne();
			marshal = c;
		}

		/// <summary>The command line ExecuteManager.exe of the test folder sees, after its path.</summary>
		public static void Args(params string[] args)
		{
			Command(Path.Combine(Dir, "ExecuteManager.exe"), args);
		}

		/// <summary>The command line the program sees: its path and its arguments.</summary>
		public static void Command(string program, params string[] args)
		{
			string[] argv = new string[args.Length + 1];
			argv[0] = program;
			args.CopyTo(argv, 1);
			mono_runtime_set_main_args(argv.Length, argv);
		}

		public static T Do<T>(Func<T> f)
		{
			if (!marshal.InvokeRequired)
				return f();
			T result = default(T);
			Shown call = new Shown();
			call.done = marshal.BeginInvoke((MethodInvoker)delegate { try { result = f(); } catch (Exception e) { call.error = e; } });
			call.End();
			return result;
		}

		public static void Do(System.Action a)
		{
			Do<object>(() => { a(); return null; });
		}

		/// <summary>A form that an action on the message loop shows, until that action ends.</summary>
		public sealed class Shown
		{
			public Form Form;
			internal IAsyncResult done;
			internal Exception error;

			/// <summary>
			/// Waits up to a minute for the action: an exception that escapes a handler of the
			/// program ends the loop, as it ends the program, and an action can wait on a form
			/// other than the one expected.
			/// </summary>
			public void End()
			{
				if (!done.AsyncWaitHandle.WaitOne(60000))
					throw new TimeoutException("the message loop has ended, or the action waits on another form");
				marshal.EndInvoke(done);
				if (error != null)
					ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		/// <summary>
		/// Starts open on the message loop and waits for the form of that type that it shows (a
		/// MessageBox is a MessageBoxForm).
		/// </summary>
		public static Shown Show(string formType, System.Action open)
		{
			Shown shown = new Shown();
			shown.done = marshal.BeginInvoke((MethodInvoker)delegate { try { open(); } catch (Exception e) { shown.error = e; } });
			for (int i = 0; i < 200 && shown.Form == null && !shown.done.IsCompleted; i++)
			{
				Thread.Sleep(50);
				shown.Form = Do(() => { foreach (Form f in Application.OpenForms) if (f.GetType().Name == formType && f.Visible) return f; return null; });
			}
			if (shown.Form == null)
				shown.End();
			Assert.True(shown.Form != null, "no " + formType + " was shown");
			return shown;
		}

		/// <summary>
		/// Shows the form as Show does, hands it to answer on the loop, as a user would, and waits
		/// for open to end.
		/// </summary>
		public static T Dialog<T>(string formType, System.Action open, Func<Form, T> answer)
		{
			Shown shown = Show(formType, open);
			T result = Do(() => answer(shown.Form));
			shown.End();
			return result;
		}

		/// <summary>Answers a MessageBox with the button of that text and returns its message.</summary>
		public static string Message(string button, System.Action open)
		{
			return Dialog("MessageBoxForm", open, f => { string text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); Press(f, button); return text; });
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true)[0];
		}

		public static void Press(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Button && c.Text == text) { ((Button)c).PerformClick(); return; }
			}
			throw new InvalidOperationException("no button " + text);
		}

		public static object Call(object o, string method, params object[] args)
		{
			return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(o, args);
		}

		/// <summary>
		/// Runs a click or menu handler of the main window on the loop, with the row that Select
		/// chose selected again first: the process monitor rebuilds the list, and selects its first
		/// row, whenever a process starts or ends.
		/// </summary>
		public static void Click(string handler)
		{
			Do(() =>
			{
				if (selected != null)
					foreach (ListViewItem item in List.Items) item.Selected = item.Text == selected;
				selected = null;
				Call(Main, handler, null, EventArgs.Empty);
			});
		}

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>Waits up to ten seconds, pumping nothing itself, for a condition on the loop.</summary>
		public static bool Wait(Func<bool> condition)
		{
			for (int i = 0; i < 100; i++)
			{
				if (Do(condition)) return true;
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>
		/// The one main window of the run, started from saved options that show the actions
		/// manager; it is never closed, since closing it ends the process.
		/// </summary>
		public static MainForm Main
		{
			get
			{
				if (main == null)
				{
					foreach (string f in new string[] { "processes.log", "BlocateProcesses.xml" })
						File.Delete(Path.Combine(Dir, f));
					if (Directory.Exists(Path.Combine(Dir, "Actions")))
						Directory.Delete(Path.Combine(Dir, "Actions"), true);
					Directory.CreateDirectory(Path.Combine(Dir, "Actions"));
					File.WriteAllText(Path.Combine(Dir, "Options.xml"), "<options actionsPath=\"" + Dir + "\\Actions\" checkAVG=\"False\" selectedMainPanel=\"ActionsManagerSelected\" />");
					main = Do(() => { MainForm m = new MainForm(); m.Show(); return m; });
					StartLabel = Do(() => Get<Label>(main, "mainLabel").Text);
					// The monitor's first poll keeps the running processes unreported: the tests'
					// processes start after it.
					Wait(() => Snapshot().Count > 0);
				}
				return main;
			}
		}

		/// <summary>The processes that the main window's monitor saw at its last poll.</summary>
		public static System.Collections.ArrayList Snapshot()
		{
			return Get<System.Collections.ArrayList>(Get<ProcessMonitor>(Main, "processMonitor"), "tempList");
		}

		public static ListView List
		{
			get { return Get<ListView>(Main, "mainListView"); }
		}

		/// <summary>The first column of every row of the main list.</summary>
		public static string[] Rows()
		{
			return Do(() => { string[] r = new string[List.Items.Count]; for (int i = 0; i < r.Length; i++) r[i] = List.Items[i].Text; return r; });
		}

		/// <summary>Selects the row whose first column is that text, for the next Click.</summary>
		public static void Select(string text)
		{
			selected = text;
		}
	}
}
