// Stand-in for the Media Center remote control, a device these machines lack. It is compiled
// into GameMonitor.exe and reads the buttons from standard input instead: one RemoteButton
// name a line, such as "Play" or "Stop".
using System;
using System.Threading;

namespace ElsaNo.GameGallery.GameMonitor
{
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ButtonPressedEventArgs : EventArgs
	{
		private RemoteButton button;

		public ButtonPressedEventArgs(RemoteButton button)
		{
			this.button = button;
		}

		public RemoteButton Button
		{
			get { return this.button; }
		}
	}

	public class MediaCenterRemote : IDisposable
	{
		/// <summary>
		/// Raised for each button, on the thread that created the remote
		/// </summary>
		public event ButtonPressedEventHandler ButtonPressed;

		// One reader serves the process; each line goes to the remote that listens now.
		private static Thread reader;
		private static MediaCenterRemote listening;

		private SynchronizationContext context;

		public MediaCenterRemote()
		{
			this.context = SynchronizationContext.Current;
			listening = this;

			if (reader == null)
			{
				reader = new Thread(new ThreadStart(Read));
				reader.IsBackground = true;
				reader.Start();
			}
		}

		private static void Read()
		{
			string line;

			while ((line = Console.In.ReadLine()) != null)
			{
				MediaCenterRemote remote = listening;

				if (remote != null && Enum.IsDefined(typeof(RemoteButton), line.Trim()))
				{
					remote.context.Post(new SendOrPostCallback(remote.OnButtonPressed), Enum.Parse(typeof(RemoteButton), line.Trim()));
				}
			}
		}

		private void OnButtonPressed(object button)
		{
			if (listening == this && this.ButtonPressed != null)
			{
				this.ButtonPressed(this, new ButtonPressedEventArgs((RemoteButton)button));
			}
		}

		/// <summary>
		/// Stops listening; nothing is raised after this
		/// </summary>
		public void Dispose()
		{
			if (listening == this)
			{
				listening = null;
			}
		}
	}
}
