using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElsaNo.GameGallery.ConfigurationTool
{
	public class KeyParserTextBox : TextBox
	{
		/// <summary>
		/// Fired whenever a key is pressed and then released; a key sequence is finished
		/// </summary>
		public event EventHandler KeyParsed;

		private bool lastKeyModifier = false;
		private string _keyCode;
		
		public KeyParserTextBox()
		{
			this.BackColor = SystemColors.Control;
			this.KeyDown += new KeyEventHandler(KeyRecordTextBox_KeyDown);
			this.KeyUp += new KeyEventHandler(KeyRecordTextBox_KeyUp);
		}

		/// <summary>
		/// Gets or sets the key code;
		/// when set will populate this textbox with the key's display name
		/// </summary>
		public string KeyCode
		{
			get { return _keyCode; }

			set {
				_keyCode = value;

				if (_keyCode != null) {
					this.Text = Key.GetDisplayNameFromCode(_keyCode);
				}		
			}
		}

		/// <summary>
		/// Overrides the IsInputKey to treat tabs as input keys
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData) {
				// Tab is taken as input so it can be recorded as a key instead of moving focus.
				case Keys.Tab:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		private void KeyRecordTextBox_KeyDown(object sender, KeyEventArgs e) {

			// clear the existing text value
			this.Text = String.Empty;

			// a key other than a modifier starts a new key, even while a modifier is still held
			if (e.KeyCode != Keys.ControlKey && e.KeyCode != Keys.ShiftKey && e.KeyCode != Keys.Menu) {
				this.lastKeyModifier = false;
			}
		}

		private void KeyRecordTextBox_KeyUp(object sender, KeyEventArgs e)
		{         
			// don't update the text box if the user has released a modifier key 
			if (!this.lastKeyModifier) {

				// Runs on the release of a non-modifier key, so a combination such as Control plus
				// a letter is parsed while the modifier state is still in the event.
				Key key = Key.Parse(e);
				// Writes the field rather than the property so the text is not set twice from the
				// code.
				this._keyCode = key.Code; // set the key code directly
				
				// show the display name of the parsed key
				this.Text = key.DisplayName;	

				// fire event
				OnKeyParsed();
			}

			// record if the user has pressed a modifier key
			// modifier key = Alt, Control or Shift
			lastKeyModifier = e.Alt || e.Control || e.Shift;
		}

		/// <summary>
		/// Fires the KeyParsed event
		/// </summary>
		protected virtual void OnKeyParsed()
		{
			if (KeyParsed != null) {
				// Sends null event args; handlers must not read them.
				KeyParsed(this, null);
			}
		}
	}
}
