using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElsaNo.GameGallery.Tests
{
	/// <summary>
	/// A gallery in a temporary folder: an image folder, a rom folder and saved emulator settings
	/// </summary>
	public class Gallery
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "gallery-" + Guid.NewGuid().ToString("N"));
		public readonly string Images;
		public readonly string Roms;

		public Gallery()
		{
			this.Images = Directory.CreateDirectory(Path.Combine(this.Folder, "images")).FullName;
			this.Roms = Directory.CreateDirectory(Path.Combine(this.Folder, "roms")).FullName;
		}

		public string File(string path)
		{
			path = Path.Combine(this.Folder, path);
			System.IO.File.WriteAllText(path, "");
			return path;
		}

		/// <summary>
		/// An emulator that runs a shell command, with the rom folder and its extensions set
		/// </summary>
		public Emulator Emulator(string command)
		{
			Emulator emulator = new Emulator(this.Images);

			emulator.Filename = "/bin/sh";
			emulator.Arguments = "-c \"" + command + "\"";
			emulator.RomDirectory = this.Roms;
			emulator.Extensions = "zip;nes";
			return emulator;
		}

		/// <summary>
		/// Saves the emulator for the image folder, as the Configuration Tool does
		/// </summary>
		public void Save(Emulator emulator)
		{
			Configuration.Emulators.Add(emulator.ImagePath, emulator);
			Configuration.Save();
		}

		/// <summary>
		/// Starts GameMonitor.exe as the program runs it, with the remote on standard input
		/// </summary>
		public Process StartMonitor(params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameMonitor.exe"), string.Join(" ", args));

			start.UseShellExecute = false;
			start.RedirectStandardInput = true;
			start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(this.Folder, "log");
			start.EnvironmentVariables["SystemRoot"] = this.Folder;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			return Process.Start(start);
		}

		/// <summary>
		/// Waits for a file that a started program writes
		/// </summary>
		public string WaitFor(string name)
		{
			string path = Path.Combine(this.Folder, name);

			for (int i = 0; i < 200 && !System.IO.File.Exists(path); i++)
				Thread.Sleep(100);
			Thread.Sleep(200);
			return System.IO.File.ReadAllText(path).Trim();
		}
	}
}
