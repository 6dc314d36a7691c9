/*
 * Reads one BlbSubplayitem record from a reader. Read creates an empty instance, and Parse then
 * reads a fixed thirty-byte header, checks it, stores the timing and sync fields, and adds a
 * BlbPlayitemClip for the clip named in the header. When the multi-clip flag is set, Parse reads a
 * count and appends further clips through BlbPlayitemClip.Instance. The playlist, subpath and
 * subplayitem indices go into the error messages, and the playlist number is also passed on to
 * each extra clip.
 */
using System.Collections.ObjectModel;
using BriveVel;
using TelleRia;

namespace BlbObjects
{
    internal class BlbSubplayitem
    {
    	private Blb.ConnectionCondition connectionCondition;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal Blb.ConnectionCondition GetConnectionCondition()
    	{
    		return connectionCondition;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetConnectionCondition(Blb.ConnectionCondition value)
    	{
    		connectionCondition = value;
    	}
    
    	private uint inTime;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal uint GetInTime()
    	{
    		return inTime;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetInTime(uint value)
    	{
    		inTime = value;
    	}
    
    	private uint outTime;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal uint GetOutTime()
    	{
    		return outTime;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetOutTime(uint value)
    	{
    		outTime = value;
    	}
    
    	private uint syncPlayitemId;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal uint GetSyncPlayitemId()
    	{
    		return syncPlayitemId;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetSyncPlayitemId(uint value)
    	{
    		syncPlayitemId = value;
    	}
    
    	private uint syncStartPts;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal uint GetSyncStartPts()
    	{
    		return syncStartPts;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetSyncStartPts(uint value)
    	{
    		syncStartPts = value;
    	}
    
    	/// <summary>
    	/// The list that Parse appends to. Callers see it only through readOnlyClips, which wraps
    	/// this same list, so clips added later show up there too.
    	/// </summary>
    	private Collection<BlbPlayitemClip> clips;
    
    	private ReadOnlyCollection<BlbPlayitemClip> readOnlyClips;
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal ReadOnlyCollection<BlbPlayitemClip> GetClips()
    	{
    		return readOnlyClips;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetClips(ReadOnlyCollection<BlbPlayitemClip> value)
    	{
    		readOnlyClips = value;
    	}
    
    	/// <summary>
    	/// The read-only wrapper is created once here over the empty list, before Parse fills it.
    	/// </summary>
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	private BlbSubplayitem()
    	{
    		
    		clips = new Collection<BlbPlayitemClip>();
    		this.SetClips(new ReadOnlyCollection<BlbPlayitemClip>(clips));
    	}
    
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private BlbSubplayitem Parse(IBigReader reader, int playlistNumber, int subpathIndex, int subplayitemIndex)
        {
            // Thirty bytes: length 2, clip name 5, four fixed bytes, three skipped bytes, flags 1,
            // STC id 1, in and out time 4 each, sync play item id 2 and sync start 4.
            reader.Fill(30u);
            // A zero length field is rejected, and the message carries the subplayitem, subpath
            // and playlist positions.
            if (reader.ReadUInt16() == 0)
            {
                throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(119304), subplayitemIndex.ToString(), subpathIndex.ToString(), playlistNumber.ToString());
            }
            // Blb.ParsePrefix turns the five-character clip name into a number.
            int clipNumber = Blb.ParsePrefix(reader.ReadString(5u));
            byte codec0 = reader.ReadByte();
            byte codec1 = reader.ReadByte();
            byte codec2 = reader.ReadByte();
            byte codec3 = reader.ReadByte();
            // All four bytes must match these fixed values; any other combination throws with the
            // same position details.
            if (codec0 != 77 || codec1 != 50 || codec2 != 84 || codec3 != 83)
            {
                throw new ReportableException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(119352), subplayitemIndex.ToString(), subpathIndex.ToString(), playlistNumber.ToString());
            }
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            // Bit 0 marks multiple clips and bits 1 to 4 hold the connection condition. A flags
            // byte of 0x0B gives multi-clip true and condition (0x0B >> 1) & 15 = 5.
            byte flags = reader.ReadByte();
            bool isMultiClip = (flags & 1) != 0;
            this.SetConnectionCondition((Blb.ConnectionCondition)((flags >> 1) & 15));
            uint stcId = reader.ReadByte();
            this.SetInTime(reader.ReadUInt32());
            this.SetOutTime(reader.ReadUInt32());
            this.SetSyncPlayitemId(reader.ReadUInt16());
            this.SetSyncStartPts(reader.ReadUInt32());
            // The header's own clip goes into the list first, using the STC id just read.
            this.clips.Add(new BlbPlayitemClip(clipNumber, stcId));
            if (isMultiClip)
            {
                // The count and a reserved byte lie outside the thirty-byte header, so they are
                // filled separately.
                reader.Fill(2u);
                uint clipCount = reader.ReadByte();
                reader.ReadByte();
                // Starts at 1 because the header clip is already in the list: a count of 3 adds
                // two more clips, and a count of 0 or 1 adds none.
                for (int index = 1; index < clipCount; index++)
                {
                    this.clips.Add(BlbPlayitemClip.Instance(reader, playlistNumber));
                }
            }
            // Returns this so that Read can build and parse in one expression.
            return this;
        }
       	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static BlbSubplayitem Read(IBigReader reader, int playlistNumber, int subpathIndex, int subplayitemIndex)
        {
            return new BlbSubplayitem().Parse(reader, playlistNumber, subpathIndex, subplayitemIndex);
        }
    }
}
