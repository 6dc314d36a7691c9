using System;
using Muxer.Utils;

namespace Muxer.TransportStream
{
	/// <summary>Описывает адаптационное поле пакета транспортного потока.</summary>
	public class adaptation_field : Transport_stream_member
	{
		/// <summary>Длина заполняемого пространства в адаптационном поле.</summary>
		private byte length;

		/// <summary>Признак наличия опорного времени.</summary>
		private bool PCR_present;
		/// <summary>Базовая часть опорного времени.</summary>
		private Int64 program_clock_reference_base;
		/// <summary>Расширение опорного времени.</summary>
		private Int64 program_clock_reference_extension;

		/// <summary>Конструктор для адаптационного поля, в котором нет опорного времени.</summary>
		/// <param name="length">Длина заполняемого пространства в адаптационном поле.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public adaptation_field(byte length)
		{
			this.length = length;
		}

		/// <summary>Конструктор для адаптационного поля, в котором есть опорное время.</summary>
		/// <param name="length">Длина заполняемого пространства в адаптационном поле.</param>
		/// <param name="program_clock_reference">Опорное время.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public adaptation_field(byte length, Int64 program_clock_reference)
		{
			this.length = length;
			PCR_present = true;
			// The 27 MHz clock is split into a 90 kHz base and a remainder of 0..299. For example,
			// 301 gives a base of 1 and an extension of 1.
			program_clock_reference_base = program_clock_reference / 300;
			program_clock_reference_extension = program_clock_reference % 300;
		}

		/// <summary>Записывает адаптационное поле в битовый поток.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override uint WriteToBitstream(MyBitWriter bw)
		{
			base.SaveBwLength(bw);
			int startPos = bw.Length;
			// The length byte is reserved first and filled in by WriteSize once the field's
			// contents are written.
			bw.ReserveSize("adaptation_field_length", 1);
			// For a length of 0 or 1, only the length byte is written, with no flags byte or
			// stuffing.
			if (this.length > 1)
			{
				bw.SetBits(0, 3);										// discontinuity_indicator, random_access_indicator, elementary_stream_priority_indicator
				bw.SetBits(PCR_present ? 1 : 0, 1);						// PCR_flag
				bw.SetBits(0, 4);										// остальные флаги
				if (PCR_present)
				{
					bw.SetBits(program_clock_reference_base, 33);
					// The 6 bits between the base and the extension are written as all ones.
					bw.SetBits(255, 6);
					bw.SetBits(program_clock_reference_extension, 9);
				}
				// The rest of the declared length is filled with 0xFF stuffing, counted from the
				// start of the length byte.
				int ilength = this.length - (bw.Length - startPos);
				bw.FillByByte(255, ilength);
			}
			bw.WriteSize("adaptation_field_length");
			return base.GetBwLengthDifferents(bw);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override uint WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
		{
			// This overload writes nothing and reports a size of 0.
			return 0;
		}

	}
}
