/*
 * Reads an audio stream entry that adds a list of references to the plain audio attributes.
 * ReadAudio2 builds the object from StreamInfo that was already read. ParseAudio2Attributes first
 * runs the inherited audio parse and then reads the reference block from the same reader position,
 * and GetPrimaryAudioRefs exposes the result read-only.
 */
using System.Collections.ObjectModel;
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemAudio2Stream : BlbPlayitemAudioStream {
		/// <summary>
		/// Null until ParseAudio2Attributes runs; after that it holds one entry per reference byte
		/// read.
		/// </summary>
		private ReadOnlyCollection<uint> primaryAudioRefs;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		internal ReadOnlyCollection<uint> GetPrimaryAudioRefs() {
			return primaryAudioRefs;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		private void SetPrimaryAudioRefs(ReadOnlyCollection<uint> value) {
			primaryAudioRefs = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private BlbPlayitemAudio2Stream(StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected BlbPlayitemAudio2Stream ParseAudio2Attributes(IBigReader reader) {
			ParseAudioAttributes(reader);
			// Fills the reference count byte and the reserved byte after it.
			reader.Fill(2u);
			ushort refCount = reader.ReadByte();
			reader.ReadByte();
			// The reference bytes are padded to an even length. A refCount of 3 gives padding 1,
			// so Fill asks for 4 bytes: three become references and one is skipped below. A
			// refCount of 0 fills and reads nothing.
			uint padding = refCount%2u;
			reader.Fill(refCount + padding);
			var refs = new uint[(int)refCount];
			for(int index = 0; index < (int)refCount; index++) {
				// Each stored value is the byte plus one, so a byte of 0 is kept as 1 and a byte
				// of 4 as 5.
				refs[index] = reader.ReadByte() + 1u;
			}

			for(int index = 0; index < padding; index++) {
				reader.ReadByte();
			}

			this.SetPrimaryAudioRefs(new ReadOnlyCollection<uint>(refs));
			return this;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static BlbPlayitemAudio2Stream ReadAudio2(IBigReader reader, StreamInfo info) {
			return new BlbPlayitemAudio2Stream(info).ParseAudio2Attributes(reader);
		}
	}
}
