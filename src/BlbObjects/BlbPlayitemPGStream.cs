/*
 * Builds a BlbPlayitemPGStream from StreamInfo that was already read, then runs the inherited
 * ParseGraphicsAttributes on the same reader; it adds no fields of its own.
 */
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemPGStream : BlbPlayitemPGIGStream {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private BlbPlayitemPGStream(StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static BlbPlayitemPGStream ReadPG(IBigReader reader, StreamInfo info) {
			var stream = new BlbPlayitemPGStream(info);
			stream.ParseGraphicsAttributes(reader);
			return stream;
		}
	}
}
