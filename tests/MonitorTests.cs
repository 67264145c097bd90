/*
 * Exercises the game monitor end to end as a separate process. Each test builds a throwaway
 * gallery folder holding rom, image and emulator files, saves emulator settings, and starts the
 * monitor on an image with a test-mode argument. The emulator commands are shell lines that write
 * marker files, so WaitFor reads back what the launched game or media center received. Assertions
 * then check the exit and the files left on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ElsaNo.GameGallery.Tests
{
	public class MonitorTests
	{
		[Fact]
		public void PlaysTheRomAndClosesWhenTheGameEnds()
		{
			Gallery gallery = new Gallery();
			gallery.File("roms/pacman.zip");
			// %romFileName% is filled in by the monitor, and the assertion below expects the full
			// rom path under gallery.Roms.
			Emulator emulator = gallery.Emulator("echo %romFileName% > " + gallery.Folder + "/played");
			emulator.RememberLastPlayed = true;
			gallery.Save(emulator);
			string image = gallery.File("images/pacman.jpg");
			// Backdating the image lets the last assertion show that RememberLastPlayed touched
			// its write time to today.
			File.SetLastWriteTime(image, new DateTime(2001, 1, 1));

			Process monitor = gallery.StartMonitor(image, "True");

			Assert.True(monitor.WaitForExit(20000));
			Assert.Equal(gallery.Roms + "/pacman.zip", gallery.WaitFor("played"));
			Assert.Equal(DateTime.Today, File.GetLastWriteTime(image).Date);
		}

		[Fact]
		public void StopFromTheRemoteEndsTheGameAndStartsMediaCenter()
		{
			Gallery gallery = new Gallery();
			gallery.File("roms/galaga.nes");
			// exec replaces the shell with sleep, so the started process stays alive for 30
			// seconds unless KillOnStop ends it.
			Emulator emulator = gallery.Emulator("echo started > " + gallery.Folder + "/played; exec sleep 30");
			emulator.KillOnStop = true;
			emulator.CloseMediaCenter = true;
			Configuration.MediaCenterArguments = "/nostartupanimation";
			gallery.Save(emulator);
			Directory.CreateDirectory(Path.Combine(gallery.Folder, "ehome"));
			// This script records the arguments it is launched with, showing that CloseMediaCenter
			// restarted media center with MediaCenterArguments.
			File.WriteAllText(gallery.File("ehome/ehshell.exe"), "#!/bin/sh\necho \"$@\" > " + gallery.Folder + "/mediacenter\n");
			Process.Start("chmod", "+x " + gallery.Folder + "/ehome/ehshell.exe").WaitForExit();

			Process monitor = gallery.StartMonitor(gallery.File("images/galaga.png"), "False");
			Assert.Equal("started", gallery.WaitFor("played"));
			// An unrecognised command is sent first, so Stop must still take effect after a line
			// the monitor ignores.
			monitor.StandardInput.WriteLine("Nothing");
			monitor.StandardInput.WriteLine("Stop");
			monitor.StandardInput.Flush();

			Assert.True(monitor.WaitForExit(20000));
			Assert.Equal("/nostartupanimation", gallery.WaitFor("mediacenter"));
		}

		[Fact]
		public void BadStartsAreLoggedAndStartNothing()
		{
			Gallery gallery = new Gallery();
			gallery.Save(gallery.Emulator("echo played > " + gallery.Folder + "/played"));
			// Each entry is one bad start, in the same order as the messages asserted below:
			// lowercase "true", a missing image, an image outside the images folder, an image with
			// no rom, and too few arguments.
			string[][] starts = new string[][] {
				new string[] { gallery.File("images/pacman.jpg"), "true" },
				new string[] { gallery.Folder + "/images/missing.jpg", "False" },
				new string[] { gallery.File("nosettings.jpg"), "False" },
				new string[] { gallery.File("images/norom.jpg"), "False" },
				new string[] { "False" } };

			foreach (string[] args in starts)
				Assert.True(gallery.StartMonitor(args).WaitForExit(20000));

			string log = "";
			foreach (string entry in Directory.GetFiles(Path.Combine(gallery.Folder, "log/Application"), "*.log"))
				log += File.ReadAllText(entry);
			Assert.Contains("The test mode is not a valid boolean value.", log);
			Assert.Contains("The image file does not exist.", log);
			Assert.Contains("No emulator settings could be found", log);
			Assert.Contains("A rom file could not be found", log);
			Assert.Contains("have not been supplied in the command line", log);
			// None of the bad starts may run the emulator, so no played marker may exist.
			Assert.False(File.Exists(Path.Combine(gallery.Folder, "played")));
		}
	}
}
