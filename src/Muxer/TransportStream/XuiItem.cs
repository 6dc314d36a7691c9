/*
 * Holds one transport stream item's type, size, timestamps, offset and GOP flags.
 */
namespace Muxer.TransportStream
{
	public class XuiItem
	{
		public XuiItemType type;
		public uint size;
		public long DTS;
		public long PTS;
		public bool end;
		public long offset;
		public bool closedGOP;
		public bool beginGOP;

		public bool IsStartUnit
		{
			get
			{
				// True for a new buffer or any item beginning a GOP.
				return type == XuiItemType.NEW_BUFFER || beginGOP;
			}

		}
	}
}
