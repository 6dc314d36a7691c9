/*
 * Holds four static checks, each of which opens the MES file MESManager derives from a media path
 * and reads its fields through MesReader; no state is kept between calls. The two video checks
 * return false only when that file is missing or its container id or format field does not match.
 * Otherwise they pass every out-of-range field to the supplied log callback with 0 and still
 * return true. The two menu checks accept container id 2 or 234 and call log with 3 and
 * WARN_USEDINMENU.
 */
using MESManager;
using Muxer.Project;
using System;
using System.Linq;
using System.IO;
using Muxer.TransportStream;

namespace BDEditor
{
    internal static class BDUHDConstraints
    {
        /// <summary>
        /// Returns false only when the MES file is absent, the container id is not 36 or the format
        /// field is not 1. Every later test only logs, so a file that fails all of them still
        /// returns true.
        /// </summary>
        public static bool CheckHDVideoFile(string vPath, Muxer.Project.OnLogOutputEvent log)
        {
            string MESFilename = MESManager.MESManager.GetMESFileName(vPath);
            if (File.Exists(MESFilename) == false) //Check if the MES file exists
            {
                return false;
            }
            MesReader mer = new MesReader(MESFilename); //Read the information from the file
            if (mer.GetInt("Container_Format_Id") != 36 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1)
            {
                return false;
            }
            int Frame_Rate_Id = (int)mer.GetInt("Frame_Rate_Id");
            int Gen_Frame = 0;
            // A missing Lossless_Header_Arrangement field logs WARN_GENFRAMEONLY and is then
            // treated as 1, so the next check stays quiet. A present value other than 1 is logged
            // with that value.
            if (!mer.Exists("Lossless_Header_Arrangement"))
            {
                Gen_Frame = 1;
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                     + Constants.LogComMessage.WARN_GENFRAMEONLY, 255, 128, 0, false, true);
            }
            else
            {
                Gen_Frame = (int)mer.GetInt("Lossless_Header_Arrangement");
            }
            if (Gen_Frame != 1)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_GENFRAMEONLYER + Gen_Frame.ToString(), 255, 128, 0, false, true);
            }
            // Accepted frame rate ids are 1, 2, 3, 6, 7 and 8, and only these ids reach the
            // per-rate GOP limits below. Any other id is held only to the general cap of 60.
            if (Frame_Rate_Id != 1 && Frame_Rate_Id != 2 && Frame_Rate_Id != 3 && Frame_Rate_Id != 6 && Frame_Rate_Id != 7 && Frame_Rate_Id != 8)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_FRAMERATEERR + Frame_Rate_Id.ToString(), 255, 128, 0, false, true);
            }
            Int32 Max_Frames_per_GOP = (Int32)mer.GetInt("Max_Frames_per_GOP");
            // This general cap applies at every rate, and the per-rate blocks below can log a
            // second message for the same GOP. Example: Frame_Rate_Id 1 with 61 frames logs both
            // WARN_MAXFRAMESGOP and WARN_MAXGOP.
            if (Max_Frames_per_GOP > 60)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                     + Constants.LogComMessage.WARN_MAXFRAMESGOP + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
            }
            Int32 Scanning_Indication_Id = (Int32)mer.GetInt("Scanning_Indication_Id");
            if (Scanning_Indication_Id != 1)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_PROGRESSIVE + Scanning_Indication_Id.ToString(), 255, 128, 0, false, true);
            }

            // Per-rate caps are 24 for ids 1 and 2, 25 for id 3, 50 for id 6, and 60 for ids 7 and
            // 8. Each uses a strict greater-than, so a GOP of exactly the cap passes.
            if (Frame_Rate_Id == 1 || Frame_Rate_Id == 2)
            {
                if (Max_Frames_per_GOP > 24)
                {
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                        + Constants.LogComMessage.WARN_MAXGOP + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
                }
            }
            if (Frame_Rate_Id == 3)
            {
                if (Max_Frames_per_GOP > 25)
                {
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                        + Constants.LogComMessage.WARN_MAXGOP2 + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
                }
            }
            if (Frame_Rate_Id == 6)
            {
                if (Max_Frames_per_GOP > 50)
                {
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                        + Constants.LogComMessage.WARN_MAXGOP3 + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
                }
            }
            if (Frame_Rate_Id == 7 || Frame_Rate_Id == 8)
            {
                if (Max_Frames_per_GOP > 60)
                {
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                        + Constants.LogComMessage.WARN_MAXGOP4 + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
                }
            }

            Int32 Horizontal_Size = mer.GetInt("Horizontal_Size");
            Int32 Vertical_Size = mer.GetInt("Vertical_Size");
            // Only 1920x1080 or 3840x2160 pass. A mixed pair such as 3840x1080 fails both pairs
            // and is logged with both dimensions.
            if ((Horizontal_Size != 1920 || Vertical_Size != 1080) &&
                (Horizontal_Size != 3840 || Vertical_Size != 2160))
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_WIDTHHEIGHT + Horizontal_Size.ToString()
                    + Constants.LogComMessage.O_HEIGHT + Vertical_Size.ToString(), 255, 128, 0, false, true);
            }
            // Colour primaries, transfer characteristics and bit depth are each checked alone
            // first and then as a combination, so one bad value can produce two messages.
            Int32 Colour_Primaries = (Int32)mer.GetInt("Colour_Primaries");
            switch (Colour_Primaries)
            {
                case 1: //BT.709
                    break;
                case 9: //BT.2020
                    break;
                default:
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                        + Constants.LogComMessage.WARN_COLOURPRIM + Colour_Primaries.ToString(), 255, 128, 0, false, true);
                    break;
            }
            Int32 Opto_Electronic_Transfer_Characteristics = (Int32)mer.GetInt("Opto_Electronic_Transfer_Characteristics");
            switch (Opto_Electronic_Transfer_Characteristics)
            {
                case 1: //BT.709
                    break;
                case 14: //BT.2020
                    break;
                case 16: //PQ
                    break;
                default:
                    log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                   + Constants.LogComMessage.WARN_TRANSFERCHR + Opto_Electronic_Transfer_Characteristics.ToString(), 255, 128, 0, false, true);
                    break;
            }
            Int32 BitDepth = (Int32)mer.GetInt("BitDepth");
            if (BitDepth != 10)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_BITDEPTH + BitDepth.ToString(), 255, 128, 0, false, true);
            }
            // The allowed triples are (1,1,10), (9,14,10) and (9,16,10). Example: primaries 1,
            // transfer 16 and depth 10 each pass their single check, so WARN_COLTRANBIT is the
            // only message logged.
            if (!(Colour_Primaries == 1 && Opto_Electronic_Transfer_Characteristics == 1 && BitDepth == 10) &&
                !(Colour_Primaries == 9 && Opto_Electronic_Transfer_Characteristics == 14 && BitDepth == 10) &&
                !(Colour_Primaries == 9 && Opto_Electronic_Transfer_Characteristics == 16 && BitDepth == 10))
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_COLTRANBIT + Colour_Primaries.ToString()
                    + Constants.LogComMessage.O_COMMA + Opto_Electronic_Transfer_Characteristics.ToString()
                    + Constants.LogComMessage.O_COMMA + BitDepth.ToString(), 255, 128, 0, false, true);
            }
            Int32 Peak_Bit_Rate_Kbps = (Int32)mer.GetInt("Peak_Bit_Rate_Kbps");
            // The comparison is strict, so exactly 100000000 passes.
            if (Peak_Bit_Rate_Kbps > 100000000)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_BITRATE + Peak_Bit_Rate_Kbps.ToString(), 255, 128, 0, false, true);
            }
            // The value is read from the CPB_Size_Kbps field and compared with the same 100000000
            // limit.
            Int32 CPB_Size_Kb = (Int32)mer.GetInt("CPB_Size_Kbps");
            if (CPB_Size_Kb > 100000000)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_CPBSIZE + CPB_Size_Kb.ToString(), 255, 128, 0, false, true);
            }
            return true;
        }

        /// <summary>
        /// Has the same contract as the check above, but for container id 27. It returns false only
        /// on a missing MES file or a mismatched container or format field, and true after any
        /// number of logged warnings.
        /// </summary>
        public static bool CheckLegacyHDVideoFile(string vPath, Muxer.Project.OnLogOutputEvent log)
        {
            string MESFilename = MESManager.MESManager.GetMESFileName(vPath);
            if (File.Exists(MESFilename) == false) //Check if the MES file exists
            {
                return false;
            }
            MesReader mer = new MesReader(MESFilename); //Read the information from the file
            if (mer.GetInt("Container_Format_Id") != 27 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1)
            {
                return false;
            }
            int Frame_Rate_Id = (int)mer.GetInt("Frame_Rate_Id");
            int Gen_Frame = 0;
            // A missing Multiple_Base_View_Independent_Decoding field logs WARN_FRAMEMBSONLY and
            // is treated as 1. Only a present value other than 1 reaches WARN_GENFRAMEMBSER.
            if (!mer.Exists("Multiple_Base_View_Independent_Decoding"))
            {
                Gen_Frame = 1;
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                     + Constants.LogComMessage.WARN_FRAMEMBSONLY, 255, 128, 0, false, true);
            }
            else
            {
                Gen_Frame = (int)mer.GetInt("Multiple_Base_View_Independent_Decoding");
            }
            if (Gen_Frame != 1)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_GENFRAMEMBSER + Gen_Frame.ToString(), 255, 128, 0, false, true);
            }
            // Only frame rate ids 1 and 2 are accepted here, and the GOP cap that follows is 48.
            if (Frame_Rate_Id != 1 && Frame_Rate_Id != 2)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_FRAMERATEERR + Frame_Rate_Id.ToString(), 255, 128, 0, false, true);
            }
            Int32 Max_Frames_per_GOP = (Int32)mer.GetInt("Max_Frames_per_GOP");
            if (Max_Frames_per_GOP > 48)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                     + Constants.LogComMessage.WARN_MAXFRAMESGOP + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
            }
            Int32 Scanning_Indication_Id = (Int32)mer.GetInt("Scanning_Indication_Id");
            if (Scanning_Indication_Id != 1)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_PROGRESSIVE + Scanning_Indication_Id.ToString(), 255, 128, 0, false, true);
            }
            Int32 Horizontal_Size = mer.GetInt("Horizontal_Size");
            Int32 Vertical_Size = mer.GetInt("Vertical_Size");
            // Heights 1080 and 1084 are both accepted, and only with a width of 1920.
            if ((Horizontal_Size != 1920 || Vertical_Size != 1080) &&
                (Horizontal_Size != 1920 || Vertical_Size != 1084))
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                + Constants.LogComMessage.WARN_WIDTHHEIGHT + Horizontal_Size.ToString()
                + Constants.LogComMessage.O_HEIGHT + Vertical_Size.ToString(), 255, 128, 0, false, true);
            }
            // Entry point ids above 41 are logged. Id 41 paired with Frame_Rate_Id 1, or id 40
            // paired with 2, adds a 24-frame GOP cap under separate messages. Example: entry 41,
            // rate 1 and GOP 30 logs WARN_MAXGOP, while entry 40 with rate 1 logs nothing here.
            Int32 Entry_Point_Frame_Rate_Id = mer.GetInt("Entry_Point_Frame_Rate_Id");
            if (Entry_Point_Frame_Rate_Id > 41)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                     + Constants.LogComMessage.ERR_FRAMERATEMVC + Entry_Point_Frame_Rate_Id.ToString(), 255, 128, 0, false, true);
            }
            if (Entry_Point_Frame_Rate_Id == 41 && Frame_Rate_Id == 1 && Max_Frames_per_GOP > 24)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_MAXGOP + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
            }
            if (Entry_Point_Frame_Rate_Id == 40 && Frame_Rate_Id == 2 && Max_Frames_per_GOP > 24)
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_MAXGOP5 + Max_Frames_per_GOP.ToString(), 255, 128, 0, false, true);
            }
            // The colour fields are examined only when this field exists and equals 1. A present
            // field with any other value skips them silently, and an absent field logs
            // WARN_NOEPCPMVC.
            if (mer.Exists("Entry_Point_Colour_Primaries_PTR"))
            {
                if (mer.GetInt("Entry_Point_Colour_Primaries_PTR") == 1)
                {
                    Int32 Colour_Primaries = mer.GetInt("Colour_Primaries");
                    Int32 Opto_Electronic_Transfer_Characteristics = mer.GetInt("Opto_Electronic_Transfer_Characteristics");
                    Int32 BitDepth = mer.GetInt("BitDepth");
                    // Each value is compared with 1 on its own; no combined check follows as in
                    // the UHD path.
                    if (Colour_Primaries != 1)
                    {
                        log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                            + Constants.LogComMessage.WARN_COLOURPRIMMVC + Colour_Primaries.ToString(), 255, 128, 0, false, true);
                    }

                    if (Opto_Electronic_Transfer_Characteristics != 1)
                    {
                        log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                            + Constants.LogComMessage.WARN_TRANSFERCHRMVC + Opto_Electronic_Transfer_Characteristics.ToString(), 255, 128, 0, false, true);
                    }

                    if (BitDepth != 1)
                    {
                        log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                            + Constants.LogComMessage.WARN_BITDEPTHMVC + BitDepth.ToString(), 255, 128, 0, false, true);
                    }
                }
            }
            else
            {
                log(0, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_NOEPCPMVC, 255, 128, 0, false, true);
            }

            return true;
        }

        /// <summary>
        /// Returns false when the project, its Clips, the clip array or vfile is null, when the MES
        /// file is missing, or when the container gate fails. Otherwise it logs once per clip whose
        /// IsInVideo matches vfile.ID and returns true even if none match.
        /// </summary>
        public static bool CheckVideoFileInMenu(BDEditor.Project.Data.VideoFile vfile, Muxer.Project.OnLogOutputEvent log, BDEditor.Project.BBProject proj)
        {
            // The null checks run from the outermost object inward, so each later member access is
            // already guarded.
            if (proj == null)
            {
                return false;
            }
            if (proj.Clips == null)
            {
                return false;
            }
            if (proj.Clips.clips == null)
            {
                return false;
            }
            if (vfile == null)
            {
                return false;
            }
            string MESFilename = MESManager.MESManager.GetMESFileName(vfile.FileName);
            if (File.Exists(MESFilename) == false) //Check if the MES file exists
            {
                return false;
            }
            MesReader mer = new MesReader(MESFilename); //Read the information from the file
            // Either id passes only together with a format field of 1; anything else returns false
            // before any clip is scanned.
            if ((mer.GetInt("Container_Format_Id") != 2 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1) &&
                (mer.GetInt("Container_Format_Id") != 234 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1))
            {
                return false;
            }
            // Matches are not collapsed, so a file referenced by three clips logs three identical
            // warnings.
            for (int i = 0; i < proj.Clips.clips.Length; i++)
            {
                if (proj.Clips.clips[i].IsInVideo(vfile.ID))
                {
                    log(3, Constants.LogComMessage.FILE + Path.GetFileName(vfile.FileName)
                        + Constants.LogComMessage.WARN_USEDINMENU, 200, 0, 0, false, true);
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same MES gate as CheckVideoFileInMenu but does no project lookup. Any file that
        /// passes the gate logs WARN_USEDINMENU once and returns true.
        /// </summary>
        public static bool CheckHDAudioFileInMenu(string vPath, Muxer.Project.OnLogOutputEvent log)
        {
            string MESFilename = MESManager.MESManager.GetMESFileName(vPath);
            if (File.Exists(MESFilename) == false) //Check if the MES file exists
            {
                return false;
            }
            MesReader mer = new MesReader(MESFilename); //Read the information from the file
            if ((mer.GetInt("Container_Format_Id") != 2 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1) &&
                (mer.GetInt("Container_Format_Id") != 234 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1))
            {
                return false;
            }
            log(3, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                + Constants.LogComMessage.WARN_USEDINMENU, 200, 0, 0, false, true);
            return true;
        }
    }
}
