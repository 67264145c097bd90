using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// The emulator settings of an image folder or image, and the game it plays
	/// </summary>
	public class Emulator
	{
		#region Fields

		/// <summary>
		/// Raised when the game's process exits, on the thread that started it
		/// </summary>
		public event EventHandler GameStopped;

		private string imagePath;
		private string filename = string.Empty;
		private string arguments = string.Empty;
		private string romDirectory = string.Empty;
		private string extensions = string.Empty;
		private ProcessWindowStyle windowState = ProcessWindowStyle.Normal;
		private bool closeMediaCenter;
		private bool standalone;
		private bool killOnStop;
		private bool rememberLastPlayed;
		private ButtonCollection buttons = new ButtonCollection();
		private Process game;
		private SynchronizationContext context;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates the settings for an image folder or image
		/// </summary>
		public Emulator(string imagePath)
		{
			this.imagePath = imagePath;
		}

		#endregion

		#region Properties

		public string ImagePath
		{
			get { return this.imagePath; }
		}

		public string Filename
		{
			get { return this.filename; }
			set { this.filename = value; }
		}

		/// <summary>
		/// The command line; %romFileName% and %romName% are filled in when a rom is played
		/// </summary>
		public string Arguments
		{
			get { return this.arguments; }
			set { this.arguments = value; }
		}

		public string RomDirectory
		{
			get { return this.romDirectory; }
			set { this.romDirectory = value; }
		}

		/// <summary>
		/// The rom extensions separated by semi-colons; blank for every extension
		/// </summary>
		public string Extensions
		{
			get { return this.extensions; }
			set { this.extensions = value; }
		}

		public ProcessWindowStyle WindowState
		{
			get { return this.windowState; }
			set { this.windowState = value; }
		}

		public string WindowStateString
		{
			get { return this.windowState.ToString(); }
		}

		public bool CloseMediaCenter
		{
			get { return this.closeMediaCenter; }
			set { this.closeMediaCenter = value; }
		}

		public bool Standalone
		{
			get { return this.standalone; }
			set { this.standalone = value; }
		}

		public bool KillOnStop
		{
			get { return this.killOnStop; }
			set { this.killOnStop = value; }
		}

		public bool RememberLastPlayed
		{
			get { return this.rememberLastPlayed; }
			set { this.rememberLastPlayed = value; }
		}

		public ButtonCollection Buttons
		{
			get { return this.buttons; }
		}

		/// <summary>
		/// Whether every setting is valid; the rom settings are not needed by a standalone game
		/// </summary>
		public bool IsValid
		{
			get
			{
				string message = string.Empty;

				return IsValidFilename(this.filename, ref message)
					&& IsValidArguments(this.arguments, ref message)
					&& IsValidWindowState(this.WindowStateString, ref message)
					&& (this.standalone
						|| (IsValidRomDirectory(this.romDirectory, ref message)
							&& IsValidExtensions(this.extensions, ref message)));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Finds the rom in the rom directory named as the image, with one of the extensions
		/// </summary>
		/// <returns>the rom's full path, or null when there is none</returns>
		public string FindRomFile(string imageFileName)
		{
			if (!Directory.Exists(this.romDirectory))
				return null;

			string name = Path.GetFileNameWithoutExtension(imageFileName);

			foreach (string file in Directory.GetFiles(this.romDirectory))
			{
				if (string.Compare(Path.GetFileNameWithoutExtension(file), name, true) == 0
					&& this.HasRomExtension(file))
				{
					return Path.GetFullPath(file);
				}
			}

			return null;
		}

		private bool HasRomExtension(string file)
		{
			if (this.extensions.Trim() == string.Empty)
				return true;

			string extension = Path.GetExtension(file).TrimStart('.');

			foreach (string item in this.extensions.Split(';'))
			{
				if (string.Compare(item.Trim(), extension, true) == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Starts a standalone game
		/// </summary>
		public void Play()
		{
			this.Play(null);
		}

		/// <summary>
		/// Starts the emulator with a rom; GameStopped is raised when it exits
		/// </summary>
		public void Play(string romFileName)
		{
			string commandLine = this.arguments;

			if (romFileName != null)
			{
				commandLine = commandLine.Replace("%romFileName%", romFileName);
				commandLine = commandLine.Replace("%romName%", Path.GetFileNameWithoutExtension(romFileName));
			}

			this.context = SynchronizationContext.Current;
			this.game = new Process();
			this.game.StartInfo.FileName = this.filename;
			this.game.StartInfo.Arguments = commandLine;
			this.game.StartInfo.WindowStyle = this.windowState;
			this.game.StartInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(this.filename));
			this.game.StartInfo.UseShellExecute = false;
			this.game.EnableRaisingEvents = true;
			this.game.Exited += new EventHandler(this.game_Exited);
			this.game.Start();
		}

		private void game_Exited(object sender, EventArgs e)
		{
			if (this.context != null)
				this.context.Post(new SendOrPostCallback(this.OnGameStopped), null);
			else
				this.OnGameStopped(null);
		}

		private void OnGameStopped(object state)
		{
			if (this.GameStopped != null)
				this.GameStopped(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sends the key mapped to a remote button to the game; Stop ends it when KillOnStop is set
		/// </summary>
		public void SendCode(RemoteButton button)
		{
			if (button == RemoteButton.Stop && this.killOnStop)
			{
				this.Kill();
			}
			else if (this.buttons[button] != string.Empty)
			{
				SendKeys.SendWait(this.buttons[button]);
			}
		}

		/// <summary>
		/// Ends the game while it runs
		/// </summary>
		public void Kill()
		{
			if (this.game != null && !this.game.HasExited)
				this.game.Kill();
		}

		#endregion

		#region Validation

		public static bool IsValidFilename(string text, ref string message)
		{
			if (text.Trim() == string.Empty)
				message = "The emulator filename is required";
			else if (!File.Exists(text))
				message = "The emulator file does not exist";
			else
				message = string.Empty;

			return message == string.Empty;
		}

		/// <summary>
		/// Arguments are valid when blank or when their double quotes pair up
		/// </summary>
		public static bool IsValidArguments(string text, ref string message)
		{
			if (text.Split('"').Length % 2 == 0)
				message = "The double quotes in the arguments do not pair up";
			else
				message = string.Empty;

			return message == string.Empty;
		}

		public static bool IsValidWindowState(string text, ref string message)
		{
			if (Array.IndexOf(new string[] { "Normal", "Hidden", "Minimized", "Maximized" }, text) < 0)
				message = "The window state must be Normal, Hidden, Minimized or Maximized";
			else
				message = string.Empty;

			return message == string.Empty;
		}

		public static bool IsValidRomDirectory(string text, ref string message)
		{
			if (text.Trim() == string.Empty)
				message = "The rom directory is required";
			else if (!Directory.Exists(text))
				message = "The rom directory does not exist";
			else
				message = string.Empty;

			return message == string.Empty;
		}

		/// <summary>
		/// Extensions are valid when blank, or letters and digits separated by semi-colons
		/// </summary>
		public static bool IsValidExtensions(string text, ref string message)
		{
			if (text.Trim() != string.Empty && !Regex.IsMatch(text, @"^[A-Za-z0-9]+(;[A-Za-z0-9]+)*$"))
				message = "The extensions must be letters or digits separated by a semi-colon (;)";
			else
				message = string.Empty;

			return message == string.Empty;
		}

		#endregion
	}
}
