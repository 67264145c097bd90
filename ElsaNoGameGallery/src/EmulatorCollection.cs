using System;
using System.Collections;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// The emulator settings keyed by the image folder or image path they were configured for
	/// </summary>
	public class EmulatorCollection : DictionaryBase
	{
		public Emulator this[string imagePath]
		{
			get { return (Emulator)this.Dictionary[imagePath]; }
		}

		public void Add(string imagePath, Emulator emulator)
		{
			this.Dictionary.Add(imagePath, emulator);
		}

		public bool Contains(string imagePath)
		{
			return this.Dictionary.Contains(imagePath);
		}
	}
}
