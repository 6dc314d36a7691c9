/*
 * Shared base for the PG and IG stream entries. Its constructor passes StreamInfo to the base
 * type, and its protected ParseGraphicsAttributes reads a four-byte block that yields only the
 * language code.
 */
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemPGIGStream : BlbPlayitemStream {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal BlbPlayitemPGIGStream(StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void ParseGraphicsAttributes(IBigReader reader) {
			// Four bytes: three language characters first, then one byte that is read and
			// discarded so the whole filled block is consumed.
			reader.Fill(4u);
			this.SetLanguageCode("");
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			reader.ReadByte();
		}
	}
}
