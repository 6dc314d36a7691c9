using System;
using System.IO;
using TsReader;

namespace Muxer.Mom
{
    public partial class Avc : MediaFile
    {
        private partial class video_sequence
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void xb4MwHnqOI(BufferedStream stream, BinaryWriter momWriter, StreamWriter logWriter, Options options, string name, SpiReader spiReader)
            {
                // The DTS log is opened only when a main log writer is given. Every later write to
                // it is also guarded by a log-writer check.
                FileStream dtsLogStream = null;
                StreamWriter dtsLogWriter = null;
                if (logWriter != null)
                {
                    // FileMode.Create overwrites any earlier log. FileShare.Read lets others read
                    // it while it is written.
                    dtsLogStream = new FileStream(gDCUicAGc5 + "MUXER_DTS_LOG_FILENAME", FileMode.Create, FileAccess.Write, FileShare.Read);
                    dtsLogWriter = new StreamWriter(new BufferedStream(dtsLogStream, 65536));
                    dtsLogWriter.WriteLine("MUXER_DTS_LOG_HEADER");
                }

                long gopIndex = 0L;
                ulong dts;
                ulong pts;
                GOPsMaker gopsMaker = new GOPsMaker(stream);
                try
                {
                    bool hasMoreGops;
                    frame_info[] frames;
                    byte profileIdc = 0;
                    byte levelIdc = 0;
                    ulong picWidth = 0uL;
                    ulong picHeight = 0uL;
                    byte aspectRatioIdc = 0;
                    int frameRateNumerator = 0;
                    int frameRateDenominator = 0;
                    ulong bitRate = 0uL;
                    ulong cpbSize = 0uL;
                    bool frameMbsOnlyFlag = false;
                    bool entropyCodingModeFlag = false;
                    bool spiJumpPending = false;
                    long lastDecodeTime = 0L;
                    long timeOffset = 0L;
                    int markedGopCount = 0;
                    do
                    {
                        frames = gopsMaker.muIBvVHnGZ(out hasMoreGops);
                        yANMzNPB41++;
                        // A mark on a group's last frame is a boundary for the SPI reader. The
                        // marked count is checked against the reader at the end.
                        if (frames[frames.Length - 1].NeVBGneyji)
                        {
                            markedGopCount++;
                        }

                        zXDMjxgYtY += frames.Length;
                        // Tracks the longest group seen.
                        if (frames.Length > Nv3UOws6Ao)
                        {
                            Nv3UOws6Ao = frames.Length;
                        }

                        // Format detection, limit checks and stored stream facts run only for the
                        // first group. Later groups go to the homogeneity branch.
                        if (!bpxUcceO4R)
                        {
                            YXFUdfBv92 = frames[0].emQByIAIcy.g6lgiBKa4L;
                            bE9UXOLWGe = frames[0].emQByIAIcy.mXVB9sAfwy;
                            GYWUyVvdcM = frames[0].emQByIAIcy.fg8BrwUxBi;
                            gCxUSjy6kv = frames[0].emQByIAIcy.KQbBKQGNHc;
                            fw7U5n2mk8 = frames[0].emQByIAIcy.zXuBVgdvu1;
                            mX9UQj4hTE = frames[0].pic_struct;
                            VcqUgKmy3Z = frames[0].emQByIAIcy.v1eBxPPhPc;
                            zggUB5mW9R = frames[0].emQByIAIcy.Rq7Bmow6H3;
                            x05Uqdn6d0 = frames[0].emQByIAIcy.aqYB8NJwV7;
                            soRUGl7aMu = frames[0].emQByIAIcy.XVcB2oOXwg;
                            AFLU0nAaQh = frames[0].emQByIAIcy.VqjBo0ugM9;
                            // Missing timing fields stop the run. Every DTS and PTS needs them, so
                            // later steps cannot work without them.
                            if (!frames[0].emQByIAIcy.X4BBplB3d2)
                            {
                                gXkMvd3eFe.Add(new FieldNotPresentButNeedForCalculateLogItem("fixed_frame_rate_flag"));
                                throw new NotExistValueException("fixed_frame_rate_flag");
                            }

                            if (!frames[0].emQByIAIcy.gabBnFffEJ.NqoNN6ZxI4y)
                            {
                                gXkMvd3eFe.Add(new FieldNotPresentButNeedForCalculateLogItem("num_units_in_tick"));
                                throw new NotExistValueException("num_units_in_tick");
                            }

                            if (!frames[0].emQByIAIcy.gabBnFffEJ.VklNNhuHc1e)
                            {
                                gXkMvd3eFe.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.fixed_frame_rate_flag, "fixed_frame_rate_flag", 0, 1));
                            }

                            if (frames[0].emQByIAIcy.SCUB12tbml)
                            {
                                gXkMvd3eFe.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.gaps_in_frame_num_value_allowed_flag, "gaps_in_frame_num_value_allowed_flag", 1, 0));
                            }

                            if (frames[0].emQByIAIcy.gabBnFffEJ.t3dNNIvYscU && !frames[0].emQByIAIcy.gabBnFffEJ.VklNNhuHc1e)
                            {
                                gXkMvd3eFe.Add(new FieldValueNotCoincideWithSpecificationLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.low_delay_hrd_flag, "low_delay_hrd_flag", 0, 1));
                            }

