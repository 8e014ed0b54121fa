using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace ExecuteManager
{
	/// <summary>
	/// Summary description for Properties.
	/// </summary>
	public class Properties : System.Windows.Forms.Form
	{
		private exButton IDCANCEL;
		private exButton IDOK;
		private System.Windows.Forms.Panel groupBox1;
		private System.Windows.Forms.CheckBox Start_With_Windows;
		private System.Windows.Forms.Panel groupBox2;
		private System.Windows.Forms.TextBox Action_Path;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox Save_Action_WithExit;
		private exButton Default;
		private System.Windows.Forms.CheckBox ActionsStartSound;
		private exButton SelectDirectory;
		private System.Windows.Forms.FolderBrowserDialog ShowDirectory;
		private System.Windows.Forms.CheckBox Delete_Completed_WithExit;
		private System.Windows.Forms.CheckBox ActionsFinishSound;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox Language;
		private System.ComponentModel.Container components = null;

		public Properties()
		{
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

		# region Gradient background

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The rectangle is 344 wide against a 338 wide client area, so the gradient covers the
			// whole form.
			Rectangle formBackground = new Rectangle(0, 0, 344, 352);
			LinearGradientBrush lgb = new LinearGradientBrush(formBackground, Color.FromArgb(100,Color.LightBlue), Color.FromArgb(150,Color.Blue), LinearGradientMode.ForwardDiagonal);
			e.Graphics.FillRectangle(lgb, formBackground);
			// A new brush is made on every paint, so it is disposed each time.
			lgb.Dispose();
		}
		# endregion Gradient background

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{																																	  
			this.IDCANCEL = new exButton();
			this.IDOK = new exButton();
			this.groupBox1 = new System.Windows.Forms.Panel();
			this.Language = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Start_With_Windows = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.Panel();
			this.ActionsStartSound = new System.Windows.Forms.CheckBox();
			this.Delete_Completed_WithExit = new System.Windows.Forms.CheckBox();
			this.SelectDirectory = new exButton();
			this.Save_Action_WithExit = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Action_Path = new System.Windows.Forms.TextBox();
			this.ActionsFinishSound = new System.Windows.Forms.CheckBox();
			this.Default = new exButton();
			this.ShowDirectory = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(256, 320);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.TabIndex = 1;
			this.IDCANCEL.Text = Common.GetLang("Cancel");
			this.IDCANCEL.Click += new System.EventHandler(this.IDCANCEL_Click);
			// 
			// IDOK
			// 
			this.IDOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.IDOK.ForeColor = Common.fontColor;
			this.IDOK.Location = new System.Drawing.Point(176, 320);
			this.IDOK.Name = "IDOK";
			this.IDOK.TabIndex = 2;
			this.IDOK.Text = Common.GetLang("Save");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.Language);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.Start_With_Windows);
			this.groupBox1.ForeColor = Common.fontColor;
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(320, 96);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// 
			// Language
			// 
			this.Language.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Language.Location = new System.Drawing.Point(72, 56);
			this.Language.Name = "Language";
			this.Language.Size = new System.Drawing.Size(232, 21);
			this.Language.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = Common.GetLang("Language: ");
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Start_With_Windows
			// 
			this.Start_With_Windows.Location = new System.Drawing.Point(8, 24);
			this.Start_With_Windows.Name = "Start_With_Windows";
			this.Start_With_Windows.Size = new System.Drawing.Size(208, 16);
			this.Start_With_Windows.TabIndex = 0;
			this.Start_With_Windows.Text = Common.GetLang("Run program after Windows startup");
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.ActionsStartSound);
			this.groupBox2.Controls.Add(this.Delete_Completed_WithExit);
			this.groupBox2.Controls.Add(this.SelectDirectory);
			this.groupBox2.Controls.Add(this.Save_Action_WithExit);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.Action_Path);
			this.groupBox2.Controls.Add(this.ActionsFinishSound);
			this.groupBox2.ForeColor = Common.fontColor;
			this.groupBox2.Location = new System.Drawing.Point(8, 112);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(320, 176);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

			// 
			// ActionsStartSound
			// 
			this.ActionsStartSound.Location = new System.Drawing.Point(8, 128);
			this.ActionsStartSound.Name = "ActionsStartSound";
			this.ActionsStartSound.Size = new System.Drawing.Size(296, 16);
			this.ActionsStartSound.TabIndex = 5;
			this.ActionsStartSound.Text = Common.GetLang("Play sound at action start");
			// 
			// Delete_Completed_WithExit
			// 
			this.Delete_Completed_WithExit.Location = new System.Drawing.Point(8, 104);
			this.Delete_Completed_WithExit.Name = "Delete_Completed_WithExit";
			this.Delete_Completed_WithExit.Size = new System.Drawing.Size(296, 16);
			this.Delete_Completed_WithExit.TabIndex = 4;
			this.Delete_Completed_WithExit.Text = Common.GetLang("Remove finished actions when program is closing");
			// 
			// SelectDirectory
			// 
			this.SelectDirectory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.SelectDirectory.ForeColor = System.Drawing.SystemColors.ControlText;
			this.SelectDirectory.Location = new System.Drawing.Point(240, 48);
			this.SelectDirectory.Name = "SelectDirectory";
			this.SelectDirectory.Size = new System.Drawing.Size(75, 20);
			this.SelectDirectory.TabIndex = 3;
			this.SelectDirectory.Text = Common.GetLang("Browse ..");
			this.SelectDirectory.Click += new System.EventHandler(this.SelectDirectory_Click);
			// 
			// Save_Action_WithExit
			// 
			this.Save_Action_WithExit.Location = new System.Drawing.Point(8, 80);
			this.Save_Action_WithExit.Name = "Save_Action_WithExit";
			this.Save_Action_WithExit.Size = new System.Drawing.Size(296, 16);
			this.Save_Action_WithExit.TabIndex = 2;
			this.Save_Action_WithExit.Text = Common.GetLang("Save actions when program is closing");
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = Common.GetLang("Actions directory :");
			// 
			// Action_Path
			// 
			this.Action_Path.BackColor = System.Drawing.SystemColors.Menu;
			this.Action_Path.Location = new System.Drawing.Point(8, 48);
			this.Action_Path.Name = "Action_Path";
			this.Action_Path.Size = new System.Drawing.Size(224, 20);
			this.Action_Path.TabIndex = 0;
			this.Action_Path.Text = "";
			this.Action_Path.TextChanged += new System.EventHandler(this.Action_Path_TextChanged);
			// 
			// ActionsFinishSound
			// 
			this.ActionsFinishSound.Location = new System.Drawing.Point(8, 152);
			this.ActionsFinishSound.Name = "ActionsFinishSound";
			this.ActionsFinishSound.Size = new System.Drawing.Size(296, 16);
			this.ActionsFinishSound.TabIndex = 7;
			this.ActionsFinishSound.Text = Common.GetLang("Play sound at action finish");
			// 
			// Default
			// 
			this.Default.BackColor = System.Drawing.SystemColors.HighlightText;
			this.Default.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.Default.ForeColor = Common.fontColor;
			this.Default.Location = new System.Drawing.Point(8, 320);
			this.Default.Name = "Default";
			this.Default.Size = new System.Drawing.Size(112, 23);
			this.Default.TabIndex = 6;
			this.Default.Text = Common.GetLang("Default options");
			this.Default.Click += new System.EventHandler(this.Default_Click);
			// 
			// ShowDirectory
			// 
			this.ShowDirectory.Description = Common.GetLang("Select direcory for actions");
			// 
			// Properties
			// 
			this.AcceptButton = this.IDOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(338, 352);
			this.Controls.Add(this.Default);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.IDOK);
			this.Controls.Add(this.IDCANCEL);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Properties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("Options");
			this.Load += new System.EventHandler(this.Properties_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Properties_HelpRequested);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void IDCANCEL_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Action_Path_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		private  ArrayList list = null;

		private void Properties_Load(object sender, System.EventArgs e)
		{
			// Alpha 0 makes these backgrounds transparent, letting the gradient from OnPaint show
			// through.
			this.groupBox1.BackColor = this.groupBox2.BackColor =
			this.Start_With_Windows.BackColor = this.label1.BackColor =
			this.Save_Action_WithExit.BackColor = this.label2.BackColor =
			this.Delete_Completed_WithExit.BackColor = Color.FromArgb(0, Color.Blue);

			this.Action_Path.Text = Common.appOptions.actionsPath;
			this.Save_Action_WithExit.Checked = Common.appOptions.saveActions;
			this.Delete_Completed_WithExit.Checked = Common.appOptions.deleteCompletedActions;
			this.ActionsStartSound.Checked = Common.appOptions.playSoundActionsStart;
			this.ActionsFinishSound.Checked = Common.appOptions.playSoundActionsFinish;
			list = Languages.GetLanguages();
			// Item 0 is the current language and stays selected, so OK changes the language only
			// when the user picks another item.
			this.Language.Items.Add(Common.appOptions.selLang.ToString());
			foreach (SelectedLanguage sl in list)
			{
				this.Language.Items.Add(sl.ToString());
			}
			this.Language.SelectedIndex = 0;
			RegistryKey rk_l = Registry.LocalMachine;
			// Autostart is shown as on whenever an ExecuteManager value exists under the
			// machine-wide Run key, whatever it holds.
			RegistryKey rk2_l = rk_l.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
			if (rk2_l.GetValue("ExecuteManager") == null)
				this.Start_With_Windows.Checked = false;
			else
				this.Start_With_Windows.Checked = true;
			rk2_l.Close();
		}

		private void Default_Click(object sender, System.EventArgs e)
		{
			this.Action_Path.Text = Application.StartupPath;
			this.Save_Action_WithExit.Checked = true;
			this.Start_With_Windows.Checked =
			this.ActionsStartSound.Checked =
			this.ActionsFinishSound.Checked = false;
			this.Delete_Completed_WithExit.Checked = true;
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			// Nothing is saved unless the actions directory exists; otherwise the form stays open
			// with an error.
			if (System.IO.Directory.Exists(Action_Path.Text))
			{
				Common.appOptions.actionsPath = this.Action_Path.Text;
				Common.appOptions.saveActions = this.Save_Action_WithExit.Checked;
				Common.appOptions.deleteCompletedActions = this.Delete_Completed_WithExit.Checked;
				Common.appOptions.playSoundActionsStart = this.ActionsStartSound.Checked;
				Common.appOptions.playSoundActionsFinish = this.ActionsFinishSound.Checked;
				// Saving then loading leaves the in-memory options equal to what the file holds.
				Common.appOptions.SaveOptions();
				Common.appOptions.LoadOptions();
				RegistryKey rk = Registry.LocalMachine;
				RegistryKey rk2 = rk.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				if (Start_With_Windows.Checked == true)
				{
					// The program path is quoted so spaces in it survive, and the argument hide
					// follows it; writing under LocalMachine needs rights to that key.
					rk2.SetValue("ExecuteManager", "\"" + Application.StartupPath + "\\ExecuteManager\" hide");
				}
				else
				{
					if (rk2.GetValue("ExecuteManager") != null) rk2.DeleteValue("ExecuteManager");
				}
				rk2.Close();
				Common.appOptions.SaveOptions();
				Common.appOptions.LoadOptions();

				// The actions are written out, then the list is cleared and read back from the
				// actions directory now set.
				Action.SaveActions();
				Common.ActionsList.Clear();
				Action.LoadActions();

				// selLang changes after the saves above, so Options.xml holds the new language
				// only after a later SaveOptions; changeLang tells callers a different language
				// was picked.
				if(Common.appOptions.selLang.ToString() != this.Language.SelectedItem.ToString())
				{
					Common.changeLang = true;
					foreach (SelectedLanguage sl in list)
					if(sl.ToString() == this.Language.SelectedItem.ToString())
						Common.appOptions.selLang = sl;
				}
				else
				{
					Common.changeLang = false;
				}
				this.Close();
			}
			else
				MessageBox.Show(Common.GetLang("Actions directory is not exist !"),"Execute Manager 2.1",MessageBoxButtons.OK,MessageBoxIcon.Error); 
		}

		private void SelectDirectory_Click(object sender, System.EventArgs e)
		{
			// The browser opens at the current path; on cancel SelectedPath keeps it, so the text
			// is unchanged.
			this.ShowDirectory.SelectedPath = this.Action_Path.Text;
			this.ShowDirectory.ShowDialog();
			this.Action_Path.Text = this.ShowDirectory.SelectedPath;  
			this.ShowDirectory.Dispose();
		}

		private void Properties_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{	
			Common.OpenHelp("Options.htm",this);
		}
	}
}
