/*
 * A masked text box that shows a time as HH:MM:SS:FF, two digits each for hours, minutes, seconds
 * and frames, with an optional sign character in front when IsSigned is on. Setting Time turns a
 * 90 kHz tick count into text through Utils.PTStoFrameStr. Reading Time parses the text back,
 * clamps each field, rewrites the text with TextToTime and converts it through
 * Utils.FrameStrToPTS. FrameRate is the frame mode number that Utils maps to frames per second.
 */
namespace DLStreamLib
{
	#region Using

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.CompilerServices;

	#endregion

	#region TimeEdit [class]
	#region [DesignTimeVisible(true)]	-> class visible from ToolBox IDE
	[DesignTimeVisible(true)]
	#endregion
	#region Class [TimeEdit]
	// time edit control
	public class TimeEdit : MaskedTextBox
	{
		#region Public Members

		// sign for offset
		public Boolean		SignMinus = false;

		// frame rate mode
		public Int32		FrameRate = 1;

		#endregion

		#region Private Members

		// use sign in time at the beginning
		private Boolean 	m_SignInTime;

		// time parameters
		private Int32		m_Hours;
		private Int32		m_Minutes;
		private Int32		m_Seconds;
		private Int32		m_MSeconds;
		private Int64		m_Time = 0;

		#endregion

		#region TimeEdit::TimeEdit(IsContainer)	constructor	[public method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor
		public TimeEdit(System.ComponentModel.IContainer container)
		{
			InitializeComponent();
			container.Add(this);
		}
		#endregion

		#region TimeEdit::TimeEdit() constructor	[public method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// constructor
		public TimeEdit() 
		{
			InitializeComponent();
		}
		#endregion

		#region TimeEdit::IsSigned	public property	[public virtual property]
		// use sign in time
		public Boolean IsSigned
		{
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			get
			{
				return m_SignInTime;
			}
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			set
			{
				m_SignInTime = value;
				if (value == true)
				{
					// In a MaskedTextBox mask, 'C' is an optional slot for any non-control
					// character and holds the sign here; each '0' requires a digit.
					Mask = "C00:00:00:00";
				}
				else
				{
					Mask = "00:00:00:00";
				}
			}
		}
		#endregion

		#region TimeEdit::InitializeComponent [private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// initialization
		private void InitializeComponent()
		{
			Mask = "00:00:00:00";
			m_SignInTime = false;
		}
		#endregion // initializeComponent
		
		#region TimeEdit::TextToTime [private method]
		#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
		[MethodImpl(MethodImplOptions.NoInlining)]
		#endregion
		// parameters -> text
		private void TextToTime()
		{
			// Rebuilds Text from the four stored fields; in signed mode a '-' or a space goes in
			// front, so the digits stay at the positions the signed mask expects.
			String signStr = "";
		
			if (m_SignInTime == true)
			{
				signStr = m_Hours.ToString("00") + ":" + m_Minutes.ToString("00") + ":" + m_Seconds.ToString("00") + ":" + m_MSeconds.ToString("00"); 

				if (SignMinus == true)
					signStr = "-" + signStr;
				else
					signStr = " " + signStr;
			}
			else
			{
				signStr = m_Hours.ToString("00") + ":" + m_Minutes.ToString("00") + ":" + m_Seconds.ToString("00") + ":" + m_MSeconds.ToString("00"); 
			}
			
			this.Text = signStr;
		}
		#endregion

