/*
 * Shows a fixed-size About dialog with the product name and the version of the assembly that holds
 * this form; its OK button is both the accept button and the one that closes the dialog with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElsaNo.GameGallery.ConfigurationTool
{
	public class AboutForm : System.Windows.Forms.Form
	{
		#region Fields

		private System.Windows.Forms.Label product;
		private System.Windows.Forms.Label version;
		private System.Windows.Forms.Button ok;

		#endregion

		#region Constructor

		/// <summary>
		/// initialize the form
		/// </summary>
		public AboutForm()
		{
			InitializeComponent();
		}

		#endregion

		#region Form members

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.product = new System.Windows.Forms.Label();
			this.version = new System.Windows.Forms.Label();
			this.ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// product
			// 
			this.product.Location = new System.Drawing.Point(16, 16);
			this.product.Name = "product";
			this.product.Size = new System.Drawing.Size(256, 24);
			this.product.TabIndex = 0;
			this.product.Text = Application.ProductName + " Configuration Tool";
			// 
			// version
			// 
			this.version.Location = new System.Drawing.Point(16, 40);
			this.version.Name = "version";
			this.version.Size = new System.Drawing.Size(256, 24);
			this.version.TabIndex = 1;
			this.version.Text = "Version " + typeof(AboutForm).Assembly.GetName().Version.ToString();
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ok.Location = new System.Drawing.Point(200, 72);
			this.ok.Name = "ok";
			this.ok.TabIndex = 2;
			this.ok.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 106);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.version);
			this.Controls.Add(this.product);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
