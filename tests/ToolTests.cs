/*
 * Checks the configuration tool's key capture box and its Test button. Key tests drive
 * KeyParserTextBox with faked key events, compare the recorded code (in SendKeys notation) and the
 * displayed name, then set the code back to check that the name is rebuilt. Test-button tests
 * reach MainForm's private fields and handler by reflection, close modal dialogs with a timer, and
 * launch the game monitor directly through Utility.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElsaNo.GameGallery.ConfigurationTool;
using Xunit;

namespace ElsaNo.GameGallery.Tests
{
	public class ToolTests
	{
		/// <summary>
		/// OnKeyDown and OnKeyUp are protected, so this subclass exposes Press to fake one full
		/// keystroke, and the constructor presses once.
		/// </summary>
		private class PressedKeyBox : KeyParserTextBox
		{
			public PressedKeyBox(Keys keyData)
			{
				this.Press(keyData);
			}

			public void Press(Keys keyData)
			{
				this.OnKeyDown(new KeyEventArgs(keyData));
				this.OnKeyUp(new KeyEventArgs(keyData));
			}
		}

		/// <summary>
		/// The last two rows show that a lone modifier key and the numpad multiply key record no
		/// code and leave the text empty.
		/// </summary>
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

			// Assigning the code must rebuild the same display name, so KeyCode and Text
			// round-trip.
			box.KeyCode = code;
			Assert.Equal(name, box.Text);
		}

		[Fact]
		public void KeyBoxRecordsTheNextKeyWhileCtrlIsHeld()
		{
			PressedKeyBox box = new PressedKeyBox(Keys.Control | Keys.A);

			// A second chord replaces the first instead of being appended to it.
			box.Press(Keys.Control | Keys.B);

			Assert.Equal("^b", box.KeyCode);
			Assert.Equal("Ctrl+B", box.Text);
		}

		[Fact]
		public void TestLaunchesNothingWhenTheSaveIsRefused()
		{
			MainForm form = new MainForm();
			Set(form, "emulator", new Emulator(new Gallery().File("images/tetris.png")));
			// Ticking Standalone makes the emulator standalone and marks the settings changed.
			((CheckBox)Get(form, "standalone")).Checked = true;

			// Answers OK to "Save now?" and to the refusal that follows.
			System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
			// Modal dialogs block test_Click, but they pump messages, so this timer still ticks
			// and sets DialogResult on each one. Looping from the end covers several open forms.
			answer.Interval = 300;
			answer.Tick += delegate {
				for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
					if (Application.OpenForms[i].Modal)
						Application.OpenForms[i].DialogResult = DialogResult.OK;
			};
			answer.Start();
			// The handler is private, so it is invoked by reflection with a null sender.
			typeof(MainForm).GetMethod("test_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			answer.Stop();

			// After the refusal, no monitor process may have been stored.
			Assert.Null(Get(form, "gameMonitor"));
		}

		/// <summary>
		/// GetField returns null for an unknown name, so a misspelled field throws on GetValue
		/// instead of passing silently.
		/// </summary>
		private static object Get(MainForm form, string field)
		{
			return typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static void Set(MainForm form, string field, object value)
		{
			typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
		}

		[Fact]
		public void TestLaunchReachesTheGameMonitor()
		{
			Gallery gallery = new Gallery();
			gallery.File("roms/pacman.zip");
			gallery.Save(gallery.Emulator("echo %romName% > " + gallery.Folder + "/played"));
			ManualResetEvent exited = new ManualResetEvent(false);

			Process monitor = Utility.LaunchGameMonitor(gallery.File("images/pacman.jpg"), true);
			// exited is signalled when the monitor process ends, and the test waits on it for up
			// to 20 seconds.
			monitor.Exited += delegate { exited.Set(); };

			Assert.Equal("pacman", gallery.WaitFor("played"));
			Assert.True(exited.WaitOne(20000));
		}
	}
}