		#region Time [public property] (get ? return Int64 : SetValue Int64)
		#region Time::get
		// get time value
		public Int64 Time
		{
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			get
			{
				// Pads with '0' up to the mask length so the fixed-position Substring calls below
				// stay in range.
				for (Int32 i = Text.Length; i < Mask.Length; i++)
				{
					Text = Text + "0";
				}

				String t = "";
				for (Int32 i = 0; i < Mask.Length; i++)
				{
					// Blank positions become '0', including a space in the sign slot, which then
					// reads as positive.
					if (Text[i] == ' ')
					{
						t += "0";
					}
					else
					{
						t += Text[i].ToString();
					}
				}
				
				Text = t;
				Int32 FrameFpS = Utils.GetFpS(FrameRate);
				
				if (IsSigned == true)
				{
					// In the signed layout the sign is at 0 and the fields start at 1, 4, 7 and
					// 10.
					String sign = Text.Substring(0, 1);
					SignMinus = (sign == "-");
					m_Hours 	= Int32.Parse(Text.Substring(1, 2));
					m_Minutes	= Int32.Parse(Text.Substring(4, 2));
					m_Seconds 	= Int32.Parse(Text.Substring(7, 2));
					m_MSeconds	= Int32.Parse(Text.Substring(10, 2));

					// Clamps out-of-range input; e.g. at mode 3 (25 fps) a frame entry of 30
					// becomes 24, and minutes of 75 become 59.
					if (m_Hours > 19)
						m_Hours = 19;

					if (m_Minutes > 59)
						m_Minutes = 59;

					if (m_Seconds > 59)
						m_Seconds = 59;

					if (m_MSeconds >= FrameFpS)
						m_MSeconds = FrameFpS-1;

					// Writes the clamped fields back so the box shows the value that was
					// converted.
					TextToTime();

					// Built without the sign because FrameStrToPTS reads fields at 0, 3, 6 and 9;
					// the sign is applied afterwards by negating the result.
					String time = m_Hours.ToString("00") + ":" + m_Minutes.ToString("00") + ":" + m_Seconds.ToString("00") + ":" + m_MSeconds.ToString("00");

					m_Time 		= Utils.FrameStrToPTS(time, FrameRate);

					if (sign == "-")
					{
						m_Time = -1 * m_Time;
					}
				}
				else
				{
					// The unsigned layout already matches the positions FrameStrToPTS reads, so
					// Text is passed to it directly below.
					m_Hours = Int32.Parse(Text.Substring(0, 2));
					m_Minutes = Int32.Parse(Text.Substring(3, 2));
					m_Seconds = Int32.Parse(Text.Substring(6, 2));
					m_MSeconds = Int32.Parse(Text.Substring(9, 2));

					if (m_Hours > 19)
						m_Hours = 19;

					if (m_Minutes > 59)
						m_Minutes = 59;

					if (m_Seconds > 59)
						m_Seconds = 59;

					if (m_MSeconds >= FrameFpS)
						m_MSeconds = FrameFpS-1;

					TextToTime();
					m_Time = Utils.FrameStrToPTS(Text, FrameRate);
				}

				return m_Time;
			}	
		#endregion
			
		#region Time::Set(Int64 Value)
			#region [MethodImpl(MethodImplOptions.NoInlining)]	-> do not inline this method, cos optimizing will be unnecessary (overhead)
			[MethodImpl(MethodImplOptions.NoInlining)]
			#endregion
			// set time value
			set
			{
				m_Time = value;

				if (m_Time < 0)
				{
					SignMinus = true;
				}
				else
				{
					SignMinus = false;
				}

				// E.g. -133200 at mode 3 shows "-00:00:01:12" when signed; unsigned it shows
				// "00:00:01:12", because PTStoMSec drops the sign.
				if (IsSigned == true)
				{
					if (SignMinus == true)
					{
						Text = "-" + Utils.PTStoFrameStr(-1 * m_Time, FrameRate);
					}
					else
					{
						Text = " " + Utils.PTStoFrameStr(m_Time, FrameRate);
					}
				}
				else
				{
					Text = Utils.PTStoFrameStr(m_Time, FrameRate);
				}

				// Negative values are shown in the menu highlight colour and all others in the
				// info text colour.
				if (m_Time < 0)
				{
					ForeColor = SystemColors.MenuHighlight;
				}
				else
				{
					ForeColor = SystemColors.InfoText;
				}
			}
		}
		#endregion
		#endregion // Time
	}
	#endregion
	#endregion // TimeEdit [class]
	
}
