/*
 * Maps numeric codes used in stream and playlist data to named enum values, and provides static
 * text helpers: swapping the part after the first dot of a stream name for a PID string, reading
 * and writing five-digit zero-padded decimal prefixes either as ASCII bytes or as strings with an
 * optional ".type" suffix, and counting the folders in a rooted path. The helpers share no state,
 * and the prefix methods depend on PREFIX_LENGTH.
 */
using System;

namespace BlbObjects
{
    class Blb
    {
        internal enum Pid {
            PAT = 0x0000,
            BPMT = 0x0100,
            SIT = 0x001f,
            SCR = 0x1001,
            PrimaryVideo = 0x1011,
            PrimaryAudio = 0x1100,
            PG = 0x1200,
            IG = 0x1400,
            Text = 0x1800,
            SecondaryAudio = 0x1a00,
            SecondaryVideo = 0x1b00,
            Null = 0x1fff
        }

        internal enum StreamCoding {
            Mpeg2 = 0x02,
            Mpeg4 = 0x1b,
            VC1 = 0xea,
            HEVC = 0x24,
            LPCM = 0x80,
            AC3 = 0x81,
            DTS = 0x82,
            DolbyLossless = 0x83,
            DolbyDigitalPlus = 0x84,
            DTSHD = 0x85,
            DTSHDXLL = 0x86,
            DRA = 0x87,
            DRAExtension = 0x88,
            DolbyDigitalPlus2 = 0xa1,
            DTSHD2 = 0xa2,
            PG = 0x90,
            IG = 0x91,
            Text = 0x92
        }

        internal enum TextCharacterCode {
            UTF8 = 0x01,
            UTF16BE = 0x02,
            ShiftJIS = 0x03,
            KSC5601 = 0x04,
            GB18030 =0x05,
            GB2312 = 0x06,
            BIG5 = 0x07
        }

        internal enum VideoFormat {
            I480 = 0x1,
            I576 = 0x2,
            P480 = 0x3,
            I1080 = 0x4,
            P720 = 0x5,
            P1080 = 0x6,
            P574 = 0x7,
            P2160 = 0x8
        };

        internal enum VideoRate {
            Fps23976 = 0x1,
            Fps24 = 0x2,
            Fps25 = 0x3,
            Fps2997 = 0x4,
            Fps50 = 0x6,
            Fps5994 = 0x7,
            Fps60 = 0x8
        };

        internal enum VideoAspect {
            Ratio4to3 = 0x2,
            Ratio16to9 = 0x3
        };

        internal enum AudioFormat {
            Mono = 0x1,
            Stereo = 0x3,
            MultiChannel = 0x6,
            Mixed = 0xc
        }

        internal enum AudioRate {
            KHz48 = 0x1,
            KHz96 = 0x4,
            KHz192 = 0x5,
            KHz48192 = 0xc,
            KHz4896 = 0xe
        }

        internal enum DynamicRange {
            SDR = 0x0,
            HDR = 0x1,
            Enh = 0x2,
            SEI = 0x3
        }

        internal enum ApplicationType {
            MainMovie = 0x01,
            MainTimeBasedSlideShow = 0x02,
            MainBrowsableSlideShow = 0x03,
            SubBrowsableSlideShow = 0x04,
            SubInteractiveGraphicsMenu = 0x05,
            SubTextSubtitle = 0x06,
            SubElementaryStream = 0x07,
            SubDependentView = 0x08,
            SubIGStereo = 0x09
        }

        internal enum ConnectionCondition {
            NonSeamless = 0x1,
            SeamlessBreak = 0x5,
            SeamlessContinuous = 0x6
        }

        /// <summary>
        /// Keeps the text before the first dot, or the whole string when there is none, so
        /// "Main.1011" gives "Main" and "Main" stays "Main"; a null argument throws
        /// NullReferenceException at IndexOf.
        /// </summary>
        internal static string Pid2StreamName(String pid)
        {
            int p = pid.IndexOf('.');
            return p < 0 ? pid : pid.Substring(0, p);
        }

