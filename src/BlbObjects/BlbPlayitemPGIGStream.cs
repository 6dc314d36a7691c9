using TelleRia;

namespace BlbObjects {
	/// <summary>
	/// Shared base for the PG and IG graphics streams. Both carry only a language code followed by
	/// one unused byte.
	/// </summary>
	internal class BlbPlayitemPGIGStream : BlbPlayitemStream {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal BlbPlayitemPGIGStream(StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void ParseGraphicsAttributes(IBigReader reader) {
			reader.wvnZ3vLsIVm(4u);
			this.SetLanguageCode("");
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.j3lZ3JHHhs4()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.j3lZ3JHHhs4()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.j3lZ3JHHhs4()).ToString());
			// A trailing byte after the language code is read and discarded to keep the reader
			// aligned.
			reader.j3lZ3JHHhs4();
		}
	}
}
