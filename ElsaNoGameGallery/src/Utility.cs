using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// Logging and launching shared by both programs
	/// </summary>
	public sealed class Utility
	{
		private Utility()
		{
		}

		/// <summary>
		/// Sends trace output to the Application event log, under one source for both programs
		/// </summary>
		public static void InitializeLogging()
		{
			Trace.Listeners.Add(new EventLogTraceListener("Game Gallery"));
		}

		/// <summary>
		/// Starts the Game Monitor from this program's folder on an image; Exited is raised when
		/// it ends, on the thread of the program's first form when there is one
		/// </summary>
		public static Process LaunchGameMonitor(string imageFileName, bool testMode)
		{
			Process gameMonitor = new Process();

			gameMonitor.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMonitor.exe");
			gameMonitor.StartInfo.Arguments = "\"" + imageFileName + "\" " + testMode.ToString();
			gameMonitor.StartInfo.UseShellExecute = false;
			gameMonitor.EnableRaisingEvents = true;

			if (Application.OpenForms.Count > 0)
				gameMonitor.SynchronizingObject = Application.OpenForms[0];

			gameMonitor.Start();

			return gameMonitor;
		}
	}
}
