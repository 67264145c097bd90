using System;

namespace ElsaNo.GameGallery
{
	/// <summary>
	/// The Media Center remote control buttons that a game can use
	/// </summary>
	public enum RemoteButton
	{
		Up,
		Down,
		Left,
		Right,
		OK,
		Back,
		Info,
		Play,
		Pause,
		Stop,
		Record,
		Rewind,
		FastForward,
		Replay,
		Skip,
		ChannelUp,
		ChannelDown,
		Clear,
		Enter,
		Number0,
		Number1,
		Number2,
		Number3,
		Number4,
		Number5,
		Number6,
		Number7,
		Number8,
		Number9
	}
}
