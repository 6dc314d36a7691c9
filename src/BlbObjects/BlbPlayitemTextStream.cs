/*
 * Holds a text stream entry. ReadText builds it from the shared StreamInfo, and
 * ParseTextAttributes reads a four-byte block made of one character-code byte and three language
 * bytes. It overrides IsTextStream so that this base predicate reports true for this type.
 */
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemTextStream : BlbPlayitemStream {
		private Blb.TextCharacterCode characterCode;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		protected internal override bool IsTextStream() {
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal Blb.TextCharacterCode GetCharacterCode() {
			return characterCode;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		private void SetCharacterCode(Blb.TextCharacterCode value) {
			characterCode = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal BlbPlayitemTextStream(BlbPlayitemStream.StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected BlbPlayitemTextStream ParseTextAttributes(IBigReader reader) {
			// Unlike the audio and graphics blocks, the character code comes first, the three
			// language bytes follow, and there is no trailing byte.
			reader.Fill(4u);
			// The byte is cast straight to the enum, so any value from 0 to 255 is kept as read.
			this.SetCharacterCode((Blb.TextCharacterCode)reader.ReadByte());
			this.SetLanguageCode("");
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
			return this;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static BlbPlayitemTextStream ReadText(IBigReader reader, BlbPlayitemStream.StreamInfo info) {
			return new BlbPlayitemTextStream(info).ParseTextAttributes(reader);
		}
	}
}
