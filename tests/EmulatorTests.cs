/*
 * Tests Emulator against a temporary Gallery whose emulator runs /bin/sh -c with a given command,
 * the gallery's rom folder and the extensions zip and nes. The tests cover finding a rom by image
 * name and extension, filling in the rom placeholders, the GameStopped event, ending a game with
 * Stop, and each validator together with IsValid.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace ElsaNo.GameGallery.Tests
{
	public class EmulatorTests
	{
		[Fact]
		public void FindRomFileMatchesTheImageNameAndExtensions()
		{
			Gallery gallery = new Gallery();
			string rom = gallery.File("roms/PacMan.ZIP");
			gallery.File("roms/pacman.txt");
			gallery.File("roms/galaga.txt");
			Emulator emulator = gallery.Emulator("");

			// PacMan.ZIP matches pacman.jpg because names and extensions compare without case;
			// pacman.txt fails because txt is not in zip;nes.
			Assert.Equal(rom, emulator.FindRomFile("/images/pacman.jpg"));
			// Galaga has only a txt rom, so no file matches.
			Assert.Null(emulator.FindRomFile("/images/galaga.jpg"));

			emulator.Extensions = "";
			// Blank extensions accept every extension; only the image's file name is used, not its
			// folder.
			Assert.Equal(Path.Combine(gallery.Roms, "galaga.txt"), emulator.FindRomFile("galaga.png"));

			emulator.RomDirectory = Path.Combine(gallery.Folder, "missing");
			// A rom directory that does not exist gives null.
			Assert.Null(emulator.FindRomFile("pacman.jpg"));
		}

		[Fact]
		public void PlayFillsInTheRomAndRaisesGameStopped()
		{
			Gallery gallery = new Gallery();
			// The command writes the filled-in placeholders to a file named played, which the test
			// reads back.
			Emulator emulator = gallery.Emulator("echo %romFileName% %romName% > " + gallery.Folder + "/played");
			ManualResetEvent stopped = new ManualResetEvent(false);
			emulator.GameStopped += delegate { stopped.Set(); };

			emulator.Play(Path.Combine(gallery.Roms, "pacman.zip"));

			Assert.True(stopped.WaitOne(10000));
			// %romFileName% becomes the full rom path, and %romName% becomes that name without its
			// extension: pacman.zip gives pacman.
			Assert.Equal(gallery.Roms + "/pacman.zip pacman", gallery.WaitFor("played"));
		}

		[Fact]
		public void StopEndsTheGameOnlyWithForceClose()
		{
			Gallery gallery = new Gallery();
			// exec makes the shell replace itself with sleep, so killing the started process ends
			// the sleep.
			Emulator emulator = gallery.Emulator("exec sleep 30");
			ManualResetEvent stopped = new ManualResetEvent(false);
			emulator.GameStopped += delegate { stopped.Set(); };
			emulator.Play();

			emulator.SendCode(RemoteButton.Stop);
			// Without KillOnStop, Stop has no mapped key, so nothing is sent and the game keeps
			// running through the wait.
			Assert.False(stopped.WaitOne(1000));

			emulator.KillOnStop = true;
			emulator.SendCode(RemoteButton.Stop);
			Assert.True(stopped.WaitOne(10000));
			// The game has already exited here, so the HasExited check makes Kill do nothing.
			emulator.Kill();
		}

		[Fact]
		public void ValidatorsAndIsValid()
		{
			Gallery gallery = new Gallery();
			string message = null;

			Assert.False(Emulator.IsValidFilename("", ref message));
			Assert.NotEqual("", message);
			Assert.False(Emulator.IsValidFilename(gallery.Folder + "/missing", ref message));
			Assert.True(Emulator.IsValidFilename("/bin/sh", ref message));
			Assert.Equal("", message);

			Assert.True(Emulator.IsValidArguments("", ref message));
			Assert.True(Emulator.IsValidArguments("\"%romFileName%\" -f", ref message));
			Assert.False(Emulator.IsValidArguments("\"%romFileName% -f", ref message));

			Assert.True(Emulator.IsValidWindowState("Maximized", ref message));
			Assert.False(Emulator.IsValidWindowState("Bogus", ref message));

			Assert.False(Emulator.IsValidRomDirectory("", ref message));
			Assert.False(Emulator.IsValidRomDirectory(gallery.Folder + "/missing", ref message));
			Assert.True(Emulator.IsValidRomDirectory(gallery.Roms, ref message));

			Assert.True(Emulator.IsValidExtensions("", ref message));
			// Plain letters and digits pass; ".zip" fails on the dot and "zip;" fails on the empty
			// piece after the semicolon.
			Assert.True(Emulator.IsValidExtensions("zip;7z;NES", ref message));
			Assert.False(Emulator.IsValidExtensions(".zip", ref message));
			Assert.False(Emulator.IsValidExtensions("zip;", ref message));

			Emulator emulator = gallery.Emulator("");
			Assert.True(emulator.IsValid);
			emulator.RomDirectory = "";
			// An empty rom directory fails while Standalone is off.
			Assert.False(emulator.IsValid);
			emulator.Standalone = true;
			// Standalone skips the rom directory and extension checks.
			Assert.True(emulator.IsValid);
			emulator.Arguments = "\"";
			// A lone quote still fails the arguments check, even for a standalone game.
			Assert.False(emulator.IsValid);
		}
	}
}
