/*
 * Keeps the settings both programs share as static state: the image directory, the Media Center
 * arguments and the emulators keyed by image path. The static constructor calls Load once, before
 * any member is first used, so every caller sees the values read from GameGallery.xml in the
 * application base directory. Save writes all of this state back over that same file, using the
 * same attribute names that Load reads. The validators report an error text through a ref
 * parameter and return true only when that text is empty.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// The settings both programs share, kept in one XML file beside the programs
	/// </summary>
	public sealed class Configuration
	{
		#region Fields

		private const string FileName = "GameGallery.xml";

		/// <summary>
		/// Starts as empty rather than null, so it still reads as empty when no settings file
		/// exists.
		/// </summary>
		private static string imageDirectory = string.Empty;
		private static string mediaCenterArguments = string.Empty;
		/// <summary>
		/// Load fills this through Add, which throws when two emulator elements share an image
		/// path.
		/// </summary>
		private static EmulatorCollection emulators = new EmulatorCollection();
		private static string[] supportedImageExtensions = new string[] { "jpg", "jpeg", "png", "gif", "bmp" };

		#endregion

		#region Constructors

		/// <summary>
		/// Reads the settings file on first use
		/// </summary>
		static Configuration()
		{
			// Runs on first use of any static member; a missing file leaves the defaults in place.
			Load();
		}

		/// <summary>
		/// The private constructor means no instance is ever created; every member is static.
		/// </summary>
		private Configuration()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The home game image directory
		/// </summary>
		public static string ImageDirectory
		{
			get { return imageDirectory; }
			set { imageDirectory = value; }
		}

		/// <summary>
		/// The command line arguments Media Center is started again with
		/// </summary>
		public static string MediaCenterArguments
		{
			get { return mediaCenterArguments; }
			set { mediaCenterArguments = value; }
		}

		public static EmulatorCollection Emulators
		{
			get { return emulators; }
		}

		/// <summary>
		/// The image types the gallery plays from, without dots
		/// </summary>
		public static string[] SupportedImageExtensions
		{
			get { return supportedImageExtensions; }
		}

		private static string FilePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
		}

		#endregion

		#region Methods

		private static void Load()
		{
			if (!File.Exists(FilePath))
				return;

			XmlDocument document = new XmlDocument();
			document.Load(FilePath);

			// GetAttribute returns an empty string for a missing attribute, so absent text
			// settings load as empty, not null.
			imageDirectory = document.DocumentElement.GetAttribute("imageDirectory");
			mediaCenterArguments = document.DocumentElement.GetAttribute("mediaCenterArguments");

			foreach (XmlElement element in document.DocumentElement.SelectNodes("emulator"))
			{
				Emulator emulator = new Emulator(element.GetAttribute("imagePath"));

				emulator.Filename = element.GetAttribute("filename");
				emulator.Arguments = element.GetAttribute("arguments");
				emulator.RomDirectory = element.GetAttribute("romDirectory");
				emulator.Extensions = element.GetAttribute("extensions");
				// Enum.Parse and bool.Parse throw on an empty value, so each emulator element
				// needs windowState and all four boolean attributes.
				emulator.WindowState = (ProcessWindowStyle)Enum.Parse(typeof(ProcessWindowStyle), element.GetAttribute("windowState"));
				emulator.CloseMediaCenter = bool.Parse(element.GetAttribute("closeMediaCenter"));
				emulator.Standalone = bool.Parse(element.GetAttribute("standalone"));
				emulator.KillOnStop = bool.Parse(element.GetAttribute("killOnStop"));
				emulator.RememberLastPlayed = bool.Parse(element.GetAttribute("rememberLastPlayed"));

				foreach (XmlElement button in element.SelectNodes("button"))
				{
					// The name must parse as a RemoteButton or Enum.Parse throws; the key string
					// is stored as written.
					RemoteButton remoteButton = (RemoteButton)Enum.Parse(typeof(RemoteButton), button.GetAttribute("name"));

					emulator.Buttons[remoteButton] = button.GetAttribute("key");
				}

				emulators.Add(emulator.ImagePath, emulator);
			}
		}

		/// <summary>
		/// Writes the options and every emulator's settings to the settings file
		/// </summary>
		public static void Save()
		{
			// Opening the writer on the path creates the file or overwrites an existing one.
			XmlTextWriter writer = new XmlTextWriter(FilePath, Encoding.UTF8);

			// The finally block closes the writer even when a write throws, so the file handle is
			// released.
			try
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartElement("configuration");
				writer.WriteAttributeString("imageDirectory", imageDirectory);
				writer.WriteAttributeString("mediaCenterArguments", mediaCenterArguments);

				foreach (DictionaryEntry entry in emulators)
				{
					Emulator emulator = (Emulator)entry.Value;

					writer.WriteStartElement("emulator");
					writer.WriteAttributeString("imagePath", emulator.ImagePath);
					writer.WriteAttributeString("filename", emulator.Filename);
					writer.WriteAttributeString("arguments", emulator.Arguments);
					writer.WriteAttributeString("romDirectory", emulator.RomDirectory);
					writer.WriteAttributeString("extensions", emulator.Extensions);
					// The enum name is written, which is the form Load's Enum.Parse reads back.
					writer.WriteAttributeString("windowState", emulator.WindowStateString);
					// bool.ToString gives "True" or "False", both accepted by bool.Parse in Load.
					writer.WriteAttributeString("closeMediaCenter", emulator.CloseMediaCenter.ToString());
					writer.WriteAttributeString("standalone", emulator.Standalone.ToString());
					writer.WriteAttributeString("killOnStop", emulator.KillOnStop.ToString());
					writer.WriteAttributeString("rememberLastPlayed", emulator.RememberLastPlayed.ToString());

					// Every RemoteButton value is checked, but only buttons with a key are
					// written; the rest read back as empty through ButtonCollection.
					foreach (RemoteButton button in Enum.GetValues(typeof(RemoteButton)))
					{
						if (emulator.Buttons[button] != string.Empty)
						{
							writer.WriteStartElement("button");
							writer.WriteAttributeString("name", button.ToString());
							writer.WriteAttributeString("key", emulator.Buttons[button]);
							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}
			finally
			{
				writer.Close();
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// The image directory is valid when it names an existing directory
		/// </summary>
		public static bool IsValidImageDirectory(string text, ref string errorText)
		{
			// A whitespace-only text such as " " counts as blank; the existence check uses the
			// untrimmed text.
			if (text.Trim() == string.Empty)
				errorText = "The image home directory is required";
			else if (!Directory.Exists(text))
				errorText = "The image home directory does not exist";
			else
				errorText = string.Empty;

			return errorText == string.Empty;
		}

		/// <summary>
		/// The Media Center arguments follow the same rule as an emulator's arguments
		/// </summary>
		public static bool IsValidMediaCenterArguments(string text, ref string errorText)
		{
			// Uses the quote-pairing rule: "/play \"My Games\"" splits on quotes into three pieces
			// and passes, while a single quote gives two pieces and fails.
			return Emulator.IsValidArguments(text, ref errorText);
		}

		#endregion
	}
}
