/*
 * Represents a video timecode in one frame mode and keeps two forms of it in step: hour, minute,
 * second and frame fields, and a clock counting 45,000 ticks per second. Setting the time in any
 * form writes one form and then calls TimeCodeToSystemClock or SystemClockToTimeCode to rebuild
 * the other, adjusting for skipped drop-frame labels and for the 1000/1001 stretch of the
 * actual-time modes. Arithmetic, total-frame and PTS conversions all pass through these two
 * routines. Arithmetic returns new instances, except ++ and --, which change the operand.
 * Conversions from int, uint, ulong and string take the frame mode of the most recently
 * constructed instance, which is kept in a shared static field.
 */
using System;
using System.Collections.Generic;

namespace BDEditor.TimeModule
{
	public class ConvertTime
	{
		/// <summary>
		/// Selects frames per second, drop-frame handling, actual-time scaling and string layout;
		/// only the constructor sets it.
		/// </summary>
		private TCFrameMode m_enFrameMode;
		private int m_nFrame;
		private int m_nHour;
		private int m_nMinute;
		/// <summary>
		/// Scale for PTSClock and for the actual-time scaling, 90000 by default; PTSClock is
		/// SystemTimeClock times this over 45,000, so by default it is twice the tick count.
		/// </summary>
		private ulong m_nPtsBaseClock;
		private int m_nSecond;
		/// <summary>
		/// Master time value in ticks of 45,000 per second; hour, minute, second and frame are
		/// derived from it and must be rebuilt whenever it changes.
		/// </summary>
		private uint m_nSystemTimeClock;
		/// <summary>
		/// Frame mode of the latest constructed instance, including temporaries built inside
		/// arithmetic and the GetMax methods; the conversion operators read it, so the mode they
		/// produce depends on construction order across all instances and threads.
		/// </summary>
		private static volatile TCFrameMode s_enLastFrameMode;

		/// <summary>
		/// Starts at 00:00:00:00 with clock 0, and records the mode in s_enLastFrameMode.
		/// </summary>
		public ConvertTime(TCFrameMode enTCMode)
		{
			m_nHour = 0;
			m_nMinute = 0;
			m_nSecond = 0;
			m_nFrame = 0;
			m_nSystemTimeClock = 0;
			m_nPtsBaseClock = 90000;
			m_enFrameMode = enTCMode;
			s_enLastFrameMode = enTCMode;
		}

		/// <summary>
		/// The SystemTimeClock setter wraps and snaps the value and derives the fields from it.
		/// </summary>
		public ConvertTime(uint nSysTimeClk, TCFrameMode enTCMode)
		: this(enTCMode)
		{
			SystemTimeClock = nSysTimeClk;
		}

		/// <summary>
		/// Each setter checks its range and rebuilds the clock; Frame is checked against the
		/// largest frame number of the mode, which the chained constructor has already set.
		/// </summary>
		public ConvertTime(int nHour, int nMin, int nSec, int nFrm, TCFrameMode enTCMode)
		: this(enTCMode)
		{
			Hour = nHour;
			Minute = nMin;
			Second = nSec;
			Frame = nFrm;
		}

		/// <summary>
		/// Both operands must share a frame mode, and rhs is added as its tick count: 00:00:01:00
		/// plus 00:00:00:15 at 30 frames per second is 45,000 + 22,500 ticks, which gives
		/// 00:00:01:15.
		/// </summary>
		public static ConvertTime Add(ConvertTime lhs, ConvertTime rhs)
		{
			if (lhs.GetFrameMode() != rhs.GetFrameMode())
				throw new System.Exception();

			return Add(lhs, rhs.SystemTimeClock);
		}

		/// <summary>
		/// Returns a new instance and leaves lhs unchanged; a sum beyond 23:59:59 plus the last
		/// frame, as given by GetMaxSystemTimeClock, throws instead of wrapping.
		/// </summary>
		public static ConvertTime Add(ConvertTime lhs, uint nSysTimeClk)
		{
			ConvertTime timecode = new ConvertTime(lhs.GetFrameMode());

			uint systemtimeclock = 0;

			// nSysTimeClk 증감의 product
			try
			{
				systemtimeclock = lhs.SystemTimeClock + nSysTimeClk;
			}
			catch (System.Exception)
			{
				throw new System.Exception();
			}

			// Overflow값 처리
			if (systemtimeclock > lhs.GetMaxSystemTimeClock())
				throw new System.Exception();
			timecode.SystemTimeClock = systemtimeclock;
			return timecode;
		}

