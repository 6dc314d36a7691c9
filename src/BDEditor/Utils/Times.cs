/*
 * Converts between 90 kHz presentation timestamps and time or frame strings. A second is 90000
 * ticks, or 90090 ticks in the rate-aware methods for frame rate codes 1, 4 and 7, using the codes
 * listed in the table inside PTStoMSec. The PTStoMSec overloads split a tick count into fields
 * that the string formatters print, and the StrToPTS methods parse the same layouts back, mostly
 * falling back to shorter fraction widths or fixed values instead of throwing. Other methods
 * derive durations from MES and MOM files, search a MOM item list for a nearby GOP start, and sum
 * PlayList item lengths. The only shared state is the two static fields, which cache
 * GetMesDuration's last file and result.
 */
using System;
using BDEditor.Project;
using BDEditor.MOMParser;

namespace BDEditor.Utils
{
    public static class Times
    {        
		/// <summary>
		/// Cache for GetMesDuration: the last MES file name read here and, in mesDuration, the
		/// duration parsed from it in ticks.
		/// </summary>
		static string loadedMesFile = ""; //減低讀檔次數
        static long mesDuration = 0;

		/// <summary>
		/// 影片fps的字串
		/// </summary>
		/// <param name="frameRate"></param>
		/// <returns></returns>
		public static string FrameRateToStr(int frameRate)
		{
			// Maps the frame rate codes from the table in PTStoMSec to display text; codes not
			// listed here return "23.976".
			if (frameRate == 1)
				return "23.976";
			else if (frameRate == 2)
				return "24";
			else if (frameRate == 3)
				return "25";
			else if (frameRate == 4)
				return "29.97";
			else if (frameRate == 6)
				return "50";
			else if (frameRate == 7)
				return "59.94";
			else if (frameRate == 8)
				return "60";
			else
				return "23.976";
		}

		/// <summary>
		/// Returns the whole number of frames counted per second for a code, giving 24, 30 and 60
		/// for 23.976, 29.97 and 59.94; codes outside 1 to 8 return 0.
		/// </summary>
		public static int GetFpS(int frameMode)
		{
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
				default:
					return 0;
			}
		}

		/// <summary>
		/// Gives the exact rate as a double; unlike GetFpS, codes that are not matched fall back to
		/// 23.976 rather than 0.
		/// </summary>
		public static double GetFps(int frameRate)
		{
			if (frameRate == 1)
				return 23.976;
			else if (frameRate == 2)
				return 24;
			else if (frameRate == 3)
				return 25;
			else if (frameRate == 4)
				return 29.970;
			else if (frameRate == 6)
				return 50;
			else if (frameRate == 7)
				return 59.940;
			else if (frameRate == 8)
				return 60;
			else
				return 23.976;
		}

		/// <summary>
		/// 有scenarist實際時間的影片時間(100-23:59:59.xxx)格式
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string PTStoStrRealTime(Int64 time)
		{
			// Splits at a fixed 90000 ticks per second and ignores the sign flag returned by
			// PTStoMSecRealTime, so a negative time prints as its absolute value.
			int h, m, s, ms;

			PTStoMSecRealTime(time, out h, out m, out s, out ms);

			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + "." + ms.ToString("000");
		}
        
		/// <summary>
		/// 有scenarist實際時間(HH:MM:SS:FF)格式
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string PTSToFrameStr(ulong time, int frameRate)
		{
			// Ticks per frame are ptsTicks / fps: at code 4 that is 90090 / 30 = 3003, and at code
			// 3 it is 90000 / 25 = 3600.
			float fps = GetFpS(frameRate);
			ulong ptsTicks = 90000;
			switch (frameRate)
			{
				// 23.976, 29.97, 59.94
				case 1:
				case 4:
				case 7:
					{
						ptsTicks = 90090;
						break;
					}
				default:
					break;
			}


			// Each field comes from the ticks left after whole hours; seconds are reduced mod 60,
			// and the leftover ticks within the second become the frame number. Example at code 4:
			// time 135135 gives s 1 and a leftover of 45045, and 45045 / 3003 = 15, so the result
			// is "00:00:01:15".
			ulong h = time / (ptsTicks * 60 * 60);
			ulong m = (time - h * ptsTicks * 60 * 60) / (ptsTicks * 60);
			ulong s = (time - h * ptsTicks * 60 * 60) / (ptsTicks);
			s = s % 60;
			ulong f = (time - h * ptsTicks * 60 * 60) % (ptsTicks);
			f = (ulong)Math.Round((float)f / ((float)ptsTicks / (float)fps));

			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + ":" + f.ToString("00");
		}

