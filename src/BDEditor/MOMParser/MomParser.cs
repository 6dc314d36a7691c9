/*
 * Two plain value structs for graphic stream items: one holds offset, size and PTS/DTS, the other
 * an item type, size and PTS/DTS.
 */
using BriveVel;
using TelleRia;


namespace BDEditor.MOMParser
{
    public struct GraphicInfoMOMItem
    {
        public byte GopStart;
        public byte NeedDts;
        public long Size;
        public long Offset;
        public long PTS;
        public long DTS;
    }

    public struct GraphicInfoMUIItem
    {
        public byte graphic_enc_item_type;
        public int enc_item_size;
        public long DTS;
        public long PTS;
        public byte reserved_bits1;
    }

}
