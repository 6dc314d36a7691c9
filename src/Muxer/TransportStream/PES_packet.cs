/*
 * Builds the header of an MPEG-2 PES packet and writes it through a MyBitWriter. The constructor
 * sets every field once. Either WriteToBitstream overload then emits, in this order, the start
 * code, the stream id, the length slot, two flag bytes, a PTS (and a DTS when asked), and an
 * optional extension. It then patches the header-length slot and, where reserved, the
 * packet-length slot. Both overloads write identical bits; only the second can leave the
 * packet-length slot unpatched.
 */
using Muxer.Utils;

namespace Muxer.TransportStream
{
	/// <summary>Описывает PES-заголовок.</summary>
	public class PES_packet : Transport_stream_member
	{
		// Флаги
		private byte			stream_id;
		private uint			PTS;
		private uint			DTS;
		/// <summary>
		/// True writes both PTS and DTS; false writes the PTS alone.
		/// </summary>
		private bool			PTS_DTS_present;
		/// <summary>Длина PES-пакета (0 - не задается).</summary>
		private int				PES_packet_length;

		/// <summary>
		/// Holds 0 or 1, derived from the extension byte in the constructor, and written as a
		/// single bit.
		/// </summary>
		private byte			PES_extension_flag;
		/// <summary>Если PES_extension_flag задан, то есть еще один допустимый байтик.</summary>
		private byte			PES_extension_data;

		/// <summary>Конструктор для PES-заголовка.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PES_packet(byte stream_id, uint PTS, uint DTS, bool needDTS, int additionalSize, byte extension_byte)
		{
			this.stream_id = stream_id;
			this.PTS = PTS;
			this.DTS = DTS;
			// needDTS alone decides whether a DTS follows the PTS; the PTS is written in both
			// cases.
			PTS_DTS_present = needDTS;

			// Zero makes the written length field zero; any other value is handed to WriteSize at
			// the end of writing.
			this.PES_packet_length = additionalSize;

			// An extension byte of 0 gives the same flag as no extension, so a zero extension byte
			// is never written.
			PES_extension_flag = (byte) ((extension_byte > 0) ? 1 : 0);
			PES_extension_data = extension_byte;
		}

