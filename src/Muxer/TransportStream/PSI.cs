/*
 * Serializes three PSI sections, PAT, PMT and SIT, each into a byte array through MyBitWriter.
 * Each ToArray writes a fixed header and reserves section_length. It then writes the body, patches
 * the length with WriteSize, and only then appends the CRC with WriteCRC. Fields that these
 * classes never assign stay zero, so every section goes out as version 0, section 0 of 0, with
 * current_next_indicator 1. The PAT always announces program 1 on PID 0x100, whatever program
 * number the PMT is built with.
 */
using System;
using Muxer.Utils;

namespace Muxer.TransportStream
{
	/// <summary>Описывает Program Association Section (PAT).</summary>
	public class program_association_section
	{
		// Флаги

		private UInt16					transport_stream_id;
		/// <summary>
		/// Never assigned in this class, like the transport stream id and the two section numbers,
		/// so all are written as 0.
		/// </summary>
		private byte					version_number;
		private byte					current_next_indicator;
		private byte					section_number;
		private byte					last_section_number;

		/// <summary>
		/// Конструктор.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public program_association_section()
		{
			// The only field given a non-zero value.
			this.current_next_indicator = 1;
		}

		/// <summary>
		/// Конвертирует все значения в массив.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] ToArray()
		{
			MyBitWriter writer = new MyBitWriter();
			// Sixteen bits holding 0, so the section opens with two zero bytes; PMT and SIT use
			// the same 16-bit width.
			writer.SetBits( 0, 16 );	// table_id
			writer.SetBits( 1, 1 );		// section_syntax_indicator
			writer.SetBits( 0, 1 );		// '0'
			writer.SetBits( 0xFF, 2 );		// reserved_1
			writer.ReserveSize( "section_length", 2 );
			writer.SetBits( this.transport_stream_id, 16 );
			writer.SetBits( 0xFF, 2 );		// reserved_2
			writer.SetBits( this.version_number, 5 );
			writer.SetBits( this.current_next_indicator, 1);
			writer.SetBits( this.section_number, 8 );
			writer.SetBits( this.last_section_number, 8 );
			// The program loop is fixed at two entries: program 0 points at PID 0x1F, program 1 at
			// PID 0x100.
			writer.SetBits( 0, 16 );	// program_number
			writer.SetBits( 0xFF, 3 );		// reserved_3
			writer.SetBits( 0x1f, 13 );	// network_PID
			writer.SetBits( 1, 16 );	// program_number
			writer.SetBits( 0xFF, 3 );		// reserved_3
			writer.SetBits( 0x100, 13 );	// program_map_PID
			// Must follow the last loop entry and precede WriteCRC, so that the length is final
			// before the CRC is appended.
			writer.WriteSize( "section_length", 4 );
			writer.WriteCRC();
			return writer.GetBuffer();
		}
	}

	/// <summary>Описывает Program Map Section (PMT).</summary>
	public class TS_program_map_section
	{
		// Флаги
		private UInt16							program_number;
		/// <summary>
		/// Never assigned in this class, like the section numbers, so written as 0.
		/// </summary>
		private byte							version_number;
		private byte							current_next_indicator;
		private byte							section_number;
		private byte							last_section_number;
		/// <summary>
		/// Set to 0x1001 by the constructor regardless of the streams passed in; it fits the 13-bit
		/// field, whose maximum is 0x1FFF.
		/// </summary>
		private UInt16							PCR_PID;
		/// <summary>
		/// Must be non-null, since ToArray runs foreach over it; an empty array is allowed.
		/// </summary>
		private HDMV_descriptor[]				program_info_descriptors;
		/// <summary>Описывает PID и тип всех имеющихся в наличии PES-пакетов.</summary>
		private TS_program_map_section_2nd_loop_descriptor[]	program_descriptors;

		/// <summary>
		/// Конструктор, описывающий Program Map Section.
		/// </summary>
		/// <param name="program_number">Номер данного Program Map Section.</param>
		/// <param name="loop1_descriptors">HDMV-дескрипторы, относящиеся ко всему пакету.</param>
		/// <param name="loop2_descriptors">3-байтная конструкция [тип потока] + [PID].</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TS_program_map_section(UInt16 program_number, HDMV_descriptor[] loop1_descriptors, TS_program_map_section_2nd_loop_descriptor[] loop2_descriptors)
		{
			this.program_number = 1;
			this.current_next_indicator = 1;
			this.PCR_PID = 0x1001;
			this.program_number = program_number;
			this.program_info_descriptors = loop1_descriptors;
			this.program_descriptors = loop2_descriptors;
		}

