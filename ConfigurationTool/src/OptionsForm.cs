/*
 * Lets the user edit two settings, the image home directory and the command-line arguments,
 * filling them from Configuration when the form loads and writing them back on OK. Each text box
 * is checked on its Validating event and again on save, with Configuration deciding validity and
 * the ErrorProvider showing its message beside the field. Saving copies both values into
 * Configuration before calling Save, and the form closes only if that call does not throw; Cancel
 * just closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace ElsaNo.GameGallery.ConfigurationTool
{
	public class OptionsForm : System.Windows.Forms.Form
	{
		#region Fields

		private System.Windows.Forms.Button save;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.FolderBrowserDialog imageDirectoryDialog;
		private System.Windows.Forms.Label argumentsLabel;
		private System.Windows.Forms.TextBox arguments;
		private System.Windows.Forms.Button browseImageDirectory;
		private System.Windows.Forms.Label imageDirectoryLabel;
		private System.Windows.Forms.TextBox imageDirectory;
		private System.Windows.Forms.GroupBox generalOptions;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.ErrorProvider errors;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructor

		/// <summary>
		/// initialize the form
		/// </summary>
		public OptionsForm()
		{
			InitializeComponent();
		}

		#endregion

		#region Form members

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.save = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.imageDirectoryDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.argumentsLabel = new System.Windows.Forms.Label();
			this.arguments = new System.Windows.Forms.TextBox();
			this.browseImageDirectory = new System.Windows.Forms.Button();
			this.imageDirectoryLabel = new System.Windows.Forms.Label();
			this.imageDirectory = new System.Windows.Forms.TextBox();
			this.generalOptions = new System.Windows.Forms.GroupBox();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.errors = new System.Windows.Forms.ErrorProvider();
			this.generalOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// save
			// 
			this.save.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.save.Location = new System.Drawing.Point(296, 112);
			this.save.Name = "save";
			this.save.TabIndex = 3;
			this.save.Text = "OK";
			this.save.Click += new System.EventHandler(this.save_Click);
			// 
			// cancel
			// 
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancel.Location = new System.Drawing.Point(376, 112);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 4;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// argumentsLabel
			// 
			this.argumentsLabel.Location = new System.Drawing.Point(8, 56);
			this.argumentsLabel.Name = "argumentsLabel";
			this.argumentsLabel.Size = new System.Drawing.Size(136, 24);
			this.argumentsLabel.TabIndex = 12;
			this.argumentsLabel.Text = "Command line arguments";
			this.argumentsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// arguments
			// 
			this.arguments.Location = new System.Drawing.Point(152, 56);
			this.arguments.Name = "arguments";
			this.arguments.Size = new System.Drawing.Size(248, 20);
			this.arguments.TabIndex = 2;
			this.arguments.Text = "";
			this.toolTips.SetToolTip(this.arguments, "The command line arguments used with Media Center when it\'s launched");
			this.arguments.Validating += new System.ComponentModel.CancelEventHandler(this.arguments_Validating);
			// 
			// browseImageDirectory
			// 
			this.browseImageDirectory.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseImageDirectory.Location = new System.Drawing.Point(400, 24);
			this.browseImageDirectory.Name = "browseImageDirectory";
			this.browseImageDirectory.Size = new System.Drawing.Size(24, 23);
			this.browseImageDirectory.TabIndex = 1;
			this.browseImageDirectory.Text = "...";
			this.browseImageDirectory.Click += new System.EventHandler(this.browseImageDirectory_Click);
			// 
			// imageDirectoryLabel
			// 
			this.imageDirectoryLabel.Location = new System.Drawing.Point(8, 24);
			this.imageDirectoryLabel.Name = "imageDirectoryLabel";
			this.imageDirectoryLabel.Size = new System.Drawing.Size(136, 24);
			this.imageDirectoryLabel.TabIndex = 9;
			this.imageDirectoryLabel.Text = "Image home directory";
			this.imageDirectoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageDirectory
			// 
			this.errors.SetIconPadding(this.imageDirectory, -20);
			this.imageDirectory.Location = new System.Drawing.Point(152, 24);
			this.imageDirectory.Name = "imageDirectory";
			this.imageDirectory.Size = new System.Drawing.Size(248, 20);
			this.imageDirectory.TabIndex = 0;
			this.imageDirectory.Text = "";
			this.toolTips.SetToolTip(this.imageDirectory, "The home game image directory that selecting \'My Games\' will navigate to");
			this.imageDirectory.Validating += new System.ComponentModel.CancelEventHandler(this.imageDirectory_Validating);
			// 
			// generalOptions
			// 
			this.generalOptions.Controls.Add(this.argumentsLabel);
			this.generalOptions.Controls.Add(this.arguments);
			this.generalOptions.Controls.Add(this.browseImageDirectory);
			this.generalOptions.Controls.Add(this.imageDirectory);
			this.generalOptions.Controls.Add(this.imageDirectoryLabel);
			this.generalOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.generalOptions.Location = new System.Drawing.Point(8, 8);
			this.generalOptions.Name = "generalOptions";
			this.generalOptions.Size = new System.Drawing.Size(440, 96);
			this.generalOptions.TabIndex = 13;
			this.generalOptions.TabStop = false;
			this.generalOptions.Text = "General Options";
			// 
			// errors
			// 
			this.errors.ContainerControl = this;
			// 
			// OptionsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 142);
			this.ControlBox = false;
			this.Controls.Add(this.generalOptions);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.save);
			this.Name = "OptionsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.OptionsForm_Load);
			this.generalOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void OptionsForm_Load(object sender, System.EventArgs e)
		{
			// Mono misplaces error icons set before the form is scaled; place it beside the
			// browse button.
			errors.SetIconPadding(imageDirectory, browseImageDirectory.Width);

			// populate the fields with the configuration settings
			
			imageDirectory.Text = Configuration.ImageDirectory;
			arguments.Text = Configuration.MediaCenterArguments;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// save all changes
		/// </summary>
		private void save_Click(object sender, System.EventArgs e)
		{
			// The checks are joined with &&, so when the directory is invalid the arguments are
			// not rechecked and their error icon keeps whatever state it had.
			if (ValidateImageDirectory() && ValidateArguments()) {
				
				bool saved = false;

				try {
					// set all the settings
					Configuration.ImageDirectory = imageDirectory.Text;
					Configuration.MediaCenterArguments = arguments.Text;

					// save the settings to the file system
					Configuration.Save();
					// saved becomes true only after Save returns without throwing, so on a failure
					// the form stays open and the user can retry or cancel.
					saved = true;
				}
				catch (Exception ex) {
					
					MessageBox.Show("There was an error saving the settings", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);

					// The details of the failure go to the Trace listeners rather than the message
					// box, and Flush writes them out at once.
					Trace.Write("General settings not saved: " + ex.Message);
					Trace.Write(ex.StackTrace);
					Trace.Flush();
				}

				if (saved) {
					Close();
				}
			}
			else {
				MessageBox.Show("Please correct all errors before saving", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// close the form without saving
		/// </summary>
		private void cancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void browseImageDirectory_Click(object sender, System.EventArgs e)
		{
			DialogResult result = imageDirectoryDialog.ShowDialog();

			// If the dialog is cancelled, the text box keeps its current value.
			if (result == DialogResult.OK) {
				// update the current directory for the game image directory
				imageDirectory.Text = imageDirectoryDialog.SelectedPath;
			}
		}

		private void imageDirectory_Validating(object sender, CancelEventArgs e)
		{
			// The result is ignored and e.Cancel is never set, so an invalid value shows its icon
			// without holding focus; save_Click checks again before writing anything.
			ValidateImageDirectory();
		}
		
		/// <summary>
		/// validate that the text field is a valid directory path
		/// </summary>
		/// <returns>true if it is valid</returns>
		private bool ValidateImageDirectory()
		{
			// If Configuration leaves errorText unchanged, this empty string is passed to SetError
			// and clears any earlier error icon for the field.
			string errorText = string.Empty;
			bool isValid = Configuration.IsValidImageDirectory(
				imageDirectory.Text, ref errorText);

			errors.SetError(imageDirectory, errorText);
			return isValid;
		}

		private void arguments_Validating(object sender, CancelEventArgs e)
		{
			ValidateArguments();
		}

		/// <summary>
		/// validate that the text field holds valid arguments
		/// </summary>
		/// <returns>true if it is valid</returns>
		private bool ValidateArguments()
		{
			string errorText = string.Empty;
			bool isValid = Configuration.IsValidMediaCenterArguments(
				arguments.Text, ref errorText);

			errors.SetError(arguments, errorText);
			return isValid;
		}

		#endregion
	}
}
