/*
 * Converts among frame-rate codes 1 to 8, 90 kHz PTS ticks, frame counts and TDVDTime hour,
 * minute, second and frame values, with drop-frame counting for codes 1, 4 and 7. GetFpS gives
 * each code's whole frames per second, and every PTS and frame conversion returns zero or an empty
 * TDVDTime when it gives 0. PTSToDVDTime counts frames and hands them to FramesToTimeCode, while
 * TimeCodeToPTS goes through TimeCodeToFrames, the inverse of FramesToTimeCode. The remaining
 * methods step, add, round, format and parse TDVDTime values, taking separators from StringTable.
 */
using System;
using System.Runtime.CompilerServices;

namespace STM.Utils
{
	public static class TimeUtils
    {
        /// <summary>
        /// Unknown codes, including 5 and 8, fall back to 29.97.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetFrameRate(int frameRate)
        {
            switch (frameRate)
            {
                case 1:
					return 23.976;
				case 2:
					return 24;
				case 3:
					return 25;
				case 4:
					return 29.97;
				case 6:
					return 50;
				case 7:
					return 59.94;
				default:
					return 29.97;
			}
		}

        /// <summary>
        /// Unmatched enum values fall back to 23.976.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetFrameRate(Muxer.ClipInfo.StreamCodingInfo.FrameRate frameRate)
        {
			if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr23_97)
				return 23.976;
			else if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr24)
				return 24;
			else if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr25)
				return 25;
			else if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr29_97)
				return 29.97;
			else if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr50)
				return 50;
			else if (frameRate==Muxer.ClipInfo.StreamCodingInfo.FrameRate.fr59_94)
				return 59.94;
			else
				return 23.976;
		}

        /// <summary>
        /// The comparisons are exact doubles, so the rate must equal a listed literal, and anything
        /// else maps to 5. Codes 5 and 8 come from 30 and 60.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetFrameRate(double frameRate)
        {
            if (frameRate == 23.976) 
				return 1;
			if (frameRate == 24) 
				return 2;
			if (frameRate == 25) 
				return 3;
			if (frameRate == 29.97) 
				return 4;
			if (frameRate == 30)
				return 5;
			if (frameRate == 50)
				return 6;
			if (frameRate == 59.94)
				return 7;
			if (frameRate == 60)
				return 8;
			return 5;
		}
		
		/// <summary>
		/// Builds a 33-bit timestamp from five bytes. Bits 3..1 of byte 0 become bits 32..30, byte
		/// 1 becomes bits 29..22, bits 7..1 of byte 2 become bits 21..15, byte 3 becomes bits
		/// 14..7, and bits 7..1 of byte 4 become bits 6..0. Null input or fewer than five bytes
		/// gives 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long BytesToPTS(Byte[] Bytes)
		{
			if (Bytes == null)
				return 0;
			if (Bytes.Length < 5)
				return 0;
			long PTS = 0;
			Byte Value1 = (byte)((Bytes[0] >> 1) & 0x07);
			Byte Value2 = (byte)((((UInt16)Bytes[2] >> 1) & 0x7f));
			Byte Value3 = (byte)((((UInt16)Bytes[4] >> 1) & 0x7f));
			// The shifts run in 32-bit int, so bit 32 is lost and bit 31 can sign-extend; masking
			// to 32 bits and then setting bit 32 from Value1 >> 2 restores the value. Example:
			// byte 0 = 0x29 gives Value1 = 4, whose << 30 is 0, so the result is 0x100000000.
			PTS = (Value1 << 30) | (Bytes[1]<<22) | (Value2 << 15) | (Bytes[3] << 7) | Value3;
			PTS &= 0x00000000ffffffff;
			if ((Value1>>2) == 0x01)
				PTS |= 0x0000000100000000;
			return PTS;
		}

		/// <summary>
		/// Divides 90 kHz ticks by 90, which gives milliseconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double PTSToDouble(long PTS)
		{
			return PTS/90;
		}

		/// <summary>
		/// Advances one frame, carrying into seconds, minutes and hours, and wraps 23:59:59 at the
		/// last frame to all zeros. The last frame is Math.Round(FrPerSec) - 1, e.g. 29 at 29.97.
		/// TDVDTime is a struct, so the caller's value is unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime IncDVDTime(TDVDTime DVDTime, double FrPerSec)
		{
			TDVDTime Time = DVDTime;
			if (Time.Frame == Math.Round(FrPerSec) - 1)
			{
				Time.Frame = 0;
				if (Time.Second == 59)
				{
					Time.Second = 0;
					if (Time.Minute == 59)
					{
						Time.Minute = 0;
						if (Time.Hour == 23)
						{
							Time.Hour = 0;
						}
						else
							Time.Hour++;
					}
					else 
						Time.Minute++;
				}
				else 
					Time.Second++;
			}
			else 
				Time.Frame++;
			return Time;
		}
		
        /// <summary>
        /// Steps back one frame with borrows; the hour stops at 0, so a zero time becomes 00:59:59
        /// with the last frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TDVDTime DecDVDTime(TDVDTime DVDTime, double FrPerSec)
        {
            TDVDTime Time = DVDTime;
            if (Time.Frame == 0)
            {
                Time.Frame = (byte)Math.Round(FrPerSec - 1);
                if (Time.Second == 0)
                {
                    Time.Second = 59;
                    if (Time.Minute == 0)
                    {
                        Time.Minute = 59;
                        if (Time.Hour == 0)
                        {
                            Time.Hour = 0;
                        }
                        else
                            Time.Hour--;
                    }
                    else
                        Time.Minute--;
                }
                else
                    Time.Second--;
            }
            else
                Time.Frame--;
            return Time;
        }

		/// <summary>
		/// Returns nominal whole frames per second: 23.976 counts as 24, 29.97 as 30 and 59.94 as
		/// 60, and other codes give 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetFpS(int frameMode)
		{
			switch (frameMode)
			{
				case 1: //STREAM_FRAMERATE_23976:
					return 24;
				case 2: //STREAM_FRAMERATE_24:
					return 24;
				case 3: // STREAM_FRAMERATE_25:
					return 25;
				case 4: // STREAM_FRAMERATE_2997NDF:
					return 30;
				case 5: // STREAM_FRAMERATE_2997DF:
					return 30;
				case 6: // STREAM_FRAMERATE_50:
					return 50;
				case 7: // STREAM_FRAMERATE_5994NDF:
					return 60;
				case 8: // STREAM_FRAMERATE_5994DF:
					return 60;
			}
			return 0;
		}

		/// <summary>
		/// For fractional rates, counts whole frames at the real period and rescales them to the
		/// nominal period; 23.976 and any unlisted rate use the 24p pair. Example at 29.97: 300300
		/// / 3003 = 100 frames, giving 300000.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong dropPTStoPTS(ulong PTS, double frameRate)
		{
			// 24p PTS = 3750.0000 PER
			// 25p PTS = 3600.0000 PER
			// 30p PTS = 3000.0000 PER
			// 50p PTS = 1800.0000 PER
			// 60p PTS = 1500.0000 PER

			// NDF 23.976p PTS = 3753.7500 PER
			// NDF 29.97p PTS = 3003.0000 PER
			// NDF 59.94p PTS = 1501.5000 PER

			if (frameRate == 24 || frameRate == 25 || frameRate == 30 || frameRate == 50 || frameRate == 60)
				return PTS;
			double FrameTime = 3753.7499999999995;
			ulong BaseFrameTime = 3750;
			if (frameRate == 29.97)
			{
				FrameTime = 3003;
				BaseFrameTime = 3000;
			}
			if (frameRate == 59.94)
			{
				FrameTime = 1501.5;
				BaseFrameTime = 1500;
			}
			return (ulong)Math.Round(PTS/FrameTime)*BaseFrameTime;
		}

		/// <summary>
		/// Inverse of dropPTStoPTS: at 29.97, 300000 / 3000 = 100 frames, giving 300300. Rounding
		/// to whole frames first drops any sub-frame remainder.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong PTStoDropPTS(ulong PTS, double frameRate)
		{
			if (frameRate == 24 || frameRate == 25 || frameRate == 30 || frameRate == 50 || frameRate == 60)
				return PTS;
			double BaseFrameTime = 3750;
			double FrameTime = 3753.7499999999995;
			if (frameRate == 29.97)
			{
				BaseFrameTime = 3000;
				FrameTime = 3003;
			}
			if (frameRate == 59.94)
			{
				BaseFrameTime = 1500;
				FrameTime = 1501.5;
			}
			return (ulong)Math.Round((ulong)Math.Round(PTS/BaseFrameTime)*FrameTime);
		}

		/// <summary>
		/// Splits pts into whole seconds and a remainder so the frame count stays exact; pertic
		/// divides 90000 evenly for every nominal rate (3750, 3600, 3000, 1800, 1500). A partial
		/// frame rounds up. Example at code 3: 183600 gives 2 s and 3600, so 51 frames, then
		/// 00:00:02:01.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime PTSToDVDTime(ulong pts, int frameMode, bool DropFrame)
		{
			int fps = GetFpS(frameMode);
			if (fps == 0)
				return new TDVDTime();
			ulong pertic = (ulong)(90000/fps);
			ulong secs = pts / 90000;
			ulong rest = pts % 90000;
			long frames = (long)(secs * (ulong)fps);
			frames += (long)(rest / pertic);
			if ((rest % pertic) != 0)
				frames++;
			TDVDTime Result = FramesToTimeCode(frames, frameMode, DropFrame);
			return Result;
		}

		/// <summary>
		/// Reverses that split: 51 frames at 25 fps give 2 * 90000 + 1 * 3600 = 183600.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong TimeCodeToPTS(TDVDTime timeCode, int frameMode, bool DropFrame)
		{
			ulong Result = 0;
			int fps = GetFpS(frameMode);
			if (fps == 0)
				return 0;
			ulong pertic = (ulong)(90000/fps);
			long frames = TimeCodeToFrames(timeCode, frameMode, DropFrame);
			Result = (ulong)frames/(ulong)fps*90000;  // every second 90000PTS
			ulong rest = (ulong)frames % (ulong)fps;
			Result += rest*pertic;
			return Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long TimeCodeToFrames(TDVDTime time, int frameMode, bool bDropFrame)
		{
			long nrMin;
			int fps = GetFpS(frameMode);
			if (fps == 0)
				return 0;
			// Drop-frame example at code 4: 00:01:00:02, the first valid label of minute 1, gives
			// 1798 + 2 = 1800, and 00:10:00:00 gives 17982.
			if (frameMode == 1 && bDropFrame) // STREAM_FRAMERATE_23976) -> 1
			{
				nrMin = time.Hour*60 + time.Minute;
				// 24p, 24*60*10 = 14400 - ((10-1)*2) = 14400 - 18 = 14382
				return 14382 * (nrMin / 10) + 1438 * (nrMin % 10) + (time.Second * 24 + time.Frame);
			}
			if (frameMode == 4 && bDropFrame) // STREAM_FRAMERATE_2997NDF) -> 4
			{
				nrMin = time.Hour*60 + time.Minute;
				// 30p, 30*60*10 = 18000 - ((10-1)*2) = 18000 - 18 = 17982
				return 17982 * (nrMin / 10) + 1798 * (nrMin % 10) + (time.Second * 30 + time.Frame);
			}
			if (frameMode == 7 && bDropFrame) // STREAM_FRAMERATE_5994NDF) -> 7
			{
				nrMin = time.Hour*60 + time.Minute;
				// 60p, 60*60*10 = 36000 - ((10-1)*4) = 36000 - 36 = 35964
				return 35964 * (nrMin / 10) + 3596 * (nrMin % 10) + (time.Second * 60 + time.Frame);
			}
			// Non-drop counting is plain: 01:00:00:00 at 25 fps is 90000.
			return time.Hour*60*60*fps + time.Minute*60*fps + time.Second*fps + time.Frame;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime FramesToTimeCode(long frames, int frameMode, bool bDropFrame)
		{
			TDVDTime Result = new TDVDTime();
			long rest = frames;
			long fps = GetFpS(frameMode);
			if (fps == 0)
				return new TDVDTime();
			// Splits frames into ten-minute blocks, six per hour, then offsets by the dropped
			// count so per-minute division works. Example at code 4: 1800 gives minute (1800 - 2)
			// / 1798 = 1 and frame (1798 % 1798) + 2 = 2, i.e. 00:01:00:02. For 17982, the offset
			// is -2 inside block 1, which C# truncation and % turn back into minute 10, frame 0.
			if ((frameMode == 1 || frameMode == 4 || frameMode == 7) && bDropFrame)
			{
				if (frameMode == 1) // STREAM_FRAMERATE_23976) -> 1
				{
					Result.Hour = (byte)(rest / 14382 / 6);
					Result.Minute = (byte)(rest/14382%6*10 + (rest %14382-2)/1438);
					Result.Second = (byte)(((rest %14382-2)%1438+2) / fps);
					Result.Frame = (byte)(((rest %14382-2)%1438+2) % fps);
					return Result;
				}
				if (frameMode == 4) // STREAM_FRAMERATE_2997NDF) -> 4
				{
					Result.Hour = (byte)(rest / 17982 / 6);
					Result.Minute = (byte)(rest/17982%6*10 + (rest %17982-2)/1798);
					Result.Second = (byte)(((rest %17982-2)%1798+2) / fps);
					Result.Frame = (byte)(((rest %17982-2)%1798+2) % fps);
					return Result;
				}
				Result.Hour = (byte)(rest / 35964 / 6);
				Result.Minute = (byte)(rest/35964%6*10 + (rest %35964-4)/3596);
				Result.Second = (byte)(((rest %35964-4)%3596+4) / fps);
				Result.Frame = (byte)(((rest %35964-4)%3596+4) % fps);
				return Result;
			}
			// Non-drop values peel off frames, seconds and minutes by division, and the remainder
			// is hours.
			Result.Frame = (byte)(rest % fps);
			rest /= fps;
			Result.Second = (byte)(rest % 60);
			rest /= 60;
			Result.Minute = (byte)(rest % 60);
			rest /= 60;
			Result.Hour = (byte)rest;
			return Result;
		}

		/// <summary>
		/// DbTime is in milliseconds; 0.5 is added away from zero and the sign is dropped, and
		/// rates whose integer part is 23 or 29 are scaled by 0.999. Example at 25: 1520 ms gives
		/// 1520.5, second 1, frame milliseconds 520.5 and frame Math.Round(13.0125) = 13, i.e.
		/// 00:00:01:13.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime DoubleToDVDTime(double DbTime, double FrameRate)
		{
			double iDbTime;
			if (DbTime < 0)
				iDbTime = DbTime - 0.5;
			else
				iDbTime = DbTime + 0.5;
			double iDTime = Math.Abs(iDbTime);
			if ((int)FrameRate == 29)
				iDTime = iDTime * 0.999;
			if ((int)FrameRate == 23)
				iDTime = iDTime * 0.999;
			double TempDT;
			TDVDTime TempDVDTime;
			if (iDbTime > 0)
				TempDVDTime.Hour = (byte)(iDTime / 3600000);
			else
				TempDVDTime.Hour = (byte)(iDTime / 3600000);
			TempDVDTime.Minute = (byte)(Math.Round(iDTime) % 3600000 / 60000);
			TempDVDTime.Second = (byte)(Math.Round(iDTime) % 60000 / 1000);
			if ((int)FrameRate == 29 || (int)FrameRate == 30)
				TempDT = Math.Round(iDTime) % 1000;
			else if ((int)FrameRate == 23 || (int)FrameRate == 24)
				TempDT = Math.Round(iDTime) % 1000;
			else
				TempDT = Math.Round(iDTime * 1000) % 1000000 / 1000;
			TempDVDTime.Frame = (byte)Math.Round((TempDT * FrameRate) / 1000);
			// At 50 fps, frames are halved to a 25-per-second count, and a rounded-up 25 carries
			// into the next second through IncDVDTime.
			if (Math.Round(FrameRate) == 50)
			{
				TempDVDTime.Frame = (byte)Math.Round((double)TempDVDTime.Frame / 2);
				if (TempDVDTime.Frame == 25)
				{
					TempDVDTime.Frame = (byte)(TempDVDTime.Frame-1);
					TempDVDTime = IncDVDTime(TempDVDTime, 25);
				}
				if (TempDVDTime.Second == 255)
					TempDVDTime.Second = 0;
				return TempDVDTime;
			}
			// A frame that rounds up to the rate itself is set to the last frame and stepped once,
			// which carries into the seconds.
			if (TempDVDTime.Frame == Math.Round(FrameRate))
			{
				TempDVDTime.Frame = (byte)(TempDVDTime.Frame-1);
				TempDVDTime = IncDVDTime(TempDVDTime, FrameRate);
			}
			if (TempDVDTime.Second == 255)
				TempDVDTime.Second = 0;
			return TempDVDTime;
		}

		/// <summary>
		/// Each field goes through IntToStr with width 2, and the fields are joined by StringTable
		/// entry 190; before the frame field, entry 782 is used instead when FrPerSec is exactly
		/// 25.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DVDTimeToScpStr(TDVDTime DVDTime, double FrPerSec)
		{
			string Temp;
			if (FrPerSec == 25.0)
				Temp = StringTable.Get(782);
			else
				Temp = StringTable.Get(190);
			return STM.Utils.StringUtils.IntToStr(DVDTime.Hour, 2) + StringTable.Get(190) + STM.Utils.StringUtils.IntToStr(DVDTime.Minute, 2) + StringTable.Get(190) + STM.Utils.StringUtils.IntToStr(DVDTime.Second, 2) + Temp + STM.Utils.StringUtils.IntToStr(DVDTime.Frame, 2);
		}

		/// <summary>
		/// Entry 782 is turned into 190 so both separator forms split the same way. Anything other
		/// than four parts gives a zeroed time, and Byte.Parse throws on non-numeric parts or parts
		/// over 255.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime StrToDVDTime(string Value)
		{
			String[] TempStrArray;
			TDVDTime Result;
			Value = Value.Replace(StringTable.Get(782), StringTable.Get(190));
			TempStrArray = STM.Utils.StringUtils.Divide(Value, StringTable.Get(190));
			Result = new TDVDTime();
			if (TempStrArray.Length != 4)
				return Result;
			Result.Hour = Byte.Parse(TempStrArray[0]);
			Result.Minute = Byte.Parse(TempStrArray[1]);
			Result.Second = Byte.Parse(TempStrArray[2]);
			Result.Frame = Byte.Parse(TempStrArray[3]);
			return Result;
		}

		/// <summary>
		/// Frame sums are scaled by 100 against Math.Round(FrPerSec * 100) so that fractional rates
		/// work. Example: 20 + 15 frames at 29.97 give 3500 % 2997 = 503, so frame 5, and a carry
		/// of 3500 / 2997, truncated to 1 second. Seconds then carry into minutes, and minutes into
		/// hours.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TDVDTime AddDVDTimes(TDVDTime Time1, TDVDTime Time2, double FrPerSec)
		{
			int SumFrmes;
			int Frrr;
			TDVDTime Result;
			Result = new TDVDTime();
			SumFrmes = (Time1.Frame + Time2.Frame) * 100;
			Frrr = (int)Math.Round(FrPerSec * 100);
			Result.Frame = (byte)Math.Round((SumFrmes % Frrr) / 100.0);
			Result.Second = (byte)((Time1.Frame + Time2.Frame) * 100 / Math.Round(FrPerSec * 100));
			Result.Minute = (byte)((Time1.Second + Time2.Second + Result.Second) / 60);
			Result.Second = (byte)((Time1.Second + Time2.Second + Result.Second) % 60);
			Result.Minute = (byte)(Result.Minute + Time1.Minute + Time2.Minute);
			Result.Hour = (byte)(Result.Minute / 60);
			Result.Minute = (byte)(Result.Minute % 60);
			Result.Hour = (byte)((Result.Hour + Time1.Hour + Time2.Hour) % 60);
			return Result;
		}
   }
}
