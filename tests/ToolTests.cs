using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using ElsaNo.GameGallery.ConfigurationTool;
using Xunit;

namespace ElsaNo.GameGallery.Tests
{
	public class ToolTests
	{
		private class PressedKeyBox : KeyParserTextBox
		{
			public PressedKeyBox(Keys keyData)
			{
				this.OnKeyDown(new KeyEventArgs(keyData));
				this.OnKeyUp(new KeyEventArgs(keyData));
			}
		}

		[Theory]
		[InlineData(Keys.Control | Keys.Shift | Keys.C, "^+c", "Ctrl+Shift+C")]
		[InlineData(Keys.Alt | Keys.F4, "%{F4}", "Alt+F4")]
		[InlineData(Keys.D7, "7", "7")]
		[InlineData(Keys.NumPad3, "3", "3")]
		[InlineData(Keys.Space, " ", "Space")]
		[InlineData(Keys.Shift | Keys.PageDown, "+{PGDN}", "Shift+Page Down")]
		[InlineData(Keys.Escape, "{ESC}", "Esc")]
		[InlineData(Keys.ShiftKey | Keys.Shift, "", "")]
		[InlineData(Keys.Multiply, "", "")]
		public void KeyBoxRecordsTheCodeAndShowsItsName(Keys keyData, string code, string name)
		{
			PressedKeyBox box = new PressedKeyBox(keyData);

			Assert.Equal(code, box.KeyCode);
			Assert.Equal(name, box.Text);

			box.KeyCode = code;
			Assert.Equal(name, box.Text);
		}

		[Fact]
		public void TestLaunchReachesTheGameMonitor()
		{
			Gallery gallery = new Gallery();
			gallery.File("roms/pacman.zip");
			gallery.Save(gallery.Emulator("echo %romName% > " + gallery.Folder + "/played"));
			ManualResetEvent exited = new ManualResetEvent(false);

			Process monitor = Utility.LaunchGameMonitor(gallery.File("images/pacman.jpg"), true);
			monitor.Exited += delegate { exited.Set(); };

			Assert.Equal("pacman", gallery.WaitFor("played"));
			Assert.True(exited.WaitOne(20000));
		}
	}
}
