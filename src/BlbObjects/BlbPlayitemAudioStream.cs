/*
 * Holds the audio attributes of a stream entry, which are read after the shared StreamInfo.
 * ReadAudio builds the object from that info, and ParseAudioAttributes reads a fixed four-byte
 * block into a format, a rate and a three-character language code. The parse method is protected
 * and returns this, so a derived reader can run it first and then go on with its own fields from
 * the same reader position.
 */
using TelleRia;

namespace BlbObjects
{
    internal class BlbPlayitemAudioStream : BlbPlayitemStream
    {
        private Blb.AudioFormat audioFormat;
        
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal Blb.AudioFormat GetAudioFormat()
    	{
    		return audioFormat;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetAudioFormat(Blb.AudioFormat value)
    	{
    		audioFormat = value;
    	}
    
        private Blb.AudioRate audioRate;
        
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	internal Blb.AudioRate GetAudioRate()
    	{
    		return audioRate;
    	}
    	
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    	[System.Runtime.CompilerServices.SpecialName]
    	private void SetAudioRate(Blb.AudioRate value)
    	{
    		audioRate = value;
    	}
    
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal BlbPlayitemAudioStream(StreamInfo info) : base(info)
        {
        }
        
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected BlbPlayitemAudioStream ParseAudioAttributes(IBigReader reader)
        {
            // Four bytes: one attribute byte followed by three language bytes.
            reader.Fill(4u);
            byte attributes = reader.ReadByte();
            // The high nibble is the format and the low nibble the rate. An attribute byte of 0x31
            // gives format 3 and rate 1; any nibble value from 0 to 15 is cast straight to the
            // enum.
            this.SetAudioFormat((Blb.AudioFormat)(((attributes >> 4) & 15)));
            this.SetAudioRate((Blb.AudioRate)(attributes & 15));
            // The code is reset to empty so that the three appended characters make exactly three.
            // Each byte becomes one char by a direct cast, so no text encoding is applied.
            this.SetLanguageCode("");
            this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
            this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
            this.SetLanguageCode(this.GetLanguageCode() + ((char)reader.ReadByte()).ToString());
            return this;
        }
        
    	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static BlbPlayitemAudioStream ReadAudio(IBigReader reader, StreamInfo info)
        {
            return new BlbPlayitemAudioStream(info).ParseAudioAttributes(reader);
        }
    }
}