                            // The duration is scaled into 90 kHz units. Example: num_units_in_tick
                            // 1001 stored as 90,090,000.
                            mDWUDGIkKW = (long)frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y * 90000L;
                            NwwUbeA40U = frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav;
                            PMQU46GQgS = frames[0].DJQBgexjxM;
                            EDxU7SKUuT = frames[0].H6JBLGu9gr();
                            t7hUHtXBvI = frames[0].emQByIAIcy.KQbBKQGNHc;
                            // Width in macroblocks minus 1, then height in map units minus 1, then
                            // the frame-only flag, choose the video format code. Interlacing that
                            // does not match the expected scan logs an item and clears the
                            // format-valid flag, but the code is still set.
                            switch (frames[0].emQByIAIcy.mXVB9sAfwy)
                            {
                                case 44uL:
                                    switch (frames[0].emQByIAIcy.fg8BrwUxBi)
                                    {
                                        case 14uL:
                                            if (!t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 1;
                                                break;
                                            }

                                            Va0UJIeq3u = 1;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        case 17uL:
                                            if (!t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 2;
                                                break;
                                            }

                                            Va0UJIeq3u = 2;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        case 29uL:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 3;
                                                atuM4F698I = false;
                                                break;
                                            }

                                            Va0UJIeq3u = 3;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        case 35uL:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 7;
                                                atuM4F698I = false;
                                                break;
                                            }