        /// <summary>
        /// The PID string is checked before the name is looked at, so an empty PID fails even for a
        /// valid name. Everything after the first dot is replaced: ("Video.old.x", "1011") gives
        /// "Video.1011", and so does ("Video", "1011").
        /// </summary>
        internal static string StreamName2Pid(String name, String PidString)
        {
            if (String.IsNullOrEmpty(PidString))
                throw new ArgumentException("PID String is required.");
            int p = name.IndexOf('.');
            return p < 0 ? name + '.' + PidString : name.Substring(0, p + 1) + PidString;
        }

        /// <summary>
        /// Reads only the first five bytes as ASCII digits. A longer array is accepted and its tail
        /// is ignored, while an array shorter than five throws IndexOutOfRangeException; "00042"
        /// gives 42 and "0004a" gives -1.
        /// </summary>
        internal static int ParsePrefix(Byte[] target)
        {
            int result = 0;

            // A null number is '00000'
            for (int i = 0; i < PREFIX_LENGTH; i++)
            {
                Byte b = target[i];
                if (b < '0' || b > '9') { return -1; }
                result *= 10;
                result += b - '0';
            }
            return result;
        }

        /// <summary>
        /// Digits are produced from the right, so values above 99999 lose their high digits (123456
        /// becomes "23456"). A negative value gives a negative remainder, which throws
        /// IndexOutOfRangeException when used as an index.
        /// </summary>
        internal static Byte[] ToPrefix(int target)
        {
            Byte[] result = new Byte[PREFIX_LENGTH];
            for (int i = PREFIX_LENGTH - 1; i >= 0; i--)
            {
                int k = target % 10;
                target /= 10;
                result[i] = (Byte)"0123456789"[k];
            }
            return result;
        }

        internal static int ParsePrefix(String target, out String type)
        {
            int p = target.IndexOf('.');
            // type is assigned on both branches before any return, so callers get the suffix even
            // when the prefix is rejected: "123.m2ts" returns -1 with type "m2ts".
            if (p < 0) { type = ""; }
            else
            {
                type = target.Substring(p + 1);
                target = target.Substring(0, p);
            }

            if (target.Length != PREFIX_LENGTH) { return -1; }

            int result = 0;

            // A null number is '00000'
            for (int i = 0; i < PREFIX_LENGTH; i++)
            {
                char c = target[i];
                if (c < '0' || c > '9') { return -1; }
                result *= 10;
                result += c - '0';
            }
            return result;
        }

        internal static int ParsePrefix(String target)
        {
            String _;
            return ParsePrefix(target, out _);
        }

        internal static String ToPrefix(int target, String type)
        {
            // Negative values pass this check but throw IndexOutOfRangeException in the loop,
            // because target % 10 is then negative.
            if (target > 99999) { throw new ArgumentOutOfRangeException("The prefix must fit in five digits."); }

            String result = "";

            for (int i = PREFIX_LENGTH - 1; i >= 0; i--)
            {
                int k = target % 10;
                target /= 10;
                result = "0123456789"[k] + result;
            }

            // A null or empty type gives the bare digits, so ToPrefix(42, null) is "00042" and
            // ToPrefix(42, "m2ts") is "00042.m2ts", which ParsePrefix(String, out String) reads
            // back as 42 and "m2ts".
            return String.IsNullOrEmpty(type) ? result : result + '.' + type;
        }

        /// <summary>
        /// Classifies a file of a volume by its path: the number of folders above it, counted
        /// from the root's "/"; a path outside any volume (null or not starting at the root)
        /// gives -1.
        /// </summary>
        internal static int ClassifyPath(String path)
        {
            if (String.IsNullOrEmpty(path) || path[0] != '/') { return -1; }
            // Split yields one more piece than there are slashes, and both the leading empty piece
            // and the last name are subtracted: "/a/b.txt" gives 1 and "/b.txt" gives 0. A
            // trailing slash counts as a name, so "/a/" also gives 1.
            return path.Split('/').Length - 2;
        }

        /// <summary>
        /// This width is shared by all four prefix methods, but the 99999 limit in ToPrefix(int,
        /// String) is written separately and does not follow this constant.
        /// </summary>
        private const int PREFIX_LENGTH = 5;

    }
}
