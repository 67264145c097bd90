/*
 * A tray application that launches an emulator for one game image, forwards remote control button
 * presses to it, and restores Media Center afterwards. Main passes the image path and a test flag
 * to the constructor, which validates them, resolves emulator settings and the rom before building
 * the tray menu and the remote. Load optionally kills Media Center, stamps the image and starts
 * play. When the emulator raises GameStopped, Media Center is restarted outside test mode, and the
 * form closes unless Exit Emulator set keepAlive first, which leaves the tray icon running.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ElsaNo.GameGallery.GameMonitor
{
	public class MainForm : System.Windows.Forms.Form
	{
		private string imageFileName;
		private string romFileName;
		private MediaCenterRemote remote;
		private Emulator emulator;
		/// <summary>
		/// Set only by Exit Emulator and cleared at the end of every GameStopped, so it spares the
		/// form from exactly one stop.
		/// </summary>
		private bool keepAlive;
		/// <summary>
		/// When true, Media Center is not relaunched after a game stops.
		/// </summary>
		private bool testMode;

		#region "Component Designer generated code"

		protected override void Dispose(bool disposing)
		{
			// Propagate the dispose through the container because we may have created
			// and own various components.
			if(disposing && components != null)
			{
				components.Dispose();
			}

			// Exit after Exit Emulator raises no GameStopped, so the remote is released here too.
			if(disposing)
			{
				this.remote.Dispose();
			}

			// Always call the base version.
			base.Dispose(disposing);
		}

		// Private components.
		private NotifyIcon trayIcon;
		private ContextMenu trayMenu;
		private MenuItem monitorRemote;
		private MenuItem exit;
		private MenuItem exitEmulator;
		private MenuItem separator1;
		private MenuItem separator2;

		// Private designer support.
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.components = new System.ComponentModel.Container();
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayMenu = new System.Windows.Forms.ContextMenu();
			this.monitorRemote = new System.Windows.Forms.MenuItem();
			this.separator1 = new System.Windows.Forms.MenuItem();
			this.exitEmulator = new System.Windows.Forms.MenuItem();
			this.separator2 = new System.Windows.Forms.MenuItem();
			this.exit = new System.Windows.Forms.MenuItem();

			this.trayIcon.ContextMenu = this.trayMenu;
			this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
			this.trayIcon.Text = "Game Monitor";
			this.trayIcon.Visible = true;
			
			this.trayMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.monitorRemote,
																					 this.separator1,
																					 this.exitEmulator,
																					 this.separator2,
																					 this.exit});

			this.monitorRemote.Checked = true;
			this.monitorRemote.Index = 0;
			this.monitorRemote.Text = "Monitor MCE Remote";
			this.monitorRemote.Click += new System.EventHandler(this.monitorRemote_Click);
	
			this.separator1.Index = 1;
			this.separator1.Text = "-";

			this.exitEmulator.Index = 2;
			this.exitEmulator.Text = "Exit Emulator";
			this.exitEmulator.Click += new System.EventHandler(this.exitEmulator_Click);
		
			this.separator2.Index = 3;
			this.separator2.Text = "-";

			this.exit.Index = 4;
			this.exit.Text = "Exit";
			this.exit.Click += new System.EventHandler(this.exit_Click);
			
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ContextMenu = this.trayMenu;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.Text = "Game Monitor";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.MainForm_Load);
		}

		#endregion

		#region "Main method"

		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				Utility.InitializeLogging();

				// The first argument is the image path and the second the test mode text.
				if(args.Length == 2)
				{
					Application.Run(new MainForm(args[0], args[1]));
				}
				else
				{
					Trace.WriteLine("The image file name and test mode flag have not been supplied in the command line");
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			finally
			{
				Trace.Flush();
			}
		}

		#endregion

		#region "Constructor"

		/// <summary>
		/// Validation and the emulator settings come first, so a bad path, flag, setting or rom
		/// throws before any tray icon or remote is created.
		/// </summary>
		public MainForm(string imageFileName, string testMode)
		{
			this.ValidateParameters(imageFileName, testMode);
			this.InitializeEmulator();
			this.keepAlive = false;
			this.InitializeComponent();
			this.InitializeRemote();
		}

		private void ValidateParameters(string imageFileName, string testMode)
		{
			if(File.Exists(imageFileName))
			{
				this.imageFileName = imageFileName;
			}
			else
			{
				throw new ApplicationException("The image file does not exist.");
			}

			// The comparison is ordinal, so only "True" or "False" pass; "true" in lower case
			// throws even though bool.Parse would accept it.
			if(testMode == bool.TrueString || testMode == bool.FalseString)
			{
				this.testMode = bool.Parse(testMode);
			}
			else
			{
				throw new ArgumentException("The test mode is not a valid boolean value.", "testMode");
			}
		}

		private void InitializeRemote()
		{
			this.remote = new MediaCenterRemote();
			this.remote.ButtonPressed += new ButtonPressedEventHandler(this.remote_ButtonPressed);
		}

		private void InitializeEmulator()
		{
			// The exact image path is tried before its directory, so settings keyed on
			// "C:\Games\Snes" cover "C:\Games\Snes\a.smc" unless that file has its own entry.
			if(Configuration.Emulators.Contains(this.imageFileName))
			{
				this.emulator = Configuration.Emulators[this.imageFileName];
			}
			else if(Configuration.Emulators.Contains(new FileInfo(this.imageFileName).DirectoryName))
			{
				this.emulator = Configuration.Emulators[new FileInfo(this.imageFileName).DirectoryName];
			}
			else
			{
				throw new ApplicationException("No emulator settings could be found for the specified image.");
			}

			this.emulator.GameStopped += new System.EventHandler(this.emulator_GameStopped);
			// A null result is allowed only for standalone emulators, which are started without a
			// rom argument.
			this.romFileName = this.emulator.FindRomFile(this.imageFileName);

			if(!this.emulator.Standalone && this.romFileName == null)
			{
				throw new ApplicationException("A rom file could not be found for the selected image.");
			}
		}

		#endregion

		#region "Event handlers"

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			if(this.emulator.CloseMediaCenter)
			{
				// Every process named ehshell is killed, not only one instance.
				Process[] ehshell = Process.GetProcessesByName("ehshell");

				foreach(Process shell in ehshell)
				{
					shell.Kill();
				}

				// Wait after closing media center so that it has time
				// to shutdown properly before we attempt to launch the emulator.
				Thread.Sleep(1000);
			}

			// The image's file date is the date last played that the gallery shows.
			if(this.emulator.RememberLastPlayed)
			{
				File.SetLastWriteTime(this.imageFileName, DateTime.Now);
			}
			
			// Start the emulator.
			this.exitEmulator.Enabled = true;

			if(this.emulator.Standalone)
			{
				this.emulator.Play();
			}
			else
			{
				this.emulator.Play(this.romFileName);
			}
		}

		private void remote_ButtonPressed(object sender, ButtonPressedEventArgs e)
		{
			this.emulator.SendCode(e.Button);
		}

		/// <summary>
		/// Unchecking disposes the remote, and checking again creates a new one with its handler
		/// attached.
		/// </summary>
		private void monitorRemote_Click(object sender, System.EventArgs e)
		{
			this.monitorRemote.Checked = !this.monitorRemote.Checked;

			if(this.monitorRemote.Checked)
			{
				this.InitializeRemote();
			}
			else
			{
				this.remote.Dispose();
			}
		}

		private void exit_Click(object sender, System.EventArgs e)
		{
			this.emulator.Kill();
			this.Close();
		}

		private void exitEmulator_Click(object sender, System.EventArgs e)
		{
			// The flag is set before Kill so that the GameStopped handler sees it and keeps the
			// form open.
			this.keepAlive = true;

			this.emulator.Kill();
		}

		private void emulator_GameStopped(object sender, System.EventArgs e)
		{
			this.exitEmulator.Enabled = false;

			if(this.emulator.CloseMediaCenter && !this.testMode)
			{
				// With SystemRoot at C:\Windows this gives C:\Windows\ehome\ehshell.exe.
				string mediaCenter = Path.Combine(Environment.ExpandEnvironmentVariables("%SystemRoot%"), @"ehome\ehshell.exe");

				if(File.Exists(mediaCenter))
				{
					Process p = new Process();
					p.StartInfo.FileName = mediaCenter;
					p.StartInfo.Verb = "open";
					p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
					p.StartInfo.UseShellExecute = true;
					p.StartInfo.Arguments = Configuration.MediaCenterArguments;
					p.Start();
					p.Close();
				}
				else
				{
					Trace.WriteLine("The Media Center executable could not be found at " + mediaCenter);
				}
			}
			
			// On a normal stop the remote is released before the form closes, which ends
			// Application.Run.
			if(!this.keepAlive)
			{
				this.remote.Dispose();
				this.Close();
			}

			this.keepAlive = false;
		}

		#endregion
	}
}
