/*
 * Shows an exception in a read-only, scrollable box, filled by the constructor once the layout
 * exists; ToString puts the type, message and stack trace all in view.
 */
namespace ExecuteManager
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the text of an exception that escaped Main; Common.SendError opens it.
	/// </summary>
	public class ErrorForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ErrorText;
		private exButton IDCANCEL;

		public ErrorForm(Exception ex)
		{
			InitializeComponent();
			this.ErrorText.Text = ex.ToString();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ErrorText = new System.Windows.Forms.TextBox();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ForeColor = Common.fontColor;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(384, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = Common.GetLang("An error occurred in the program:");
			// 
			// ErrorText
			// 
			this.ErrorText.Location = new System.Drawing.Point(8, 32);
			this.ErrorText.Multiline = true;
			this.ErrorText.Name = "ErrorText";
			this.ErrorText.ReadOnly = true;
			this.ErrorText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ErrorText.Size = new System.Drawing.Size(384, 160);
			this.ErrorText.TabIndex = 1;
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(320, 200);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(72, 24);
			this.IDCANCEL.TabIndex = 2;
			this.IDCANCEL.Text = Common.GetLang("Close");
			// 
			// ErrorForm
			// 
			this.AcceptButton = this.IDCANCEL;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(400, 232);
			this.Controls.Add(this.IDCANCEL);
			this.Controls.Add(this.ErrorText);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Execute Manager 2.1";
			this.ResumeLayout(false);
		}
	}
}