		/// <summary>Записывает PES-заголовок в битовый поток.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override uint WriteToBitstream(MyBitWriter bw)
		{
			base.SaveBwLength(bw);

			// Стартовый код префикса 
			bw.SetBits(0x000001, 24);

			bw.SetBits(stream_id, 8);

			// Место под PES_packet_length резервируется для последующего заполнения
			if (PES_packet_length == 0) {
				// Zero is written directly as 16 zero bits and nothing is reserved, so the later
				// WriteSize for this slot is skipped.
				bw.SetBits(0, 16);
			}
			else {
				bw.ReserveSize("2_bytes_of_fuckin_muxrate", 2);
			}

			// Together with the constant bits below, this first flag byte always comes out as
			// 0x84.
			bw.SetBits(0x2, 2);     // '10'
			bw.SetBits(0, 3);						// PES_scrambling_control, PES_priority
			bw.SetBits(1, 1);						// data_alignment_indicator
			bw.SetBits(0, 2);						// copyright, original_or_copy
			// The second flag byte is 0x80 for PTS only or 0xC0 with DTS, plus 1 when the
			// extension flag is set.
			bw.SetBits(PTS_DTS_present ? 3 : 2, 2);	// PTS_DTS_flags
			bw.SetBits(0, 5);						// ESCR, ES_rate, DSM_trick_mode, additional_copy_info, PES_CRC
			bw.SetBits(PES_extension_flag, 1);		// PES_extension_flag

			// PES_header_data_length
			bw.ReserveSize("for_pes_header", 1);

            // PTS is split into 3, 15 and 15 bits behind the prefix 0010, with a marker 1 after
            // each part: 40 bits or 5 bytes. For PTS 90000 the parts are 0, 2 and 24464. Because
            // PTS is a uint, the top bit of the 3-bit part is always 0.
            if (!(PTS_DTS_present))
			{
                bw.SetBits(0x2, 4);
				bw.SetBits((PTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
                bw.SetBits((PTS >> 15) & 0x7fff, 15);
                bw.SetBits(0x1, 1);
                bw.SetBits((PTS) & 0x7fff, 15);
                bw.SetBits(0x1, 1);
			}
			else
			{
				// Prefix 0011 marks a PTS that a DTS follows; the DTS gets prefix 0001 and the
				// same split, 10 bytes in all.
				bw.SetBits(0x3, 4);
				bw.SetBits((PTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
				bw.SetBits((PTS >> 15) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits((PTS) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits(0x1, 4);
				bw.SetBits((DTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
				bw.SetBits((DTS >> 15) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits((DTS) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
			}

			// Adds 16 fixed bits and the extension byte, three more bytes that the header data
			// length then includes.
			if (PES_extension_flag == 1)
			{
				bw.SetBits(0x181, 16);
				bw.SetBits(PES_extension_data, 8);
			}


			// Записываем длину заголовка
			bw.WriteSize("for_pes_header");

			// Записываем реальный размер пакета
			if (PES_packet_length != 0)
				bw.WriteSize("2_bytes_of_fuckin_muxrate", this.PES_packet_length);
	

			// The result comes from the base class, measured against the writer state that
			// SaveBwLength recorded at the start.
			return base.GetBwLengthDifferents(bw);
		}


		/// <summary>Записывает PES-заголовок в битовый поток.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override uint WriteToBitstream(MyBitWriter bw, bool ignore_PES_packet_length)
		{
			// Same bit layout as the other overload, line for line, so any change to the layout
			// must be made in both.
			base.SaveBwLength(bw);

			// Стартовый код префикса 
			bw.SetBits(0x000001, 24);

			bw.SetBits(stream_id, 8);

			// Место под PES_packet_length резервируется для последующего заполнения
			if (PES_packet_length == 0) {
				bw.SetBits(0, 16);
			}
			else {
				bw.ReserveSize("2_bytes_of_fuckin_muxrate", 2);
			}

			bw.SetBits(0x2, 2);     // '10'
			bw.SetBits(0, 3);						// PES_scrambling_control, PES_priority
			bw.SetBits(1, 1);						// data_alignment_indicator
			bw.SetBits(0, 2);						// copyright, original_or_copy
			bw.SetBits(PTS_DTS_present ? 3 : 2, 2);	// PTS_DTS_flags
			bw.SetBits(0, 5);						// ESCR, ES_rate, DSM_trick_mode, additional_copy_info, PES_CRC
			bw.SetBits(PES_extension_flag, 1);		// PES_extension_flag

			// PES_header_data_length
			bw.ReserveSize("for_pes_header", 1);

            if (!(PTS_DTS_present))
			{
                bw.SetBits(0x2, 4);
				bw.SetBits((PTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
                bw.SetBits((PTS >> 15) & 0x7fff, 15);
                bw.SetBits(0x1, 1);
                bw.SetBits((PTS) & 0x7fff, 15);
                bw.SetBits(0x1, 1);
			}
			else
			{
				bw.SetBits(0x3, 4);
				bw.SetBits((PTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
				bw.SetBits((PTS >> 15) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits((PTS) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits(0x1, 4);
				bw.SetBits((DTS >> 30) & 0x7, 3);
				bw.SetBits(0x1, 1);
				bw.SetBits((DTS >> 15) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
				bw.SetBits((DTS) & 0x7fff, 15);
				bw.SetBits(0x1, 1);
			}

			if (PES_extension_flag == 1)
			{
				bw.SetBits(0x181, 16);
				bw.SetBits(PES_extension_data, 8);
			}


			// Записываем длину заголовка
			bw.WriteSize("for_pes_header");

			// Записываем реальный размер пакета
            if (!ignore_PES_packet_length)
            {
                // When ignore_PES_packet_length is true, the two bytes reserved for a non-zero
                // length are never passed to WriteSize here.
                if (PES_packet_length != 0)
                    bw.WriteSize("2_bytes_of_fuckin_muxrate", this.PES_packet_length);
            }


			return base.GetBwLengthDifferents(bw);
		}
	}
}
