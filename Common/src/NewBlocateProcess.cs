/*
 * Edits one process-blocking entry. The constructor looks the entry up by name, or starts from a
 * default-constructed BlocateProcess whose flags fill the check boxes. On OK it either appends a
 * new entry or updates the found one in place.
 */
namespace ExecuteManager
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Dialog that adds an entry to Common.BlocateProcessList or modifies the entry of a name.
	/// </summary>
	public class NewBlocateProcess : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ProcessNameE;
		private System.Windows.Forms.CheckBox PlaySound;
		private System.Windows.Forms.CheckBox IsActive;
		private exButton IDOK;
		private exButton IDCANCEL;
		/// <summary>
		/// Null while adding; otherwise it is the list's own object, edited in place.
		/// </summary>
		private BlocateProcess entry = null;

		/// <summary>
		/// A new entry.
		/// </summary>
		public NewBlocateProcess() : this(null, true)
		{
		}

		/// <summary>
		/// The entry of that name.
		/// </summary>
		public NewBlocateProcess(string name) : this(name, false)
		{
		}

		/// <summary>
		/// With isNew, a new entry with the process name filled in; else the entry of that name.
		/// </summary>
		public NewBlocateProcess(string name, bool isNew)
		{
			InitializeComponent();
			// When nothing is found, this fresh object only supplies default check-box values; it
			// is never added to the list.
			BlocateProcess bp = new BlocateProcess();
			if (!isNew)
			{
				foreach (BlocateProcess b in Common.BlocateProcessList)
				{
					if (b.ProcessName == name)
						entry = bp = b;
				}
			}
			this.Text = Common.GetLang(entry == null ? "Add entry" : "Modify entry");
			// The isNew path still shows the given name, so a caller can prefill it; a null name
			// shows an empty box.
			this.ProcessNameE.Text = name == null ? "" : name;
			this.PlaySound.Checked = bp.PlaySong;
			this.IsActive.Checked = bp.IsActive;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ProcessNameE = new System.Windows.Forms.TextBox();
			this.PlaySound = new System.Windows.Forms.CheckBox();
			this.IsActive = new System.Windows.Forms.CheckBox();
			this.IDOK = new ExecuteManager.exButton();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = Common.fontColor;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = Common.GetLang("Process name");
			// 
			// ProcessNameE
			// 
			this.ProcessNameE.Location = new System.Drawing.Point(8, 32);
			this.ProcessNameE.Name = "ProcessNameE";
			this.ProcessNameE.Size = new System.Drawing.Size(160, 20);
			this.ProcessNameE.TabIndex = 1;
			// 
			// PlaySound
			// 
			this.PlaySound.ForeColor = Common.fontColor;
			this.PlaySound.Location = new System.Drawing.Point(8, 64);
			this.PlaySound.Name = "PlaySound";
			this.PlaySound.Size = new System.Drawing.Size(160, 16);
			this.PlaySound.TabIndex = 2;
			this.PlaySound.Text = Common.GetLang("Play sound");
			// 
			// IsActive
			// 
			this.IsActive.ForeColor = Common.fontColor;
			this.IsActive.Location = new System.Drawing.Point(8, 88);
			this.IsActive.Name = "IsActive";
			this.IsActive.Size = new System.Drawing.Size(160, 16);
			this.IsActive.TabIndex = 3;
			this.IsActive.Text = Common.GetLang("Is active");
			// 
			// IDOK
			// 
			this.IDOK.ForeColor = Common.fontColor;
			this.IDOK.Location = new System.Drawing.Point(184, 8);
			this.IDOK.Name = "IDOK";
			this.IDOK.Size = new System.Drawing.Size(64, 24);
			this.IDOK.TabIndex = 4;
			this.IDOK.Text = Common.GetLang("OK");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(184, 40);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(64, 24);
			this.IDCANCEL.TabIndex = 5;
			this.IDCANCEL.Text = Common.GetLang("Cancel");
			// 
			// NewBlocateProcess
			// 
			this.AcceptButton = this.IDOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(256, 112);
			this.Controls.Add(this.IDCANCEL);
			this.Controls.Add(this.IDOK);
			this.Controls.Add(this.IsActive);
			this.Controls.Add(this.PlaySound);
			this.Controls.Add(this.ProcessNameE);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewBlocateProcess";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			string name = this.ProcessNameE.Text;
			if (name.Length == 0)
			{
				MessageBox.Show(Common.GetLang("Enter process name !"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Names are keys, so a name that another entry holds is refused.
			foreach (BlocateProcess bp in Common.BlocateProcessList)
			{
				// Comparing by reference lets an edited entry keep its own name. The string
				// comparison is case-sensitive, so "notepad" and "Notepad" count as different
				// entries.
				if (bp.ProcessName == name && bp != entry)
				{
					MessageBox.Show(Common.GetLang("This process is already blocate"), "Execute Manager 2.1", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (entry == null)
			{
				Common.BlocateProcessList.Add(new BlocateProcess(name, this.PlaySound.Checked, this.IsActive.Checked));
			}
			else
			{
				entry.ProcessName = name;
				entry.PlaySong = this.PlaySound.Checked;
				entry.IsActive = this.IsActive.Checked;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
