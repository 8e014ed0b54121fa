/*
 * Edits one scheduled action. The constructor either finds an existing action in
 * Common.ActionsList by name or leaves the action field null for a new one, then copies the
 * action's values into the controls. On OK the handler checks the name, maps the combo indexes
 * back to enum values, and either appends a new action or overwrites the found action's fields in
 * place. A failed check or Cancel leaves the list untouched.
 */
namespace ExecuteManager
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// Dialog that adds an action to Common.ActionsList or modifies the action of a name.
	/// </summary>
	public class NewAction : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox ActionNameE;
		private System.Windows.Forms.TextBox FileNameE;
		private System.Windows.Forms.TextBox CommandE;
		private System.Windows.Forms.DateTimePicker StartTime;
		private System.Windows.Forms.DateTimePicker EndTime;
		private System.Windows.Forms.ComboBox StartStyle;
		private System.Windows.Forms.CheckBox ShutDown;
		private System.Windows.Forms.ComboBox SDAction;
		private System.Windows.Forms.CheckBox Repeat;
		private System.Windows.Forms.NumericUpDown RepeatHours;
		private System.Windows.Forms.NumericUpDown RepeatMinutes;
		private System.Windows.Forms.NumericUpDown RepeatSeconds;
		private System.Windows.Forms.NumericUpDown RepeatDays;
		private exButton Browse;
		private exButton IDOK;
		private exButton IDCANCEL;
		private System.Windows.Forms.OpenFileDialog OpenFile;
		/// <summary>
		/// Null means the dialog creates a new action; otherwise it is the list's own object,
		/// changed in place on OK so every holder of it sees the edit.
		/// </summary>
		private Action action = null;

		/// <summary>
		/// A new action.
		/// </summary>
		public NewAction(bool isNew) : this(isNew, null)
		{
		}

		/// <summary>
		/// With isNew false, the action of that name.
		/// </summary>
		public NewAction(bool isNew, string actionName)
		{
			InitializeComponent();
			// These are the defaults for a new action; they are overwritten below when an existing
			// action is found.
			this.StartTime.Value = this.EndTime.Value = DateTime.Now;
			this.StartStyle.SelectedIndex = 0;
			this.SDAction.SelectedIndex = 0;
			if (!isNew)
			{
				// With duplicate names the last match wins; with no match the action stays null
				// and the dialog behaves as for a new action.
				foreach (Action a in Common.ActionsList)
				{
					if (a.actionName == actionName)
						action = a;
				}
			}
			if (action != null)
			{
				this.Text = Common.GetLang("Modify action");
				this.ActionNameE.Text = action.actionName;
				this.FileNameE.Text = action.fileName;
				this.CommandE.Text = action.command;
				this.StartTime.Value = action.startTime;
				this.EndTime.Value = action.endTime;
				// The combo lists the window styles in the order of their values.
				this.StartStyle.SelectedIndex = (int)action.startStyle;
				this.ShutDown.Checked = action.shutDown;
				// The combo indexes are one lower than the ShutDownStyle values, which start at
				// None: Restart (2) selects index 1. With None, index 0 stays selected.
				if (action.sdAction != ShutDownStyle.None)
					this.SDAction.SelectedIndex = (int)action.sdAction - 1;
				this.Repeat.Checked = action.repeat;
				this.RepeatHours.Value = action.repeatTime.Hour;
				this.RepeatMinutes.Value = action.repeatTime.Minute;
				this.RepeatSeconds.Value = action.repeatTime.Second;
				this.RepeatDays.Value = action.repeatDays;
			}
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.ActionNameE = new System.Windows.Forms.TextBox();
			this.FileNameE = new System.Windows.Forms.TextBox();
			this.CommandE = new System.Windows.Forms.TextBox();
			this.StartTime = new System.Windows.Forms.DateTimePicker();
			this.EndTime = new System.Windows.Forms.DateTimePicker();
			this.StartStyle = new System.Windows.Forms.ComboBox();
			this.ShutDown = new System.Windows.Forms.CheckBox();
			this.SDAction = new System.Windows.Forms.ComboBox();
			this.Repeat = new System.Windows.Forms.CheckBox();
			this.RepeatHours = new System.Windows.Forms.NumericUpDown();
			this.RepeatMinutes = new System.Windows.Forms.NumericUpDown();
			this.RepeatSeconds = new System.Windows.Forms.NumericUpDown();
			this.RepeatDays = new System.Windows.Forms.NumericUpDown();
			this.Browse = new ExecuteManager.exButton();
			this.IDOK = new ExecuteManager.exButton();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.OpenFile = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// labels
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Text = Common.GetLang("Action name :");
			this.label2.Location = new System.Drawing.Point(8, 56);
			this.label2.Text = Common.GetLang("File name");
			this.label3.Location = new System.Drawing.Point(8, 104);
			this.label3.Text = Common.GetLang("Arguments");
			this.label4.Location = new System.Drawing.Point(8, 152);
			this.label4.Text = Common.GetLang("Start at");
			this.label5.Location = new System.Drawing.Point(208, 152);
			this.label5.Text = Common.GetLang("Finish at");
			this.label6.Location = new System.Drawing.Point(208, 8);
			this.label6.Text = Common.GetLang("Window style");
			this.label7.Location = new System.Drawing.Point(208, 256);
			this.label7.Text = Common.GetLang("Days");
			foreach (Label l in new Label[] {label1, label2, label3, label4, label5, label6, label7})
			{
				l.ForeColor = Common.fontColor;
				l.Size = new System.Drawing.Size(184, 16);
			}
			// 
			// ActionNameE
			// 
			this.ActionNameE.Location = new System.Drawing.Point(8, 24);
			this.ActionNameE.Name = "ActionNameE";
			this.ActionNameE.Size = new System.Drawing.Size(184, 20);
			this.ActionNameE.TabIndex = 0;
			// 
			// FileNameE
			// 
			this.FileNameE.Location = new System.Drawing.Point(8, 72);
			this.FileNameE.Name = "FileNameE";
			this.FileNameE.Size = new System.Drawing.Size(304, 20);
			this.FileNameE.TabIndex = 1;
			// 
			// Browse
			// 
			this.Browse.ForeColor = Common.fontColor;
			this.Browse.Location = new System.Drawing.Point(320, 70);
			this.Browse.Name = "Browse";
			this.Browse.Size = new System.Drawing.Size(72, 24);
			this.Browse.TabIndex = 2;
			this.Browse.Text = Common.GetLang("Browse ..");
			this.Browse.Click += new System.EventHandler(this.Browse_Click);
			// 
			// CommandE
			// 
			this.CommandE.Location = new System.Drawing.Point(8, 120);
			this.CommandE.Name = "CommandE";
			this.CommandE.Size = new System.Drawing.Size(384, 20);
			this.CommandE.TabIndex = 3;
			// 
			// StartTime
			// 
			this.StartTime.CustomFormat = "d.M.yyyy  H:mm:ss";
			this.StartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.StartTime.Location = new System.Drawing.Point(8, 168);
			this.StartTime.Name = "StartTime";
			this.StartTime.Size = new System.Drawing.Size(184, 20);
			this.StartTime.TabIndex = 4;
			// 
			// EndTime
			// 
			this.EndTime.CustomFormat = "d.M.yyyy  H:mm:ss";
			this.EndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.EndTime.Location = new System.Drawing.Point(208, 168);
			this.EndTime.Name = "EndTime";
			this.EndTime.Size = new System.Drawing.Size(184, 20);
			this.EndTime.TabIndex = 5;
			// 
			// StartStyle
			// 
			this.StartStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.StartStyle.Items.AddRange(new object[] {
				Common.GetLang("Normal"), Common.GetLang("Hidden"), Common.GetLang("Minimized"), Common.GetLang("Maximized")});
			this.StartStyle.Location = new System.Drawing.Point(208, 24);
			this.StartStyle.Name = "StartStyle";
			this.StartStyle.Size = new System.Drawing.Size(184, 21);
			this.StartStyle.TabIndex = 6;
			// 
			// ShutDown
			// 
			this.ShutDown.ForeColor = Common.fontColor;
			this.ShutDown.Location = new System.Drawing.Point(8, 204);
			this.ShutDown.Name = "ShutDown";
			this.ShutDown.Size = new System.Drawing.Size(184, 16);
			this.ShutDown.TabIndex = 7;
			this.ShutDown.Text = Common.GetLang("Shutdown OS");
			// 
			// SDAction
			// 
			this.SDAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SDAction.Items.AddRange(new object[] {
				Common.GetLang("shutdown computer"), Common.GetLang("restart copmuter"), Common.GetLang("logoff member")});
			this.SDAction.Location = new System.Drawing.Point(208, 202);
			this.SDAction.Name = "SDAction";
			this.SDAction.Size = new System.Drawing.Size(184, 21);
			this.SDAction.TabIndex = 8;
			// 
			// Repeat
			// 
			this.Repeat.ForeColor = Common.fontColor;
			this.Repeat.Location = new System.Drawing.Point(8, 236);
			this.Repeat.Name = "Repeat";
			this.Repeat.Size = new System.Drawing.Size(184, 16);
			this.Repeat.TabIndex = 9;
			this.Repeat.Text = Common.GetLang("Repeat");
			// 
			// RepeatHours, RepeatMinutes, RepeatSeconds, RepeatDays
			// 
			this.RepeatHours.Maximum = 23;
			this.RepeatHours.Location = new System.Drawing.Point(8, 272);
			this.RepeatHours.Name = "RepeatHours";
			this.RepeatMinutes.Maximum = 59;
			this.RepeatMinutes.Location = new System.Drawing.Point(72, 272);
			this.RepeatMinutes.Name = "RepeatMinutes";
			this.RepeatSeconds.Maximum = 59;
			this.RepeatSeconds.Location = new System.Drawing.Point(136, 272);
			this.RepeatSeconds.Name = "RepeatSeconds";
			this.RepeatDays.Maximum = 365;
			this.RepeatDays.Location = new System.Drawing.Point(208, 272);
			this.RepeatDays.Name = "RepeatDays";
			foreach (NumericUpDown n in new NumericUpDown[] {RepeatHours, RepeatMinutes, RepeatSeconds, RepeatDays})
				n.Size = new System.Drawing.Size(56, 20);
			// 
			// IDOK
			// 
			this.IDOK.ForeColor = Common.fontColor;
			this.IDOK.Location = new System.Drawing.Point(240, 312);
			this.IDOK.Name = "IDOK";
			this.IDOK.Size = new System.Drawing.Size(72, 24);
			this.IDOK.TabIndex = 14;
			this.IDOK.Text = Common.GetLang("OK");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(320, 312);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(72, 24);
			this.IDCANCEL.TabIndex = 15;
			this.IDCANCEL.Text = Common.GetLang("Cancel");
			// 
			// NewAction
			// 
			this.AcceptButton = this.IDOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(400, 344);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.IDCANCEL, this.IDOK, this.RepeatDays, this.RepeatSeconds, this.RepeatMinutes,
				this.RepeatHours, this.Repeat, this.SDAction, this.ShutDown, this.StartStyle,
				this.EndTime, this.StartTime, this.CommandE, this.Browse, this.FileNameE,
				this.ActionNameE, this.label7, this.label6, this.label5, this.label4, this.label3,
				this.label2, this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewAction";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("New action");
			this.ResumeLayout(false);
		}

		private void Browse_Click(object sender, System.EventArgs e)
		{
			if (this.OpenFile.ShowDialog() == DialogResult.OK)
				this.FileNameE.Text = this.OpenFile.FileName;
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			string name = this.ActionNameE.Text;
			// An empty name is refused before the uniqueness check, and the dialog stays open.
			if (name.Length == 0)
			{
				MessageBox.Show(Common.GetLang("Enter action name !"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The name is also the file name, so it must be one that no other action holds.
			if ((action == null || action.actionName != name) && !Action.IsActionOriginal(name))
			{
				MessageBox.Show(Common.GetLang("This action name is already exist !)"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// An unchecked box stores None whatever the combo shows; when it is checked, index 2
			// becomes Logout (3).
			ShutDownStyle sd = this.ShutDown.Checked ? (ShutDownStyle)(this.SDAction.SelectedIndex + 1) : ShutDownStyle.None;
			// Only the time of day is used; the date part is always 1 January of year 1. Example:
			// 1 h 30 min 0 s gives 01:30:00.
			DateTime repeatTime = new DateTime(1, 1, 1, (int)this.RepeatHours.Value, (int)this.RepeatMinutes.Value, (int)this.RepeatSeconds.Value);
			if (action == null)
			{
				// A new action always starts in Wait status, whatever times were entered.
				Common.ActionsList.Add(new Action(name, this.FileNameE.Text, this.StartTime.Value, this.EndTime.Value, ActionStatus.Wait,
					(ProcessWindowStyle)this.StartStyle.SelectedIndex, this.CommandE.Text, this.ShutDown.Checked, sd,
					this.Repeat.Checked, repeatTime, (int)this.RepeatDays.Value));
			}
			else
			{
				// SaveActions writes a file for the new name only, so a renamed action's old file
				// goes here.
				if (action.actionName != name)
					File.Delete(Common.appOptions.actionsPath + @"\" + action.actionName + ".xml");
				// The fields are overwritten on the shared object while the status is left alone,
				// so a running or finished action keeps its state.
				action.actionName = name;
				action.fileName = this.FileNameE.Text;
				action.command = this.CommandE.Text;
				action.startTime = this.StartTime.Value;
				action.endTime = this.EndTime.Value;
				action.startStyle = (ProcessWindowStyle)this.StartStyle.SelectedIndex;
				action.shutDown = this.ShutDown.Checked;
				action.sdAction = sd;
				action.repeat = this.Repeat.Checked;
				action.repeatTime = repeatTime;
				action.repeatDays = (int)this.RepeatDays.Value;
			}
			// DialogResult is set only here, so a caller can tell a saved edit from Cancel; every
			// failed check above returned with the dialog still open.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