		//TotalFrame 더하면 TimeCode 값도 Recalc 하도록 구현
		public static ConvertTime AddTotalFrame(ConvertTime lhs, int nTotalFrame)
		{
			// Works in frames: the sum is checked against the frame count of 23:59:59 plus the
			// last frame, then the TotalFrame setter rebuilds the clock and the fields of a fresh
			// instance.
			ConvertTime ConvertTimeTmp = new ConvertTime(lhs.GetFrameMode());
			int TotalFrame = lhs.TotalFrame + nTotalFrame;   //원본해도 lhs Address 가 변경됨으로 Return할때 이상해짐
			if (TotalFrame > lhs.GetMaxTotalFrame())
				throw new System.Exception();

			ConvertTimeTmp.TotalFrame = TotalFrame;  //ConvertTime 재계산 되게함.

			return ConvertTimeTmp;
		}

		//Operator다중정의 : -- (TC값 감소)
		public static ConvertTime Decrement(ConvertTime tc)
		{
			// Changes tc itself and returns the same instance, so every reference to it sees the
			// earlier frame; the TotalFrame setter then re-derives the fields.
			tc.TotalFrame--;
			return tc;
		}

		public override bool Equals(object obj)
		{
			// Anything that is not a ConvertTime, null included, is unequal; a ConvertTime in
			// another mode throws instead of comparing. Only the four displayed fields are
			// compared.
			if (!(obj is ConvertTime))
				return false;
			ConvertTime timecode = (ConvertTime)obj;
			if (timecode.GetFrameMode() != this.GetFrameMode())
				throw new System.Exception();

			if (timecode.Hour != this.Hour || timecode.Minute != this.Minute ||
				timecode.Second != this.Second || timecode.Frame != this.Frame)
				return false;
			else
				return true;
		}

		// 각 Frame Mode별 FrameMaxValue값 구하는 함수
		public int GetFrameMaxValue()
		{
			// Returns the largest frame number of the mode: the enum value with 8192, 4096 or 256
			// removed when it is above that number. Callers add 1 to get the frames per second
			// that divide the 45,000 ticks, so frame numbers run from 0 to this value.
			if ((int)m_enFrameMode > 8192)
				return (int)m_enFrameMode - 8192;
			if ((int)m_enFrameMode > 4096)
				return (int)m_enFrameMode - 4096;
			else if ((int)m_enFrameMode > 256)
				return (int)m_enFrameMode - 256;
			else
				return (int)m_enFrameMode;
		}

		public TCFrameMode GetFrameMode()
		{
			return m_enFrameMode;
		}

		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		public uint GetMaxSystemTimeClock()
		{
			// Builds 23:59:59 with the largest frame; its constructor also resets
			// s_enLastFrameMode to this mode.
			ConvertTime ConvertTime = new ConvertTime(23, 59, 59, this.GetFrameMaxValue(), m_enFrameMode);
			return ConvertTime.SystemTimeClock;
		}

		public int GetMaxTotalFrame()
		{
			// The same end-of-day value as GetMaxSystemTimeClock, given in frames through the
			// TotalFrame getter.
			ConvertTime ConvertTime = new ConvertTime(23, 59, 59, this.GetFrameMaxValue(), m_enFrameMode);
			return ConvertTime.TotalFrame;
		}

		//Operator다중정의 : ++ (TC값 증가)
		public static ConvertTime Increment(ConvertTime tc)
		{
			tc.TotalFrame++;
			return tc;
		}

		public bool IsActualTime()
		{
			// These three modes scale the clock by 1000/1001 when deriving the fields and by
			// 1001/1000 when deriving the clock.
			if (m_enFrameMode == TCFrameMode.TC_Rate_23_976_Actual
				|| m_enFrameMode == TCFrameMode.TC_Rate_29_97_Actual
				|| m_enFrameMode == TCFrameMode.TC_Rate_59_94_Actual)
				return true;
			else
				return false;
		}

