/*
 * Builds a BlbPlayitemIGStream from StreamInfo that was already read, then runs the inherited
 * ParseGraphicsAttributes on the same reader; it adds no fields of its own.
 */
using TelleRia;

namespace BlbObjects {
	internal class BlbPlayitemIGStream : BlbPlayitemPGIGStream {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private BlbPlayitemIGStream(StreamInfo info) : base(info) {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static BlbPlayitemIGStream ReadIG(IBigReader reader, StreamInfo info) {
			var stream = new BlbPlayitemIGStream(info);
			stream.ParseGraphicsAttributes(reader);
			return stream;
		}
	}
}
