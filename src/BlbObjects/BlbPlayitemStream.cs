/*
 * Base type for the stream entries of a play item. ReadStreamInfo decodes the common twelve-byte
 * header into a StreamInfo value. A derived type's Read method hands that value to the
 * constructor, which copies the fields into this object, and the derived type then parses its own
 * attribute block. Derived types set the language code through the protected setter. Four virtual
 * predicates return false by default and feed HasError and HasWarning, so a subclass changes those
 * results by overriding IsUhdOnly or IsHdOnly.
 */
using BriveVel;
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemStream {
		private BlbPlayitemStream.Entry entry;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal BlbPlayitemStream.Entry GetEntry() {
			return entry;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetEntry(BlbPlayitemStream.Entry value) {
			entry = value;
		}

		private uint pid;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal uint GetPid() {
			return pid;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetPid(uint value) {
			pid = value;
		}

		private uint subpathId;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal uint GetSubpathId() {
			return subpathId;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetSubpathId(uint value) {
			subpathId = value;
		}

		private uint subclipId;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal uint GetSubclipId() {
			return subclipId;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetSubclipId(uint value) {
			subclipId = value;
		}

		private Blb.StreamCoding streamCoding;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal Blb.StreamCoding GetStreamCoding() {
			return streamCoding;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetStreamCoding(Blb.StreamCoding value) {
			streamCoding = value;
		}

		/// <summary>
		/// Stays null unless a derived parse sets it; each parser shown resets it to an empty
		/// string before appending three characters.
		/// </summary>
		private string languageCode;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal string GetLanguageCode() {
			return languageCode;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected void SetLanguageCode(string value) {
			languageCode = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal virtual bool IsVideoStream() {
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal virtual bool IsTextStream() {
			return false;
		}

		protected internal virtual bool IsUhdOnly() {
			return false;
		}

		protected internal virtual bool IsHdOnly() {
			return false;
		}

		// A stream that only a UHD player decodes is an error for an HD disc; one that only an HD
		// player decodes is a warning.
		internal bool HasError() {
			return IsUhdOnly();
		}

		internal bool HasWarning() {
			return IsHdOnly();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal BlbPlayitemStream(BlbPlayitemStream.StreamInfo info) {
			this.SetEntry(info.EntryType);
			this.SetPid(info.Pid);
			this.SetSubpathId(info.SubpathId);
			this.SetSubclipId(info.SubclipId);
			this.SetStreamCoding(info.Coding);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static BlbPlayitemStream.StreamInfo ReadStreamInfo(IBigReader reader) {
			var info = default(BlbPlayitemStream.StreamInfo);
			// Twelve bytes: length, entry type, eight bytes of entry-specific fields and padding,
			// one skipped byte and the coding byte. Each case below reads fields plus padding that
			// total eight; type 2, for example, reads 1+1+2 and skips 4.
			reader.Fill(12u);
			// A zero first byte is rejected before anything else is decoded.
			if(reader.ReadByte() == 0) {
				throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(119400), null, null, null);
			}

			byte entryType = reader.ReadByte();
			// Fields that the chosen case does not set keep their default of zero. A Playitem
			// entry, for example, has SubpathId and SubclipId of 0, and a Subpath entry has
			// SubclipId of 0.
			int padding = 0;
			switch(entryType) {
				case 1:
					info.EntryType = BlbPlayitemStream.Entry.Playitem;
					info.Pid = reader.ReadUInt16();
					padding = 6;
					break;
				case 2:
					info.EntryType = BlbPlayitemStream.Entry.Subplayitem;
					info.SubpathId = reader.ReadByte();
					info.SubclipId = reader.ReadByte();
					info.Pid = reader.ReadUInt16();
					padding = 4;
					break;
				case 3:
					info.EntryType = BlbPlayitemStream.Entry.Subpath;
					info.SubpathId = reader.ReadByte();
					info.Pid = reader.ReadUInt16();
					padding = 5;
					break;
				// Any other entry type, including 0, is rejected with the same message as a zero
				// first byte.
				default:
					throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(119400), null, null, null);
			}

			for(int index = 0; index < padding; index++) {
				reader.ReadByte();
			}

			// This byte between the entry fields and the coding is read but not stored.
			reader.ReadByte();
			// The coding byte is cast straight to the enum, so any value from 0 to 255 is kept as
			// read.
			info.Coding = (Blb.StreamCoding)reader.ReadByte();
			return info;
		}

		internal enum Entry {
			Playitem = 1,
			Subplayitem = 2,
			Subpath = 3
		}

		/// <summary>
		/// A value type that ReadStreamInfo fills and passes by copy to the constructor, which
		/// copies its fields into the stream object.
		/// </summary>
		internal struct StreamInfo {
			internal BlbPlayitemStream.Entry EntryType;
			internal uint Pid, SubpathId, SubclipId;
			internal Blb.StreamCoding Coding;
		}
	}
}
