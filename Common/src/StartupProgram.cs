/*
 * Adds or edits a value under a Run, RunOnce or RunOnceEx registry key, where the value name is
 * the entry and the data is the program path. The root and key combos choose where the value goes,
 * and RunOnceEx is offered under HKLM only. In modify mode the old name, root and key are kept, so
 * OK can remove the old value when any of them changed.
 */
namespace ExecuteManager
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Dialog that writes a startup entry, a value of one of the Run keys that the Startup
	/// programs panel lists, or modifies the entry of the selected row.
	/// </summary>
	public class StartupProgram : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox EntryNameE;
		private System.Windows.Forms.TextBox FileNameE;
		private System.Windows.Forms.ComboBox Root;
		private System.Windows.Forms.ComboBox Key;
		private exButton Browse;
		private exButton IDOK;
		private exButton IDCANCEL;
		private System.Windows.Forms.OpenFileDialog OpenFile;
		private const string RunOnceEx = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx";
		private bool modify = false;
		private string oldName, oldRoot, oldKey;

		/// <summary>
		/// A new startup entry.
		/// </summary>
		public StartupProgram()
		{
			InitializeComponent();
			// Selecting HKLM runs the change handler, which leaves all three keys in the list.
			this.Root.SelectedIndex = 0;
			this.Key.SelectedIndex = 0;
		}

		/// <summary>
		/// The entry of the selected row: value name, program, root tag and key path.
		/// </summary>
		public StartupProgram(bool modify, string name, string fileName, string root, string keyPath)
		{
			InitializeComponent();
			this.modify = modify;
			this.oldName = name;
			this.oldRoot = root;
			this.oldKey = keyPath;
			this.EntryNameE.Text = name;
			this.FileNameE.Text = fileName;
			// Root is set before Key because its change handler rebuilds the key list and could
			// undo a key chosen first.
			this.Root.SelectedItem = root;
			this.Key.SelectedItem = keyPath;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.EntryNameE = new System.Windows.Forms.TextBox();
			this.FileNameE = new System.Windows.Forms.TextBox();
			this.Root = new System.Windows.Forms.ComboBox();
			this.Key = new System.Windows.Forms.ComboBox();
			this.Browse = new ExecuteManager.exButton();
			this.IDOK = new ExecuteManager.exButton();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.OpenFile = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = Common.fontColor;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = Common.GetLang("Program");
			// 
			// EntryNameE
			// 
			this.EntryNameE.Location = new System.Drawing.Point(8, 24);
			this.EntryNameE.Name = "EntryNameE";
			this.EntryNameE.Size = new System.Drawing.Size(200, 20);
			this.EntryNameE.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.ForeColor = Common.fontColor;
			this.label2.Location = new System.Drawing.Point(8, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 16);
			this.label2.Text = Common.GetLang("File name");
			// 
			// FileNameE
			// 
			this.FileNameE.Location = new System.Drawing.Point(8, 68);
			this.FileNameE.Name = "FileNameE";
			this.FileNameE.Size = new System.Drawing.Size(320, 20);
			this.FileNameE.TabIndex = 1;
			// 
			// Browse
			// 
			this.Browse.ForeColor = Common.fontColor;
			this.Browse.Location = new System.Drawing.Point(336, 66);
			this.Browse.Name = "Browse";
			this.Browse.Size = new System.Drawing.Size(72, 24);
			this.Browse.TabIndex = 2;
			this.Browse.Text = Common.GetLang("Browse ..");
			this.Browse.Click += new System.EventHandler(this.Browse_Click);
			// 
			// label3
			// 
			this.label3.ForeColor = Common.fontColor;
			this.label3.Location = new System.Drawing.Point(8, 96);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.Text = Common.GetLang("Loaded from");
			// 
			// Root
			// 
			this.Root.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Root.Items.AddRange(new object[] {"HKLM", "HKCU"});
			this.Root.Location = new System.Drawing.Point(8, 112);
			this.Root.Name = "Root";
			this.Root.Size = new System.Drawing.Size(64, 21);
			this.Root.TabIndex = 3;
			this.Root.SelectedIndexChanged += new System.EventHandler(this.Root_SelectedIndexChanged);
			// 
			// Key
			// 
			this.Key.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Key.Items.AddRange(new object[] {
				"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run",
				"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce",
				RunOnceEx});
			this.Key.Location = new System.Drawing.Point(80, 112);
			this.Key.Name = "Key";
			this.Key.Size = new System.Drawing.Size(328, 21);
			this.Key.TabIndex = 4;
			// 
			// IDOK
			// 
			this.IDOK.ForeColor = Common.fontColor;
			this.IDOK.Location = new System.Drawing.Point(256, 144);
			this.IDOK.Name = "IDOK";
			this.IDOK.Size = new System.Drawing.Size(72, 24);
			this.IDOK.TabIndex = 5;
			this.IDOK.Text = Common.GetLang("OK");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(336, 144);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(72, 24);
			this.IDCANCEL.TabIndex = 6;
			this.IDCANCEL.Text = Common.GetLang("Cancel");
			// 
			// StartupProgram
			// 
			this.AcceptButton = this.IDOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(416, 176);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.IDCANCEL, this.IDOK, this.Key, this.Root, this.label3, this.Browse,
				this.FileNameE, this.label2, this.EntryNameE, this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupProgram";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("Startup programs");
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Opens the key as writable, which DeleteValue and SetValue need.
		/// </summary>
		private RegistryKey OpenKey(string root, string keyPath)
		{
			// Any root tag other than "HKLM" is HKEY_CURRENT_USER, as in the panel's remove.
			return (root == "HKLM" ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(keyPath, true);
		}

		private void Root_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The panel lists RunOnceEx under HKLM only: HKCU has no such key.
			if ((string)this.Root.SelectedItem == "HKCU")
				this.Key.Items.Remove(RunOnceEx);
			else if (!this.Key.Items.Contains(RunOnceEx))
				this.Key.Items.Add(RunOnceEx);
			// Removing the selected RunOnceEx item leaves no selection, so the first key is chosen
			// again.
			if (this.Key.SelectedIndex < 0)
				this.Key.SelectedIndex = 0;
		}

		private void Browse_Click(object sender, System.EventArgs e)
		{
			if (this.OpenFile.ShowDialog() == DialogResult.OK)
				this.FileNameE.Text = this.OpenFile.FileName;
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			if (this.EntryNameE.Text.Length == 0 || this.FileNameE.Text.Length == 0)
			{
				MessageBox.Show(Common.GetLang("Enter program and file name !"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			string root = (string)this.Root.SelectedItem, keyPath = (string)this.Key.SelectedItem;
			// The old value is deleted only when the name, root or key changed, and with
			// throwOnMissingValue false an already missing value is no error. Example: renaming
			// Foo to Bar under the same key removes Foo, then writes Bar.
			if (modify && (oldName != this.EntryNameE.Text || oldRoot != root || oldKey != keyPath))
			{
				OpenKey(oldRoot, oldKey).DeleteValue(oldName, false);
			}
			// SetValue with a string writes a REG_SZ value, overwriting any value of the same
			// name.
			OpenKey(root, keyPath).SetValue(this.EntryNameE.Text, this.FileNameE.Text);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