		/// <summary>
		/// 一般時間格式(非實際時間)HH:MM:SS.mmm
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string PTStoStr(Int64 time)
		{
			// As in PTStoStrRealTime, the sign flag is ignored, so negative offsets print
			// unsigned.
			int h, m, s, ms;
			PTStoMSec(time, out h, out m, out s, out ms);
			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + "." + ms.ToString("000");
		}

		/// <summary>
		/// 取出時分秒毫秒資訊
		/// </summary>
		/// <param name="offset">毫秒</param>
		public static bool PTStoMSec(Int64 offset, out int h, out int m, out int s, out int ms)
		{
			// The sign is removed before splitting so every division and remainder works on a
			// non-negative value; the returned flag tells the caller that the input was negative.
			bool needInverse = false;
			if (offset < 0)
			{
				needInverse = true;
				offset = (-1) * offset; //換成正數
			}

            // Uses a fixed 90000 ticks per second. Example: offset 329535000 gives h 1 with
            // 5535000 left, m 1, s 61 mod 60 = 1, and 45000 leftover ticks / 90 = 500 ms.
            h = (int)(offset / (90000 * 60 * 60));
			m = (int)(offset - h * 90000 * 60 * 60) / (90000 * 60);
			s = (int)(offset - h * 90000 * 60 * 60) / 90000;
			s = s % 60;
			ms = (int)(offset - h * 90000 * 60 * 60) % 90000;
			ms = (int)Math.Round((double)(ms / 90f));
			// Rounding ticks to milliseconds can reach 1000 (89990 ticks / 90 = 999.9), so that
			// value is carried into seconds, minutes and hours to keep every field in range.
			if (ms == 1000)
			{
				ms = 0;
				s += 1;
				if (s == 60)
				{
					s = 0;
					m += 1;
					if (m == 60)
					{
						m = 0;
						h += 1;
					}
				}
			}
            return needInverse;
		}

		/// <summary>
		/// 取出時分秒毫秒資訊
		/// </summary>
		/// <param name="offset">毫秒</param>
		public static bool PTStoMSec(Int64 offset, out int h, out int m, out int s, out int ms, int frameRate)
		{
			bool needInverse = false;
			if (offset < 0)
			{
				needInverse = true;
				offset = (-1) * offset; //換成正數
			}

			// Codes 1, 4 and 7 use a 90090-tick second and 90.09 ticks per millisecond, which
			// matches the tick count that FramesToPTS gives for one full second of frames at those
			// rates.
			int ptsTicks = 90000;
			float divider = 90f;
			/*
				Frame Frequency: (from 613-5)
				0001 23.976 Hz
				0010 24 Hz
				0011 25 Hz
				0100 29.97 Hz
				0101 30 Hz
				0110 50 Hz
				0111 59.94 Hz
				1000 60 Hz
				1001 – 1111 Not allowed 
			*/
			switch (frameRate)
			{
				// 23.976, 29.97, 59.94
				case 1:
				case 4:
				case 7:
					{
						ptsTicks = 90090;
						divider = 90.09f;
						break;
					}
				default:
					break;
			}


			// Example at code 1: offset 135135 gives s 1 with 45045 ticks left, which round to
			// 45045 / 90.09 = 500 ms.
			h = (int)(offset / (ptsTicks * 60 * 60));
            m = (int)(offset - h * ptsTicks * 60 * 60) / (ptsTicks * 60);
            s = (int)(offset - h * ptsTicks * 60 * 60) / (ptsTicks);
			s = s % 60;
            ms = (int)(offset - h * ptsTicks * 60 * 60) % (ptsTicks);
			ms = (int)Math.Round((double)(ms / divider));
            return needInverse;
		}

