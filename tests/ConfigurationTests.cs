/*
 * Tests the shared settings: that the options form writes the image directory and Media Center
 * arguments into GameGallery.xml, and that the validators return false with an error text and true
 * with an empty one.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ElsaNo.GameGallery.ConfigurationTool;
using Xunit;

namespace ElsaNo.GameGallery.Tests
{
	public class ConfigurationTests
	{
		[Fact]
		public void OptionsSavesTheImageDirectoryAndMediaCenterArguments()
		{
			Gallery gallery = new Gallery();
			OptionsForm options = new OptionsForm();
			options.Show();

			options.Controls.Find("imageDirectory", true)[0].Text = gallery.Images;
			options.Controls.Find("arguments", true)[0].Text = "/nostartupanimation";
			((Button)options.Controls.Find("save", true)[0]).PerformClick();

			// Clicking save is expected to close the form, so it must be disposed before the file
			// is read.
			Assert.True(options.IsDisposed);
			XmlDocument saved = new XmlDocument();
			saved.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameGallery.xml"));
			Assert.Equal(gallery.Images, saved.DocumentElement.GetAttribute("imageDirectory"));
			Assert.Equal("/nostartupanimation", saved.DocumentElement.GetAttribute("mediaCenterArguments"));
		}

		[Fact]
		public void Validators()
		{
			Gallery gallery = new Gallery();
			// The ref strings start as null; each validator call overwrites them.
			string blank = null, missing = null, valid = null;

			Assert.False(Configuration.IsValidImageDirectory(" ", ref blank));
			Assert.False(Configuration.IsValidImageDirectory(gallery.Folder + "/missing", ref missing));
			// Blank and missing directories must produce different error messages.
			Assert.NotEqual(blank, missing);
			Assert.True(Configuration.IsValidImageDirectory(gallery.Images, ref valid));
			Assert.Equal("", valid);

			Assert.True(Configuration.IsValidMediaCenterArguments("", ref valid));
			Assert.True(Configuration.IsValidMediaCenterArguments("/play \"My Games\"", ref valid));
			// The one unpaired quote leaves two pieces after splitting, an even count, so
			// validation fails.
			Assert.False(Configuration.IsValidMediaCenterArguments("/play \"My Games", ref valid));
			Assert.NotEqual("", valid);
		}
	}
}