		public bool IsDropMode()
		{
			// These two modes switch the string separator to ';' and add the label-skipping steps
			// in both clock conversions.
			if (m_enFrameMode == TCFrameMode.TC_Rate_29_97DF ||
				m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
				return true;
			else
				return false;
		}
		//Operator Method Define
		public static ConvertTime operator +(ConvertTime lhs, ConvertTime rhs) { return Add(lhs, rhs); }
		/// <summary>
		/// Adding a uint adds raw clock ticks, not frames.
		/// </summary>
		public static ConvertTime operator +(ConvertTime lhs, uint nSysTimeClk) { return Add(lhs, nSysTimeClk); }
		/// <summary>
		/// Changes the operand just as Decrement does, so both prefix and postfix use leave the
		/// variable pointing at the changed instance.
		/// </summary>
		public static ConvertTime operator --(ConvertTime tc) { return Decrement(tc); }
		/// <summary>
		/// Two nulls are equal and one null is not; otherwise Equals decides, and it throws for
		/// different modes. The (object) casts keep the null checks from calling this operator
		/// again.
		/// </summary>
		public static bool operator ==(ConvertTime lhs, ConvertTime rhs)
		{
			if ((object)lhs == null && (object)rhs == null)
			{
				return true;
			}
			else if ((object)lhs != null && (object)rhs != null && lhs.Equals(rhs))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Reads frames through the TotalFrame setter, at the rate of whichever instance was
		/// constructed last.
		/// </summary>
		public static explicit operator ConvertTime(int nTotalFrm)
		{
			ConvertTime timecode = new ConvertTime(s_enLastFrameMode);
			timecode.TotalFrame = nTotalFrm;
			return timecode;
		}
		/// <summary>
		/// Treats the number as clock ticks, which the SystemTimeClock setter wraps and snaps.
		/// </summary>
		public static explicit operator ConvertTime(uint nSTC)
		{
			ConvertTime timecode = new ConvertTime(s_enLastFrameMode);
			timecode.SystemTimeClock = nSTC;
			return timecode;
		}
		/// <summary>
		/// Treats the number as PTSClock units, by default 90,000 per second, so 180,000 gives
		/// 90,000 ticks, which is 2 seconds.
		/// </summary>
		public static explicit operator ConvertTime(ulong nPTS)
		{
			ConvertTime timecode = new ConvertTime(s_enLastFrameMode);
			timecode.PTSClock = nPTS;
			return timecode;
		}
		/// <summary>
		/// Ordering compares TotalFrame only; frame modes are not compared.
		/// </summary>
		public static bool operator >(ConvertTime lhs, ConvertTime rhs)
		{
			if (lhs.TotalFrame > rhs.TotalFrame)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool operator >=(ConvertTime lhs, ConvertTime rhs)
		{
			if (lhs.TotalFrame >= rhs.TotalFrame)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Because this conversion is implicit, a string can be assigned directly;
		/// SetStringTimeCode parses it in the mode of the last constructed instance, and parse
		/// errors throw.
		/// </summary>
		public static implicit operator ConvertTime(string strTC)
		{
			ConvertTime timecode = new ConvertTime(s_enLastFrameMode);
			timecode.StringTimeCode = strTC;
			return timecode;
		}
		public static ConvertTime operator ++(ConvertTime tc) { return Increment(tc); }
		/// <summary>
		/// Mirror of ==: when both are non-null Equals decides, and it throws for different modes.
		/// </summary>
		public static bool operator !=(ConvertTime lhs, ConvertTime rhs)
		{
			if ((object)lhs == null && (object)rhs == null)
			{
				return false;
			}
			else if ((object)lhs != null && (object)rhs != null)
			{
				if (lhs.Equals(rhs))
					return false;
				else
					return true;
			}
			else
				return true;
		}
		public static bool operator <(ConvertTime lhs, ConvertTime rhs)
		{
			if (lhs.TotalFrame < rhs.TotalFrame)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool operator <=(ConvertTime lhs, ConvertTime rhs)
		{
			if (lhs.TotalFrame <= rhs.TotalFrame)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static ConvertTime operator -(ConvertTime lhs, ConvertTime rhs) { return Sub(lhs, rhs); }
		/// <summary>
		/// Subtracts raw ticks; a result below zero throws.
		/// </summary>
		public static ConvertTime operator -(ConvertTime lhs, uint nSysTimeClk) { return Sub(lhs, nSysTimeClk); }
		//TC를 String값으로 입력받아 값 설정
		private bool SetStringTimeCode(string c)
		{
			// Normalizes the text by inserting zeros and separators until hour, minute, second and
			// frame sit at positions 0-1, 3-4, 6-7 and 9 onward, then reads each field with
			// Convert.ToInt32. Any conversion failure is rethrown as a bare Exception, so callers
			// cannot tell which field failed.
			int nSignFlag = 0;
			int nHour = 0;
			int nMinute = 0;
			int nSecond = 0;
			int nFrame = 0;

			// Short strings are padded on the left: ":23" gains a leading "0" and a string whose
			// second character is ':' gains "0", so a missing hour reads as zero.
			if (c.Length < 2)
				throw new System.Exception();

			String strTemp;
			strTemp = c;

			//Minus or Plus..
			if (strTemp[0] == '+')
			{
				// A leading sign is stripped here and remembered; the store step below depends on
				// it.
				nSignFlag = 1;
				strTemp = strTemp.Remove(0, 1);
			}

			if (strTemp[0] == '-')
			{
				nSignFlag = -1;
				strTemp = strTemp.Remove(0, 1);
			}

			//First time 0,1 not exist
			//"Sample) TC = abc:de:fg..
			if (strTemp[0] == ':')
			{
				strTemp = "0" + strTemp;
			}

			//Second time 0,1 not exist
			if (strTemp[1] == ':')
			{
				strTemp = "0" + strTemp;
			}

			//Hour                                         
			try
			{
				// Example: "1:02:03:04" has ':' at index 1, so it has become "01:02:03:04" and the
				// hour reads 1.
				nHour = (int)Convert.ToInt32(strTemp.Substring(0, 2));
			}
			catch (System.Exception)
			{
				throw new System.Exception();
			}

			//0,1 not exist
			if (strTemp.Substring(2, 2) == ":T")
			{
				strTemp = strTemp.Insert(3, ":");
			}

			// A single-digit field shows up as colons two characters apart; inserting '0' here
			// shifts the rest so the minute is read at positions 3 to 4.
			if (strTemp[2] == ':' && strTemp[4] == ':')
			{
				strTemp = strTemp.Insert(3, "0");
			}

			//Minute                                       
			try
			{
				// Example: "01:2:03:04" has become "01:02:03:04" above, so the minute reads 2.
				nMinute = (int)Convert.ToInt32(strTemp.Substring(3, 2));
			}
			catch (System.Exception)
			{
				throw new System.Exception();
			}

			//0,1 not exist
			if (strTemp.Substring(5, 2) == ":T" ||
				strTemp.Substring(5, 2) == ":X")
			{
				strTemp = strTemp.Insert(5, ":");
			}

			//Nodrop mode                                  
			if (strTemp[5] == ':')           //Ex) 00:00:
			{
				if (strTemp[7] == ':' ||   //Ex) 00:00::  or Ex)00:00:;
			strTemp[7] == ';')
				{
					strTemp = strTemp.Insert(6, "0");
				}
			}

			//Drop mode                                    
			if (IsDropMode() && strTemp[8] == ':')
			{
				// In drop modes the separator at index 8 is replaced by ';'; the frame is read
				// from index 9 either way.
				strTemp = strTemp.Remove(8, 1).Insert(8, ";");
			}

			//Second                                       
			try
			{
				nSecond = (int)Convert.ToInt32(strTemp.Substring(6, 2));
			}
			catch (System.Exception)
			{
				throw new System.Exception();
			}
			// TC_Rate_120 and TC_Rate_250 carry three frame digits, read from indexes 9 to 11;
			// other modes read two, from 9 to 10, so "01:02:03:04" gives frame 4.
			if (m_enFrameMode == TCFrameMode.TC_Rate_120 || m_enFrameMode == TCFrameMode.TC_Rate_250)
			{
				if (strTemp.Length == 10)
				{
					strTemp = strTemp.Insert(9, ":");
				}
				if (strTemp.Length == 11)
				{
					strTemp = strTemp.Insert(9, ";");
				}
				try
				{
					nFrame = (int)Convert.ToInt32(strTemp.Substring(9, 3));
				}
				catch (System.Exception)
				{
					throw new System.Exception();
				}
			}
			else
			{
				if (strTemp.Length == 10)
				{
					strTemp = strTemp.Insert(9, ";");
				}
				try
				{
					nFrame = (int)Convert.ToInt32(strTemp.Substring(9, 2));
				}
				catch (System.Exception)
				{
					throw new System.Exception();
				}
			}
			//TC Data Input                                
			if (nSignFlag <= 0 && nSignFlag >= 0)
			{
				m_nHour = nHour;
				m_nMinute = nMinute;
				m_nSecond = nSecond;
				m_nFrame = nFrame;
			}

			// The fields were written directly, without the range checks of the property setters,
			// so this rebuilds the clock from whatever was parsed.
			TimeCodeToSystemClock();
			return true;
		}

		public static ConvertTime Sub(ConvertTime lhs, ConvertTime rhs)
		{
			// Modes must match; rhs is subtracted as its tick count.
			if (lhs.GetFrameMode() != rhs.GetFrameMode())
				throw new System.Exception();

			return Sub(lhs, rhs.SystemTimeClock);
		}

		public static ConvertTime Sub(ConvertTime lhs, uint nSysTimeClk)
		{
			// Returns a new instance; subtracting more ticks than lhs holds throws instead of
			// wrapping the unsigned result.
			ConvertTime t = new ConvertTime(lhs.GetFrameMode());
			//Negative Value
			if (nSysTimeClk > lhs.SystemTimeClock)
				throw new System.Exception();
			uint systemtimeclock = lhs.SystemTimeClock - nSysTimeClk;
			t.SystemTimeClock = systemtimeclock;
			return t;
		}
		public static ConvertTime SubTotalFrame(ConvertTime lhs, int nTotalFrame)
		{
			ConvertTime t = new ConvertTime(lhs.GetFrameMode());
			// The second test catches a negative nTotalFrame, which would give a result above lhs;
			// a result below zero also throws.
			int nTotalFrm = lhs.TotalFrame - nTotalFrame;
			//Negative Value
			if (nTotalFrm < 0 || nTotalFrm > lhs.TotalFrame)
				throw new System.Exception();
			t.TotalFrame = nTotalFrm;
			return t;
		}

		//TC Data Set                         
		private bool SystemClockToTimeCode()
		{
			// Splits the clock into fields: it undoes the actual-time scaling, puts back the
			// skipped drop-frame labels, then divides by the ticks in an hour, a minute and a
			// second; the remainder times frames per second over 45,000 is the frame. At 30 frames
			// per second, 2,751,000 ticks is 1 minute, 1 second and 6,000 ticks left over, which
			// is frame 4.
			int FrameMaxValue = GetFrameMaxValue() + 1;

			// Ticks per second; nHourTempValue holds ticks per minute (2,700,000) and
			// nDayTempValue ticks per hour (162,000,000).
			int nCalTemp = 45000;
			int nHourTempValue = (60 * nCalTemp);
			int nDayTempValue = (60 * nHourTempValue);

			int nHour = 0, nMinute = 0, nSecond = 0, nFrame = 0;

			//Actual Mode clock/sec      
			uint nSysClockTemp = m_nSystemTimeClock;

			//Actual Time Setting        
			if (IsActualTime())
			{
				//nActualTimeValue 초기화
				uint nActualTimeValue = 0;
				//PTS Base Clock에 관한 값
				uint nPtsTemp = (uint)m_nPtsBaseClock * 300;

				// With the default base clock nPtsTemp is 27,000,000, so in TC_Rate_29_97_Actual
				// the clock is scaled by 900,000 / 900,900, which is 1000/1001: 900,900 ticks
				// become 900,000.
				switch (m_enFrameMode)
				{
					case TCFrameMode.TC_Rate_23_976_Actual:
						nActualTimeValue = 1126125;
						// The product is computed in ulong, so a large clock value does not wrap
						// before the division.
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * (nPtsTemp / 24)) / nActualTimeValue);
						break;
					case TCFrameMode.TC_Rate_29_97_Actual:
						nActualTimeValue = 900900;
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * (nPtsTemp / 30)) / nActualTimeValue);
						break;
					case TCFrameMode.TC_Rate_59_94_Actual:
						nActualTimeValue = 450450;
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * (nPtsTemp / 60)) / nActualTimeValue);
						break;
					default:
						break;
				}
			}

			//Drop frame 처리
			if (IsDropMode())
			{
				//1 minute에 대한 showing frame 계산
				int nMaxFrame = (int)(nSysClockTemp / (nDayTempValue - 108 * nCalTemp / 30));
				int nDifFrame = 1;
				if (m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
					nDifFrame = 2;
				// An hour of shown frames is 108 labels (216 at 59.94) short of a full hour, 108 *
				// 1500 ticks at either rate. The labels skipped in the whole hours are put back
				// before the hour is split off, undoing the subtraction in TimeCodeToSystemClock.
				nSysClockTemp += (uint)(nMaxFrame * 108 * nDifFrame * nCalTemp / FrameMaxValue);
			}

			//Hour 생성
			nHour = (int)(nSysClockTemp / nDayTempValue);
			// The remainder is the position inside the hour.
			nSysClockTemp = (uint)(nSysClockTemp % nDayTempValue);
			if (IsDropMode())
			{
				//1 minute에 대한 showing frame 계산
				int n10MinTempValue = 10 * nHourTempValue - 18 * nCalTemp / 30;
				int nMaxFrame10M = (int)(nSysClockTemp / n10MinTempValue) * 10 + ((int)(nSysClockTemp % n10MinTempValue) - 2 * nCalTemp / 30) / (nHourTempValue - 2 * nCalTemp / 30);
				int nDifFrame10M = 1;
				if (m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
					nDifFrame10M = 2;

				// Within the hour, ten minutes of shown frames are 18 labels short and a minute 2
				// short (36 and 4 at 59.94, the same ticks at either rate), which gives the minute;
				// the "- 2" keeps the first 2 frames of each ten minutes in its first minute. The
				// 2 labels per minute skipped before it, none at every tenth minute, are put back,
				// matching 2 * (Minute - Minute / 10) in the forward conversion.
				nSysClockTemp += (uint)((2 * (nMaxFrame10M - nMaxFrame10M / 10) * nDifFrame10M) * nCalTemp / FrameMaxValue);
			}

			//Minute 생성
			nMinute = (int)(nSysClockTemp / nHourTempValue);
			// From here drop and non-drop modes share the same plain division, because the skipped
			// labels have been put back.
			nSysClockTemp = (uint)(nSysClockTemp % nHourTempValue);

			//Second 생성
			nSecond = (int)(nSysClockTemp / nCalTemp);
			nSysClockTemp = (uint)(nSysClockTemp % nCalTemp);

			//Frame 생성
			nFrame = (int)(nSysClockTemp * FrameMaxValue / nCalTemp);

			// Every field is checked before any is stored, so a value out of range throws and the
			// previous fields stay.
			if (nHour < 0 || nHour > 23)
				throw new System.Exception();
			if (nMinute < 0 || nMinute > 59)
				throw new System.Exception();
			if (nSecond < 0 || nSecond > 59)
				throw new System.Exception();
			if (nFrame < 0 || nFrame > FrameMaxValue)
				throw new System.Exception();

			//최종 Check 결과 이상이 없으면 실제로 적용
			m_nHour = nHour; m_nMinute = nMinute; m_nSecond = nSecond; m_nFrame = nFrame;
			return true;
		}

		private bool TimeCodeToSystemClock()
		{
			// Builds the clock from the fields: whole seconds times 45,000, plus a step of 45,000
			// / frames-per-second ticks for each frame; it then removes the skipped drop-frame
			// labels and, for actual-time modes, stretches the result by 1001/1000. At 30 frames
			// per second, 00:01:01:04 is 2,700,000 + 45,000 + 4 * 1,500 = 2,751,000.
			int Hour = m_nHour;
			int Minute = m_nMinute;
			int Second = m_nSecond;
			int Frame = m_nFrame;
			int FrameMaxValue = GetFrameMaxValue() + 1;
			uint nSysClockTemp = (uint)(Hour * 3600 * 45000);
			nSysClockTemp += (uint)(Minute * 60 * 45000);
			nSysClockTemp += (uint)(Second * 45000);
			// The step is divided first, so the frame adds an exact multiple of it, which matches
			// the rounding in the SystemTimeClock setter.
			nSysClockTemp += (uint)(45000 / FrameMaxValue * Frame);

			//Drop mode시
			if (IsDropMode())
			{
				// Drop mode takes out the frame labels skipped before this one, so the clock counts
				// only shown frames: 108 per hour plus 2 per started minute except every tenth
				// minute; at 01:13 that is 108 + (13 - 1)*2 = 132 frames, doubled for 59.94.
				int n10Min = Hour * 108 + (Minute - Minute / 10) * 2;

				if (this.m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
					n10Min *= 2;

				nSysClockTemp -= (uint)((45000 / FrameMaxValue * n10Min));
			}

			if (IsActualTime())
			{
				uint nActualTimeValue = 0;
				uint nPts = (uint)m_nPtsBaseClock * 300;
				// This reverses the scaling in SystemClockToTimeCode, stretching nominal time by
				// 1001/1000; it multiplies in ulong as well, so large values do not wrap.
				switch (m_enFrameMode)
				{
					case TCFrameMode.TC_Rate_23_976_Actual:
						nActualTimeValue = 1126125;
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * nActualTimeValue) / (nPts / 24));
						break;
					// Example: 900,000 nominal ticks become 900,000 * 900,900 / 900,000 = 900,900.
					case TCFrameMode.TC_Rate_29_97_Actual:
						nActualTimeValue = 900900;
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * nActualTimeValue) / (nPts / 30));
						break;
					case TCFrameMode.TC_Rate_59_94_Actual:
						nActualTimeValue = 450450;
						nSysClockTemp = (uint)(((ulong)nSysClockTemp * nActualTimeValue) / (nPts / 60));
						break;
					default:
						break;
				}
			}
			// Only the clock is written and the fields stay as given, so this must run after every
			// direct change to a field.
			m_nSystemTimeClock = nSysClockTemp;

