/*
 * Serializes picture-in-picture metadata blocks into one size-prefixed binary structure. The
 * structure starts with a header table of fixed-width entries, one per block, followed by each
 * block's timed position and scale entries. Each header entry reserves an address slot, and a
 * second pass fills that slot when the writer reaches the block's data. Both passes must visit the
 * same blocks in the same order. GetBuffer wraps Mux for callers that want raw bytes.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;

namespace Muxer.Playlist
{
    [TypeConverter(typeof(PropertySorter))]
    public class PipMetadata : FilterablePropertyBase,IMuxer
    {
        metadata_block_entrie[] _metadata_block_entries;
        [PropertyOrder(10)]
        public metadata_block_entrie[] metadata_block_entries
        {
            get { return _metadata_block_entries; }
            set { _metadata_block_entries=value; }
        }

        /// <summary>
        /// With no blocks, nothing is written at all, not even the size field.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            if (metadata_block_entries == null || metadata_block_entries.Length == 0)
                return;

            // Captured before the size slot is reserved and passed as the base to every
            // WriteAddress call below.
            int start=-bw.Length;
            //PiP_metadata()
            bw.ReserveSize("dddddddddddddddd",4);//8*N
            //NumberOfMetadataBlocks
            bw.SetBits(metadata_block_entries.Length,16);
            // Each header entry is 80 bits (16+8+8+4+1+1+10+16+16) followed by a 4-wide address
            // slot keyed "dddddddddddddddd" plus the block index.
            for (int i = 0; i < metadata_block_entries.Length; i++)
            {
                bw.SetBits(metadata_block_entries[i].ref_to_PlayItem_id,16);
                bw.SetBits(metadata_block_entries[i].ref_to_secondary_video_stream_id,8);
                bw.SetBits(0,8);//reserved_for_word_align
                bw.SetBits(metadata_block_entries[i].pip_timeline_type,4);
                bw.SetBits(metadata_block_entries[i].is_luma_key?1:0,1);
                bw.SetBits(metadata_block_entries[i].trick_playing_flag?1:0,1);
                bw.SetBits(0,10);//reserved_for_future_use
                // Both branches write 16 bits, so the header entry keeps the same width whether or
                // not a luma key is used.
                if (metadata_block_entries[i].is_luma_key)
                {
                    bw.SetBits(0, 8);//reserved_for_future_use
                    bw.SetBits(metadata_block_entries[i].upper_limit_luma_key, 8);
                }
                else
                {
                    bw.SetBits(0, 16);//reserved_for_future_use
                }

                bw.SetBits(0,16);//reserved_for_word_align

                bw.ReserveAddress("dddddddddddddddd" + i, 4);//N*8
            }

            //addr
            for (int i=0;i<metadata_block_entries.Length;i++)
            {
                // Resolves block i's address slot to the writer's current position, so the data
                // written next is what that address points to.
                bw.WriteAddress("dddddddddddddddd" + i,start);

                //pip_metadata_block_data()
                if (metadata_block_entries[i].pip_metadata_entries!=null &&
                    metadata_block_entries[i].pip_metadata_entries.Length!=0
                    )
                {
                    //num_of_pip_metadata_entries
                    bw.SetBits(metadata_block_entries[i].pip_metadata_entries.Length,16);

                    // Each entry is a fixed 64 bits: 32-bit timestamp, 12-bit horizontal and
                    // vertical positions, 4-bit scale and 4 reserved bits.
                    foreach (pip_metadata_entrie ee in metadata_block_entries[i].pip_metadata_entries)
                    {
                        bw.SetBits(ee.pip_metadata_time_stamp,32);
                        bw.SetBits(ee.pip_horizontal_position,12);
                        bw.SetBits(ee.pip_vertical_position,12);
                        bw.SetBits(ee.pip_scale,4);
                        bw.SetBits(0, 4);//reserved_for_future_use
                    }
                }
            }

            // Written last, so the size covers the header table and all block data.
            bw.WriteSize("dddddddddddddddd");
        }

        public byte[] GetBuffer()
        {
            MyBitWriter bw = new MyBitWriter();
            Mux(bw);
            return bw.GetBuffer();
        }
        
    }
}
