using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;


namespace ExecuteManager
{
	/// <summary>
	/// Summary description for ShowModules.
	/// </summary>
	public class ShowModules : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView Modules;
		private exButton IDOK;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label ProcessName;
		private System.Windows.Forms.ColumnHeader ModuleNameC;
		private System.Windows.Forms.ColumnHeader FileNameC;
		private System.Windows.Forms.ColumnHeader VersionC;
		private System.Windows.Forms.ColumnHeader LanguageC;
		private System.Windows.Forms.ColumnHeader CompanyNameC;
		private exButton Save;
		private System.Windows.Forms.SaveFileDialog SaveFileDialog;
		private System.Windows.Forms.Label Status;
		private exButton Modules_Help;
		private string processName;
		private System.ComponentModel.Container components = null;

		public ShowModules(string process)
		{
			processName = process;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region gradient background

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The rectangle is fixed at 624 by 368, larger than the 618 by 336 client area, so the
			// gradient covers all of it. The fixed dialog border keeps the form from growing past
			// it.
			Rectangle formBackground = new Rectangle(0, 0, 624, 368);
			LinearGradientBrush lgb = new LinearGradientBrush(formBackground, Color.FromArgb(100,Color.LightBlue), Color.FromArgb(150,Color.Blue), LinearGradientMode.ForwardDiagonal);
			e.Graphics.FillRectangle(lgb, formBackground);
			// A new brush is made on every repaint, so it is disposed here each time.
			lgb.Dispose();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Modules = new System.Windows.Forms.ListView();
			this.ModuleNameC = new System.Windows.Forms.ColumnHeader();
			this.FileNameC = new System.Windows.Forms.ColumnHeader();
			this.VersionC = new System.Windows.Forms.ColumnHeader();
			this.LanguageC = new System.Windows.Forms.ColumnHeader();
			this.CompanyNameC = new System.Windows.Forms.ColumnHeader();
			this.IDOK = new exButton();
			this.label1 = new System.Windows.Forms.Label();
			this.ProcessName = new System.Windows.Forms.Label();
			this.Save = new exButton();
			this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.Status = new System.Windows.Forms.Label();
			this.Modules_Help = new exButton();
			this.SuspendLayout();
			// 
			// Modules
			// 
			this.Modules.CausesValidation = false;
			this.Modules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.ModuleNameC,
																					  this.FileNameC,
																					  this.VersionC,
																					  this.LanguageC,
																					  this.CompanyNameC});
			this.Modules.FullRowSelect = true;
			this.Modules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.Modules.Location = new System.Drawing.Point(8, 32);
			this.Modules.MultiSelect = false;
			this.Modules.Name = "Modules";
			this.Modules.Size = new System.Drawing.Size(600, 264);
			this.Modules.TabIndex = 0;
			this.Modules.View = System.Windows.Forms.View.Details;
			// 
			// ModuleNameC
			// 
			this.ModuleNameC.Text = Common.GetLang("Module name");
			this.ModuleNameC.Width = 90;
			// 
			// FileNameC
			// 
			this.FileNameC.Text = Common.GetLang("File name");
			this.FileNameC.Width = 200;
			// 
			// VersionC
			// 
			this.VersionC.Text = Common.GetLang("Version");
			this.VersionC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.VersionC.Width = 100;
			// 
			// LanguageC
			// 
			this.LanguageC.Text = Common.GetLang("Language");
			this.LanguageC.Width = 79;
			// 
			// CompanyNameC
			// 
			this.CompanyNameC.Text = Common.GetLang("Legal copywrite");
			this.CompanyNameC.Width = 105;
			// 
			// IDOK
			// 
			this.IDOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDOK.Location = new System.Drawing.Point(536, 304);
			this.IDOK.Name = "IDOK";
			this.IDOK.TabIndex = 1;
			this.IDOK.Text = Common.GetLang("Close");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = Common.GetLang("Process modules");
			// 
			// ProcessName
			// 
			this.ProcessName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.ProcessName.Location = new System.Drawing.Point(112, 8);
			this.ProcessName.Name = "ProcessName";
			this.ProcessName.Size = new System.Drawing.Size(224, 16);
			this.ProcessName.TabIndex = 3;
			// 
			// Save
			// 
			this.Save.Location = new System.Drawing.Point(456, 304);
			this.Save.Name = "Save";
			this.Save.TabIndex = 4;
			this.Save.Text = Common.GetLang("Save");
			this.Save.Click += new System.EventHandler(this.Save_Click);
			// 
			// SaveFileDialog
			// 
			this.SaveFileDialog.Filter = "HTML file (*.htm)|*.htm";
			this.SaveFileDialog.Title = Common.GetLang("Save");
			this.SaveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.SaveFileDialog_FileOk);
			// 
			// Status
			// 
			this.Status.Location = new System.Drawing.Point(8, 304);
			this.Status.Name = "Status";
			this.Status.Size = new System.Drawing.Size(184, 16);
			this.Status.TabIndex = 7;
			// 
			// Modules_Help
			// 
			this.Modules_Help.Location = new System.Drawing.Point(376, 304);
			this.Modules_Help.Name = "Modules_Help";
			this.Modules_Help.TabIndex = 8;
			this.Modules_Help.Text = Common.GetLang("Help");
			this.Modules_Help.Click += new System.EventHandler(this.Modules_Help_Click);
			// 
			// ShowModules_HelpRequested
			// 
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ShowModules_HelpRequested);

			// 
			// ShowModules
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.IDOK;
			this.ClientSize = new System.Drawing.Size(618, 336);
			this.Controls.Add(this.Modules_Help);
			this.Controls.Add(this.Status);
			this.Controls.Add(this.Save);
			this.Controls.Add(this.ProcessName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.IDOK);
			this.Controls.Add(this.Modules);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowModules";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("Process modules");
			this.TransparencyKey = System.Drawing.Color.White;
			this.Load += new System.EventHandler(this.ShowModules_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ShowModules_Load(object sender, System.EventArgs e)
		{
			// Alpha 0 gives these labels a transparent background, so the painted gradient shows
			// through behind their text.
			this.label1.BackColor = this.Status.BackColor =
			this.ProcessName.BackColor = Color.FromArgb(0, Color.Blue);
			Modules.BackColor = Common.bgPanelColor;
			// Reading the modules on another thread lets Load return, so the dialog shows while
			// the list fills.
			Thread lm = new Thread(new ThreadStart(LoadModules));
			lm.Start();
		}

		// Reads the modules on a worker thread; each change of a control is Invoked on the
		// dialog's thread, since Mono breaks a control changed from another thread. Invoke
		// throws once the dialog is closed.
		private void LoadModules()
		{
			try
			{
				Invoke((MethodInvoker)delegate { this.Status.Text = Common.GetLang("Loading modules .."); });
				// Every process with this name is read into the same list, and ProcessName ends up
				// showing the last one read.
				Process[] AllProcesses = Process.GetProcessesByName(processName);
				foreach (Process ThisProcess in AllProcesses)
				{
					try
					{
						// MainModule and Modules can throw for a process that cannot be read. The
						// catch then disables Save and shows the failure in place of the name.
						string name = ThisProcess.MainModule.ModuleName;
						Invoke((MethodInvoker)delegate { this.ProcessName.Text = name; });
						ProcessModuleCollection pmc = ThisProcess.Modules;
						for (int i = 0; i < pmc.Count; i ++)
						{
							// Image index -1 means the row has no icon.
							ListViewItem item = new ListViewItem(new string[] {pmc[i].ModuleName, pmc[i].FileName, pmc[i].FileVersionInfo.FileVersion, pmc[i].FileVersionInfo.Language, pmc[i].FileVersionInfo.LegalCopyright},-1);
							Invoke((MethodInvoker)delegate { Modules.Items.Add(item); });
						}
					}
					catch 
					{
						Invoke((MethodInvoker)delegate
						{
							this.Save.Enabled = false;
							this.ProcessName.Text = Common.GetLang("Can not load modules");
						});
					}
					// The process is disposed whether its modules were read or not.
					ThisProcess.Dispose();
				}
				// The item count is read on the dialog's thread, after every Add queued above has
				// run.
				Invoke((MethodInvoker)delegate { Status.Text = Modules.Items.Count + " " + Common.GetLang("modules found"); });
			}
			catch (InvalidOperationException)
			{
				// The dialog was closed before its modules were loaded: nothing is left to show them.
			}
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Save_Click(object sender, System.EventArgs e)
		{
			this.SaveFileDialog.ShowDialog();

		}

		private void SaveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Save reads the processes again rather than the list, so the file holds the modules
			// present at save time. Every matching process is passed with the same file name.
			Process[] AllProcesses = Process.GetProcessesByName(processName);
			foreach (Process ThisProcess in AllProcesses)
			{
				Common.SaveModules(SaveFileDialog.FileName, ThisProcess);
				ThisProcess.Dispose();
			}
		}

		private void Modules_Help_Click(object sender, System.EventArgs e)
		{
			Common.OpenHelp("ProcessExplorer.htm",this);
		}

		private void ShowModules_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			Common.OpenHelp("ProcessExplorer.htm",this);	
		}


	}
}