		/// <summary>
		/// Конвертирует все значения в массив.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] ToArray()
		{
			MyBitWriter writer = new MyBitWriter();
			// Value 2 in 16 bits, giving the bytes 00 02.
			writer.SetBits( 2, 16 );	// table_id
			writer.SetBits( 1, 1 );		// section_syntax_indicator
			writer.SetBits( 0, 1 );		// '0'
			writer.SetBits( 0xFF, 2 );		// reserved_1
			writer.ReserveSize( "section_length", 2 );
			writer.SetBits( this.program_number, 16 );
			writer.SetBits( 0xFF, 2 );		// reserved_2
			writer.SetBits( this.version_number, 5 );
			writer.SetBits( this.current_next_indicator, 1);
			writer.SetBits( this.section_number, 8 );
			writer.SetBits( this.last_section_number, 8 );
			writer.SetBits( 0xFF, 3 );		// reserved_3
			writer.SetBits( this.PCR_PID, 13 );
			writer.SetBits( 0xFF, 4 );		// Reserved_4
			writer.ReserveSize( "program_info_length", 2 );
			// Only these descriptors lie between ReserveSize and WriteSize of program_info_length,
			// so only they are counted in it; an empty array gives zero.
			foreach (HDMV_descriptor dec in program_info_descriptors)
				dec.WriteToBitstream(writer);
			writer.WriteSize( "program_info_length" );
			// The stream entries carry no length field of their own; their extent is implied only
			// by section_length. The array must be non-null.
			foreach (TS_program_map_section_2nd_loop_descriptor dec in program_descriptors)
				dec.WriteToBitstream(writer);
			// Patched after both loops, so section_length includes the stream entries.
			writer.WriteSize( "section_length", 4 );
			writer.WriteCRC();
			return writer.GetBuffer();
		}
	}

	/// <summary>Описывает Selection Information Section (SIT).
	/// </summary>
	public class selection_information_section
	{
		// Флаги
		private byte					version_number;
		/// <summary>
		/// Never assigned in this class, like the version and section numbers, so written as 0.
		/// </summary>
		private byte					current_next_indicator;
		private byte					section_number;
		private byte					last_section_number;
		/// <summary>
		/// Must be non-null, since ToArray runs foreach over it.
		/// </summary>
		private Partial_transport_stream_descriptor[]	descriptors;

		/// <summary>
		/// Конструктор, описывающий Selection Information Section.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public selection_information_section(Partial_transport_stream_descriptor[] loop1_descriptors)
		{
			this.current_next_indicator = 1;
			this.descriptors = loop1_descriptors;
		}

		/// <summary>
		/// Конвертирует все значения в массив.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] ToArray()
		{
			MyBitWriter writer = new MyBitWriter();
			// 0x7F in 16 bits, giving the bytes 00 7F.
			writer.SetBits( 0x7F, 16 );	// table_id
			writer.SetBits( 1, 1 );		// section_syntax_indicator
			writer.SetBits( 0xFF, 1 );		// reserved_future_use
			writer.SetBits( 0xFF, 2 );		// reserved_1
			writer.ReserveSize( "section_length", 2 );
			writer.SetBits( 0xffff, 16 );	// reserved_future_use
			writer.SetBits( 0xFF, 2 );		// reserved_2
			writer.SetBits( this.version_number, 5 );
			writer.SetBits( this.current_next_indicator, 1);
			writer.SetBits( this.section_number, 8 );
			writer.SetBits( this.last_section_number, 8 );
			writer.SetBits( 0xFF, 4 );		// Reserved_4
			writer.ReserveSize( "section_info_length", 2 );
			foreach (Partial_transport_stream_descriptor dec in descriptors)
				dec.WriteToBitstream(writer);
			// section_info_length covers only the descriptors passed to the constructor.
			writer.WriteSize( "section_info_length" );
		

			// A single service entry follows the descriptor loop: service_id 1, running_status 0
			// and service_loop_length 0, so it carries no service descriptors.
			writer.SetBits( 0x1, 16 );  // service_id

			writer.SetBits( 0xFF, 1 );	// reserved_future_use
			writer.SetBits( 0, 3 );		// running_status

			writer.SetBits( 0, 12 );	// service_loop_length

			// Patched after the service entry, so the length includes it, and before WriteCRC.
			writer.WriteSize( "section_length", 4 );
			writer.WriteCRC();
			return writer.GetBuffer();
		}
	}
}
