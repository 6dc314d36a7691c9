using System;
using UserInterface;

namespace UserInterface.Log
{
	/// <summary>
	/// These are message type codes that MessageItem.MessageID can take.
	/// </summary>
	public static class Log
	{
		public const int WARN = 0;
		public const int INFO = 1;
		public const int CORR = 2;
		public const int ERROR = 3;
	}

	/// <summary>
	/// The colour is stored as separate R, G and B ints, and bold, italic and underline are
	/// independent flags.
	/// </summary>
	internal struct MessageItem
	{
		public string Message;
		public int MessageID;
		public int ColorValueR;
		public int ColorValueG;
		public int ColorValueB;
		public bool IsBold;
		public bool IsItalic;
		public bool IsUnderline;
		public bool IsVisible;
		public bool ShowAllways;
	}
}