			return true;
		}

		public int Frame
		{
			get { return m_nFrame; }
			set
			{
				// The range is 0 to GetFrameMaxValue(); like the other field setters, this
				// rebuilds the clock at once.
				int nFrameMaxValue = GetFrameMaxValue();
				if (value < 0 || value > nFrameMaxValue)
					throw new System.Exception();
				m_nFrame = value;
				TimeCodeToSystemClock();
			}
		}

		public int Hour
		{
			get { return m_nHour; }
			set
			{
				if (value < 0 || value > 23)
					throw new System.Exception();
				m_nHour = value;
				TimeCodeToSystemClock();
			}
		}

		public int Minute
		{
			get { return m_nMinute; }
			set
			{
				if (value < 0 || value > 59)
					throw new System.Exception();
				m_nMinute = value;
				TimeCodeToSystemClock();
			}
		}

		// PTS값을 리턴
		public ulong PTS
		{
			get
			{
				// Each branch picks a frame step in units 300 times finer than the result;
				// 1,126,125 and 900,900 are 1001/1000 of 1,125,000 and 900,000. Modes not listed,
				// such as TC_Rate_120 and TC_Rate_250, give a PTS of 0.
				ulong nPtsClk = 0;
				if (m_enFrameMode == TCFrameMode.TC_Rate_23_976_Actual)
				{
					nPtsClk = 1126125;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_23_976)
				{
					nPtsClk = 1126125;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_24)
				{
					nPtsClk = 1125000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_25)
				{
					nPtsClk = 1080000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97_Actual)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_30)
				{
					nPtsClk = 900000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_50)
				{
					nPtsClk = 540000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94_Actual)
				{
					nPtsClk = 450450;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94)
				{
					nPtsClk = 450450;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_60)
				{
					nPtsClk = 450000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97DF)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
				{
					nPtsClk = 450450;
				}
				else
				{
					return 0;
				}
				int FrameMaxValues = GetFrameMaxValue() + 1;
				// Works from the fields alone, not from the clock: seconds times frames per
				// second, plus the frame, times the step, divided by 300. If a mode has step
				// 900,000 and a largest frame of 29, then 00:00:01:00 gives 900,000 * 30 / 300 =
				// 90,000.
				ulong PTS = (ulong)((long)nPtsClk * FrameMaxValues * ((3600 * m_nHour) + (60 * m_nMinute) + (m_nSecond)) + ((long)nPtsClk * m_nFrame)) / (300);
				return PTS;
			}

