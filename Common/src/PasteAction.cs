/*
 * Pastes the held action under a new name. On load the dialog closes if Action.action is null;
 * otherwise it fills the box with the first name, made from the translated word "action" and a
 * number counting up from the list size plus one, that Action.IsActionOriginal accepts. Paste adds
 * a new Action built from the held one to Common.ActionsList and then clears Action.action.
 */
namespace ExecuteManager
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class PasteAction : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ActionNameE;
		private exButton IDOK;
		private exButton IDCANCEL;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PasteAction()
		{
			//
			// Required pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();
		}

		/// <summary>
		/// Release the resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Code généré par le Concepteur Windows Forms
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ActionNameE = new System.Windows.Forms.TextBox();
			this.IDOK = new ExecuteManager.exButton();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = Common.fontColor;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = Common.GetLang("Action name :");
			// 
			// ActionNameE
			// 
			this.ActionNameE.Location = new System.Drawing.Point(8, 32);
			this.ActionNameE.Name = "ActionNameE";
			this.ActionNameE.Size = new System.Drawing.Size(120, 20);
			this.ActionNameE.TabIndex = 1;
			this.ActionNameE.Text = "";
			this.ActionNameE.TextChanged += new System.EventHandler(this.ActionNameE_TextChanged);
			// 
			// IDOK
			// 
			this.IDOK.ForeColor = Common.fontColor;
			this.IDOK.Location = new System.Drawing.Point(152, 8);
			this.IDOK.Name = "IDOK";
			this.IDOK.Size = new System.Drawing.Size(56, 24);
			this.IDOK.TabIndex = 2;
			this.IDOK.Text = Common.GetLang("Paste");
			this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(152, 40);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(56, 24);
			this.IDCANCEL.TabIndex = 3;
			this.IDCANCEL.Text = Common.GetLang("Cancel");
			this.IDCANCEL.Click += new System.EventHandler(this.IDCANCEL_Click);
			// 
			// PasteAction
			// 
			this.AcceptButton = this.IDOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(218, 80);
			this.Controls.Add(this.IDCANCEL);
			this.Controls.Add(this.IDOK);
			this.Controls.Add(this.ActionNameE);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasteAction";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("Paste action");
			this.Load += new System.EventHandler(this.PasteAction_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void PasteAction_Load(object sender, System.EventArgs e)
		{
			if (Action.action == null)
			{
				MessageBox.Show(Common.GetLang("Any action is not select !"),
					"Execute Manager 2.0", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.Close();
				return;
			}
			// With three actions listed, the first try ends in 4, and the search stops before
			// 1000.
			int i = Common.ActionsList.Count + 1;
			string suggestName;
			for (; i < 1000; i++)
			{
				suggestName = Common.GetLang("action") + i;
				if (Action.IsActionOriginal(suggestName))
				{
					ActionNameE.Text = suggestName;
					return;
				}
			}
		}

		private void ActionNameE_TextChanged(object sender, System.EventArgs e)
		{
			// Paste is enabled only while the name is not empty.
			if(ActionNameE.Text.Length>0)
				IDOK.Enabled=true;
			else
				IDOK.Enabled=false;
		}

		private void IDCANCEL_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void IDOK_Click(object sender, System.EventArgs e)
		{
			if (Action.IsActionOriginal(ActionNameE.Text))
			{
				// The held action is renamed before it is copied, and clearing it afterwards makes
				// the next opening of this dialog close at once.
				Action.action.actionName=ActionNameE.Text;
				Common.ActionsList.Add(new Action(Action.action));
				Action.action = null;
				this.Close();
				return;
			}
			// A name already taken keeps the dialog open so it can be edited.
			MessageBox.Show(Common.GetLang("This action name is already exist !)"),
				"Execute Manager 2.0", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
