/*
 * Builds a small fixed-size box with the program title and credit line, and one Close button that
 * both Enter and Escape trigger.
 */
namespace ExecuteManager
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The program's name, version and author.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label Title;
		private System.Windows.Forms.Label Author;
		private exButton IDCANCEL;

		public About()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.Title = new System.Windows.Forms.Label();
			this.Author = new System.Windows.Forms.Label();
			this.IDCANCEL = new ExecuteManager.exButton();
			this.SuspendLayout();
			// 
			// Title
			// 
			this.Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.Title.ForeColor = Common.fontColor;
			this.Title.Location = new System.Drawing.Point(8, 8);
			this.Title.Name = "Title";
			this.Title.Size = new System.Drawing.Size(240, 24);
			this.Title.Text = "Execute Manager 2.1";
			// 
			// Author
			// 
			this.Author.ForeColor = Common.fontColor;
			this.Author.Location = new System.Drawing.Point(8, 40);
			this.Author.Name = "Author";
			this.Author.Size = new System.Drawing.Size(240, 16);
			this.Author.Text = "(c) Tomas Kovar 2004-2005";
			// 
			// IDCANCEL
			// 
			this.IDCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.IDCANCEL.ForeColor = Common.fontColor;
			this.IDCANCEL.Location = new System.Drawing.Point(176, 64);
			this.IDCANCEL.Name = "IDCANCEL";
			this.IDCANCEL.Size = new System.Drawing.Size(72, 24);
			this.IDCANCEL.TabIndex = 0;
			this.IDCANCEL.Text = Common.GetLang("Close");
			// 
			// About
			// 
			this.AcceptButton = this.IDCANCEL;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = Common.bgPanelColor;
			this.CancelButton = this.IDCANCEL;
			this.ClientSize = new System.Drawing.Size(256, 96);
			this.Controls.Add(this.IDCANCEL);
			this.Controls.Add(this.Author);
			this.Controls.Add(this.Title);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Common.GetLang("About");
			this.ResumeLayout(false);
		}
	}
}