			set
			{
				ulong nPtsClk = 0;
				if (m_enFrameMode == TCFrameMode.TC_Rate_23_976_Actual)
				{
					nPtsClk = 1126125;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_23_976)
				{
					nPtsClk = 1126125;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_24)
				{
					nPtsClk = 1125000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_25)
				{
					nPtsClk = 1080000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97_Actual)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_30)
				{
					nPtsClk = 900000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_50)
				{
					nPtsClk = 540000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94_Actual)
				{
					nPtsClk = 450450;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94)
				{
					nPtsClk = 450450;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_60)
				{
					nPtsClk = 450000;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_29_97DF)
				{
					nPtsClk = 900900;
				}
				else if (m_enFrameMode == TCFrameMode.TC_Rate_59_94DF)
				{
					nPtsClk = 450450;
				}
				else
				{
					return;
				}

				int FrameMaxValues = GetFrameMaxValue() + 1;
				// value * 300 / step, rounded up, is a frame count that is split into fields by
				// frames per second. With step 900,000 at 30 frames per second, 90,001 gives
				// 27,000,300, which is 30 frames with 300 left over, rounded up to 31 frames, that
				// is 00:00:01:01. The fields are written directly, without range checks.
				ulong temp = (ulong)value * 300;
				ulong temp2 = 0;