		/// <summary>
		/// 有scenarist實際時間的影片時間(00:00:00:00-59:59:29:29)格式
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string PTStoFrameStr(Int64 time, int frameRate)
		{
			// Uses the rate-specific second length for h, m, s and ms, then turns the milliseconds
			// into a frame index at the nominal integer rate from GetFpS.
			int h, m, s, ms;

			PTStoMSec(time, out h, out m, out s, out ms, frameRate);


			// Example at code 3: 520 ms over 40 ms per frame gives frame 13. 990 ms gives 24.75,
			// which rounds to 25 and equals the rate, so it becomes frame 0 of the next second,
			// with the carry passed on to minutes and hours.
			double offsetMsec = 1000.00 / GetFpS(frameRate);
			Int64 frame = (Int64)Math.Round((double)((double)ms / offsetMsec));
			
			if (frame == GetFpS(frameRate))
			{
				frame = 0;
				s += 1;
			}
			if (s == 60)
			{
				s = 0;
				m += 1;
			}
			if (m == 60)
			{
				m = 0;
				h += 1;
			}

			return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00") + ":" + frame.ToString("00");
		}

		/// <summary>
		/// Checks an HH:MM:SS.mmm string field by field; each failed parse shows an error box
		/// quoting the offending text and returns false at the first failure.
		/// </summary>
		public static bool CheckTimeStringFormat(string time)
		{
			try
			{
				// Expects the form HH:MM:SS.mmm. A string that is too short throws inside the try
				// and is reported as a field error.
				int number = int.Parse(time.Substring(0, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED171:" + time.Substring(0, Math.Min(2, time.Length)), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				int number = int.Parse(time.Substring(3, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED172:" + time.Substring(3, 2), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				int number = int.Parse(time.Substring(6, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED173:" + time.Substring(6, 2), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}
			try
			{
				int number = int.Parse(time.Substring(9, 3));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED174:" + time.Substring(9), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(2, 1) != ":" && time.Substring(2, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(5, 1) != ":" && time.Substring(5, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(8, 1) != ":" && time.Substring(8, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Runs the same field checks as CheckTimeStringFormat for HH:MM:SS:FF, where the last
		/// field is two frame digits instead of three millisecond digits.
		/// </summary>
		public static bool CheckFrameStringFormat(string time, int frameRate)
		{
			try
			{
				int number = int.Parse(time.Substring(0, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED171:" + time.Substring(0, Math.Min(2, time.Length)), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				int number = int.Parse(time.Substring(3, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED172:" + time.Substring(3, 2), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				int number = int.Parse(time.Substring(6, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED173:" + time.Substring(6, 2), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}
			try
			{
				int number = int.Parse(time.Substring(9, 2));
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED174:" + time.Substring(9), "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(2, 1) != ":" && time.Substring(2, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(5, 1) != ":" && time.Substring(5, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			try
			{
				if (time.Substring(8, 1) != ":" && time.Substring(8, 1) != ";")
					System.Windows.Forms.MessageBox.Show("123ED1F3", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("123ED1F4", "ERROR0101", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				return false;
			}

			return true;
		}


		/// <summary>
		/// 取出時分秒毫秒資訊
		/// </summary>
		/// <param name="offset">毫秒</param>
		public static bool PTStoMSecRealTime(Int64 offset, out int h, out int m, out int s, out int ms)
		{
			// Splits at 90000 ticks per second like PTStoMSec, without its millisecond carry step.
			bool needInverse = false;
			if (offset < 0)
			{
				needInverse = true;
				offset = (-1) * offset; //換成正數
			}

			int ptsTicks = 90000;
			float divider = 90f;

			h = (int)(offset / (ptsTicks * 60 * 60));
			m = (int)(offset - h * ptsTicks * 60 * 60) / (ptsTicks * 60);
			s = (int)(offset - h * ptsTicks * 60 * 60) / (ptsTicks);
			s = s % 60;
			ms = (int)(offset - h * ptsTicks * 60 * 60) % (ptsTicks);
			ms = (int)Math.Round((double)(ms / divider));
			return needInverse;
		}



		/// <summary>
		/// 取出PTS。
		/// 實際時間格式
		/// </summary>
		/// <param name="time">00:00:00.000 格式</param>
		/// <returns></returns>
		public static Int64 RealTimeStrToPTS(string time)
		{
			//90000 == 1 sec
			try
			{
				// A parse or length failure in these fields jumps to the outer catch, which
				// returns a fixed fallback value instead of throwing.
				Int64 hour = Int64.Parse(time.Substring(0, 2));
				Int64 min = Int64.Parse(time.Substring(3, 2));
				Int64 sec = Int64.Parse(time.Substring(6, 2));
				double ms = 0;

				// The fraction is tried from 7 digits down to 3. A string that is too short, or a
				// non-digit, makes Substring or int.Parse throw, and the next shorter width is
				// tried. Each multiplier turns one unit of that width into ticks: 1 ms is 90
				// ticks, 0.1 ms is 9, and so on down to 0.009, so ".500" gives 45000.
				try
				{
					ms = (int.Parse(time.Substring(9, 7)) * 0.009);
				}
				catch
				{
					try
					{
						ms = (int.Parse(time.Substring(9, 6)) * 0.09);
					}
					catch
					{
						try
						{
							ms = (int.Parse(time.Substring(9, 5)) * 0.9);
						}
						catch
						{
							try
							{
								ms = (int.Parse(time.Substring(9, 4)) * 9);
							}
							catch
							{

								try
								{
									// If even three digits cannot be read, the fraction stays 0.
									ms = (int.Parse(time.Substring(9, 3)) * 90);
								}
								catch
								{
									//because PTStoStr only output 000
								}
							}
						}
					}
				}

				//avoid overflow
				if (min > 59)
					min = 59;
				if (sec > 59)
					sec = 59;
				// Minutes and seconds are clamped to 59 but hours are not. Example: "01:02:03.500"
				// gives 324000000 + 10800000 + 270000 + 45000 = 335115000.
				return (Int64)((hour * 90000 * 60 * 60) + (min * 90000 * 60) + (sec * 90000) + Math.Round(ms));
			}
			catch
			{
				return 972000000;
			}
		}

		/// <summary>
		/// 取出PTS。
		/// 一般時間格式
		/// </summary>
		/// <param name="time">00:00:00.000 格式</param>
		/// <returns></returns>
		public static Int64 TimeStrToPTS(string time)
		{
            // The fields default to zero, so a string that fails both parsing paths still yields a
            // value instead of throwing; fracStart records where the fraction begins.
            int hour = 0;
            int min = 0;
            int sec = 0;
            int fracStart = 9;
            try
            {
                hour = int.Parse(time.Substring(0, 2));
                min = int.Parse(time.Substring(3, 2));
                sec = int.Parse(time.Substring(6, 2));
            }
            catch
            {
                // Fallback for hours wider than two digits: the hour runs up to the first colon,
                // and the other fields sit at fixed distances after it. Example: "123:04:05.678"
                // fails the first path at ":0", then gives hour 123, min 4, sec 5 and fracStart
                // 10. Values assigned before a failure in either path are kept.
                try
                {
                    hour = int.Parse(time.Substring(0, time.IndexOf(":")));
                    min = int.Parse(time.Substring(time.IndexOf(":") + 1, 2));
                    sec = int.Parse(time.Substring(time.IndexOf(":") + 4, 2));
                    fracStart = time.IndexOf(":") + 7;
                }
                catch
                {
                }
            }
			double ms = 0;

			// Uses the same width ladder and tick multipliers as RealTimeStrToPTS, read from
			// fracStart.
			try
			{
				ms = (int.Parse(time.Substring(fracStart, 7)) * 0.009);
			}
			catch
			{
				try
				{
					ms = (int.Parse(time.Substring(fracStart, 6)) * 0.09);
				}
				catch
				{
					try
					{
						ms = (int.Parse(time.Substring(fracStart, 5)) * 0.9);
					}
					catch
					{
						try
						{
							ms = (int.Parse(time.Substring(fracStart, 4)) * 9);
						}
						catch
						{

							try
							{
								ms = (int.Parse(time.Substring(fracStart, 3)) * 90);
							}
							catch
							{
								//because PTStoStr only output 000
							}
						}
					}
				}
			}

			//avoid overflow
			if (hour > 19)
				hour = 19;
			// Together with the cap of 19 hours above, "123:04:05.678" is read as 19 hours; the
			// 90000L literals keep the final sum in 64 bits.
			if (min > 59)
				min = 59;
			if (sec > 59)
				sec = 59;
            try
            {
                ms = Math.Round(ms);
            }
            catch 
            {
            }
			// Example: "00:00:01.500" gives 90000 + 45000 = 135000.
			return (hour * 90000L * 60 * 60) + (min * 90000L * 60) + (sec * 90000L) + (Int64)ms;
		}

		/// <summary>
		/// 取出PTS。
		/// 含frame 00:00:00.00格式
		/// </summary>
		/// <param name="time">00:00:00.00 格式</param>
		/// <returns></returns>
		public static Int64 FrameStrToRealTimePTS(string time, int frameRate)
		{
			//90000 == 1 sec
			int fps = GetFpS(frameRate);
			// Fields are read at fixed positions with no error handling, so a string that is too
			// short or not numeric throws to the caller.
			Int64 hour = Int64.Parse(time.Substring(0, 2));
			Int64 min = Int64.Parse(time.Substring(3, 2));
			Int64 sec = Int64.Parse(time.Substring(6, 2));
			Int64 frame = Int64.Parse(time.Substring(9, 2));

			// Counts total frames at the nominal integer rate, then scales each frame to 1001/1000
			// of its nominal length for rates 1, 4 and 7, e.g. one second at 23.976 is 24 frames,
			// which is 90090 ticks; the other rates keep 90000 ticks a second.
			double stretch = (frameRate == 1 || frameRate == 4 || frameRate == 7) ? 1001.00 : 1000.00;
			return (Int64)Math.Round((frame + (sec * fps) +
                                     (min * 60 * fps) +
                                     (hour * 60 * 60 * fps)) * stretch / 
                                        (fps * 1000.00) * 90000.00);
            
		}
		/// <summary>
		/// 取出PTS。
		/// 
		/// </summary>
		/// <param name="time">Frame</param>
		/// <returns></returns>
		public static Int64 FramesToPTS(Int64 frames, int frameRate)
		{
			// Each frame lasts 90090 / fps ticks at codes 1, 4 and 7 and 90000 / fps ticks
			// otherwise; for example, 24 frames at code 1 give 90090, and 25 frames at code 3 give
			// 90000.
			if (frameRate == 1 || frameRate == 4 || frameRate == 7)
			{
				return (Int64)Math.Round(frames * 90090.00 / GetFpS(frameRate));
			}

			return (Int64)Math.Round(frames * 90000.00 / GetFpS(frameRate));
		}

		/// <summary>
		/// 取出PTS。
		/// 不含frame 00:00:00.00格式
		/// </summary>
		/// <param name="time">00:00:00.00 格式</param>
		/// <returns></returns>
		public static Int64 FrameStrToPTS(string time, int frameRate)
		{
			// Uses a 90090-tick second for codes 1, 4 and 7, and the frame part is truncated
			// rather than rounded. Example at code 4: "00:00:01:15" gives 90090 + 15 × 90090 / 30
			// = 135135.
			if (frameRate == 1 || frameRate == 4 || frameRate == 7)
			{
				//90000 == 1 sec
				try
				{
					Int64 hour = Int64.Parse(time.Substring(0, 2));
					Int64 min = Int64.Parse(time.Substring(3, 2));
					Int64 sec = Int64.Parse(time.Substring(6, 2));
					double frame = Int64.Parse(time.Substring(9, 2)) * 90090.00 / GetFpS(frameRate);

					//avoid overflow
					if (min > 59)
						min = 59;
					if (sec > 59)
						sec = 59;
					return (hour * 90090 * 60 * 60) + (min * 90090 * 60) + (sec * 90090) + (Int64)frame;
				}
				catch
				{
					// Parse failures return a fixed fallback instead of throwing.
					return 972972000;
				}
			}

			//90000 == 1 sec
			try
			{
				Int64 hour = Int64.Parse(time.Substring(0, 2));
				Int64 min = Int64.Parse(time.Substring(3, 2));
				Int64 sec = Int64.Parse(time.Substring(6, 2));
				// Same layout at 90000 ticks per second; for example, "00:00:01:12" at code 3
				// gives 90000 + 12 × 3600 = 133200.
				double frame = Int64.Parse(time.Substring(9, 2)) * 90000.00 / GetFpS(frameRate);

				//avoid overflow
				if (min > 59)
					min = 59;
				if (sec > 59)
					sec = 59;
				return (hour * 90000 * 60 * 60) + (min * 90000 * 60) + (sec * 90000) + (Int64)frame;
			}
			catch
			{
				return 972000000;
			}
		}


		/// <summary>
		/// 取得 MES 檔內部顯示的時間長度
		/// 有實際時間的影片(需避免av sync)!!!!!!
		/// </summary>
		/// <returns></returns>
		public static Int64 GetMesDuration(string mesFileName)
		{
			// A repeat call with the same file name returns the cached value without reading the
			// file, so a file changed on disk under that name is not read again.
			if(loadedMesFile == mesFileName)
			{
				return mesDuration;
			}
			Muxer.TransportStream.MesReader reader = new Muxer.TransportStream.MesReader(mesFileName);
			// The stored text goes through TimeStrToPTS, so it gets that method's fallback paths
			// and its cap of 19 hours.
			mesDuration = TimeStrToPTS(reader.GetValue("13HIM0010"));
			loadedMesFile = mesFileName;

			return mesDuration;
		}

		/// <summary>
		/// 取得MES 播放時間長度
		/// </summary>
		public static Int64 GetMesDurationVideo(string mesFileName)
		{
			// Reads the frame rate code and the frame count from the MES file on every call;
			// nothing is cached.
			Muxer.TransportStream.MesReader reader = new Muxer.TransportStream.MesReader(mesFileName);
			int frameRate = reader.GetInt("14HCD0006"); //取得 Frame Rate
			Int64 framesNumber = reader.GetInt("12VPN0050");
			// Ticks per frame are rounded to two decimals before multiplying, and the product is
			// truncated; at code 1, 90000 / 23.976 rounds to 3753.75, so 24 frames give 90090.
			return (Int64)(Math.Round((90000.00 / GetFps(frameRate)), 2) * framesNumber);
		}

		/// <summary>
		/// Measures the duration from the MOM file paired with the video: its last PTS minus its
		/// first offset, or 0 when that file does not exist.
		/// </summary>
		public static Int64 GetMesDurationVideoV2(string videoFileName)
		{
			string momFileName = MESManager.MESManager.GetMOMFileName(videoFileName);
			if (System.IO.File.Exists(momFileName))
			{
				Int64 firstPTS = 0;
				return GetIGLastSegmentPTS(momFileName, out firstPTS) - firstPTS;
			}
			return 0;
		}
		/// <summary>
		/// find the last segment of the file, then return it's ending pts not included last duration
		/// </summary>
		/// <param name="momFileName"></param>
		/// <returns></returns>
		public static Int64 GetIGLastSegmentPTS(string momFileName, out Int64 firstPTS)
		{
			// firstPTS comes from the MOM offset and the return value from its last PTS;
			// GetMesDurationVideoV2 subtracts the two.
			GraphicMOM mom = new GraphicMOM(momFileName);
			firstPTS = mom.GetOffset();

			return mom.GetLastPTS();

		}

		/// <summary>
		/// 根據PTS知道目前向前影片最近的KeyFrame
		/// </summary>
		/// <param name="PTS"></param>
		/// <returns></returns>
		public static Int64 FindNearestKeyFrame( BDEditor.MOMParser.GraphicMOM mom, Int64 PTS, Int64 inTime, Int64 outTime)
		{
			// Item PTS values are compared relative to the first item, so PTS, inTime, outTime and
			// the result are all on that relative scale. A null MOM or item list, a zero span, or
			// a PTS past the last item returns PTS unchanged.
			if (mom == null || mom.MOMItems == null)
				return PTS;
			
			//現在向前的PTS
			Int64 min = mom.MOMItems[0].PTS;
			Int64 max = mom.MOMItems[mom.MOMItems.Length - 1].PTS - min;
			if (max == 0 || PTS > (max + min))
				return PTS;

			// The starting index is a linear guess that assumes evenly spaced items, clamped to
			// the last index.
			Int64 mid = (Int64)((double)PTS * mom.MOMItems.Length / max);
			if(mid > mom.MOMItems.Length - 1)
				mid = mom.MOMItems.Length - 1;

			//slip to PTS
			while (mid < mom.MOMItems.Length - 1 && (mom.MOMItems[mid].PTS - min) < PTS)
			{
				mid++;
			}
			
			// With the forward walk above, this settles on the last item at or before PTS, or on
			// index 0. Example: relative PTS 0, 3003, 6006 and 9009 with PTS 5000 give a guess of
			// 5000 × 4 / 9009 = 2, and this walk moves back to index 1.
			while (mid > 0 && (mom.MOMItems[mid].PTS - min) > PTS)
			{
				mid--;
			}

			//search near frame
			if (mom.MOMItems[mid].GopStart == 1 && (mom.MOMItems[mid].PTS - min) >= inTime  && (mom.MOMItems[mid].PTS - min) <= outTime)
				return mom.MOMItems[mid].PTS - min;

			// Searches outward one step at a time, testing left before right, so at equal distance
			// the earlier GOP start wins; only items with GopStart 1 inside [inTime, outTime]
			// qualify.
			Int64 left = mid - 1;
			Int64 right = mid + 1;
			while (left >= 0 || right <= mom.MOMItems.Length - 1)
			{
				//向左尋找
				if (left >= 0 && mom.MOMItems[left].GopStart == 1 && (mom.MOMItems[left].PTS - min) >= inTime && (mom.MOMItems[left].PTS - min) <= outTime)
					return mom.MOMItems[left].PTS - min;

				//向右尋找
				if (right <= mom.MOMItems.Length - 1 && mom.MOMItems[right].GopStart == 1 && (mom.MOMItems[right].PTS - min) >= inTime && (mom.MOMItems[right].PTS - min) <= outTime)
					return mom.MOMItems[right].PTS - min;
				left--;
				right++;
			}

			// No qualifying GOP start was found on either side, so the input PTS is returned as
			// given.
			return PTS;
		}

		/// <summary>
		/// Returns the value to add to a PTS inside item playItem to place it on the playlist
		/// timeline: the summed lengths of the earlier items minus that item's INTime. Example:
		/// items [100, 400] and [1000, 1500] with playItem 1 give 300 − 1000 = −700, so PTS 1200
		/// maps to 500.
		/// </summary>
		public static Int64 GetPlayItemOffset(BDEditor.Project.PlayLists.PlayList playList, int playItem)
		{
			if (playList != null && playList.PlayItems != null && playList.PlayItems.Length > 0)
			{	
				Int64 offset = 0;
				for (int i = 0; i < playList.PlayItems.Length; i++)
				{
					if (i == playItem)
					{
						return offset - playList.PlayItems[i].INTime;
					}

					offset += (playList.PlayItems[i].OUTTime - playList.PlayItems[i].INTime);
				}

				// An index that is never reached, such as one past the end or a negative one,
				// returns the full playlist length.
				return offset;
			}

			return 0;
		}

		/// <summary>
		/// Sums OUTTime minus INTime over every item and formats the total as HH:MM:SS:FF, using
		/// the first item's frame rate for all of it; the text ends with " (", and a null or empty
		/// playlist gives an empty string.
		/// </summary>
		public static string GetPlayListDuration(BDEditor.Project.PlayLists.PlayList playList)
		{
			if (playList != null && playList.PlayItems != null && playList.PlayItems.Length > 0)
			{
				Int64 PTS = 0;
				for (int i = 0; i < playList.PlayItems.Length; i++)
				{
					PTS += (playList.PlayItems[i].OUTTime - playList.PlayItems[i].INTime);
				}

				return "Total Duration => " + PTStoFrameStr(PTS, playList.PlayItems[0].GetFrameRate()) + " (";
			}

			return "";
		}
    }
}
