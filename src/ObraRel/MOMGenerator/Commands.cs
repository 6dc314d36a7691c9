/*
 * Detects a media file's format from signature bytes at fixed offsets near its start, and either
 * builds a matching MediaFile object or returns a format label; it then drives map generation for
 * that file. GenerateMOM picks the type with GetMediaFileType_HDSP, pins m_abortFlag and hands its
 * address to a MOMProgressCallBack. The MediaFile calls that callback while CreateMaps runs, to
 * move a progress bar and read back the abort request. The three detection methods share the same
 * ordered checks with small differences. An unmatched file raises an exception, which GenerateMOM
 * turns into a log message and a false result.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Muxer.Mom;

namespace ObraRel.MOMGenerator
{
    /// <summary>
    /// Passes MediaFile progress reports on to a WinForms ProgressBar, and passes the caller's
    /// abort request back through an out parameter.
    /// </summary>
    public class MOMProgressCallBack
    {
        ProgressBar m_ProgressBar;
        /// <summary>
        /// Points at MOMGenerator.m_abortFlag, whose address is pinned only inside the fixed block
        /// of GenerateMOM, so the callback must be invoked only while CreateMaps runs there.
        /// </summary>
        unsafe bool* m_abortFlag;

        public unsafe MOMProgressCallBack(ProgressBar progressBar, bool* abortFlag)
        {
            m_ProgressBar = progressBar;
            m_abortFlag = abortFlag;
        }

        /// <summary>
        /// Sets the bar to value, which must lie within the bar's Minimum to Maximum range or
        /// ProgressBar throws ArgumentOutOfRangeException. It then echoes the value to the console
        /// and copies the current flag into abort; ewl is not read.
        /// </summary>
        public unsafe void OnProgress(int value, out bool abort, ErrorWarningList ewl)
        {
            this.m_ProgressBar.Value = value;
            Console.WriteLine(value.ToString());
            abort = *(this.m_abortFlag);
        }

        /// <summary>
        /// Same behaviour, without the error/warning list parameter.
        /// </summary>
        public unsafe void OnProgress(int value, out bool abort)
        {
            this.m_ProgressBar.Value = value;
            Console.WriteLine(value.ToString());
            abort = *(this.m_abortFlag);
        }
    }

    public class MOMGenerator
    {
        /// <summary>
        /// Set to true from outside to request an abort; the callback reads it through a pointer on
        /// each progress report.
        /// </summary>
        public bool m_abortFlag = false;

        /// <summary>
        /// Raised with the exception message when GenerateMOM catches an exception; a handler is
        /// optional.
        /// </summary>
        public event OnLogOutputEvent OnLogOutput;

        /// <summary>
        /// This method is not used on HDstreamPlayer
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private MediaFile GetMediaFileType(string fileName)
        {

            // Only the first 28 bytes are examined, the largest offset tested being 27. The file
            // is opened with FileShare.None, which declines sharing while it is open, and a file
            // shorter than 28 bytes throws.
            byte[] buff = new byte[28];
            System.IO.FileStream fr = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            try
            {
                long size = fr.Length;

                if (fr.Read(buff, 0, 28) != 28)
                {
                    throw new Exception("Cannot Recognize the Input File");
                }
            }
            finally
            {
                fr.Close();
            }

            // Checks run in order and the first match wins. A 00 00 00 01 prefix followed by 09,
            // 18, 46 or 40 at byte 4 selects Avc, Mvc or Hevc; a 00 00 01 prefix selects M2v, Hevc
            // or Vc1 by byte 3.
            if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0xb3) //Mpeg2Video 
            {
                return new M2v(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x09)
            {
                return new Avc(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x18)
            {
                return new Mvc(fileName);
            }
            else if ((buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x40))
            {
                return new Hevc(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x0f)
            {
                return new Vc1(fileName);
            }
            else if (buff[16] == 0x0b && buff[17] == 0x77)
            {
                return new Ac3(fileName);
            }
            else if ((buff[0] == 0x0b && buff[1] == 0x77) || (buff[0] == 0x77 && buff[1] == 0x0b))
            {
                // Takes bits 7 to 3 of byte 5: 0x80 gives (0x80 >> 3) & 0x1F = 0x10 and selects
                // Ec3, while 0x40 gives 0x08 and selects Ac3.
                if (((buff[5] >> 3) & 0x1F) == 0x10)
                {
                    return new Ec3(fileName);
                }
                else
                {
                    return new Ac3(fileName);
                }
            }
            else if (buff[4] == 0xF8 && buff[5] == 0x72 && buff[6] == 0x6F)
            {
                // When bytes 4 to 6 match but byte 7 is neither value, nothing is returned here,
                // and control falls through to the second chain of checks.
                if (buff[7] == 0xBA || buff[7] == 0xBB)
                {
                    return new Mlp(fileName);
                }
            }

            // This separate chain is reached only when nothing above returned.
            if (buff[0] == 0x7F && buff[1] == 0xFE && buff[2] == 0x80 && buff[3] == 0x01)
            {
                return new Dts(fileName);
            }
            else if (buff[0] == 0x64 && buff[1] == 0x58 && buff[2] == 0x20 && buff[3] == 0x25)
            {
                return new DtsHD_LBR(fileName);
            }
            else if (buff[0] == 0x52 && buff[1] == 0x49 && buff[2] == 0x46 && buff[3] == 0x46 &&
                     buff[8] == 0x57 && buff[9] == 0x41 && buff[10] == 0x56)
            {
                return new Wav(fileName);
            }
            else if ("r" == ((char)buff[0]).ToString().ToLower() &&
                     "i" == ((char)buff[1]).ToString().ToLower() &&
                     "f" == ((char)buff[2]).ToString().ToLower() &&
                     "f" == ((char)buff[3]).ToString().ToLower() &&
                     "W".ToLower() == ((char)buff[24]).ToString().ToLower() &&
                     "A".ToLower() == ((char)buff[25]).ToString().ToLower() &&
                     "V".ToLower() == ((char)buff[26]).ToString().ToLower() &&
                     "e".ToLower() == ((char)buff[27]).ToString().ToLower())
            {
                return new W64(fileName);
            }
            else
            {
                throw new Exception("Cannot Recognize the Input File");
            }
        }

        /// <summary>
        /// This method is used on HDstreamPlayer to select demuxer function.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public MediaFile GetMediaFileType_HDSP(string fileName)
        {
            //処理の高速化のため、先頭28バイトを読んで
            //それで判定。だめなら追加処理を行う
            byte[] buff = new byte[28];
            // Does the same first read and ordered checks as GetMediaFileType, except that the
            // byte pair is tested only at offset 0 and in one order, and one prefix triggers a
            // wider scan.
            System.IO.FileStream fr = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            try
            {
                long size = fr.Length;

                if (fr.Read(buff, 0, buff.Length) != buff.Length)
                {
                    throw new Exception("Cannot Recognize the Input File");
                }
            }
            finally
            {
                fr.Close();
            }

            if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0xb3) //Mpeg2Video 
            {
                return new M2v(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x09)
            {
                return new Avc(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x18)
            {
                return new Mvc(fileName);
            }
            else if ((buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x40))
            {
                return new Hevc(fileName);
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x0f)
            {
                return new Vc1(fileName);
            }
            else if (buff[0] == 0x0b && buff[1] == 0x77)
            {
                if (((buff[5] >> 3) & 0x1F) == 0x10)
                {
                    return new Ec3(fileName);
                }
                else
                {
                    return new Ac3(fileName);
                }
            }
            else if (buff[4] == 0xF8 && buff[5] == 0x72 && buff[6] == 0x6F)
            {
                if (buff[7] == 0xBA || buff[7] == 0xBB)
                {
                    return new Mlp(fileName);
                }
            }

            if (buff[0] == 0x7F && buff[1] == 0xFE && buff[2] == 0x80 && buff[3] == 0x01)
            {
                return new Dts(fileName);
            }
            else if (buff[0] == 0x44 && buff[1] == 0x54 && buff[2] == 0x53 && buff[3] == 0x48 && buff[4] == 0x44)
            {
                //読み込みサイズを増やす
                long readSize;
                fr = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                try
                {
                    // Math.Min caps the read at the file length, so a 1000-byte file reads 1000
                    // bytes.
                    readSize = Math.Min(3000, fr.Length);
                    buff = new byte[readSize];

                    if (fr.Read(buff, 0, (int)readSize) != readSize)
                    {
                        throw new Exception("Cannot Recognize the Input File");
                    }
                }
                finally
                {
                    fr.Close();
                }

                // idx stops at readSize - 20 so that idx + 19, the last byte tested, stays inside
                // the buffer; with fewer than 20 bytes the loop does not run.
                for (int idx = 0; idx <= readSize - 20; idx++)
                {
                    if (buff[idx + 0] == 0x53 && buff[idx + 1] == 0x54 && buff[idx + 2] == 0x52 && buff[idx + 3] == 0x4D && buff[idx + 4] == 0x44 && buff[idx + 5] == 0x41 && buff[idx + 6] == 0x54 && buff[idx + 7] == 0x41)
                    {
                        // The first 8-byte marker found decides the result from the four bytes 16
                        // bytes after its start; any other value there throws instead of trying
                        // later markers.
                        if (buff[idx + 16] == 0x7F && buff[idx + 17] == 0xFE && buff[idx + 18] == 0x80 && buff[idx + 19] == 0x01)
                        {
                            return new Dts(fileName);
                        }
                        else if (buff[idx + 16] == 0x64 && buff[idx + 17] == 0x58 && buff[idx + 18] == 0x20 && buff[idx + 19] == 0x25)
                        {
                            return new DtsHD_LBR(fileName);
                        }
                        else
                        {
                            throw new Exception("Cannot Recognize the Input File");
                        }
                    }
                }
            }

            // Also reached when the scan finds no marker, and these checks then read the enlarged
            // buffer.
            if (buff[0] == 0x64 && buff[1] == 0x58 && buff[2] == 0x20 && buff[3] == 0x25)
            {
                return new DtsHD_LBR(fileName);
            }
            else if (buff[0] == 0x44 && buff[1] == 0x54 && buff[2] == 0x53 && buff[3] == 0x48 && buff[4] == 0x44 && buff[5] == 0x48 && buff[6] == 0x44 && buff[7] == 0x52)
            {
                return new Dts(fileName);
            }
            else if (buff[0] == 0x52 && buff[1] == 0x49 && buff[2] == 0x46 && buff[3] == 0x46 &&
                     buff[8] == 0x57 && buff[9] == 0x41 && buff[10] == 0x56)
            {
                return new Wav(fileName);
            }
            else if ("r" == ((char)buff[0]).ToString().ToLower() &&
                     "i" == ((char)buff[1]).ToString().ToLower() &&
                     "f" == ((char)buff[2]).ToString().ToLower() &&
                     "f" == ((char)buff[3]).ToString().ToLower() &&
                     "W".ToLower() == ((char)buff[24]).ToString().ToLower() &&
                     "A".ToLower() == ((char)buff[25]).ToString().ToLower() &&
                     "V".ToLower() == ((char)buff[26]).ToString().ToLower() &&
                     "e".ToLower() == ((char)buff[27]).ToString().ToLower())
            {
                return new W64(fileName);
            }
            // A file matching none of the signatures throws here; GenerateMOM catches this.
            throw new Exception("Cannot Recognize the Input File");
        }

        /// <summary>
        /// This method returns the type name of MediaFile.　Used for on HDstreamPlayer for file selection. 
        /// </summary>
        /// <param name="fileName">The input file name.</param>
        /// <returns>The type name of MediaFile.</returns>
        public string GetMediaFileType_HDSP_Str(string fileName)
        {
            //処理の高速化のため、先頭28バイトを読んで
            //それで判定。だめなら追加処理を行う
            byte[] buff = new byte[28];
            // Has the same checks as GetMediaFileType_HDSP, but returns a label string instead of
            // constructing a MediaFile.
            System.IO.FileStream fr = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            try
            {
                long size = fr.Length;

                if (fr.Read(buff, 0, buff.Length) != buff.Length)
                {
                    throw new Exception("Cannot Recognize the Input File");
                }
            }
            finally
            {
                fr.Close();
            }

            if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0xb3) //Mpeg2Video 
            {
                return "M2v";
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x09)
            {
                return "Avc";
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x18)
            {
                return "Mvc";
            }
            else if ((buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x46) ||
                (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x00 && buff[3] == 0x01 && buff[4] == 0x40))
            {
                return "Hevc";
            }
            else if (buff[0] == 0x00 && buff[1] == 0x00 && buff[2] == 0x01 && buff[3] == 0x0f)
            {
                return "VC-1";
            }
            else if (buff[0] == 0x0b && buff[1] == 0x77)
            {
                if (((buff[5] >> 3) & 0x1F) == 0x10)
                {
                    return "EC3";
                }
                else
                {
                    return "AC3";
                }
            }
            else if (buff[4] == 0xF8 && buff[5] == 0x72 && buff[6] == 0x6F)
            {
                if (buff[7] == 0xBA || buff[7] == 0xBB)
                {
                    return "MLP";
                }
            }

            if (buff[0] == 0x7F && buff[1] == 0xFE && buff[2] == 0x80 && buff[3] == 0x01)
            {
                return "DTS-core";
            }
            else if (buff[0] == 0x44 && buff[1] == 0x54 && buff[2] == 0x53 && buff[3] == 0x48 && buff[4] == 0x44)
            {
                //読み込みサイズを増やす
                long readSize;
                fr = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                try
                {
                    // Only 200 bytes are read here, against 3000 in GetMediaFileType_HDSP, so a
                    // marker starting beyond offset 180 is found there but not here, and the two
                    // methods can then disagree.
                    readSize = Math.Min(200, fr.Length);
                    buff = new byte[readSize];

                    if (fr.Read(buff, 0, (int)readSize) != readSize)
                    {
                        throw new Exception("Cannot Recognize the Input File");
                    }
                }
                finally
                {
                    fr.Close();
                }

                // Same bound as the object-returning version: idx + 19 is the last byte tested.
                for (int idx = 0; idx <= readSize - 20; idx++)
                {
                    if (buff[idx + 0] == 0x53 && buff[idx + 1] == 0x54 && buff[idx + 2] == 0x52 && buff[idx + 3] == 0x4D && buff[idx + 4] == 0x44 && buff[idx + 5] == 0x41 && buff[idx + 6] == 0x54 && buff[idx + 7] == 0x41)
                    {
                        if (buff[idx + 16] == 0x7F && buff[idx + 17] == 0xFE && buff[idx + 18] == 0x80 && buff[idx + 19] == 0x01)
                        {
                            return "DTS-core";
                        }
                        else if (buff[idx + 16] == 0x64 && buff[idx + 17] == 0x58 && buff[idx + 18] == 0x20 && buff[idx + 19] == 0x25)
                        {
                            return "DTS-HD MA";
                        }
                        else
                        {
                            throw new Exception("Cannot Recognize the Input File");
                        }
                    }
                }
            }

            if (buff[0] == 0x64 && buff[1] == 0x58 && buff[2] == 0x20 && buff[3] == 0x25)
            {
                return "DTS-HD MA";
            }
            else if (buff[0] == 0x44 && buff[1] == 0x54 && buff[2] == 0x53 && buff[3] == 0x48 && buff[4] == 0x44 && buff[5] == 0x48 && buff[6] == 0x44 && buff[7] == 0x52)
            {
                return "DTS-core";
            }
            else if (buff[0] == 0x52 && buff[1] == 0x49 && buff[2] == 0x46 && buff[3] == 0x46 &&
                     buff[8] == 0x57 && buff[9] == 0x41 && buff[10] == 0x56)
            {
                return "WAVpack";
            }
            else if ("r" == ((char)buff[0]).ToString().ToLower() &&
                     "i" == ((char)buff[1]).ToString().ToLower() &&
                     "f" == ((char)buff[2]).ToString().ToLower() &&
                     "f" == ((char)buff[3]).ToString().ToLower() &&
                     "W".ToLower() == ((char)buff[24]).ToString().ToLower() &&
                     "A".ToLower() == ((char)buff[25]).ToString().ToLower() &&
                     "V".ToLower() == ((char)buff[26]).ToString().ToLower() &&
                     "e".ToLower() == ((char)buff[27]).ToString().ToLower())
            {
                return "Wav64";
            }
            // Unrecognized files throw, so callers that need a label must catch.
            throw new Exception("Cannot Recognize the Input File");
        }

        /// <summary>
        /// Used for generating MOM on HDstreamPlayer.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="progressBar"></param>
        /// <returns></returns>
        public unsafe bool GenerateMOM(string fileName, ProgressBar progressBar)
        {
            // Stays null until detection succeeds; any exception from detection, option loading or
            // map creation goes to the catch below.
            MediaFile main = null;

            DateTime start = System.DateTime.Now;
            try
            {
                main = GetMediaFileType_HDSP(fileName);

                // Pins m_abortFlag so its address stays valid for the callback; the pin lasts only
                // until this block ends, after CreateMaps returns.
                fixed (bool* pabortFlag = &m_abortFlag)
                {
                    MOMProgressCallBack cb = new MOMProgressCallBack(progressBar, pabortFlag);

                    // Wiring the delegate before CreateMaps lets each progress report update the
                    // bar and poll the abort flag.
                    main.progress = new MediaFile.OnProgressDelegate(cb.OnProgress);

                    progressBar.Minimum = 0;
                    // The range must be set before CreateMaps reports progress, because values
                    // outside Minimum to Maximum throw inside the callback.
                    progressBar.Maximum = main.MaxProgress();
                    progressBar.Value = 0;

                    Options stdio = Options.Load();

                    // Turns off MomTxt output on the loaded options object before it is passed to
                    // CreateMaps.
                    stdio.OutputFilesOptions.MomTxt = false;

                    main.CreateMaps(stdio, false, null);
                    cb = null;
                }
            }
            catch (Exception ex)
            {
                // Reports the message through OnLogOutput, if subscribed, and to the console, then
                // returns false; the progress bar keeps whatever value it reached.
                if (OnLogOutput != null) OnLogOutput(3, ex.Message, 255, 0, 0, false);
                Console.WriteLine(ex.Message);
                return false;
            }

            DateTime end = System.DateTime.Now;
            TimeSpan tmspan = end.Subtract(start);
            // On success the bar is reset to 0 and the elapsed wall-clock time is written, e.g.
            // "movie.m2v : 00:01:12.3450000".
            progressBar.Value = 0;
            Console.WriteLine("{0} : {1}", Path.GetFileName(fileName), tmspan.ToString());

            return true;

        }



    }
}