                                            Va0UJIeq3u = 7;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        default:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 3;
                                            }
                                            else
                                            {
                                                Va0UJIeq3u = 1;
                                            }

                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                    }

                                    break;
                                case 79uL:
                                    // Only a height of 44 with the flag set counts as a match. Any
                                    // other height still sets code 5 but logs the item.
                                    if (frames[0].emQByIAIcy.fg8BrwUxBi == 44uL && t7hUHtXBvI)
                                    {
                                        Va0UJIeq3u = 5;
                                        break;
                                    }

                                    Va0UJIeq3u = 5;
                                    M3BUNPYb4S = false;
                                    gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                    break;
                                case 89uL:
                                case 119uL:
                                    switch (frames[0].emQByIAIcy.fg8BrwUxBi)
                                    {
                                        case 33uL:
                                            if (!t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 4;
                                                break;
                                            }

                                            Va0UJIeq3u = 4;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        case 67uL:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 6;
                                                break;
                                            }

                                            Va0UJIeq3u = 6;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        default:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 6;
                                            }
                                            else
                                            {
                                                Va0UJIeq3u = 4;
                                            }

                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                    }

                                    break;
                                case 239uL:
                                    switch (frames[0].emQByIAIcy.fg8BrwUxBi)
                                    {
                                        case 33uL:
                                            if (!t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 4;
                                                break;
                                            }

                                            Va0UJIeq3u = 4;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        case 67uL:
                                        case 134uL:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 6;
                                                break;
                                            }

                                            Va0UJIeq3u = 6;
                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                        default:
                                            if (t7hUHtXBvI)
                                            {
                                                Va0UJIeq3u = 6;
                                            }
                                            else
                                            {
                                                Va0UJIeq3u = 4;
                                            }

                                            M3BUNPYb4S = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                            break;
                                    }

                                    break;
                                // An unknown width falls back to code 3 or 1, following the flag,
                                // and is always logged.
                                default:
                                    if (frames[0].emQByIAIcy.KQbBKQGNHc)
                                    {
                                        Va0UJIeq3u = 3;
                                    }
                                    else
                                    {
                                        Va0UJIeq3u = 1;
                                    }

                                    M3BUNPYb4S = false;
                                    gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.video_format, "video_format", MediaFile.VideoFormatText(Va0UJIeq3u), 1, new NameValue("mb_width", frames[0].emQByIAIcy.mXVB9sAfwy), new NameValue("mb_height", frames[0].emQByIAIcy.fg8BrwUxBi), new NameValue("interlacing", t7hUHtXBvI)));
                                    break;
                            }

                            // The crop unit follows the chroma rule. When the first value is 0,
                            // the units are 1 across and 2 - frame_mbs_only down. Otherwise they
                            // are 2 or 1 across (1 only when it is 3), and 2 or 1 down (2 only
                            // when it is 1), times 2 - frame_mbs_only.
                            int frameMbsOnly = gCxUSjy6kv ? 1 : 0;
                            byte cropUnitX;
                            byte cropUnitY;
                            if (YXFUdfBv92 == 0uL)
                            {
                                cropUnitX = 1;
                                cropUnitY = (byte)(2 - frameMbsOnly);
                            }
                            else
                            {
                                cropUnitX = (byte)(YXFUdfBv92 == 3uL ? 1 : 2);
                                cropUnitY = (byte)((YXFUdfBv92 == 1uL ? 2 : 1) * (2 - frameMbsOnly));
                            }

                            // Luma width = (width_minus1 + 1) * 16 minus left and right crop times
                            // the unit. Example: 119 gives 1920 with no crop.
                            XO7UPGtRCd = (int)(bE9UXOLWGe * 16uL + 16uL);
                            XO7UPGtRCd -= (int)(zggUB5mW9R + x05Uqdn6d0) * cropUnitX;
                            // Height doubles for field-coded streams. Example: 67 map units,
                            // frame-only, and a bottom crop of 4 with unit 2 give 1088 - 8 = 1080.
                            // With 33 map units and fields, 34 * 16 * 2 = 1088.
                            ziEUkxh00p = (2 - frameMbsOnly) * (int)(GYWUyVvdcM * 16uL + 16uL);
                            ziEUkxh00p -= (int)(soRUGl7aMu + AFLU0nAaQh) * cropUnitY;
                            uint timeScale = frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav;
                            int unitsInTick = (int)frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y;
                            // Frame rate = time_scale / (2 * num_units_in_tick). Example: 24000 /
                            // 2002 ≈ 23.976 gives code 1, and 60000 / 2002 ≈ 29.97 gives code 4.
                            // Float math is why each band is ±0.001 wide. An unmatched rate falls
                            // back to code 1 and is logged.
                            float frameRate = (float)(int)timeScale / (float)(unitsInTick * 2);
                            if (frameRate > 23.975024627685546 && frameRate < 23.977024627685548)
                            {
                                rlGUZLR9wC = 1;
                            }
                            else if (frameRate > 23.999 && frameRate < 24.001)
                            {
                                rlGUZLR9wC = 2;
                            }
                            else if (frameRate > 24.999 && frameRate < 25.001)
                            {
                                rlGUZLR9wC = 3;
                            }
                            else if (frameRate > 29.969029830932616 && frameRate < 29.97102983093262)
                            {
                                rlGUZLR9wC = 4;
                            }
                            else if (frameRate > 29.999 && frameRate < 30.001)
                            {
                                rlGUZLR9wC = 5;
                            }
                            else if (frameRate > 49.999 && frameRate < 50.001)
                            {
                                rlGUZLR9wC = 6;
                            }
                            else if (frameRate > 59.93905966186524 && frameRate < 59.94105966186523)
                            {
                                rlGUZLR9wC = 7;
                            }
                            else if (frameRate > 59.999 && frameRate < 60.001)
                            {
                                rlGUZLR9wC = 8;
                            }
                            else if (frameRate > 99.999 && frameRate < 100.001)
                            {
                                rlGUZLR9wC = 9;
                            }
                            else if (frameRate > 119.999 && frameRate < 120.001)
                            {
                                rlGUZLR9wC = 10;
                            }
                            else
                            {
                                rlGUZLR9wC = 1;
                                FqLUumvtjc = false;
                                gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.frame_rate, "frame_rate", MediaFile.FrameRateText(rlGUZLR9wC), 1, new NameValue("num_units_in_tick", frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav), new NameValue("time_scale", frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y)));
                            }

                            if (frames[0].JvgBSIM9Ta != null)
                            {
                                M3iUrSVocc = frames[0].JvgBSIM9Ta.pLagAyiuHG;
                            }

                            if (frames[0].emQByIAIcy != null)
                            {
                                eq0UKFQOkF = frames[0].emQByIAIcy.bNTgsWvBeC;
                                tyFUVBvjdg = frames[0].emQByIAIcy.ymfggWMpAg;
                                S7RUtfTnnV = frames[0].emQByIAIcy.oNxgBFldVM;
                                wQCUxnm2H3 = frames[0].emQByIAIcy.f67gqEPRtZ;
                                if (frames[0].emQByIAIcy.gabBnFffEJ != null)
                                {
                                    BqvUm6jmZO = frames[0].emQByIAIcy.gabBnFffEJ.NqoNN6ZxI4y;
                                    tojU8OwE1y = frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y;
                                    uMrU2j97wa = frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav;
                                    hv0UohoCYH = frames[0].emQByIAIcy.gabBnFffEJ.VklNNhuHc1e;
                                    vhiUpHdilX = frames[0].emQByIAIcy.gabBnFffEJ.wkQNNnWhnCt;
                                    p2NUnGxd8X = frames[0].emQByIAIcy.gabBnFffEJ.LIZNNa5BUjf;
                                    K03Ua6A3wE = frames[0].emQByIAIcy.gabBnFffEJ.CfKNNArjdM7;
                                    jjGUAsRSg7 = frames[0].emQByIAIcy.gabBnFffEJ.P8yNNP7qAnY;
                                }
                            }

                            // Without aspect info the code defaults to 3. Either way, the
                            // format-specific check below sets the final value.
                            if (frames[0].emQByIAIcy.gabBnFffEJ.fSPNNKBAiFg)
                            {
                                orHU1rS43J = (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 2 || frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 3) ? 2 : 3;
                                aZwUlcmWPB = frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ;
                                VeYURgWmUm = frames[0].emQByIAIcy.gabBnFffEJ.bZMNNtabWLs;
                                JvUUsIAXc9 = frames[0].emQByIAIcy.gabBnFffEJ.iJANNx6bENS;
                            }
                            else
                            {
                                orHU1rS43J = 3;
                            }

                            // Which aspect_ratio_idc values are accepted depends on the video
                            // format code. Anything else keeps code 3, clears the aspect-valid
                            // flag and is logged. Value 255 is accepted quietly for formats 1 and
                            // 3 but still clears the flag.
                            if (frames[0].emQByIAIcy.gabBnFffEJ.fSPNNKBAiFg)
                            {
                                switch (Va0UJIeq3u)
                                {
                                    case 1:
                                    case 3:
                                        switch (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)
                                        {
                                            case 3:
                                                orHU1rS43J = 2;
                                                break;
                                            case 4:
                                            case 5:
                                                orHU1rS43J = 3;
                                                break;
                                            case 255:
                                                orHU1rS43J = 3;
                                                PleU9pPCUf = false;
                                                break;
                                            default:
                                                orHU1rS43J = 3;
                                                PleU9pPCUf = false;
                                                gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)));
                                                break;
                                        }

                                        break;
                                    case 2:
                                    case 7:
                                        switch (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)
                                        {
                                            case 2:
                                                orHU1rS43J = 2;
                                                break;
                                            case 4:
                                                orHU1rS43J = 3;
                                                break;
                                            default:
                                                orHU1rS43J = 3;
                                                PleU9pPCUf = false;
                                                gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)));
                                                break;
                                        }

                                        break;
                                    case 5:
                                        if (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 1)
                                        {
                                            orHU1rS43J = 3;
                                            break;
                                        }

                                        orHU1rS43J = 3;
                                        PleU9pPCUf = false;
                                        gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)));
                                        break;
                                    case 4:
                                    case 6:
                                        // At 1920 width only idc 1 is accepted. Other widths for
                                        // these formats accept 14 or 255.
                                        if (XO7UPGtRCd == 1920)
                                        {
                                            if (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 1)
                                            {
                                                orHU1rS43J = 3;
                                                break;
                                            }

                                            orHU1rS43J = 3;
                                            PleU9pPCUf = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)));
                                        }
                                        else if (frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 14 || frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ == 255)
                                        {
                                            orHU1rS43J = 3;
                                        }
                                        else
                                        {
                                            orHU1rS43J = 3;
                                            PleU9pPCUf = false;
                                            gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)));
                                        }

                                        break;
                                }
                            }
                            else
                            {
                                PleU9pPCUf = false;
                                gXkMvd3eFe.Add(new IndefiniteValueForFieldLogItem(options.AVCOptions.IndefiniteValueForField.aspect_ration, "AspectRatioText", MediaFile.AspectRatioText(orHU1rS43J), 1, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("aspect_ratio_info_present_flag", frames[0].emQByIAIcy.gabBnFffEJ.fSPNNKBAiFg)));
                            }

                            zSLUwilLMI = frames[0].emQByIAIcy.YJvgRebaDn;
                            PLCUvYPehX = frames[0].emQByIAIcy.uyegGDiZIm;
                            // Profile must be 77 or 100. Level must be one of 30, 31, 32, 40 or
                            // 41. Formats 4 to 6 also need level 40 or 41.
                            if (frames[0].emQByIAIcy.YJvgRebaDn != 77 && frames[0].emQByIAIcy.YJvgRebaDn != 100)
                            {
                                gXkMvd3eFe.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Profile, "Profile", frames[0].emQByIAIcy.YJvgRebaDn, 1, 77, 100));
                            }

                            if (frames[0].emQByIAIcy.uyegGDiZIm != 41 && frames[0].emQByIAIcy.uyegGDiZIm != 40 && frames[0].emQByIAIcy.uyegGDiZIm != 32 && frames[0].emQByIAIcy.uyegGDiZIm != 31 && frames[0].emQByIAIcy.uyegGDiZIm != 30)
                            {
                                gXkMvd3eFe.Add(new FieldValueNotCoincideWithSpecificationEnumLogItem(options.AVCOptions.FieldValueNotCoincideWithSpecification.Level, "Level", frames[0].emQByIAIcy.uyegGDiZIm, 1, 41, 40, 32, 31, 30));
                            }

                            if ((Va0UJIeq3u == 4 || Va0UJIeq3u == 5 || Va0UJIeq3u == 6) && PLCUvYPehX != 41 && PLCUvYPehX != 40)
                            {
                                gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.profile_level_video_format, new NameValue("profile_idc", zSLUwilLMI), new NameValue("level_idc", PLCUvYPehX), new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u))));
                            }

                            // The first group's bit rate and buffer size are kept. They set the
                            // GOP-length limits used for every group, together with the 40 Mbit/s
                            // and 30 Mbit limits.
                            frames[0].emQByIAIcy.UyigQ9Iotj(out R4jUWCMvUE, out RaRUUnYM0P, out ATDUYtse5E, out TJ1UMRk1Wy);
                            if (R4jUWCMvUE > 40000000uL)
                            {
                                BXBUFFAryO = false;
                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.bit_rate, "bit_rate", R4jUWCMvUE, 1, 40000000));
                            }

                            if (RaRUUnYM0P > 30000000uL)
                            {
                                YUEULfqQJ2 = false;
                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.cpb_size, "cpb_size", RaRUUnYM0P, 1, 30000000));
                            }

                            bpxUcceO4R = true;
                        }
                        else
                        {
                            if (profileIdc != frames[0].emQByIAIcy.YJvgRebaDn)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.profile_idc, "profile_idc", frames[0].emQByIAIcy.YJvgRebaDn, (int)gopIndex + 1, profileIdc));
                            }

                            if (levelIdc != frames[0].emQByIAIcy.uyegGDiZIm)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.level_idc, "level_idc", frames[0].emQByIAIcy.uyegGDiZIm, (int)gopIndex + 1, levelIdc));
                            }

                            if (picWidth != frames[0].emQByIAIcy.mXVB9sAfwy)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_width_in_mbs_minus1, "pic_width_in_mbs_minus1", frames[0].emQByIAIcy.mXVB9sAfwy, (int)gopIndex + 1, picWidth));
                            }

                            if (picHeight != frames[0].emQByIAIcy.fg8BrwUxBi)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.pic_height_in_map_units_minus1, "pic_height_in_map_units_minus1", frames[0].emQByIAIcy.fg8BrwUxBi, (int)gopIndex + 1, picHeight));
                            }

                            if (frames[0].emQByIAIcy.gabBnFffEJ != null)
                            {
                                if (aspectRatioIdc != frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ)
                                {
                                    gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.aspect_ratio_idc, "aspect_ratio_idc", frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ, (int)gopIndex + 1, aspectRatioIdc));
                                }

                                // This is reduced the same way as the stored reference, so only
                                // real rate changes get logged.
                                int numerator = (int)frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav;
                                int denominator = (int)frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y;
                                int divisor = BWBMD2rQpb(numerator, denominator);
                                numerator /= divisor;
                                denominator /= divisor;
                                if (frameRateNumerator != numerator || frameRateDenominator != denominator)
                                {
                                    gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_rate, "frame_rate", numerator.ToString() + " / " + denominator.ToString(), (int)gopIndex + 1, frameRateNumerator.ToString() + " / " + frameRateDenominator.ToString()));
                                }
                            }

                            ulong currentBitRate;
                            ulong currentCpbSize;
                            // Only bit rate and buffer size are compared; the other two outputs
                            // are discarded.
                            frames[0].emQByIAIcy.UyigQ9Iotj(out currentBitRate, out currentCpbSize, out _, out _);
                            if (currentBitRate != bitRate)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.bit_rate, "bit_rate", currentBitRate, (int)gopIndex + 1, bitRate));
                            }

                            if (currentCpbSize != cpbSize)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.cpb_size, "cpb_size", currentCpbSize, (int)gopIndex + 1, cpbSize));
                            }

                            if (frameMbsOnlyFlag != frames[0].emQByIAIcy.KQbBKQGNHc)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.frame_mbs_only_flag, "frame_mbs_only_flag", frames[0].emQByIAIcy.KQbBKQGNHc, (int)gopIndex + 1, frameMbsOnlyFlag));
                            }

                            // A frame with no picture parameter set skips this check, and the
                            // reference value stays unchanged.
                            if (frames[0].JvgBSIM9Ta != null && entropyCodingModeFlag != frames[0].JvgBSIM9Ta.pLagAyiuHG)
                            {
                                gXkMvd3eFe.Add(new HomogeneityErrorLogItem(options.AVCOptions.HomogeneityError.entropy_coding_mode_flag, "entropy_coding_mode_flag", frames[0].JvgBSIM9Ta.pLagAyiuHG, (int)gopIndex + 1, entropyCodingModeFlag));
                            }
                        }

                        // Above 15 Mbit/s the GOP field-count limits are half those used at or
                        // below it, for example 60 against 120. Format and rate pairs outside each
                        // table are logged as combination errors. Formats 3 and 7 log but do not
                        // clear the GOP flag.
                        if (R4jUWCMvUE > 15000000uL)
                        {
                            switch (Va0UJIeq3u)
                            {
                                case 1:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 4:
                                            if (frames.Length > 60)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 2:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 3:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 1:
                                        case 2:
                                        case 4:
                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            break;
                                    }

                                    break;
                                case 7:
                                    if (rlGUZLR9wC != 3)
                                    {
                                        gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                    }

                                    break;
                                case 4:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 3:
                                            if (frames.Length > 50)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 4:
                                            if (frames.Length > 60)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 6:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 24, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 5:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 7:
                                            if (frames.Length > 60)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 60, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 6:
                                            if (frames.Length > 50)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 50, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 24)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 24, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            switch (Va0UJIeq3u)
                            {
                                case 1:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 2:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 3:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 1:
                                        case 2:
                                        case 4:
                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            break;
                                    }

                                    break;
                                case 7:
                                    if (rlGUZLR9wC != 3)
                                    {
                                        gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                    }

                                    break;
                                case 4:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 3:
                                            if (frames.Length > 100)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 4:
                                            if (frames.Length > 120)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 6:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 48, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                                case 5:
                                    switch (rlGUZLR9wC)
                                    {
                                        case 7:
                                            if (frames.Length > 120)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 120, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 6:
                                            if (frames.Length > 100)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 100, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        case 1:
                                        case 2:
                                            if (frames.Length > 48)
                                            {
                                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_field_in_GOP, "NumberOfFieldsInGOPText", frames.Length, (int)gopIndex + 1, 48, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC)), new NameValue("bit_rate", R4jUWCMvUE)));
                                                c0GU6WTYV4 = false;
                                            }

                                            break;
                                        default:
                                            gXkMvd3eFe.Add(new CombinationIncorrectLogItem(options.AVCOptions.CombinationIncorrect.video_format_frame_rate, new NameValue("video_format", MediaFile.VideoFormatText(Va0UJIeq3u)), new NameValue("frame_rate", MediaFile.FrameRateText(rlGUZLR9wC))));
                                            c0GU6WTYV4 = false;
                                            break;
                                    }

                                    break;
                            }
                        }

                        if (spiJumpPending)
                        {
                            // A jump is due but the SPI reader has no entries left, so the run
                            // stops with an error carrying the reader's count.
                            if (spiReader.Finish)
                            {
                                throw new Exception(string.Format("MPEG_SPI_ON_THE_END_ERROR {0}", spiReader.Count));
                            }

                            // This step runs only for the group after a marked group ends. The
                            // offset grows by twice the reader's current value, which then
                            // advances to the next entry. It shrinks by the decode-time gap
                            // between this group's first frame and the last frame written.
                            // Example: reader value 3003, first decode time 9000, last decode time
                            // 6000 gives an added offset of 6006 - 3000 = 3006.
                            timeOffset += 2L * spiReader.GetCurrentAndJumpToNext() - (frames[0].yFVBsYtuE6 - lastDecodeTime);
                        }

                        foreach (frame_info frame in frames)
                        {
                            // The presentation index is presentation time divided by frame
                            // duration, minus 1. Example: a presentation time of 9009 with a
                            // duration of 3003 gives index 2. A duration of zero would raise a
                            // divide-by-zero error, which the general catch records.
                            CrfUjffD5k.gSDq9cGwZL = frame.DJQBgexjxM / (long)(ulong)frame.HspBW31jpl() - 1L;
                            if (frame.JW7BBeUFmv > pkrUTuGvVc)
                            {
                                pkrUTuGvVc = frame.JW7BBeUFmv;
                            }

                            // A run of more than 3 B-frames is logged. The reported value is the
                            // largest run seen so far, not this frame's.
                            if (frame.JW7BBeUFmv > 3.0)
                            {
                                gXkMvd3eFe.Add(new BigValueLogItem(options.AVCOptions.BigValue.number_of_B_frames, "NumberOfBFramesInAContigousSequenceText", pkrUTuGvVc, (int)gopIndex + 1, 3));
                                lxPUEaBiUO = false;
                            }

                            // Before a shift is known, DTS comes from one conversion with a factor
                            // of 2. After the rewrite, it comes from the plain conversion minus
                            // the fixed shift. Both branches add the SPI time offset.
                            if (HtaUeK8F3R > 0uL)
                            {
                                dts = eEXM0rHt3g(frame.yFVBsYtuE6 + timeOffset, 2L);
                            }
                            else
                            {
                                dts = qD0MGgKpwY(frame.yFVBsYtuE6 + timeOffset) - HtaUeK8F3R;
                            }

                            // The raw decode time is kept without the offset. The next SPI jump
                            // measures its gap against this value.
                            lastDecodeTime = frame.yFVBsYtuE6;
                            pts = qD0MGgKpwY(frame.DJQBgexjxM + timeOffset);
                            // The DTS list stops growing at 5000 entries. It is resized by one
                            // each time, which costs a copy per frame, but only up to that cap.
                            if (PwZUIMSLEL.Length < 5000)
                            {
                                Array.Resize(ref PwZUIMSLEL, PwZUIMSLEL.Length + 1);
                                PwZUIMSLEL[PwZUIMSLEL.Length - 1] = dts;
                            }

                            if (momWriter != null)
                            {
                                // A shifted stream marks any frame whose DTS differs from its PTS.
                                // This uses the same bit as frame types 0 and 1.
                                bool dtsShifted = IKbUhwlExw && dts != pts;
                                int spsFlag;
                                if (frame.emQByIAIcy == null)
                                {
                                    spsFlag = 0;
                                }
                                else
                                {
                                    spsFlag = 1;
                                }

                                // The high nibble is 1 when the frame carries a sequence header.
                                // Bit 0 is set for frame types 0 or 1, or for a shifted frame
                                // whose DTS and PTS differ.
                                momWriter.Write((byte)((spsFlag << 4) | ((frame.w5dBXacj43.zo0gr6lHnL == 0 || frame.w5dBXacj43.zo0gr6lHnL == 1 || dtsShifted) ? 1 : 0)));
                                // 40-bit values are written as a high byte followed by the low 32
                                // bits. Each record is 25 bytes, which the in-place rewrite
                                // depends on.
                                momWriter.Write((byte)(frame.WPkBl1W106 >> 32));
                                momWriter.Write((uint)frame.WPkBl1W106);
                                momWriter.Write(frame.G7oBRnX5Rn);
                                momWriter.Write((byte)(dts >> 32));
                                momWriter.Write((uint)dts);
                                momWriter.Write((byte)(pts >> 32));
                                momWriter.Write((uint)pts);
                                momWriter.Write((byte)0);
                            }

                            if (logWriter != null)
                            {
                                bool dtsShifted = IKbUhwlExw && dts != pts;
                                logWriter.WriteLine(((frame.emQByIAIcy != null) ? "1" : "0") + ((frame.w5dBXacj43.zo0gr6lHnL == 0 || frame.w5dBXacj43.zo0gr6lHnL == 1 || dtsShifted) ? "1" : "0") + frame.WPkBl1W106.ToString().PadLeft(13) + " " + frame.G7oBRnX5Rn.ToString().PadLeft(20) + " " + dts.ToString().PadLeft(13) + "      " + dts.ToString("x") + "   " + pts.ToString().PadLeft(12) + "      " + pts.ToString("x") + "   " + (frame.NeVBGneyji ? "1" : "0"));
                                string frameTypeText = "-----";
                                if (frame.w5dBXacj43.zo0gr6lHnL == 1)
                                {
                                    frameTypeText = "I-   ";
                                }

                                if (frame.w5dBXacj43.zo0gr6lHnL == 2)
                                {
                                    frameTypeText = " P   ";
                                }

                                dtsLogWriter.Write(frameTypeText);
                                // Frame details are kept only when a log writer exists, because
                                // the rewrite reprints the log from them. They stop being kept
                                // once the shift has been applied.
                                if (!IKbUhwlExw && options.AVCOptions.ShiftDTSForBPyramides)
                                {
                                    Array.Resize(ref hBiUCcErqY, hBiUCcErqY.Length + 1);
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].ulPMQlojpT = frame.emQByIAIcy != null;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].sInMl60BwN = frame.w5dBXacj43.zo0gr6lHnL;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].balMRDejPl = frame.WPkBl1W106;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].GCwMspM4vY = frame.G7oBRnX5Rn;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].ty4MgVriDZ = dts;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].DqCMBvfZ3P = pts;
                                    hBiUCcErqY[hBiUCcErqY.Length - 1].NdlMqtiAWM = frame.NeVBGneyji;
                                }
                            }

                            if (momWriter != null && options.AVCOptions.ShiftDTSForBPyramides)
                            {
                                // A sequence header with this value resets the allowance to zero.
                                // Any reorder depth above zero will then start the rewrite.
                                if (frame.emQByIAIcy != null && frame.emQByIAIcy.AwHgckdRZo == 2uL)
                                {
                                    CrfUjffD5k.eBOqrcah8S = 0L;
                                }

                                // Reorder depth is the number of frames already output minus this
                                // frame's presentation index. It is capped at 3. Example: with 10
                                // frames written and a presentation index of 6, the depth of 4 is
                                // cut to 3.
                                long reorderDepth = CrfUjffD5k.w1Hq1gVG9Q - CrfUjffD5k.gSDq9cGwZL;
                                if (reorderDepth > 3L)
                                {
                                    reorderDepth = 3L;
                                }

                                // The rewrite is triggered the first time the reorder depth
                                // exceeds the allowance. The flag set afterwards means it never
                                // runs twice.
                                if (reorderDepth > CrfUjffD5k.eBOqrcah8S && !IKbUhwlExw)
                                {
                                    if (logWriter != null)
                                    {
                                        // The log is flushed and rewound. The corrected header and
                                        // rewritten lines overwrite earlier text from the start of
                                        // the file.
                                        logWriter.Flush();
                                        logWriter.BaseStream.Position = 0L;
                                        logWriter.WriteLine("MUXER_DTS_LOG_HEADER_PTS_CORECTED");
                                    }

                                    // This is a one-time rewind of the output. Every DTS stored so
                                    // far is lowered by the new shift and written back in place.
                                    // Records sit 25 bytes apart starting from offset 21.
                                    // Afterwards the write position is restored, so later records
                                    // append as before.
                                    long savedPosition = momWriter.BaseStream.Position;
                                    long dtsPosition = 21L;
                                    // The shift is fixed here, before the rewrite loop. Every
                                    // later frame then takes the other DTS branch and subtracts
                                    // the same value, so stored and new DTS values stay
                                    // consistent.
                                    HtaUeK8F3R = mj6MiHhx8q(2);
                                    // Only the first 5000 DTS values are kept, so only those
                                    // records are rewritten. The loop also indexes the
                                    // frame-detail array, which is filled only when a log writer
                                    // exists and DTS shifting is on. It is assumed to be at least
                                    // as long as the DTS array.
                                    for (long index = 0L; index < PwZUIMSLEL.Length; index++)
                                    {
                                        // The unsigned subtraction assumes every stored DTS is at
                                        // least the shift. A smaller value would wrap around.
                                        ulong correctedDts = PwZUIMSLEL[index] - HtaUeK8F3R;
                                        momWriter.BaseStream.Position = dtsPosition;
                                        momWriter.Write((byte)(correctedDts >> 32));
                                        momWriter.Write((uint)correctedDts);
                                        dtsPosition += 25L;
                                        if (logWriter != null)
                                        {
                                            logWriter.WriteLine((hBiUCcErqY[index].ulPMQlojpT ? "1" : "0") + ((hBiUCcErqY[index].sInMl60BwN == 0 || hBiUCcErqY[index].sInMl60BwN == 1) ? "1" : "0") + hBiUCcErqY[index].balMRDejPl.ToString().PadLeft(13) + " " + hBiUCcErqY[index].GCwMspM4vY.ToString().PadLeft(20) + " " + correctedDts.ToString().PadLeft(13) + "      " + correctedDts.ToString("x") + "   " + hBiUCcErqY[index].DqCMBvfZ3P.ToString().PadLeft(12) + "      " + hBiUCcErqY[index].DqCMBvfZ3P.ToString("x") + "   " + (hBiUCcErqY[index].NdlMqtiAWM ? "1" : "0"));
                                        }
                                    }

                                    momWriter.BaseStream.Position = savedPosition;
                                    IKbUhwlExw = true;
                                }
                            }

                            // The written-frame counter advances after the reorder check, so a
                            // frame's depth does not count itself.
                            CrfUjffD5k.w1Hq1gVG9Q++;
                        }

                        if (logWriter != null)
                        {
                            dtsLogWriter.WriteLine("");
                        }

                        // The values computed here are overwritten before any use, and the end PTS
                        // is recalculated after the loop.
                        dts = qD0MGgKpwY(frames[0].yFVBsYtuE6 + timeOffset);
                        pts = qD0MGgKpwY(frames[0].DJQBgexjxM + timeOffset);
                        // A jump is scheduled for the next group only when an SPI reader exists
                        // and this group's last frame carries the mark.
                        spiJumpPending = spiReader != null && frames[frames.Length - 1].NeVBGneyji;
                        // These values become the reference for the homogeneity checks on the next
                        // group. Each group is compared with the one just before it, not with the
                        // first group.
                        profileIdc = frames[0].emQByIAIcy.YJvgRebaDn;
                        levelIdc = frames[0].emQByIAIcy.uyegGDiZIm;
                        picWidth = frames[0].emQByIAIcy.mXVB9sAfwy;
                        picHeight = frames[0].emQByIAIcy.fg8BrwUxBi;
                        // Without timing info, the aspect and frame-rate references keep their
                        // last values.
                        if (frames[0].emQByIAIcy.gabBnFffEJ != null)
                        {
                            aspectRatioIdc = frames[0].emQByIAIcy.gabBnFffEJ.wrRNNVdn9xJ;
                            frameRateNumerator = (int)frames[0].emQByIAIcy.gabBnFffEJ.SCZNNEWoWav;
                            frameRateDenominator = (int)frames[0].emQByIAIcy.gabBnFffEJ.fTqNNTR8n3y;
                            // The frame-rate ratio is reduced by its common divisor, so equal
                            // rates written with different scales compare equal. Example:
                            // 60000/2002 and 30000/1001 both reduce to 30000/1001.
                            int divisor = BWBMD2rQpb(frameRateNumerator, frameRateDenominator);
                            frameRateNumerator /= divisor;
                            frameRateDenominator /= divisor;
                        }

                        frames[0].emQByIAIcy.UyigQ9Iotj(out bitRate, out cpbSize, out _, out _);
                        frameMbsOnlyFlag = frames[0].emQByIAIcy.KQbBKQGNHc;
                        if (frames[0].JvgBSIM9Ta != null)
                        {
                            entropyCodingModeFlag = frames[0].JvgBSIM9Ta.pLagAyiuHG;
                        }

                        if (yicM7YBqIL != null)
                        {
                            bool cancel;
                            // Progress is reported in megabytes read. The warning list is handed
                            // over and a fresh one starts, so each list is reported once.
                            yicM7YBqIL((int)(stream.Position >> 20), out cancel, gXkMvd3eFe);
                            gXkMvd3eFe = new ErrorWarningList();
                            // Cancelling returns at once. The finally block still closes the input
                            // stream.
                            if (cancel)
                            {
                                return;
                            }
                        }

                        // This keeps the Windows Forms UI responsive during a long loop on the UI
                        // thread.
                        System.Windows.Forms.Application.DoEvents();
                        gopIndex++;
                    }
                    while (hasMoreGops);

                    // The last group is scanned for its largest presentation time. With B-frames,
                    // the final frame in decode order is not always the last one shown.
                    int lastFrameIndex = 0;
                    long lastPts = frames[0].DJQBgexjxM;
                    for (int index = 0; index < frames.Length; index++)
                    {
                        if (frames[index].DJQBgexjxM > lastPts)
                        {
                            lastFrameIndex = index;
                            lastPts = frames[index].DJQBgexjxM;
                        }
                    }

                    // If the stream ends on a group with no mark on its last frame, the closing
                    // stretch still counts as a marked section. The end-of-stream check then
                    // compares this count with the SPI reader.
                    if (!frames[frames.Length - 1].NeVBGneyji)
                    {
                        markedGopCount++;
                    }

                    if (spiReader != null)
                    {
                        // With an SPI reader, every entry must be used by the last group. Leftover
                        // entries abort the run and report both the reader count and the
                        // marked-group count.
                        if (!spiReader.Finish)
                        {
                            throw new Exception(string.Format("MPEG_SPI_WARN_AT_END_ERROR {0} {1}", spiReader.Count, markedGopCount));
                        }

                        // The end time is the largest presentation time in the last group plus
                        // that frame's duration. The SPI offset is added only when a reader is
                        // present.
                        pts = qD0MGgKpwY(frames[lastFrameIndex].DJQBgexjxM + frames[lastFrameIndex].HspBW31jpl() + timeOffset);
                    }
                    else
                    {
                        pts = qD0MGgKpwY(frames[lastFrameIndex].DJQBgexjxM + frames[lastFrameIndex].HspBW31jpl());
                    }

                    // Turns the 90 kHz end time into 100 ns TimeSpan ticks after removing the
                    // 131070 origin; one 90 kHz tick is 1000/9 TimeSpan ticks. Example: pts =
                    // 131070 + 90000 gives 90000 * 1000 / 9 = 10,000,000 ticks, which is one
                    // second. An end pts below 131070 would wrap, because the subtraction is
                    // unsigned.
                    rPRU3hADP1 = new TimeSpan((long)((pts - 131070uL) * 1000uL) / 9L);
                    MFNUfig6iw = frames[frames.Length - 1].NeVBGneyji;
                    if (momWriter != null)
                    {
                        // The closing record has the same 25-byte layout as a frame record. It has
                        // flag 0x20, zero position and DTS, and the end PTS.
                        momWriter.Write((byte)32);
                        momWriter.Write((byte)0);
                        momWriter.Write(0u);
                        momWriter.Write(0L);
                        momWriter.Write((byte)0);
                        momWriter.Write(0u);
                        momWriter.Write((byte)(pts >> 32));
                        momWriter.Write((uint)pts);
                        momWriter.Write((byte)0);
                    }

                    if (logWriter != null)
                    {
                        // The closing log line matches the final 25-byte record, with zeros and
                        // the end PTS.
                        logWriter.WriteLine("          " + 0.ToString().PadLeft(13) + " " + 0.ToString().PadLeft(20) + " " + 0.ToString().PadLeft(13) + "      " + 0.ToString("x") + "   " + pts.ToString().PadLeft(13) + "      " + pts.ToString("x"));
                    }

                    if (logWriter != null)
                    {
                        // The DTS log is closed only on normal completion.
                        dtsLogWriter.Close();
                        dtsLogStream.Close();
                    }
                }
                catch (UeofException ex)
                {
                    // An end-of-data exception is logged with the false flag and the general case
                    // with true. Neither one propagates to the caller.
                    gXkMvd3eFe.Add(new ExceptionLogItem(false, ex));
                }
                catch (Exception ex2)
                {
                    gXkMvd3eFe.Add(new ExceptionLogItem(true, ex2));
                }
                finally
                {
                    // The input stream is always closed here, including on errors and cancel.
                    stream.Close();
                }

                if (yicM7YBqIL != null)
                {
                    bool cancel;
                    // A final report with position 0 delivers any items logged after the last
                    // group, including caught exceptions.
                    yicM7YBqIL(0, out cancel, gXkMvd3eFe);
                    gXkMvd3eFe = new ErrorWarningList();
                    if (cancel)
                    {
                        return;
                    }
                }

                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
