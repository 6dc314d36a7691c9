using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Muxer.Mom
{
    //This class will parse the SPI File, placed next to the Mux File. This contain slideshow information
    //about the fact if the slide show read the slides automatically or not.

    public class SpiReader
    {
        public enum SlideShowType : int
        {
            NotSlideShow = 0,
            TimeBasedSlideShow = 1, //this must be >0, because of logic
            BrowsableSlideShow = 2,
        };

        SlideShowType mType = SlideShowType.NotSlideShow;
        public SlideShowType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        //mImages will contain the Pointers Values in order
        long[] mImages;
        //mCurrentIndex stands for the Index of the pointer from mImages
        int mCurrentIndex;

        public long Current
        {
            get
            {
                // Past the end this returns -1 instead of throwing; valid positions are never
                // negative because they are parsed as UInt32.
                if (mCurrentIndex >= mImages.Length)
                {
                    return -1;
                }
                return mImages[mCurrentIndex];
            }
        }

        public long GetCurrentAndJumpToNext()
        {
            long res = Current;
            // Advances even past the end, so repeated calls keep returning -1.
            mCurrentIndex++;
            return res;
        }

        public int Count
        {
            get
            {
                return mImages.Length;
            }
        }

        public Boolean Finish
        {
            get
            {
                // True already at the last position, not past it, so the caller knows the next
                // jump takes the final image.
                return mCurrentIndex >= (mImages.Length - 1);
            }
        }

        //Tries to load the info from SPI, returns null if SPI don't exist, throws if some trouble is discovered
        /*<<[ErrorIsError!]>>ERROR WHILE READING SPI FILE: A trouble is triggered while Scenarist reads the SPI File.*/
        public static SpiReader TestSpiExistAndLoadIfIs(String FileName)
        {
            // The sidecar name is the full file name plus ".spi", so "movie.mux" looks for
            // "movie.mux.spi".
            String spiFile = FileName + ".spi";
            if (!File.Exists(spiFile))
            {
                return null;
            }
            SpiReader ret = new SpiReader();
            TextReader rw = new StreamReader(spiFile);
            try
            {
                String type = rw.ReadLine();
                if (type == null)
                {
                    throw new Exception();
                }
                // The header must match exactly, case included; any other first line fails the
                // load.
                if (type == "TIMED_SLIDESHOW")
                {
                    ret.Type = SlideShowType.TimeBasedSlideShow;
                }
                else
                    if (type == "BROWSABLE_SLIDESHOW")
                    {
                        ret.Type = SlideShowType.BrowsableSlideShow;
                    }
                    else
                    {
                        throw new Exception("ERROR WHILE READING SPI FILE");
                    }

                // At least one position line is required: if the file ends after the header, Parse
                // gets null and the load fails.
                String line = rw.ReadLine();
                List<long> images = new List<long>();
                long temp = 0;
                do
                {
                    // Each line must be a bare unsigned 32-bit number; blank lines, negatives or
                    // values above 4294967295 throw.
                    temp = UInt32.Parse(line);
                    images.Add(temp);
                    line = rw.ReadLine();
                }
                while (line != null);

                ret.mImages = images.ToArray();
            }
            catch
            {
                // Every parse failure surfaces as this one message, so the caller cannot tell
                // which line was bad.
                throw new Exception("ERROR WHILE READING SPI FILE");
            }
            finally
            {
                // Runs on success and failure, so the file is never left open.
                rw.Close();
            }
            return ret;
        }
    }
}
