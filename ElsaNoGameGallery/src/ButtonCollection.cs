using System;
using System.Collections;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// The key code mapped to each remote button of an emulator
	/// </summary>
	public class ButtonCollection
	{
		private Hashtable codes = new Hashtable();

		/// <summary>
		/// Gets or sets the key code of a button; a button with no key gives an empty string
		/// </summary>
		public string this[RemoteButton button]
		{
			get
			{
				string code = (string)this.codes[button];

				return (code == null) ? string.Empty : code;
			}
			set { this.codes[button] = value; }
		}
	}
}
