/*
 * Checks a chosen mirror for newer builds of ExecuteManager.exe, Common.dll and Design.dll, a
 * newer full installer, or newer language files. It lists them with check boxes and downloads the
 * checked ones. Showing the form asks running ExecuteManager windows to close, reads the local
 * file versions and starts CheckUpdates on a worker thread; Install selected starts Install on
 * another. Both share the installs list, whose index field ties each entry to its ListView row,
 * and the WebClient that CheckUpdates creates, so a check must run before any install. canExit
 * blocks closing while either runs, and newVersion switches Install between replacing files and
 * running the installer.
 */
namespace EMupdate
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Net;
	using System.IO;
	using System.Xml;
	using System.Diagnostics;
	using System.Reflection;
	using System.Threading;

	/// <summary>
	/// One downloadable item: fileName is the URL, place is the local target path and index is the
	/// ListView row it was added as. The size is Kb text with "000" appended, so "13" becomes
	/// "13000", a rough byte count that Install uses as the progress bar maximum.
	/// </summary>
	public struct Install
	{
		public string fileName;
		public string place;
		public string size;
		public int index;
		public bool isLang;

		public Install(string fileName,string place,int index,string size,bool isLang)
		{
			this.fileName = fileName;
			this.place = place;
			this.index = index;
			this.size = size + "000";
			this.isLang = isLang;
		}
	}

	public struct Languages
	{
		public string name;
		public Version version;

		/// <summary>
		/// The Version constructor throws on text it cannot parse; in CheckUpdates that ends in the
		/// general failure message.
		/// </summary>
		public Languages(string name,string version)
		{
			this.name = name;
			this.version = new Version(version);
		}
	}

	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Local FileVersion values of the three program files, refreshed by CheckVersions and
		/// compared with the mirror's build numbers.
		/// </summary>
		private Version executemanager;
		private Version common;
		private Version design;
		/// <summary>
		/// The file being downloaded; Timer_Elapsed polls its growing length for the progress bar.
		/// </summary>
		private FileInfo f;
		/// <summary>
		/// False while a worker thread runs; MainForm_Closing refuses to close then.
		/// </summary>
		private bool canExit = true;
		/// <summary>
		/// restart comes from a "restart" first argument, and install is set once Install has
		/// worked on checked rows; together they decide in MainForm_Closed whether ExecuteManager
		/// is started again.
		/// </summary>
		private bool restart = false;
		private bool install = false;
		/// <summary>
		/// True when the mirror offers a newer major or minor version; then only the full installer
		/// is listed, and Install runs it instead of replacing files.
		/// </summary>
		private bool newVersion = false;
		/// <summary>
		/// Cleared when the installer download fails, so the installer is not started.
		/// </summary>
		private bool newInstallOk = true;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox Mirror;
		private System.Windows.Forms.StatusBar StatusBar;
		private System.Windows.Forms.ListView ListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button InstallSelected;
		private System.Windows.Forms.Button Check;
		private ArrayList installs;
		/// <summary>
		/// Created by each CheckUpdates call and reused by Install for the downloads.
		/// </summary>
		private WebClient wc;
		private System.Windows.Forms.Button Help;
		private System.Windows.Forms.ProgressBar ProgressBar;
		private System.Timers.Timer Timer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose(disposing);
		}

		/// <summary>
		/// Base URL that every remote path is appended to; it needs a selected item, which
		/// MainForm_Load ensures by selecting index 0.
		/// </summary>
		private string GetMirror()
		{
			return Mirror.SelectedItem.ToString();
		}

		/// <summary>
		/// Loads the named assembly from the startup folder to read its assembly version, unlike
		/// CheckVersions, which reads file versions.
		/// </summary>
		private Version GetVersion(string fileName)
		{
			return Assembly.LoadFile(Application.StartupPath +
				"\\" + fileName).GetName().Version;
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.Mirror = new System.Windows.Forms.ComboBox();
			this.StatusBar = new System.Windows.Forms.StatusBar();
			this.ListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.InstallSelected = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.Check = new System.Windows.Forms.Button();
			this.Help = new System.Windows.Forms.Button();
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.Timer = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.Timer)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select mirror :";
			// 
			// Mirror
			// 
			this.Mirror.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Mirror.Items.AddRange(new object[] {
														"http://mirror-one.example",
														"http://mirror-two.example"});
			this.Mirror.Location = new System.Drawing.Point(88, 8);
			this.Mirror.Name = "Mirror";
			this.Mirror.Size = new System.Drawing.Size(328, 21);
			this.Mirror.TabIndex = 1;
			// 
			// StatusBar
			// 
			this.StatusBar.Location = new System.Drawing.Point(0, 306);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.Size = new System.Drawing.Size(426, 22);
			this.StatusBar.TabIndex = 2;
			// 
			// ListView
			// 
			this.ListView.CheckBoxes = true;
			this.ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader2,
																					   this.columnHeader3});
			this.ListView.FullRowSelect = true;
			this.ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ListView.Location = new System.Drawing.Point(8, 40);
			this.ListView.MultiSelect = false;
			this.ListView.Name = "ListView";
			this.ListView.Size = new System.Drawing.Size(408, 192);
			this.ListView.TabIndex = 3;
			this.ListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Description";
			this.columnHeader1.Width = 174;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Version";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader2.Width = 110;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Size";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader3.Width = 108;
			// 
			// InstallSelected
			// 
			this.InstallSelected.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.InstallSelected.Location = new System.Drawing.Point(144, 240);
			this.InstallSelected.Name = "InstallSelected";
			this.InstallSelected.Size = new System.Drawing.Size(120, 23);
			this.InstallSelected.TabIndex = 4;
			this.InstallSelected.Text = "Install selected";
			this.InstallSelected.Click += new System.EventHandler(this.InstallSelected_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.Cancel.Location = new System.Drawing.Point(344, 240);
			this.Cancel.Name = "Cancel";
			this.Cancel.TabIndex = 5;
			this.Cancel.Text = "Close";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// Check
			// 
			this.Check.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.Check.Location = new System.Drawing.Point(8, 240);
			this.Check.Name = "Check";
			this.Check.Size = new System.Drawing.Size(120, 23);
			this.Check.TabIndex = 6;
			this.Check.Text = "Check for updates";
			this.Check.Click += new System.EventHandler(this.Check_Click);
			// 
			// Help
			// 
			this.Help.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.Help.Location = new System.Drawing.Point(344, 272);
			this.Help.Name = "Help";
			this.Help.TabIndex = 8;
			this.Help.Text = "Help";
			this.Help.Click += new System.EventHandler(this.Help_Click);
			// 
			// ProgressBar
			// 
			this.ProgressBar.Location = new System.Drawing.Point(8, 280);
			this.ProgressBar.Name = "ProgressBar";
			this.ProgressBar.Size = new System.Drawing.Size(272, 16);
			this.ProgressBar.TabIndex = 9;
			// 
			// Timer
			// 
			this.Timer.Interval = 500;
			this.Timer.SynchronizingObject = this;
			this.Timer.Elapsed += new System.Timers.ElapsedEventHandler(this.Timer_Elapsed);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(426, 328);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.Help);
			this.Controls.Add(this.Check);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.InstallSelected);
			this.Controls.Add(this.ListView);
			this.Controls.Add(this.StatusBar);
			this.Controls.Add(this.Mirror);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Execute Manager Update 1.0";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Shown += new System.EventHandler(this.MainForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			((System.ComponentModel.ISupportInitialize)(this.Timer)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Visual styles are turned on for OS version 5.1 and later, before the first window is
			// created.
			if(Environment.OSVersion.Version.Major > 5 || (Environment.OSVersion.Version.Major == 5 &&
				Environment.OSVersion.Version.Minor >= 1))
			{
				Application.EnableVisualStyles();
			}
			Application.Run(new MainForm());
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Asks every running ExecuteManager to close its main window so its files can be
			// replaced; the code does not wait for them to exit.
			Process[] proc = Process.GetProcessesByName("ExecuteManager");
			if(proc.Length > 0)
			{
				foreach(Process pr in proc)
				{
					if(pr.ProcessName == "ExecuteManager")
					{
						pr.CloseMainWindow();
					}
				}
			}
			string[] args = Environment.GetCommandLineArgs();
			if(args.Length > 1 && args[1] == "restart")
			{
				restart = true;
			}
			Mirror.SelectedIndex = 0;
			StatusBar.Text = "Select Mirror and press Check for updates";
			InstallSelected.Enabled = false;
			installs = new ArrayList();
			// Local versions must be read before any check compares against them; a missing or
			// unversioned file throws here on the form's thread.
			CheckVersions();
			installs.Clear();
			// The first check starts at once, without a button press.
			Check_Click(sender,e);
		}

		private void CheckVersions()
		{
				executemanager = new Version(FileVersionInfo.GetVersionInfo(
					Application.StartupPath + "\\ExecuteManager.exe").FileVersion);
				common = new Version(FileVersionInfo.GetVersionInfo(
					Application.StartupPath + "\\Common.dll").FileVersion);
				design = new Version(FileVersionInfo.GetVersionInfo(
					Application.StartupPath + "\\Design.dll").FileVersion);
		}

		// CheckUpdates and Install run on a worker thread, which reads and downloads; each change
		// of a control is Invoked on the form's thread, since Mono breaks a control changed from
		// another thread while its own thread paints it.
		private void Status(string text)
		{
			Invoke((MethodInvoker)delegate { StatusBar.Text = text; });
		}

		private void CheckUpdates()
		{
			// Check is disabled and canExit cleared first, so a second check or a close cannot
			// start until the finally block restores them.
			Invoke((MethodInvoker)delegate
			{
				Check.Enabled = false;
				canExit = false;
				StatusBar.Text = "Checking for updates ..";
				ListView.Items.Clear();
				installs.Clear();
			});
			newVersion = false;
			wc = new WebClient();
			ArrayList versionText = new ArrayList();
			ArrayList userLanguages = new ArrayList();
			Stream stream = null, stream2 = null;
			try
			{
				// Both remote lists are opened before anything is parsed, so a mirror lacking
				// either one fails the whole check.
				stream = wc.OpenRead(GetMirror() +
					"/executemanager/update/actualversions.txt");
				stream2 = wc.OpenRead(GetMirror() + "/executemanager/update/21/languages.txt");				
				StreamReader sr = new StreamReader(stream);
				StreamReader sr2 = new StreamReader(stream2);
				string line;
				while((line = sr.ReadLine()) != null)
				{
					versionText.Add(line);
				}
				sr.Close();
				// Each line of actualversions.txt splits on dots and colons into major, minor,
				// build and size in Kb; "2.1.7:120" gives 2, 1, 7 and 120. Lines one to three
				// describe ExecuteManager.exe, Common.dll and Design.dll in that order.
				char[] delimiters = {'.',':'};
				string[] header = ((string)versionText[0]).Split(delimiters);
				// A higher major, or the same major with a higher minor, offers only the full
				// installer; per-file and language updates are not looked for then.
				if(Convert.ToInt32(header[0]) > executemanager.Major || (Convert.ToInt32(header[0]) == executemanager.Major &&
					Convert.ToInt32(header[1]) > executemanager.Minor))
				{		
					Stream install = wc.OpenRead(GetMirror() + "/executemanager/update/install.txt");
					StreamReader srinstall = new StreamReader(install);
					string installSize = srinstall.ReadLine();
					srinstall.Close();
					newVersion = true;
					Invoke((MethodInvoker)delegate
					{
						// The row and its Install entry are added in the same Invoke, so Count-1
						// is the index of the row just added.
						this.ListView.Items.Add(new ListViewItem(new String[]{
																				 "New version of Execute Manager",
																				 header[0] + "." + header[1],
																				 installSize + " Kb"}));
						installs.Add(new Install(GetMirror() +
							"/executemanager/download/em_setup.msi",Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
							"\\em_setup.msi",ListView.Items.Count-1,installSize,false));
					});
				}
				else
				{					
					// Otherwise each file is offered when the remote build is above the local one;
					// major and minor are not compared here.
					string[] exe = ((string)versionText[0]).Split(delimiters);
					if(Convert.ToInt32(exe[2]) > executemanager.Build)
					{		
						Invoke((MethodInvoker)delegate
						{
							this.ListView.Items.Add(new ListViewItem(new String[]{
																					 "Update of ExecuteManager.exe",
																					 exe[0]+"."+exe[1]+"."+exe[2],
																					 exe[3] + " Kb"}));
							installs.Add(new Install(GetMirror() +
								"/executemanager/download/21/ExecuteManager.exe",
								Application.StartupPath + "\\ExecuteManager.exe",
								ListView.Items.Count-1,exe[3],false));
						});
					}
					string[] com = ((string)versionText[1]).Split(delimiters);
					if(Convert.ToInt32(com[2]) > common.Build)
					{			
						Invoke((MethodInvoker)delegate
						{
							this.ListView.Items.Add(new ListViewItem(new String[]{
																					 "Update of " + "Common.dll",
																					 com[0]+"."+com[1]+"."+com[2],
																					 com[3] + " Kb"}));
							installs.Add(new Install(GetMirror() +
								"/executemanager/download/21/Common.dll",
								Application.StartupPath + "\\Common.dll",
								ListView.Items.Count-1,com[3],false));
						});
					}
					string[] des = ((string)versionText[2]).Split(delimiters);
					if(Convert.ToInt32(des[2]) > design.Build)
					{		
						Invoke((MethodInvoker)delegate
						{
							this.ListView.Items.Add(new ListViewItem(new String[]{
																					 "Update of Design.dll",
																					 des[0]+"."+des[1]+"."+des[2],
																					 des[3] + " Kb"}));
							installs.Add(new Install(GetMirror() +
								"/executemanager/download/21/Design.dll",
								Application.StartupPath + "\\Design.dll",
								ListView.Items.Count-1,des[3],false));
						});
					}
					versionText.Clear();
					sr.Close();
					Status("Checking for new languages ..");
					// Local language versions come from the first attribute of the name and
					// version elements in each Lang XML; files missing either are ignored.
					string[] langPath = Directory.GetFiles(Application.StartupPath + 
						"\\Lang","*.xml");										
					foreach(string path in langPath)
					{
						string name = "",version = "";
						XmlTextReader xtr = new XmlTextReader(path);
						xtr.XmlResolver = null;
						while(xtr.Read())
						{
							if(xtr.NodeType == XmlNodeType.Element)
							{
								if(xtr.LocalName == "name")
								{
									xtr.MoveToFirstAttribute();
									name = xtr.Value;
								}
								if(xtr.LocalName == "version")
								{
									xtr.MoveToFirstAttribute();
									version = xtr.Value;
								}
							}
						}
						xtr.Close();
						if(name != "" && version != "")	
						{
							userLanguages.Add(new Languages(name,version));	
						}
					}
					// Each line of languages.txt splits on '*' and ':' into a name and a version;
					// "Czech*1.2" gives Czech and 1.2.
					char[] delimiters2 = {'*',':'};
					while((line = sr2.ReadLine()) != null)
					{						
						string[] lang = line.Split(delimiters2);
						versionText.Add(new Languages(lang[0],lang[1]));
					}
					sr2.Close();
					// A remote language counts as newer unless a local file of the same name has
					// an equal or higher version, so a language with no local file is always
					// offered.
					foreach(Languages l1 in versionText)
					{
						bool isNewer = true;
						foreach(Languages l2 in userLanguages)
						{
							if(l1.name == l2.name && l1.version <= l2.version)
							{
								isNewer = false;
							}
						}
						if(isNewer)
						{
							Invoke((MethodInvoker)delegate
							{
								this.ListView.Items.Add(new ListViewItem(new String[]{
																						 l1.name + " language",
																						 l1.version.ToString(),
																						 " 13 Kb"}));
								// Languages get a fixed size of 13 Kb and are flagged isLang, so
								// Install makes no backup for them.
								installs.Add(new Install(GetMirror() +
									"/executemanager/download/21/languages/" + l1.name + ".xml",
									Application.StartupPath + "\\Lang\\" + l1.name + ".xml",
									ListView.Items.Count-1,"13",true));
							});
						}
					}					
				}
				Invoke((MethodInvoker)delegate
				{
					if(installs.Count > 0)
					{
						StatusBar.Text = installs.Count + " updates found, select and press Install selected";
						InstallSelected.Enabled = true;
					}
					else
					{
						StatusBar.Text = "No Execute Manager updates are available";
					}
				});
			}
			catch(Exception)
			{
				// Any failure, network or parsing, ends the check with this one message; rows
				// added before the failure stay listed.
				Status("Update operation failed. Try select other Mirror.");
			}
			finally
			{
				if(stream != null) stream.Close();
				if(stream2 != null) stream2.Close();
				Invoke((MethodInvoker)delegate
				{
					canExit = true;
					Check.Enabled = true;
				});
			}
		}

		/// <summary>
		/// Runs on a worker thread. For each checked row it finds the installs entry with the same
		/// index, downloads it over its target and marks the row green, or red if no file exists
		/// afterwards.
		/// </summary>
		private void Install()
		{
			Invoke((MethodInvoker)delegate
			{
				InstallSelected.Enabled = Cancel.Enabled = Check.Enabled = false;
				canExit = false;
			});
			try
			{
				if(ListView.CheckedItems.Count > 0)
				{
					install = true;
					newInstallOk = true;
					Status("Starting download ..");
					foreach(ListViewItem item in ListView.Items)
					{
						if(item.Checked)
						{
							foreach(Install ins in installs)
							{
								if(item.Index == ins.index)
								{
									Invoke((MethodInvoker)delegate
									{
										item.BackColor = Color.LightGreen;
										ListView.Update();
									});
									// A plain file update is first copied to "<path>.backup"; for
									// the installer, the old local copy is deleted instead.
									if(!newVersion)
									{
										if(!ins.isLang)
										{
											Status("Creating backup ..");
											File.Copy(ins.place,ins.place + ".backup");
										}
									}
									else
									{
										if(File.Exists(ins.place))
										{
											File.Delete(ins.place);
										}
									}
									Status("Downloading " + item.SubItems[0].Text);
									try
									{
										// Timer polls this file while DownloadFile blocks.
										f = new FileInfo(ins.place);
										Invoke((MethodInvoker)delegate { ProgressBar.Maximum = Convert.ToInt32(ins.size); });
										Timer.Start();
										wc.DownloadFile(ins.fileName,ins.place);										
									}
									catch(Exception)
									{
										// A failed file download moves the backup back over the
										// target; for the installer, the failure only prevents it
										// from being run.
										if(!newVersion)
										{
											if(!ins.isLang)
											{
												File.Move(ins.place + ".backup",ins.place);
											}
										}
										else
										{
											newInstallOk = false;
										}
									}
									finally
									{
										// The backup is removed whether or not the download
										// succeeded; after a restore it no longer exists and
										// Delete does nothing.
										if(!newVersion && !ins.isLang)
										{
											File.Delete(ins.place + ".backup");
										}
										Timer.Stop();
										Invoke((MethodInvoker)delegate { ProgressBar.Value = 0; });
									}
									if(!File.Exists(ins.place))
									{
										Invoke((MethodInvoker)delegate
										{
											item.BackColor = Color.Red;
											ListView.Update();
										});
									}
									Status("Downloading of " +
										item.SubItems[0].Text + " copmlete");
								}
							}
						}
					}
					// After file updates the versions are re-read and a fresh check runs on a new
					// thread, so the list shows what is still outdated.
					if(!newVersion)
					{
						CheckVersions();
						Status("Downloading finished");
						installs.Clear();
						Thread thr = new Thread(new ThreadStart(CheckUpdates));
						thr.Start();
					}
					else
					{
						if(newInstallOk)
						{
							// The downloaded installer is opened through the shell and the updater
							// exits.
							ProcessStartInfo psi = new ProcessStartInfo(Environment.GetFolderPath(
								Environment.SpecialFolder.CommonApplicationData)+"\\em_setup.msi");
							Process p = new Process();
							p.StartInfo = psi;
							p.Start();
							Application.Exit();
						}
					}
				}
				else
				{
					MessageBox.Show("No select item found","Execute Manager Update 1.0",
						MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			catch(Exception)
			{
				// A failure outside a single download, such as a backup copy that cannot be made,
				// clears the list and re-enables Check; the remaining checked rows are skipped.
				installs.Clear();
				Status("Update operation failed. Try select other Mirror.");
				Invoke((MethodInvoker)delegate { Check.Enabled = true; });
			}
			finally
			{
				Invoke((MethodInvoker)delegate
				{
					canExit = true;
					InstallSelected.Enabled = Cancel.Enabled = true;
				});
			}
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void Check_Click(object sender, System.EventArgs e)
		{
			Thread thr = new Thread(new ThreadStart(CheckUpdates));
			thr.Start();
		}

		private void InstallSelected_Click(object sender, System.EventArgs e)
		{
			Thread thr = new Thread(new ThreadStart(Install));
			thr.Start();
		}

		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// ExecuteManager is restarted only when it launched the updater, something was
			// installed and no full installer is taking over.
			if(restart && install && !newVersion)
			{
				// Path.Combine: Mono starts a program named with a backslash in the wrong folder.
				ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(Application.StartupPath,
					"ExecuteManager.exe"));
				Process p = new Process();
				p.StartInfo = psi;
				p.Start();
			}
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !canExit;
			if(!canExit)
			{
				MessageBox.Show("Can not exit program because any operation running yet",
					"Execute Manager Update 1.0",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private void Help_Click(object sender, System.EventArgs e)
		{
			// The Czech help file is used for the cs-CZ culture, the English one otherwise.
			System.Windows.Forms.Help.ShowHelp(this,Application.CurrentCulture.Name == "cs-CZ" ?
				Application.StartupPath + "\\Help\\Help_cz.chm" :
				Application.StartupPath + "\\Help\\Help_en.chm",
				HelpNavigator.Topic,"ExecuteManagerUpdate.htm");
		}

		private void MainForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			System.Windows.Forms.Help.ShowHelp(this,Application.CurrentCulture.Name == "cs-CZ" ?
				Application.StartupPath + "\\Help\\Help_cz.chm" :
				Application.StartupPath + "\\Help\\Help_en.chm",
				HelpNavigator.Topic,"ExecuteManagerUpdate.htm");
		}

		private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{			
			// Runs on the form's thread through SynchronizingObject. The length is capped at
			// Maximum because the Kb-based estimate can be smaller than the real file, and the bar
			// only moves forward.
			f.Refresh();
			int length = (int)Math.Min(f.Length,ProgressBar.Maximum);
			if(ProgressBar.Value < length)
			{
				ProgressBar.Value = length;
			}
		}
	}
}
