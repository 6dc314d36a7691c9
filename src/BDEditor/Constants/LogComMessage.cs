/*
 * Holds the English text of log messages for a compile-and-convert run: reading media, demux start
 * and finish, copy destinations, stream warnings and errors, project-type descriptions and the
 * completion notice. Every member is a public static string field, read at run time. Several
 * entries end in "Contained: " or a separator, so a value is expected to follow them. Most of the
 * earlier warnings end in a space or a CRLF, while the entries from ERR_MPEG2 to WARN_USEDINMENU
 * begin with a space.
 */
namespace BDEditor.Constants
{
    /// <summary>
    /// The compiled message
    /// </summary>
    public static class LogComMessage
    {
        /// <summary>
        /// 读取媒体信息
        /// </summary>
        public static string OpenBD = "Obtaining media information.";

        /// <summary>
        /// 提取开始
        /// </summary>
        public static string StartDemux = "Starting demux project file. ";

        /// <summary>
        /// 提取结束
        /// </summary>
        public static string FinishDemux = "Finished demux project file. ";

        /// <summary>
        ///  复制/压缩目标
        /// </summary>
        public static string CompDest = "Copy the following files to the following path with conversion: ";

        /// <summary>
        /// 复制/压缩目标 - 路径
        /// </summary>
        public static string DestPath = "Destination path: ";

        /// <summary>
        /// 在视频工具中发现编码问题警告（码率波动）
        /// </summary>
        public static string WARN_BUFFERUNDER = "Warning! \r\nInvalid data may be included in source file. 1.0 users do not need to solve. ";

        /// <summary>
        /// 检测到的MPEG-4未知视频文件
        /// </summary>
        public static string WARN_UNRECSTREAM = "Unpexepcted stream data are contained in source file, such as MPEG-4. Please remove unrelated streams. ";

        /// <summary>
        /// 仅生成帧用的描述设置不适用于帧率
        /// </summary>
        public static string WARN_GENFRAMEONLY = "Warning! Newly added valid data is created in order to avoid errors, such as \"gen_frame_num\" cannot appear in texts about field-encoding. (1.0 only)\r\n";

        /// <summary>
        /// 由于场编码而仅生成帧用的描述设置缺失
        /// </summary>
        public static string WARN_GENFRAMEONLYER = "Changed texts not to appear.\r\n";

        /// <summary>
        /// 帧率为29.97且不受限于第二个半区的一侧
        /// </summary>
        public static string WARN_FRAMERATEERR = "Warning! Frame rate is 29.97, however, source file may be in 23.976. Please check source file. (1.0 only) \r\n";

        /// <summary>
        /// 最大场数 / 每GOP帧数具有无效值
        /// </summary>
        public static string WARN_MAXFRAMESGOP = "Warning! Limit of frame structure are out of appropriate range. 1.0 users do not need to solve. The following values changed: \r\n";

        /// <summary>
        /// MPEG-2作为基础流中的隔行扫描信号
        /// </summary>
        public static string WARN_PROGRESSIVE = "Warning! Progressive signal is contained in the basic MPEG-2 stream. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 视频分辨率与预期的正常分辨率不同
        /// </summary>
        public static string WARN_WIDTHHEIGHT = "Warning! Video frame resolution is incorrect. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 色域值超出范围
        /// </summary>
        public static string WARN_COLOURPRIM = "Warning! Color primaries are out of range. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 传输特性值超出范围
        /// </summary>
        public static string WARN_TRANSFERCHR = "Warning! Transfer characteristics are out of range. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 位精度比限制更大
        /// </summary>
        public static string WARN_BITDEPTH = "Warning! Bit depth is larger than limitation. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 颜色变换标识与色差格式不符
        /// </summary>
        public static string WARN_COLTRANBIT = "Warning! Colour transform flag does not correspond to chroma_format. Users of v1.0 do not need to solve. \r\n";

        /// <summary>
        /// 超过最大视频速率 / 视频速率为0
        /// </summary>
        public static string WARN_BITRATE = "Warning! Video rate is more than maximum value / The video rate is 0. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// CPB大小超过限制
        /// </summary>
        public static string WARN_CPBSIZE = "Warning! Size of image not depicted is more than limitation. Users of v1.0 do not need to solve. Contained: \r\n";

        /// <summary>
        /// 帧相同的场模式与场编码不同
        /// </summary>
        public static string WARN_FRAMEMBSONLY = "Warning! Mode of field-based coding does not correspond to field encoding. Users of v1.0 do not need to solve. ";

        /// <summary>
        /// frame_mbs_only_flag(仅生成帧用的描述)表示为FALSE的描述设置并非鼓励使用场帧率的帧提取
        /// </summary>
        public static string WARN_GENFRAMEMBSER = "Warning! \"frame_mbs_only_flag\" which means texts only for creating frame are not encouraged. it is recommended to set to \"TRUE\" when frame rate is same to field rate. Users of v1.0 do not need to solve. Changed the texts to the following: 1) frame_mbs_only_flag and 2) frame_mbs_flag are set to TRUE using automatic correction. \r\n";

        /// <summary>
        /// 括号中原始装入的波形声道与扩展WAV规定的一半不同 建议将结果设置为“扩展WAV转换过程中生成的波形文件”的转换目标
        /// </summary>
        public static string WARN_WAVCHANASSIG = "Warning! \"Channels\" //half-width channel arrangement of original WAVE file in bracket is different from extended WAV specification. It is recommended to select the converted file created in the process of extended WAV conversion. ";

        /// <summary>
        /// 仅限30 FPS当源帧速度为29.97时
        /// </summary>
        public static string WARN_PESFRAMERATE = "Warning! Supports 30 fps at 29.97 source frame rate only.";

