/*
 * Checks an HD video asset through the MES file that MESManager derives from its path. A missing
 * MES file, a container id other than 2 or a format field other than 1 returns false. Otherwise it
 * may call log with 3 for a Scanning_Indication_Id of 1 at 720x576, or for a peak bitrate above
 * the limit, and still returns true.
 */
using MESManager;
using Muxer.Project;
using System;
using System.Linq;
using System.IO;
using Muxer.TransportStream;

namespace BDEditor
{
    internal static class BDConstraints
    {
        public static bool CheckHDVideoFile(string vPath, bool enablevideoanalyzer, Muxer.Project.OnLogOutputEvent log)
        {
            string MESFilename = MESManager.MESManager.GetMESFileName(vPath);
            if (File.Exists(MESFilename) == false) //Check if the MES file exists
            {
                return false;
            }
            MesReader mer = new MesReader(MESFilename); //Read the information from the file
            if (mer.GetInt("Container_Format_Id") != 2 || mer.GetInt(Constants.Constants.MesReaderFileFormatErrorMessage) != 1)
            {
                return false;
            }
            int Frame_Rate_Id = (int)mer.GetInt("Frame_Rate_Id");
            int Max_Frames_per_GOP = mer.GetInt("Max_Frames_per_GOP");
            int Scanning_Indication_Id = mer.GetInt("Scanning_Indication_Id");
            int Horizontal_Size = mer.GetInt("Horizontal_Size");
            int Vertical_Size = mer.GetInt("Vertical_Size");

            // The message depends on enablevideoanalyzer, but the result is true either way, so
            // this reports the file and does not reject it.
            if (Scanning_Indication_Id == 1 && Horizontal_Size == 720 && Vertical_Size == 576 && enablevideoanalyzer)
            {
                log(3, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.ERR_MPEG2, 255, 0, 0, false, true);
            }

            Int32 peak_bitrate = mer.GetInt("Peak_Bit_Rate_Kbps");

            // The comparison is strictly greater, so 60000000 itself passes without a message.
            if (peak_bitrate > 60000000)
            {
                log(3, Constants.LogComMessage.FILE + Path.GetFileName(vPath)
                    + Constants.LogComMessage.WARN_BITRATE + peak_bitrate.ToString(), 255, 0, 0, false, true);
            }

            return true;
        }
    }
}
