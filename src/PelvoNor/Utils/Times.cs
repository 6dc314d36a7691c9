/*
 * Converts between timestamps counted in ticks of 1/90000 s and text: hh:mm:ss.fraction clock
 * strings and hh:mm:ss:ff frame strings. Frame-rate codes pick a rounded rate through GetFpS.
 * Codes 1, 4 and 7 also count 90090 ticks per displayed second instead of 90000, so each displayed
 * second lasts 1.001 s. The parsers clamp minutes and seconds to 59 and return a fixed fallback
 * when a field can't be read. GetMesDuration keeps a one-entry cache in two static fields that all
 * callers share.
 */
using System;
using System.Runtime.CompilerServices;
using Constants = BDEditor.Constants.Constants;

namespace PelvoNor.Utils
{
	public static class Times
	{
		/// <summary>
		/// Cache for GetMesDuration holding the last path and its duration. Calling again with the
		/// same path returns the stored value without reading the file again, even if the file has
		/// changed.
		/// </summary>
		private static string lastMesPath =  "";
		private static long lastMesTime = 0;

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string FrameRateToStr( int frameRate )
		{
			if( frameRate == 1 )
			{
				return Constants.FPS_23_976;
			}
			else if( frameRate == 2 )
			{
				return Constants.FPS_24;
			}
			else if( frameRate == 3 )
			{
				return Constants.FPS_25;
			}
			else if( frameRate == 4 )
			{
				return Constants.FPS_29_97;
			}
			else if( frameRate == 6 )
			{
				return Constants.FPS_50;
			}
			else if( frameRate == 7 )
			{
				return Constants.FPS_59_94;
			}
			// Unknown codes fall back to the 23.976 string.
			return Constants.FPS_23_976;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static int GetFpS(int frameMode)
		{
			// Gives the rounded whole rate: codes 1 and 2 give 24, 4 and 5 give 30, 7 and 8 give
			// 60, and any code outside 1-8 gives 0.
			switch(frameMode)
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

		/// <summary>
		/// The leftover ticks are divided by the ticks per frame and rounded. At code 3, a time of
		/// 5497200 is 61 s plus 7200 ticks, and 7200/(90000/25) = 2, which gives 00:01:01:02.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string PTSToFrameStr(ulong time, int frameRate)
		{
			float frames = GetFpS(frameRate);
			ulong pts_frames = 90000;

			if(frameRate == 1 || frameRate == 4 || frameRate == 7)
				pts_frames = 90090;

			ulong hours = time / (pts_frames * 60 * 60);
			ulong minutes =((time - (hours * pts_frames * 60 * 60)) / pts_frames / 60);
			ulong seconds =((time - (hours * pts_frames * 60 * 60)) / pts_frames);
			seconds  = seconds  % 60;
			ulong fracs = ((time - (hours * pts_frames * 60 * 60)) % pts_frames );
			fracs = (ulong)Math.Round((fracs / (pts_frames / frames)));
			return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00") + ":" + fracs.ToString("00");
		}

		/// <summary>
		/// PTStoMSec's sign flag is dropped here, so a negative time prints as its magnitude.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string PTStoStr(long time, int frameRate)
		{
			int hours, minutes, seconds, ms;
			PTStoMSec(time, out hours, out minutes, out seconds, out ms, frameRate);
			return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00") + "." + ms.ToString("000");
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string PTStoStrRealTime(long time)
		{
			int hours, minutes, seconds, ms;
			// Always uses 90000 ticks per second, whatever the rate.
			PTStoMSecRealTime(time, out hours, out minutes, out seconds, out ms);
			return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00") + "." + ms.ToString("000");
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static string PTStoFrameStr(long time, int frameRate)
		{
			int h, m, s, f;
			PTStoMSec(time, out h, out m, out s, out f, frameRate);
			// Turns milliseconds into a frame number using the rounded frame length, 40 ms at code
			// 3. 980 ms gives 24.5, which Math.Round rounds to even (24). 990 ms gives 25, which
			// equals the rate, so it becomes frame 0 and carries into seconds, minutes and hours.
			long ms = (long)Math.Round(1000.0/(double)GetFpS(frameRate));
			long frames = (long)Math.Round(f/(double)ms);
			if(frames == GetFpS(frameRate))
			{
				frames = 0;
				s++;			
			}
			if(s == 60)
			{
				s = 0;
				m++;	
			}
			if(m == 60)
			{
				m = 0;
				h++;	
			}
			return (h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + ":" + frames.ToString("00"));					
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool PTStoMSec(long offset, out int h, out int m, out int s, out int ms, int frameRate)
		{
			// Works on the magnitude and returns true when the offset was negative. Example at
			// code 3, offset 329580450: h = 1; the remaining 5580450 gives m = 1 and 62 s, so s =
			// 2; the 450 leftover ticks give ms = 5, so the time is 01:01:02.005.
			bool IsNegative = false;
			if(offset < 0)
			{
				IsNegative = true;
				offset = - 1 * offset;
			}
			int PTS_frames = 90000;
			float PTS_frames_f = 90;
			if(frameRate == 1 || frameRate == 4 || frameRate == 7)
			{
				PTS_frames = 90090;
				PTS_frames_f = 90.09f;
			}		
			
			h = (int)(offset / (PTS_frames * 60 * 60));
			m = (int)(offset - h * PTS_frames * 60 * 60) / (PTS_frames * 60);
			s = (int)(offset - h * PTS_frames * 60 * 60) / PTS_frames;
			s = s % 60;
			ms = (int)(offset - h * PTS_frames * 60 * 60) % PTS_frames;
			// Ticks per millisecond are 90, or 90.09 for the stretched codes, so the remainder of
			// a second rounds to 0..1000; a result of 1000 is carried into seconds, minutes and hours.
			ms = (int)Math.Round((ms / PTS_frames_f));
			if(ms == 1000)
			{
				ms = 0;
				s++;
				if(s == 60)
				{
					s = 0;
					m++;
					if(m == 60)
					{
						m = 0;
						h++;
					}
				}
			}
			return IsNegative;		
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool PTStoMSecRealTime(long offset, out int h, out int m, out int s, out int ms)
		{
			// Same split as PTStoMSec but with no carry for ms, so a leftover of 89955 ticks
			// rounds to ms = 1000 and is returned as it is.
			bool IsNegative = false;
			if(offset < 0)
			{
				IsNegative = true;
				offset = - 1 * offset;
			}
			int PTS_frames = 90000;
			float PTS_frames_f = 90;
			
			h = (int)(offset / (PTS_frames * 60 * 60));
			m = (int)(offset - h * PTS_frames * 60 * 60) / (PTS_frames * 60);
			s = (int)(offset - h * PTS_frames * 60 * 60) / PTS_frames;
			s = s % 60;
			ms = (int)(offset - h * PTS_frames * 60 * 60) % PTS_frames;
			ms = (int)Math.Round((ms / PTS_frames_f));
			return IsNegative;		
		}

		/// <summary>
		/// The fraction starts at index 9 and is tried at 7 digits down to 3. A Substring that runs
		/// past the end throws, and the next shorter slice is tried. Each multiplier turns that
		/// many digits into ticks: .500 gives 500*90 = 45000, and .5000000 gives 5000000*0.009 =
		/// 45000. So 00:00:01.500 returns 135000.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long RealTimeStrToPTS(string time)
		{
			try
			{
				long hours = long.Parse(time.Substring(0, 2));
				long minutes = long.Parse(time.Substring(3, 2));
				long seconds = long.Parse(time.Substring(6, 2));
				double ms = 0.0;
				try
				{
					ms = int.Parse(time.Substring(9, 7)) * 0.009;
				}
				catch
				{
					try
					{
						ms = int.Parse(time.Substring(9, 6)) * 0.09;
					}
					catch
					{
						try
						{
							ms = int.Parse(time.Substring(9, 5)) * 0.9;
						}
						catch
						{
							try
							{
								ms = int.Parse(time.Substring(9, 4)) * 9;
							}
							catch
							{
								try
								{
									ms = int.Parse(time.Substring(9, 3)) * 90;
								}
								catch
								{
								}
							}
						}
					}
				}
				// Hours are not clamped. A failed hh:mm:ss parse returns the fixed fallback.
				if(minutes > 59)
					minutes = 59;
				if(seconds > 59)
					seconds = 59;
				return (long)(hours * 90000 * 60 * 60 + minutes * 90000 * 60 + seconds*90000 + Math.Round(ms));
			}
			catch
			{
				return 972000000;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long TimeStrToPTS(string time, int frameRate)
		{
			// Codes 1, 4 and 7 count 90090 ticks per second with every multiplier scaled by 1.001,
			// so 00:00:01.000 gives 90090. Their fallback, 972972000, is the other branch's
			// 972000000 times 1.001.
			if(frameRate == 1 || frameRate == 4 || frameRate == 7)
			{
				try
				{
					long hours = long.Parse(time.Substring(0, 2));
					long minutes = long.Parse(time.Substring(3, 2));
					long seconds = long.Parse(time.Substring(6, 2));
					double ms = 0.0;
					try
					{
						ms = int.Parse(time.Substring(9, 7)) * 0.009009;
					}
					catch
					{
						try
						{
							ms = int.Parse(time.Substring(9, 6)) * 0.09009;
						}
						catch
						{
							try
							{
								ms = int.Parse(time.Substring(9, 5)) * 0.9009;
							}
							catch
							{
								try
								{
									ms = int.Parse(time.Substring(9, 4)) * 9.009f;
								}
								catch
								{
									try
									{
										ms = int.Parse(time.Substring(9, 3)) * 90.09f;
									}
									catch
									{
									}
								}
							}
						}
					}
					if(minutes > 59)
						minutes = 59;
					if(seconds > 59)
						seconds = 59;
					return (long)(hours * 90090 * 60 * 60 + minutes * 90090 * 60 + seconds*90090 + Math.Round(ms));
				}
				catch
				{
					return 972972000;
				}
			}
			else
			{
				try
				{
					long hours = long.Parse(time.Substring(0, 2));
					long minutes = long.Parse(time.Substring(3, 2));
					long seconds = long.Parse(time.Substring(6, 2));
					double ms = 0.0;
					try
					{
						ms = int.Parse(time.Substring(9, 7)) * 0.009;
					}
					catch
					{
						try
						{
							ms = int.Parse(time.Substring(9, 6)) * 0.09;
						}
						catch
						{
							try
							{
								ms = int.Parse(time.Substring(9, 5)) * 0.9;
							}
							catch
							{
								try
								{
									ms = int.Parse(time.Substring(9, 4)) * 9;
								}
								catch
								{
									try
									{
										ms = int.Parse(time.Substring(9, 3)) * 90;
									}
									catch
									{
									}
								}
							}
						}
					}
					if(minutes > 59)
						minutes = 59;
					if(seconds > 59)
						seconds = 59;
					return (long)(hours * 90000 * 60 * 60 + minutes * 90000 * 60 + seconds*90000 + Math.Round(ms));
				}
				catch
				{
					return 972000000;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static TDVDTime FrameStrToTime(string time)
		{
			// If a field fails to parse, the fields already parsed keep their values and the rest
			// keep their initial values.
			TDVDTime dvdTime = new TDVDTime();
			try
			{
				dvdTime.Hour = byte.Parse(time.Substring(0, 2));
				dvdTime.Minute = byte.Parse(time.Substring(3, 2));
				dvdTime.Second = byte.Parse(time.Substring(6, 2));
				dvdTime.Frame = byte.Parse(time.Substring(9, 2));
			}
			catch
			{
			}
			return dvdTime;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long FrameStrToRealTimePTS(string time, int frameRate)
		{
			int fps;
			fps = Times.GetFpS(frameRate);
			
			long hour, minute, second, frame, ret;
			// Two-digit fields at positions 0, 3, 6 and 9; the separator characters are not
			// checked.
			hour = long.Parse(time.Substring(0, 2));
			minute = long.Parse(time.Substring(3, 2));
			second = long.Parse(time.Substring(6, 2));
			frame = long.Parse(time.Substring(9, 2));
			// Counts the total frames at the rounded rate, then times each frame at fps/1.001 for
			// codes 1, 4 and 7 and at fps for the others: at code 1, 24 frames give 90090 ticks.
			// No try block, so bad input throws.
			double stretch = (frameRate == 1 || frameRate == 4 || frameRate == 7) ? 1001.0 : 1000.0;
			ret = (long)Math.Round((frame + second*fps + 60*minute*fps + 60*60*hour*fps) * stretch / (fps*1000.0) * 90000.0);
			return ret;														
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long FrameStrToPTS(string time, int frameRate)
		{
			// Each field is converted at the code's ticks per second, and the frame field is
			// scaled by ticks per second over the rounded rate. At code 3, 00:00:01:12 gives 90000
			// + 12*90000/25 = 133200. At code 1, 12 frames give 12*90090/24 = 45045.
			if(frameRate == 1 || frameRate == 4 || frameRate == 7)
			{
				try
				{
					long hours = long.Parse(time.Substring(0, 2));
					long minutes = long.Parse(time.Substring(3, 2));
					long seconds = long.Parse(time.Substring(6, 2));
					double ms = long.Parse(time.Substring(9, 2)) * 90090.0 / Times.GetFpS(frameRate);
					if(minutes > 59)
						minutes = 59;
					if(seconds > 59)
						seconds = 59;
					return (long)(hours * 90090 * 60 * 60 + minutes * 90090 * 60 + seconds*90090 + Math.Round(ms));
				}
				catch
				{
					return 972972000;
				}
			}
			else
			{
				try
				{
					long hours = long.Parse(time.Substring(0, 2));
					long minutes = long.Parse(time.Substring(3, 2));
					long seconds = long.Parse(time.Substring(6, 2));
					double ms = long.Parse(time.Substring(9, 2)) * 90000.0 / Times.GetFpS(frameRate);
					if(minutes > 59)
						minutes = 59;
					if(seconds > 59)
						seconds = 59;
					return (long)(hours * 90000 * 60 * 60 + minutes * 90000 * 60 + seconds*90000 + Math.Round(ms));
				}
				catch
				{
					return 972000000;
				}
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long GetMesDuration(string mesFileName)
		{
			// The duration is always parsed at code 2, which is 90000 ticks per second, whatever
			// the stream's rate. The cache is updated only after MesReader reads the value without
			// throwing.
			if(Times.lastMesPath == mesFileName)
				return Times.lastMesTime;
			Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(mesFileName);
			string duration = mesReader.GetValue("Duration");
			int frameRate = 2;
			Times.lastMesTime = Times.TimeStrToPTS(duration, frameRate);
			Times.lastMesPath = mesFileName;
			return Times.lastMesTime;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static long GetMesFrameRate(string mesFileName)
		{
			// Reads the entry again on every call; this value is not cached.
			Muxer.TransportStream.MesReader mesReader = new Muxer.TransportStream.MesReader(mesFileName);
			return mesReader.GetInt("Frame_Rate");
		}
	}
}