        /// <summary>
        /// 无法区分57项中的693个PTS网格
        /// </summary>
        public static string WARN_PESPTSGRID = "Warning! Cannot distinguish 693 rather than 57 cord in the PTS grid. ";

        /// <summary>
        /// Label ending in a space, so a file name appended directly reads as "File: " followed by
        /// the name.
        /// </summary>
        public static string FILE = "File: ";

        /// <summary>
        /// Separator for a width and height pair; placed between 1920 and 1080 it gives "1920 x
        /// 1080".
        /// </summary>
        public static string O_HEIGHT = " x ";

        /// <summary>
        /// Separator with a trailing space, for joining several values on one line.
        /// </summary>
        public static string O_COMMA = ", ";

        /// <summary>
        /// A bare word with no padding, unlike the messages around it, so any spacing has to come
        /// from the text it is joined with.
        /// </summary>
        public static string ERROR = "Error";

        /// <summary>
        /// The leading space lets it read correctly when placed right after existing text. It names
        /// a single resolution and scan type, 720x576 progressive MPEG-2.
        /// </summary>
        public static string ERR_MPEG2 = " Error! 720x576 progressive MPEG-2 video is not allowed. ";

        /// <summary>
        /// Ends with "Contained: " so the frame rate found can complete the line.
        /// </summary>
        public static string ERR_FRAMERATEMVC = " Error! The entry point frame rate of the MVC stream is out of range. Contained: ";

        /// <summary>
        /// First of five GOP-length warnings. Each limit equals the nominal frame rate rounded up
        /// to a whole number, so 23.976 and 24 fps share the limit of 24 frames.
        /// </summary>
        public static string WARN_MAXGOP = " Warning! More than 24 frames per GOP at 23.976/24 fps. Contained: ";

        public static string WARN_MAXGOP2 = " Warning! More than 25 frames per GOP at 25 fps. Contained: ";

        /// <summary>
        /// At 50 fps the limit is 50 frames, twice the 25-frame limit at 25 fps.
        /// </summary>
        public static string WARN_MAXGOP3 = " Warning! More than 50 frames per GOP at 50 fps. Contained: ";

        /// <summary>
        /// 59.94 and 60 fps round to the same whole rate, so both share the limit of 60 frames.
        /// </summary>
        public static string WARN_MAXGOP4 = " Warning! More than 60 frames per GOP at 59.94/60 fps. Contained: ";

        /// <summary>
        /// Uses the same 24-frame limit as the first warning in this series, but reports it for the
        /// MVC stream at 24 fps.
        /// </summary>
        public static string WARN_MAXGOP5 = " Warning! More than 24 frames per GOP at 24 fps in the MVC stream. Contained: ";

        /// <summary>
        /// The MVC colour checks state BT.709 as the expected value for both the primaries and the
        /// transfer characteristics.
        /// </summary>
        public static string WARN_COLOURPRIMMVC = " Warning! Color primaries of the MVC stream are not BT.709. Contained: ";

        public static string WARN_TRANSFERCHRMVC = " Warning! Transfer characteristics of the MVC stream are not BT.709. Contained: ";

        /// <summary>
        /// Unlike the two MVC warnings before it, this one names no expected value, only that the
        /// bit depth is out of range.
        /// </summary>
        public static string WARN_BITDEPTHMVC = " Warning! Bit depth of the MVC stream is out of range. Contained: ";

        /// <summary>
        /// Has no trailing "Contained: " because there is no value to report when the colour
        /// primaries are absent.
        /// </summary>
        public static string WARN_NOEPCPMVC = " Warning! The MVC stream has no color primaries at its entry points. ";

        /// <summary>
        /// Ends with a space for any text that follows.
        /// </summary>
        public static string WARN_USEDINMENU = " Warning! This file is used in a menu, where it is not allowed. ";

        /// <summary>
        /// Start of the project-type descriptions. This one names no capacity, while each Ultra HD
        /// entry below states its disc size.
        /// </summary>
        public static string FHDDisk = "Blu-ray Disc project.";

        /// <summary>
        /// The 66 GB entries differ only in dynamic-range format: SDR, HDR10, HLG10 or SL-HDR1.
        /// </summary>
        public static string UHD_SDR66 = "Ultra HD Blu-ray project, SDR, 66 GB disc.";

        public static string UHD_HDR10 = "Ultra HD Blu-ray project, HDR10, 66 GB disc.";

        public static string UHD_HLG10 = "Ultra HD Blu-ray project, HLG10, 66 GB disc.";

        public static string UHD_SLHDR1 = "Ultra HD Blu-ray project, SL-HDR1, 66 GB disc.";

        /// <summary>
        /// The 100 GB entries are split by HDR format and by whether "high rate" is added.
        /// </summary>
        public static string UHD_HDRLIGHT = "Ultra HD Blu-ray project, HDR, 100 GB disc.";

        public static string UHD_HDRDOL = "Ultra HD Blu-ray project, HDR with Dolby Vision, 100 GB disc.";

        /// <summary>
        /// Pairs Dolby Vision with the high-rate 100 GB variant. The next entry does the same for
        /// HDR10.
        /// </summary>
        public static string UHD_HDRLIGHTDOL = "Ultra HD Blu-ray project, HDR with Dolby Vision, 100 GB disc, high rate.";

        public static string UHD_HDRLIGHTHDR10 = "Ultra HD Blu-ray project, HDR10, 100 GB disc, high rate.";

        /// <summary>
        /// Ends with a space, like StartDemux and FinishDemux, so more text can follow on the same
        /// line.
        /// </summary>
        public static string CompComplete = "Finished compilation. ";
    }
}