				if (temp % nPtsClk != 0)
					temp2 = 1;

				temp /= nPtsClk;
				temp += temp2;

				m_nHour = (int)((long)(temp) / (FrameMaxValues * 3600)); temp -= (ulong)m_nHour * (ulong)FrameMaxValues * 3600;
				m_nMinute = (int)((long)(temp) / (FrameMaxValues * 60)); temp -= (ulong)m_nMinute * (ulong)FrameMaxValues * 60;
				m_nSecond = (int)((long)(temp) / (FrameMaxValues)); temp -= (ulong)m_nSecond * (ulong)FrameMaxValues;
				m_nFrame = (int)temp;

				TimeCodeToSystemClock();
			}
		}

		public int PTSBaseClockDiv300
		{
			// Reads and writes m_nPtsBaseClock as is; it changes PTSClock and the actual-time
			// scaling, not the stored clock.
			get { return (int)m_nPtsBaseClock; }
			set { m_nPtsBaseClock = (ulong)value; }
		}

		public ulong PTSClock
		{
			// With the default base clock PTSClock is twice SystemTimeClock. The setter halves the
			// value, drops any half tick, and then goes through the SystemTimeClock setter, which
			// wraps and snaps it.
			get { return (ulong)(SystemTimeClock * m_nPtsBaseClock / 45000); }

			set { SystemTimeClock = (uint)(value * 45000 / m_nPtsBaseClock); }
		}

		public int Second
		{
			get { return m_nSecond; }
			set
			{
				if (value < 0 || value > 59)
					throw new System.Exception();
				m_nSecond = value;
				TimeCodeToSystemClock();
			}
		}

		public String StringTimeCode
		{
			get
			{
				// Gives HH:MM:SS, then ';' in drop modes or ':' otherwise, then two frame digits,
				// as in 01:02:03;04; TC_Rate_120 and TC_Rate_250 always use ':' and three frame
				// digits.
				char cSeparator = ':';
				if (IsDropMode())
					cSeparator = ';';
				string temp = string.Format("{0:00}:{1:00}:{2:00}", m_nHour, m_nMinute, m_nSecond);
				if (m_enFrameMode == TCFrameMode.TC_Rate_120 || m_enFrameMode == TCFrameMode.TC_Rate_250)
				{
					return temp + string.Format(":{0:000}", m_nFrame);
				}
				else
				{
					return temp + cSeparator.ToString() + string.Format("{0:00}", m_nFrame);
				}
			}

			// Parses through SetStringTimeCode; its true result is discarded, and failures throw.
			set { SetStringTimeCode(value); }
		}

		public uint SystemTimeClock
		{
			get
			{
				return m_nSystemTimeClock;
			}
			set
			{
				// The cap is 23:59:59 plus the largest frame, built with the same step as
				// TimeCodeToSystemClock; at 30 frames per second it is 3,887,998,500 ticks.
				uint nSysClockMax = 23u * 3600u * 45000u;
				nSysClockMax += 59u * 60u * 45000u;
				nSysClockMax += 59 * 45000;
				int FrameMaxValue = GetFrameMaxValue();
				nSysClockMax += (uint)(45000 / (FrameMaxValue + 1) * FrameMaxValue);

				// Larger values are reduced by the cap itself, not by the cap plus one, so cap + 1
				// becomes 1 tick.
				while (value > nSysClockMax)
					value -= nSysClockMax;

				if (IsActualTime() == false)
				{
					// Values in non-actual modes are rounded down to the frame step, so at 30
					// frames per second 3,001 becomes 3,000; values in actual-time modes are
					// stored unrounded.
					value -= (value % (uint)(45000 / (FrameMaxValue + 1)));
				}

				m_nSystemTimeClock = value;
				// The fields are derived only after the clock is stored.
				SystemClockToTimeCode();
			}
		}

		public int TotalFrame
		{
			get
			{
				// Counts frames as ticks times frames per second over 45,000, using long before
				// the division: 67,500 ticks at 30 frames per second is 45 frames. In drop modes
				// the clock counts only shown frames, so this count does too.
				int iFrameMaxValue = GetFrameMaxValue() + 1;
				int nTotalFrame = (int)((long)m_nSystemTimeClock * iFrameMaxValue / 45000);
				return nTotalFrame;
			}
			set
			{
				int iFrameMaxValue = GetFrameMaxValue() + 1;
				// The reverse of the getter, so 45 frames at 30 frames per second is 67,500 ticks;
				// the SystemTimeClock setter then wraps, snaps and derives the fields.
				SystemTimeClock = (uint)(value * 45000L / iFrameMaxValue);
			}
		}
	}
}
