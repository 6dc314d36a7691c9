/*
 * Shared drawing and time conversion helpers. PanelCaptionPaint fills a two-part gradient caption
 * and draws its text. The time helpers work in 90 kHz ticks: PTStoMSec splits ticks into hours,
 * minutes, seconds and milliseconds, PTStoStr and PTStoFrameStr format them, and FrameStrToPTS
 * parses HH:MM:SS:FF back into ticks. GetFpS maps a frame mode number to frames per second. For
 * modes 1, 4 and 7 a second spans 90090 ticks instead of 90000.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace DLStreamLib
{
	#region Utils [class]
	#region [DesignTimeVisible(false)]	-> hides class from ToolBox IDE
	[DesignTimeVisible(false)]
	#endregion
	#region Class [Utils]
	public static class Utils
	{
		#region MergeColor [private static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// merge colors
		private static Color MergeColor(Color c, Color e, byte h)
		{
			// Blends c toward e by h/255 in each channel, alpha included, and the integer division
			// truncates; e.g. c = 255, e = 0, h = 100 gives (255*155)/255 = 155.
			return Color.FromArgb((c.A * (255 - h) + e.A * h) / 255,
								  (c.R * (255 - h) + e.R * h) / 255,
								  (c.G * (255 - h) + e.G * h) / 255,
								  (c.B * (255 - h) + e.B * h) / 255);
		}
		#endregion

		#region PanelCaptionPaint [public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// standard panel paint perform
		public static void PanelCaptionPaint(Object sender, Graphics graphics, Boolean selected, String text, Int32 textOffset)
		{
			// The top third and the rest overlap by one row; e.g. height 25 gives a top of 8 rows
			// (0-7) and a bottom 18 rows tall that starts at row 7. sender must be a Control,
			// since its bounds are read through a cast.
			Rectangle topRectangle = new Rectangle(0, 0, ((Control)sender).Bounds.Width, ((Control)sender).Bounds.Height / 3);
			Rectangle botRectangle = new Rectangle(0, topRectangle.Bottom - 1, topRectangle.Width, ((Control)sender).Bounds.Height - topRectangle.Height + 1);

			Color color;
			Color colorDark;
			Brush brushText;

			if (selected)
			{
				// Weight 200 leans toward the caption colour and 100 stays nearer the window
				// colour; both gradients meet at a blend of the two.
				color 		= MergeColor(SystemColors.Window, SystemColors.ActiveCaption, 200);
				colorDark 	= MergeColor(SystemColors.Window, SystemColors.ActiveCaption, 100);
				brushText 	= SystemBrushes.ActiveCaptionText;
			}
			else
			{
				color 		= MergeColor(SystemColors.Window, SystemColors.InactiveCaption, 200);
				colorDark 	= MergeColor(SystemColors.Window, SystemColors.InactiveCaption, 100);
				brushText 	= SystemBrushes.InactiveCaptionText;
			}

			System.Drawing.Drawing2D.LinearGradientBrush lnGradTop = null;
			System.Drawing.Drawing2D.LinearGradientBrush lnGradBot = null;

			// A brush is built only for a non-empty rectangle, because LinearGradientBrush throws
			// for a zero width or height; a control under 3 pixels tall gets no top brush.
			if (topRectangle.Width > 0 && topRectangle.Height > 0)
			{
				lnGradTop 	= new System.Drawing.Drawing2D.LinearGradientBrush(topRectangle,
																			   color,
																			   MergeColor(color, colorDark, 100),
																			   System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			}

			if (botRectangle.Width > 0 && botRectangle.Height > 0)
			{
				lnGradBot 	= new System.Drawing.Drawing2D.LinearGradientBrush(botRectangle,
																			   MergeColor(color, colorDark, 100),
																			   color,
																			   System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			}

			// The bottom is filled first so the top's last row paints over the shared row.
			if (botRectangle.Width > 0 && botRectangle.Height > 0)
				graphics.FillRectangle(lnGradBot, botRectangle);

			if (topRectangle.Width > 0 && topRectangle.Height > 0)
				graphics.FillRectangle(lnGradTop, topRectangle);

			// Vertical centring uses the height of a sample string in the regular menu font, even
			// when the bold font is drawn.
			System.Drawing.SizeF labelSize = graphics.MeasureString("EXAMPLE", System.Drawing.SystemFonts.MenuFont);

			Font localFont = System.Drawing.SystemFonts.MenuFont;

			if (selected == false)
			{
				localFont = new Font(System.Drawing.SystemFonts.MenuFont, System.Drawing.FontStyle.Bold);
			}

			graphics.DrawString(text,
								localFont,
								brushText,
								(Single)(3 + textOffset),
								((((Control)sender).Bounds.Height - labelSize.Height) / 2));
		}
		#endregion

		#region PTSToMSec	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// pts -> mSeconds
		public static Boolean PTStoMSec(Int64 offset, out Int32 h, out Int32 m, out Int32 s, out Int32 ms)
		{
			Boolean sign = false;

			if (offset < 0)
			{
				sign = true;
				offset = -1 * offset;
			}

			// Works on the absolute value; e.g. 329535000 ticks gives h 1, m 1, s 61 % 60 = 1 and
			// 45000 leftover ticks, which round to 500 ms.
			h = (Int32)(offset / (90000 * 60 * 60));
			m = (Int32)(offset - (Int64)h*90000*60*60) / (90000 * 60);
			s = (Int32)(offset - (Int64)h*90000*60*60) / 90000;
			s = s % 60;
			ms = (Int32)(offset - (Int64)h*90000*60*60) % 90000;
			ms = (Int32)Math.Round(ms / 90.0f);

			return sign;
		}
		#endregion

		#region PTSToStr	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// pts -> string
		public static String PTStoStr(Int64 time)
		{
			Int32 h;
			Int32 m;
			Int32 s;
			Int32 ms;
			
			PTStoMSec(time, out h, out m, out s, out ms);

			// Milliseconds are padded to three digits and follow a '.', not the ':' used in frame
			// strings.
			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + "." + ms.ToString("000");
		}
		#endregion

		#region GetFpS	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// get frame rate
		public static Int32 GetFpS(Int32 frameMode)
		{
			// Modes 1, 4 and 7 share their nominal rate with 2, 5 and 8, and modes without a case
			// return 0.
			switch (frameMode)
			{
				case 1:
					return 24;
				case 2:
					return 24;	
				case 3:
					return 25;
				case 4:
					return 30;	
				case 5:
					return 30;	
				case 6:
					return 50;	
				case 7:
					return 60;	
				case 8:
					return 60;	
			}
			
			return 0;
		}
		#endregion

		#region FrameStrToPTS	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// frame rame formated string -> pts
		public static Int64 FrameStrToPTS(String time, Int32 frameRate)
		{
			switch (frameRate)
			{
				case 1:	// ntsc 24/23.976
				case 4:	// ntsc 30/29.97
				case 7:	// ntsc 60/59.94
					try
					{
						// Reads the unsigned HH:MM:SS:FF layout; minutes and seconds are clamped
						// to 59 but hours are not. Frames become ticks as frames * 90090 / fps,
						// e.g. 12 frames at 24 fps give 45045.
						Int64 h		= Int64.Parse(time.Substring(0, 2));
						Int64 m 	= Int64.Parse(time.Substring(3, 2));
						Int64 s 	= Int64.Parse(time.Substring(6, 2));
						Double it	= ((Int64.Parse(time.Substring(9, 2)) * 90090.0) / GetFpS(frameRate));
						
						if (m > 59)
							m = 59;
							
						if (s > 59)
							s = 59;
						
						return (Int64)(h*90090*60*60 + m*90090*60 + s*90090 + Math.Round(it));
					}
					catch
					{
						// Any parse or length error returns a fixed fallback tick count instead of
						// throwing.
						return 972972000;
					}
					
				default:
					try
					{
						Int64 h		= Int64.Parse(time.Substring(0, 2));
						Int64 m 	= Int64.Parse(time.Substring(3, 2));
						Int64 s 	= Int64.Parse(time.Substring(6, 2));
						// E.g. "00:00:01:12" at mode 3 (25 fps) gives 90000 + 12 * 90000 / 25 =
						// 133200 ticks.
						Double it	= ((Int64.Parse(time.Substring(9, 2)) * 90000.0) / GetFpS(frameRate));
						
						if (m > 59)
							m = 59;
							
						if (s > 59)
							s = 59;
						
						return (Int64)(h*90000*60*60 + m*90000*60 + s*90000 + Math.Round(it));
					}
					catch
					{
						return 972000000;
					}
			}
		}
		#endregion

		#region PTSToMSec	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// pts -> mSeconds
		public static Boolean PTStoMSec(Int64 offset, out Int32 h, out Int32 m, out Int32 s, out Int32 ms, Int32 frameRate)
		{
			Boolean sign = false;

			if (offset < 0)
			{
				sign = true;
				offset = -1 * offset;
			}

			// Same split as the overload above, but with 90090 ticks per second for modes 1, 4 and
			// 7; dividing the leftover ticks by 90.09 still yields milliseconds.
			Int32 timeBase = 90000;
			Single timeFrac = 90.0f;

			switch(frameRate)
			{
				case 1:	// ntsc 24/23.976
				case 4:	// ntsc 30/29.97
				case 7:	// ntsc 60/59.94
					timeBase = 90090;
					timeFrac = 90.09f;
					break;	
			}
			
			h = (Int32)(offset / (timeBase * 60 * 60));
			m = (Int32)(offset - (Int64)h * timeBase*60*60) / (timeBase * 60);
			s = (Int32)(offset - (Int64)h * timeBase*60*60) / timeBase;
			s = s % 60;
			ms = (Int32)(offset - (Int64)h * timeBase*60*60) % timeBase;
			ms = (Int32)Math.Round(ms / timeFrac);

			return sign;
		}
		#endregion

		#region PTSToFrameStr	[public static method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// pts -> frame formated string
		public static String PTStoFrameStr(Int64 time, Int32 frameRate)
		{
			Int32 h;
			Int32 m;
			Int32 s;
			Int32 ms;
			
			PTStoMSec(time, out h, out m, out s, out ms, frameRate);
			
			// Milliseconds per frame are kept exact, e.g. 1000/30 is 33.33, so 990 ms gives
			// frame 30.
			Double mseper = 1000.0 / GetFpS(frameRate);
			// E.g. 133200 ticks at mode 3 gives 1 s and 480 ms, and 480 / 40 gives frame 12, for
			// "00:00:01:12".
			Int64 c		 = (Int64)Math.Round(ms / (Double)mseper);
			// A frame count that rounds up to the frame rate carries into the next second, and the
			// checks below pass that carry on to minutes and hours.
			if (c == GetFpS(frameRate))
			{
				c = 0;
				s++;
			}
			
			if (s == 60)
			{
				s = 0;
				m++;
			}

			if (m == 60)
			{
				m = 0;
				h++;
			}

			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + ":" + c.ToString("00");
		}
		#endregion
	}
	#endregion
	#endregion // Utils [class]
}
