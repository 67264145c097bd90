using System;
using System.Windows.Forms;

namespace ElsaNo.GameGallery.ConfigurationTool
{
	/// <summary>
	/// A key pressed for a remote button: its code in SendKeys syntax and its display name
	/// </summary>
	public class Key
	{
		#region Fields

		private static Keys[] namedKeys = new Keys[] {
			Keys.Enter, Keys.Tab, Keys.Escape, Keys.Space, Keys.Back, Keys.Delete, Keys.Insert, Keys.Home,
			Keys.End, Keys.PageUp, Keys.PageDown, Keys.Up, Keys.Down, Keys.Left, Keys.Right };
		private static string[] namedCodes = new string[] {
			"{ENTER}", "{TAB}", "{ESC}", " ", "{BACKSPACE}", "{DELETE}", "{INSERT}", "{HOME}",
			"{END}", "{PGUP}", "{PGDN}", "{UP}", "{DOWN}", "{LEFT}", "{RIGHT}" };
		private static string[] namedNames = new string[] {
			"Enter", "Tab", "Esc", "Space", "Backspace", "Delete", "Insert", "Home",
			"End", "Page Up", "Page Down", "Up", "Down", "Left", "Right" };

		// The modifiers in the order they are written: Ctrl, Shift, Alt.
		private const string modifierCodes = "^+%";
		private static string[] modifierNames = new string[] { "Ctrl+", "Shift+", "Alt+" };

		private string code;
		private string displayName;

		#endregion

		#region Constructor

		private Key(string code, string displayName)
		{
			this.code = code;
			this.displayName = displayName;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The key code in SendKeys syntax; empty for a key that cannot be sent
		/// </summary>
		public string Code
		{
			get { return this.code; }
		}

		public string DisplayName
		{
			get { return this.displayName; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Parses a pressed key with its modifiers
		/// </summary>
		public static Key Parse(KeyEventArgs e)
		{
			Keys key = e.KeyCode;
			string code;
			string name;

			if (key >= Keys.A && key <= Keys.Z)
			{
				name = key.ToString();
				code = name.ToLower();
			}
			else if (key >= Keys.D0 && key <= Keys.D9)
			{
				code = name = ((int)(key - Keys.D0)).ToString();
			}
			else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
			{
				code = name = ((int)(key - Keys.NumPad0)).ToString();
			}
			else if (key >= Keys.F1 && key <= Keys.F16)
			{
				name = key.ToString();
				code = "{" + name + "}";
			}
			else if (Array.IndexOf(namedKeys, key) >= 0)
			{
				code = namedCodes[Array.IndexOf(namedKeys, key)];
				name = namedNames[Array.IndexOf(namedKeys, key)];
			}
			else
			{
				return new Key(string.Empty, string.Empty);
			}

			bool[] modifiers = new bool[] { e.Control, e.Shift, e.Alt };

			for (int i = modifiers.Length - 1; i >= 0; i--)
			{
				if (modifiers[i])
				{
					code = modifierCodes[i] + code;
					name = modifierNames[i] + name;
				}
			}

			return new Key(code, name);
		}

		/// <summary>
		/// Gives the display name of a stored key code
		/// </summary>
		public static string GetDisplayNameFromCode(string code)
		{
			string prefix = string.Empty;
			int start = 0;

			// The key itself is at least one character, so a lone "+" is the key, not Shift.
			while (start < code.Length - 1 && modifierCodes.IndexOf(code[start]) >= 0)
			{
				prefix += modifierNames[modifierCodes.IndexOf(code[start])];
				start++;
			}

			string rest = code.Substring(start);

			if (Array.IndexOf(namedCodes, rest) >= 0)
				return prefix + namedNames[Array.IndexOf(namedCodes, rest)];

			return prefix + rest.Trim('{', '}').ToUpper();
		}

		#endregion
	}
}
