/*
 * Turns parsed media information into an object for a WinForms PropertyGrid and makes it the
 * grid's SelectedObject. A caller first fills the public fields: values with the parsed strings,
 * filepath with the source path, tsystem, and propertyGrid1, whose Tag must hold the project item
 * being shown (audio, PES, IES or video). It then calls AudioToProperties for audio or info_to_scr
 * for the rest. Audio is routed by file extension and, for DTS, by the format label in values[19]
 * to one handler per format. Each handler fetches or creates the property object kept on the
 * item's PropertyInfo, copies the M2TS file name and PID when the item is muxed, and copies fixed
 * slots of values into it, so showing the same item again refills the same instance. Two static
 * helpers convert between 90 kHz PTS counts and time strings, either in milliseconds or as frame
 * timecode.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// Takes its input from public fields rather than parameters, so each call reads whatever the
    /// fields hold when it runs, and one instance serves one display at a time.
    /// </summary>
    public class InfoParser
    {
        /// <summary>
        /// Fixed labels written to Type1 and Format of every DTS-HD and DTS Express object; those
        /// handlers never take these two fields from values.
        /// </summary>
        private const string DtsHdType1 = "Type1";
        private const string DtsHdFormat = "Format";

        /// <summary>
        /// Copies the muxed flag and language from the audio item in the grid's Tag onto the
        /// property object. Tag must be a Project.Data.AudioFile or the cast throws; inside the
        /// audio handlers that exception ends up in their empty catch blocks.
        /// </summary>
        private void SetInfoMux(AudioInfoProper inf)
        {
            Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
            inf.IsMuxed = af.IsMuxed;
            inf.Language = af.Language;
        }

        /// <summary>
        /// Returns the property object cached on the audio item's PropertyInfo, creating it on
        /// first use: TypeMux when the item is muxed, TypeInd otherwise. Callers cast the result to
        /// the format's independent type, so for a muxed item that cast only succeeds when TypeMux
        /// derives from TypeInd. An object already present is returned as it stands, and the cast
        /// on the chosen branch throws if its type does not match that branch.
        /// </summary>
        private LanguageBaseProper GetInfoMux<TypeMux, TypeInd>()
                    where TypeMux : LanguageBaseProper, new()
            where TypeInd : LanguageBaseProper, new()
        {
            LanguageBaseProper result;
            Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
            if (af.IsMuxed)
            {
                // The null check means creation happens once per item; later calls get the same
                // instance, still holding whatever was filled in earlier.
                if (af.PropertyInfo == null) af.PropertyInfo = new TypeMux();
                result = (LanguageBaseProper)(TypeMux)af.PropertyInfo;
                TypeMux xinf = (TypeMux)result;
            }
            else
            {
                if (af.PropertyInfo == null) af.PropertyInfo = new TypeInd();
                result = (LanguageBaseProper)(TypeInd)af.PropertyInfo;
            }
            return result;
        }

        #region Audio
        /// <summary>
        /// Parsed information strings for the current file, read by position. The meaning of each
        /// slot depends on the handler that reads it, and each handler needs the array to be long
        /// enough for its highest index.
        /// </summary>
        public string[] values;
        public string[] names;
        /// <summary>
        /// Path of the file being shown; its extension picks the handler, and the subtitle and IES
        /// paths also read the file and its sidecar files from it.
        /// </summary>
        public string filepath;
        public string type;
        /// <summary>
        /// info_to_scr does any work only when this is 0.
        /// </summary>
        public int tsystem;
        /// <summary>
        /// Receives the result as SelectedObject; its Tag carries the project item that the
        /// handlers cast to their expected type and cache the property object on.
        /// </summary>
        public PropertyGrid propertyGrid1;

        /// <summary>
        /// AC-3 layout: 0 bitrate, 1 frequency, 2 system, 3 duration, 4 channels, 5 LFE, 6 FR_l, 7
        /// BSMod, 8 samples, 9 frames, 10 type, 11 format, 12 path, 13 size and 15 LittleEndian, so
        /// values needs at least 16 entries. A shorter array throws out of range, the catch ends
        /// the method, and the grid keeps its previous object.
        /// </summary>
        private void AudioAC3(string name, int frameRate)
        {
            try
            {
                ac3_info inf = (ac3_info)GetInfoMux<ac3_info_mux, ac3_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                // On a muxed item GetInfoMux returned the mux subtype, so this downcast reaches
                // the M2TS file name and PID fields that the independent type lacks.
                if (af.IsMuxed)
                {
                    ac3_info_mux mux = (ac3_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                // Run on every display, because a cached object may still hold the flag and
                // language from an earlier one.
                SetInfoMux(inf);
                inf.Bitrate = values[0];
                inf.Frequency = values[1];
                inf.System = values[2];
                inf.Channels = values[4];
                // frameRate is a frame-rate id rather than a rate; FrameRateToStr turns it into
                // text and " FPS" is appended. This is the only field not taken from values, name
                // or the project item.
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[3];
                inf.Type = values[10];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.LFE = values[5];
                inf.BSMod = values[7];
                inf.Samples = values[8];
                inf.Frames = values[9];
                inf.FR_l = values[6];
                inf.Format = values[11];
                inf.Name = name;
                inf.LittleEndian = values[15];
                // SelectedObject is assigned last, so the grid changes only when every slot above
                // was read without an exception.
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Fills a DTS Express object from slots 6 to 11 only: type, path, size, extension
        /// frequency, extension channels and channel arrangement. No bitrate, frequency or duration
        /// is copied, and Type1 and Format get the fixed labels. IsMuxed and Language are set
        /// directly; these are the same two values SetInfoMux copies.
        /// </summary>
        private void audiodtsexpress(string name, int frameRate)
        {
            try
            {
                dtshd_express_info inf = (dtshd_express_info)GetInfoMux<dtshd_express_info_mux, dtshd_express_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_express_info_mux mux = (dtshd_express_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ch_arr = values[11];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Core DTS shares positions 0 to 6 and 10 to 13 with the AC-3 layout, but reads samples
        /// from 7 and frames from 8, and adds PCM at 16 and ES at 20. This means values needs at
        /// least 21 entries.
        /// </summary>
        private void audiodts(string name, int frameRate)
        {
            try
            {
                dts_info inf = (dts_info)GetInfoMux<dts_info_mux, dts_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dts_info_mux mux = (dts_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[0];
                inf.Frequency = values[1];
                inf.System = values[2];
                inf.Channels = values[4];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[3];
                inf.Type = values[10];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.LFE = values[5];
                inf.Samples = values[7];
                inf.Frames = values[8];
                inf.FR_l = values[6];
                inf.Format = values[11];
                inf.PCM = values[16];
                inf.ES = values[20];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Extends the audiodts mapping with extension audio fields at 14, 15 and 18 and a frame
        /// field at 23. AudioToProperties calls this only when values[23] is "True", so Ext_aud_fr
        /// always reads "True" here.
        /// </summary>
        private void audiodtsext96(string name, int frameRate)
        {
            try
            {
                dts_extaud_96 inf = (dts_extaud_96)GetInfoMux<dts_extaud_96_mux, dts_extaud_96>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dts_extaud_96_mux mux = (dts_extaud_96_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Bitrate = values[0];
                inf.Frequency = values[1];
                inf.System = values[2];
                inf.Channels = values[4];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[3];
                inf.Type = values[10];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.LFE = values[5];
                inf.Samples = values[7];
                inf.Frames = values[8];
                inf.FR_l = values[6];
                inf.Format = values[11];
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.PCM = values[16];
                inf.Ext_aud_ch = values[18];
                inf.ES = values[20];
                inf.Ext_aud_fr = values[23];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Same mapping as audiodtsext96 without slot 23, used when values[23] is not "True". The
        /// highest index read is 20, so 21 entries suffice.
        /// </summary>
        private void audiodtsext(string name, int frameRate)
        {
            try
            {
                dts_extaud inf = (dts_extaud)GetInfoMux<dts_extaud_mux, dts_extaud>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dts_extaud_mux mux = (dts_extaud_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[0];
                inf.Frequency = values[1];
                inf.System = values[2];
                inf.Channels = values[4];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[3];
                inf.Type = values[10];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.LFE = values[5];
                inf.Samples = values[7];
                inf.Frames = values[8];
                inf.FR_l = values[6];
                inf.Format = values[11];
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.PCM = values[16];
                inf.Ext_aud_ch = values[18];
                inf.ES = values[20];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// DTS-HD handlers use a layout shifted by one from core DTS: 1 bitrate, 2 frequency, 3
        /// system, 4 duration, 5 channels, 6 type, 7 path, 8 size, 9 and 10 extension frequency and
        /// channels, 11 channel arrangement, 12 LFE, 13 frame count, 16 PCM, 17 extension type, 20
        /// ES, 21 FR_l, 22 samples and 24 channel mask. Slot 19 holds the label that chose the
        /// handler, and slot 0 is not read. This handler reads up to 24, so it needs 25 entries.
        /// </summary>
        private void audiohdhrextfr(string name, int frameRate)
        {
            try
            {
                dtshd_hr_extfr inf = (dtshd_hr_extfr)GetInfoMux<dtshd_hr_extfr_mux, dtshd_hr_extfr>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_extfr_mux mux = (dtshd_hr_extfr_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ext_Type = values[17];
                inf.Ch_arr = values[11];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ch_arr_mask = values[24];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Uses the shared DTS-HD slots but does not assign Type, the extension frequency and
        /// channel fields or the channel mask. On a cached object, those fields keep whatever they
        /// held before. The highest index read is 22.
        /// </summary>
        private void audiohdhr(string name, int frameRate)
        {
            try
            {
                dtshd_hr inf = (dtshd_hr)GetInfoMux<dtshd_hr_mux, dtshd_hr>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_mux mux = (dtshd_hr_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Combines the extension-frame fields of audiohdhrextfr with extension-audio slots 14, 15
        /// and 18 and the frame field at 23. It is chosen only when values[23] is "True", so
        /// Ext_aud_fr2 reads "True".
        /// </summary>
        private void audiohdhrextfrextaud96(string name, int frameRate)
        {
            try
            {
                dtshd_hr_extfr_ext_aud96 inf = (dtshd_hr_extfr_ext_aud96)GetInfoMux<dtshd_hr_extfr_ext_aud96_mux, dtshd_hr_extfr_ext_aud96>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_extfr_ext_aud96_mux mux = (dtshd_hr_extfr_ext_aud96_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ext_Type = values[17];
                inf.Ch_arr = values[11];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.Ext_aud_ch2 = values[18];
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ext_aud_fr2 = values[23];
                inf.Ch_arr_mask = values[24];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Same mapping as audiohdhrextfrextaud96 without slot 23, reached for the same label when
        /// values[23] is not "True".
        /// </summary>
        private void audiohdhrextfrextaud(string name, int frameRate)
        {
            try
            {
                dtshd_hr_extfr_ext_aud inf = (dtshd_hr_extfr_ext_aud)GetInfoMux<dtshd_hr_extfr_ext_aud_mux, dtshd_hr_extfr_ext_aud>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_extfr_ext_aud_mux mux = (dtshd_hr_extfr_ext_aud_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ext_Type = values[17];
                inf.Ch_arr = values[11];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.Ext_aud_ch2 = values[18];
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ch_arr_mask = values[24];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// High-resolution layout without Type, extension frequency, extension channels, channel
        /// arrangement or mask, plus extension-audio slots 14, 15, 18 and 23. AudioToProperties
        /// picks it for two different labels when values[23] is "True".
        /// </summary>
        private void audiohdhrextaud96(string name, int frameRate)
        {
            try
            {
                dtshd_hr_extaud96 inf = (dtshd_hr_extaud96)GetInfoMux<dtshd_hr_extaud96_mux, dtshd_hr_extaud96>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_extaud96_mux mux = (dtshd_hr_extaud96_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.Ext_aud_ch2 = values[18];
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ext_aud_fr2 = values[23];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Same as audiohdhrextaud96 minus slot 23, picked for those same two labels when
        /// values[23] is anything but "True".
        /// </summary>
        private void audiohdhrextaud(string name, int frameRate)
        {
            try
            {
                dtshd_hr_extaud inf = (dtshd_hr_extaud)GetInfoMux<dtshd_hr_extaud_mux, dtshd_hr_extaud>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_extaud_mux mux = (dtshd_hr_extaud_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.Ext_aud_ch2 = values[18];
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Assigns the same fields from the same slots as audiohdhr, on the same dtshd_hr types; it
        /// is reached from the 16-bit extension substream label.
        /// </summary>
        private void audiohdhr2(string name, int frameRate)
        {
            try
            {
                dtshd_hr inf = (dtshd_hr)GetInfoMux<dtshd_hr_mux, dtshd_hr>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_hr_mux mux = (dtshd_hr_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Like audiohdhrextfr but without Ext_Type from slot 17. AudioToProperties reaches it from
        /// the "(16 bit)+II" label, and from "+II+XLL" when values[23] is not "True".
        /// </summary>
        private void audiohdmaextfr(string name, int frameRate)
        {
            try
            {
                dtshd_ma_extfr inf = (dtshd_ma_extfr)GetInfoMux<dtshd_ma_extfr_mux, dtshd_ma_extfr>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_ma_extfr_mux mux = (dtshd_ma_extfr_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ch_arr = values[11];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ch_arr_mask = values[24];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Like audiohdhrextfrextaud96 but on the ma types and without Ext_Type. It is chosen for
        /// "+II+XLL" when values[23] is "True", so Ext_aud_fr2 reads "True". It reads up to slot
        /// 24.
        /// </summary>
        private void audiohdmaextfrextaud96(string name, int frameRate)
        {
            try
            {
                dtshd_ma_extfr_ext_aud96 inf = (dtshd_ma_extfr_ext_aud96)GetInfoMux<dtshd_ma_extfr_ext_aud96_mux, dtshd_ma_extfr_ext_aud96>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    dtshd_ma_extfr_ext_aud96_mux mux = (dtshd_ma_extfr_ext_aud96_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                SetInfoMux(inf);
                inf.Bitrate = values[1];
                inf.Frequency = values[2];
                inf.System = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Type = values[6];
                inf.Path = values[7];
                inf.Size = values[8];
                inf.Ext_freq = values[9];
                inf.Ext_ch = values[10];
                inf.Ch_arr = values[11];
                inf.LFE = values[12];
                inf.FR_cnt = values[13];
                inf.Type1 = DtsHdType1;
                inf.Format = DtsHdFormat;
                inf.Ext_aud = values[14];
                inf.Ext_aud_format = values[15];
                inf.Ext_aud_ch2 = values[18];
                inf.ES = values[20];
                inf.PCM = values[16];
                inf.FR_l = values[21];
                inf.Samples = values[22];
                inf.Ext_aud_fr2 = values[23];
                inf.Ch_arr_mask = values[24];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// WAV/W64 layout: 0 bitrate, 1 sample rate, 2 quantization, 3 system, 4 duration, 5
        /// channels, 6 LFE, 7 average bytes, 8 samples, 9 frame count, 10 type, 11 format, 12 path
        /// and 13 size, so 14 entries suffice. Unlike AC-3 and DTS, system and duration sit at 3
        /// and 4 here, and channels at 5.
        /// </summary>
        private void audioPCM(string name, int frameRate)
        {
            try
            {
                wav_info inf = (wav_info)GetInfoMux<wav_info_mux, wav_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    wav_info_mux mux = (wav_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Bitrate = values[0];
                inf.Sample_rate = values[1];
                inf.System = values[3];
                inf.Quantization = values[2];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Channels = values[5];
                inf.Type = values[10];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.Avg_bytes = values[7];
                inf.Samples = values[8];
                inf.LFE = values[6];
                inf.FR_cnt = values[9];
                inf.Format = values[11];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Same positions as AC-3 for 0 and 2 to 6 and for 10 to 13. Slot 1 goes to Frame_rate, a
        /// field separate from the Framerate text built from the id, and frames come from slot 7.
        /// </summary>
        private void audioEAC3(string name, int frameRate)
        {
            try
            {
                ec3_info inf = (ec3_info)GetInfoMux<ec3_info_mux, ec3_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    ec3_info_mux mux = (ec3_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Bitrate = values[0];
                inf.Frame_rate = values[1];
                inf.System = values[2];
                inf.Channels = values[4];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[3];
                inf.Format = values[11];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.LFE = values[5];
                inf.Frames = values[7];
                inf.FR_l = values[6];
                inf.Type = values[10];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// First MLP layout: 0 sampling frequency, 1 duration, 2 two-channel mode, 3 to 5
        /// six-channel mode, assignment and LFE, 6 to 8 the eight-channel equivalents, 9 frames, 10
        /// type, 11 format, 12 path, 13 size. AudioToProperties calls this only when values[11] is
        /// "True", so Format always shows "True" on this path.
        /// </summary>
        private void audiochk(string name, int frameRate)
        {
            try
            {
                mlp1_info inf = (mlp1_info)GetInfoMux<mlp1_info_mux, mlp1_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    mlp1_info_mux mux = (mlp1_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Sampling_frequency = values[0];
                inf.Ch2_mod = values[2];
                inf.Ch6_mod = values[3];
                inf.Ch6_ass = values[4];
                inf.LFE6 = values[5];
                inf.Ch8_mod = values[6];
                inf.Ch8_ass = values[7];
                inf.LFE8 = values[8];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[1];
                inf.Format = values[11];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.Frames = values[9];
                inf.Type = values[10];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Second MLP layout with paired bitrate, sampling frequency and quantization values at 0
        /// and 1, 2 and 3, and 7 and 8. Format gets values[11], which on this path is anything but
        /// "True".
        /// </summary>
        private void audiomlp(string name, int frameRate)
        {
            try
            {
                mlp2_info inf = (mlp2_info)GetInfoMux<mlp2_info_mux, mlp2_info>();
                Project.Data.AudioFile af = (Project.Data.AudioFile)propertyGrid1.Tag;
                if (af.IsMuxed)
                {
                    mlp2_info_mux mux = (mlp2_info_mux)inf;
                    mux.M2TSFileName = af.M2TSFileName;
                    mux.PID = af.PID;
                }
                inf.IsMuxed = af.IsMuxed;
                inf.Language = af.Language;
                inf.Bitrate_1 = values[0];
                inf.Bitrate_2 = values[1];
                inf.Sampling_frequency1 = values[2];
                inf.Sampling_frequency2 = values[3];
                inf.Channels = values[5];
                inf.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                inf.Duration = values[4];
                inf.Quantization1 = values[7];
                inf.Quantization2 = values[8];
                inf.Format = values[11];
                inf.Path = values[12];
                inf.Size = values[13];
                inf.Frames = values[9];
                inf.LFE = values[6];
                inf.Type = values[10];
                inf.Name = name;
                propertyGrid1.SelectedObject = inf;
            }
            catch { }
        }

        /// <summary>
        /// Picks the handler from the lower-cased extension of filepath and, for DTS files, from
        /// the exact, case-sensitive text in values[19]. A label that matches none of the strings
        /// leaves the grid unchanged. values[19], values[23] and values[11] are read here, outside
        /// any try, so an array too short for them throws IndexOutOfRangeException to the caller
        /// instead of being swallowed.
        /// </summary>
        public void AudioToProperties(string name, int frameRate)
        {
            FileInfo fi = new FileInfo(filepath);
            if (fi.Extension.ToLower() == ".ac3") AudioAC3(name, frameRate);
            if (BDEditor.Constants.Extension.IsDTS(fi.Extension.ToLower()))
            {
                if (values[19] == "DTS Express") audiodtsexpress(name, frameRate);
                if (values[19] == "DTS") audiodts(name, frameRate);
                if (values[19] == "DTS Master Audio (Lossless)")
                {
                    // Example: label "DTS Master Audio (Lossless)" with values[23] = "True" goes
                    // to audiodtsext96; "False" or any other text goes to audiodtsext.
                    if (values[23] == "True") audiodtsext96(name, frameRate);
                    else audiodtsext(name, frameRate);
                }
                if (values[19] == "DTS-HD Master Audio (Lossless)") audiohdhrextfr(name, frameRate);
                if (values[19] == "DTS-HD High Resolution Audio (16 bit)") audiohdhr(name, frameRate);
                if (values[19] == "DTS-HD Master Audio (Lossless)+DTS-HD Extension Substream")
                {
                    if (values[23] == "True") audiohdhrextfrextaud96(name, frameRate);
                    else audiohdhrextfrextaud(name, frameRate);
                }
                if (values[19] == "DTS-HD High Resolution Audio+DTS-HD Extension Substream")
                {
                    if (values[23] == "True") audiohdhrextaud96(name, frameRate);
                    else audiohdhrextaud(name, frameRate);
                }
                if (values[19] == "DTS-HD High Resolution Audio (16 bit)+DTS-HD Extension Substream") audiohdhr2(name, frameRate);
                // This label shares both targets with the high-resolution extension substream
                // label above, again split on values[23].
                if (values[19] == "DTS-HD Master Audio (Lossless)+II")
                {
                    if (values[23] == "True") audiohdhrextaud96(name, frameRate);
                    else audiohdhrextaud(name, frameRate);
                }
                if (values[19] == "DTS-HD High Resolution Audio (16 bit)+II") audiohdmaextfr(name, frameRate);
                // When values[23] is not "True" this lands on audiohdmaextfr, so that handler
                // serves two labels.
                if (values[19] == "DTS-HD High Resolution Audio+II+XLL")
                {
                    if (values[23] == "True") audiohdmaextfrextaud96(name, frameRate);
                    else audiohdmaextfr(name, frameRate);
                }
            }
            // .wav and .w64 share the PCM layout and handler.
            if (fi.Extension.ToLower() == ".wav" || fi.Extension.ToLower() == ".w64") audioPCM(name, frameRate);
            if (fi.Extension.ToLower() == ".ec3") audioEAC3(name, frameRate);
            if (fi.Extension.ToLower() == ".thd" || fi.Extension.ToLower() == ".mlp")
            {
                // values[11] doubles as the selector between the two MLP layouts; "True" picks
                // audiochk.
                if (values[11] == "True") audiochk(name, frameRate);
                else audiomlp(name, frameRate);
            }
        }
        #endregion

        #region ElementaryStream
        /// <summary>
        /// Builds the subtitle property object for a .sup file whose project item in Tag is a
        /// Project.Data.PESFile. Times come first from the item's own PTS duration and start. Start
        /// and end are then replaced from the MES file when it carries a Width key, or otherwise
        /// from the MOM file, with dimensions read from the .sup itself. There is no try here, so
        /// any exception reaches info_to_scr's caller.
        /// </summary>
        private void ESProperties(int frameRate)
        {
            // This fresh PESInfo is replaced by the cached PropertyInfo in both branches below.
            PESInfo es2 = new PESInfo();

            Project.Data.PESFile af = (Project.Data.PESFile)propertyGrid1.Tag;
            if (af.IsMuxed)
            {
                if (af.PropertyInfo == null) af.PropertyInfo = new PESMuxInfo();
                // PropertyInfo is viewed as PESInfo, so a PESMuxInfo must derive from it; the
                // second cast exposes the mux-only M2TS name and PID.
                es2 = (PESInfo)af.PropertyInfo;
                PESMuxInfo x = (PESMuxInfo)es2;
                x.M2TSFileName = af.M2TSFileName;
                x.PID = af.PID;
            }
            else
            {
                if (af.PropertyInfo == null) af.PropertyInfo = new PESInfo();
                es2 = (PESInfo)af.PropertyInfo;
                // Only the standalone object gets a file size, computed from the file at filepath.
                es2.FileSize = BDEditor.Utils.FileUtils.FileSize(filepath).ToString();
            }
            es2.IsMuxed = af.IsMuxed;
            es2.Name = values[0];
            es2.Language = values[1];
            es2.FileName = filepath;
            // Type is fixed text; for .sup, values supplies only the name at 0 and the language at
            // 1.
            es2.Type = "PGS (SUP) Subtitle";
            es2.BDNOriginal = af.BDNOriginal;
            es2.BDNHash = af.BDNHash;
            // DurationPTS and StartTime are PTS text, while Duration is expressed in frames of the
            // given frame-rate id. StartTime may be overwritten below.
            es2.DurationPTS = BDEditor.Utils.Times.PTStoStr(af.Duration);
            es2.StartTime = BDEditor.Utils.Times.PTStoStr(af.StartTime);
            es2.Duration = BDEditor.Utils.Times.PTStoFrameStr(af.Duration, frameRate);
            es2.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";

            bool momFind = false;
            string mesf = MESManager.MESManager.GetMESFileName(filepath);
            string momf = MESManager.MESManager.GetMOMFileName(filepath);
            // A missing MES or MOM triggers generation, but only when both sidecars exist. They
            // are named by appending to the full path, so movie.sup needs movie.sup.sup.info and
            // movie.sup.sup.bin.
            if ((!File.Exists(momf)) || (!File.Exists(mesf)))
            {
                if (File.Exists(filepath + ".sup.info") && File.Exists(filepath + ".sup.bin"))
                {
                    //create mes + mom
                    MESManager.MESManager.AssignMOM(filepath + ".sup.info", filepath + ".sup.bin", filepath);
                    // Names are fetched again after AssignMOM; the existence checks below then
                    // decide whether the generated files are used.
                    mesf = MESManager.MESManager.GetMESFileName(filepath);
                    momf = MESManager.MESManager.GetMOMFileName(filepath);
                }
            }

            // Start PTS from the MES file, or 0 when there is none; the MOM branch subtracts it so
            // that its times are relative to that start.
            long mesStartPTS = 0;
            if (File.Exists(mesf))
            {
                Muxer.TransportStream.MesReader mes = new Muxer.TransportStream.MesReader(mesf);
                mesStartPTS = mes.GetInt64("PTS");
                // A Width key means the MES file holds resolution and HD start and end PTS itself.
                // momFind records this so the MOM file is not parsed.
                if (mes.Exists("Width"))
                {
                    int width = mes.GetInt("Width");
                    int height = mes.GetInt("Height");
                    es2.Resolution = width.ToString() + "x" + height.ToString();
                    // Each timecode is produced twice from the same PTS and frame-rate id: once
                    // non-drop and once drop frame.
                    es2.StartTime = pts_time_to_string((ulong)mes.GetInt64("HDStartPTS"), false, frameRate, false);
                    es2.EndTime = pts_time_to_string((ulong)mes.GetInt64("HDEndPTS"), false, frameRate, false);
                    es2.StartTimeDrop = pts_time_to_string((ulong)mes.GetInt64("HDStartPTS"), false, frameRate, true);
                    es2.EndTimeDrop = pts_time_to_string((ulong)mes.GetInt64("HDEndPTS"), false, frameRate, true);
                    momFind = true;
                }
                mes = null;
            }

            // Runs only when MES gave no Width, and requires both files to exist even though only
            // the MOM is parsed here.
            if ((!momFind) && (File.Exists(momf)) && (File.Exists(mesf)))
            {
                int width = 0;
                int height = 0;
                int negpal = 0;
                // In this branch the resolution comes from the .sup file itself rather than the
                // MES.
                BDEditor.Utils.FileUtils.GetPESInfo(filepath, out width, out height, out negpal);

                // Example: a MOM offset of 900000 with an MES start of 90000 gives startPTS
                // 810000, which at 90 kHz is 9 seconds after that start.
                BDEditor.MOMParser.GraphicMOM mg = new BDEditor.MOMParser.GraphicMOM(momf);
                //add offset to pts correct data
                long startPTS = mg.GetOffset() - mesStartPTS;
                long endPTS = mg.GetLastPTS() - mesStartPTS;

                es2.Resolution = width.ToString() + "x" + height.ToString();
                es2.StartTime = pts_time_to_string((ulong)startPTS, false, frameRate, false);
                es2.EndTime = pts_time_to_string((ulong)endPTS, false, frameRate, false);
                es2.StartTimeDrop = pts_time_to_string((ulong)startPTS, false, frameRate, true);
                es2.EndTimeDrop = pts_time_to_string((ulong)endPTS, false, frameRate, true);
            }

            // Assigned only at the end, so a failure anywhere above leaves the grid on its
            // previous object.
            propertyGrid1.SelectedObject = es2;
        }
        #endregion
        #region Others
        /// <summary>
        /// Handles non-audio items when tsystem is 0: the "[menu]" pseudo-path, .sup subtitles,
        /// .ies menus and video. The tests are separate ifs. Nothing here is wrapped in try, so a
        /// mismatched Tag cast or a short values array throws to the caller.
        /// </summary>
        public void info_to_scr(string name, bool isVideo, int frameRate)
        {
            FileInfo fi = new FileInfo(filepath);
            //System
            if (tsystem == 0)
            {
                // A filepath of "[menu]", in any case, marks a folder entry. values[0] must be
                // numeric text for Int64.Parse, which throws otherwise, and values[1] is the name.
                if (filepath.ToLower() == "[menu]")
                {
                    //folder
                    //ID, Name
                    FolderInfo f = new FolderInfo();
                    f.ID = Int64.Parse(values[0]);
                    f.Name = values[1];
                    propertyGrid1.SelectedObject = f;
                }
                if (System.IO.Path.GetExtension(filepath).ToLower() == ".sup")
                {
                    ESProperties(frameRate);
                }

                if (System.IO.Path.GetExtension(filepath).ToLower() == ".ies")
                {
                    //IES
                    GraphicInfo i = new IESInfo();
                    // Follows the same cache-on-PropertyInfo pattern as the audio handlers, with
                    // IESMuxInfo assigned through the GraphicInfo variable.
                    Project.Data.IESFile af = (Project.Data.IESFile)propertyGrid1.Tag;
                    if (af.IsMuxed)
                    {
                        if (af.PropertyInfo == null) af.PropertyInfo = new IESMuxInfo();
                        i = af.PropertyInfo;
                        IESMuxInfo xy = (IESMuxInfo)i;
                        xy.M2TSFileName = af.M2TSFileName;
                        xy.PID = af.PID;
                    }
                    else
                    {
                        if (af.PropertyInfo == null) af.PropertyInfo = new IESInfo();
                        i = af.PropertyInfo;
                        ((IESInfo)i).FileSize = BDEditor.Utils.FileUtils.FileSize(filepath).ToString();
                    }
                    // Name and language come from values[0] and values[1]. The timing fields are
                    // derived from the item's PTS values as for .sup, without any MES or MOM
                    // lookup.
                    i.IsMuxed = af.IsMuxed;
                    i.Name = values[0];
                    i.Language = values[1];
                    i.FileName = filepath;
                    i.Type = "IDS IGS Interactive Menu";
                    i.DurationPTS = BDEditor.Utils.Times.PTStoStr(af.Duration);
                    i.StartTime = BDEditor.Utils.Times.PTStoStr(af.StartTime);
                    i.Duration = BDEditor.Utils.Times.PTStoFrameStr(af.Duration, frameRate);
                    i.Framerate = BDEditor.Utils.Times.FrameRateToStr(frameRate) + " FPS";
                    propertyGrid1.SelectedObject = i;
                }

                // Entered for a video extension, or whenever the caller passes isVideo, which lets
                // a file with any extension be shown as video.
                if (BDEditor.Constants.Extension.IsVideo(fi.Extension.ToLower()) | isVideo)
                {
                    Project.Data.VideoFile vf = (Project.Data.VideoFile)propertyGrid1.Tag;
                    VideoInfoProper vi;
                    if (vf.IsMuxed)
                    {
                        // IsHEVC is checked on vf.FileName, not on filepath, both when choosing
                        // the class to create and when choosing the mux cast below.
                        if (vf.PropertyInfo == null)
                        {
                            if (BDEditor.Utils.FormatUtils.IsHEVC(vf.FileName)) vf.PropertyInfo = new VideoHEVCMuxInfoProper();
                            else vf.PropertyInfo = new VideoMuxInfoProper();
                        }
                        vi = vf.PropertyInfo;
                        if (BDEditor.Utils.FormatUtils.IsHEVC(vf.FileName))
                        {
                            VideoHEVCMuxInfoProper mi = (VideoHEVCMuxInfoProper)vi;
                            mi.M2TSFileName = vf.M2TSFileName;
                            mi.PID = vf.PID;
                        }
                        else
                        {
                            VideoMuxInfoProper mi = (VideoMuxInfoProper)vi;
                            mi.M2TSFileName = vf.M2TSFileName;
                            mi.PID = vf.PID;
                        }
                    }
                    else
                    {
                        if (vf.PropertyInfo == null)
                        {
                            if (BDEditor.Utils.FormatUtils.IsHEVC(vf.FileName)) vf.PropertyInfo = new VideoHEVCIndInfoProper();
                            else vf.PropertyInfo = new VideoIndInfoProper();
                        }
                        vi = vf.PropertyInfo;
                    }
                    // Set before the null check so the flag stays current even when no parsed
                    // values are available.
                    vi.IsMuxed = vf.IsMuxed;

                    // With no parsed values the method returns without assigning SelectedObject,
                    // leaving the grid on what it showed before.
                    if (values == null)
                    {
                        return;
                    }

                    // Video layout: 0 format, 1 and 2 horizontal and vertical size, 3 aspect
                    // ratio, 4 bitrate, 5 frame rate, 6 and 7 durations, 8 to 11 start and end in
                    // non-drop and drop form, 12 profile, 13 level, 14 progressive or interlaced,
                    // 15 VT, 16 type, 17 format, 18 path, 19 size and 24 duration in frames. Slot
                    // 20 is not read.
                    vi.Video_format = values[0];
                    vi.H_size = values[1];
                    vi.V_size = values[2];
                    vi.Aspect_ratio = values[3];
                    vi.Bitrate = values[4];
                    vi.Frame_rate = values[5];
                    vi.Duration1 = values[6];
                    vi.Duration2 = values[7];
                    vi.DurationFrames = values[24];
                    vi.Data_start_NDF = values[8];
                    vi.Data_Start_DF = values[9];
                    vi.Data_End_NDF = values[10];
                    vi.Data_End_DF = values[11];
                    vi.Profile = values[12];
                    vi.Level = values[13];
                    vi.Progr_int = values[14];
                    vi.VT = values[15];
                    vi.Type = values[16];
                    vi.Format = values[17];
                    vi.Path = values[18];
                    vi.Size = values[19];
                    vi.Name = name;

                    // An exact type comparison, so only these two classes get the extra HEVC
                    // fields at 21 to 23, 25 and 26. Non-HEVC video needs values up to index 24,
                    // HEVC up to 26.
                    if (vi.GetType() == typeof(VideoHEVCIndInfoProper) || vi.GetType() == typeof(VideoHEVCMuxInfoProper))
                    {
                        ((VideoHEVCInfoProper)vi).colour_primaries = values[21];
                        ((VideoHEVCInfoProper)vi).transfer_characteristics = values[22];
                        ((VideoHEVCInfoProper)vi).bit_depth_chroma = values[23];
                        ((VideoHEVCInfoProper)vi).mas_display_colour = values[25];
                        ((VideoHEVCInfoProper)vi).hdr10_plus = values[26];
                    }

                    // For slideshow files Type is replaced. When both checks hold, the timebased
                    // text stays because it is assigned last.
                    if (BDEditor.Utils.FormatUtils.IsSlideShow(filepath))
                    {
                        if (BDEditor.Utils.FormatUtils.IsBrowsable(filepath)) vi.Type = "Slideshow - broswable";
                        if (BDEditor.Utils.FormatUtils.IsTimebased(filepath)) vi.Type = "Slideshow - timebased";
                    }

                    propertyGrid1.SelectedObject = vi;
                }
            }
        }

        /// <summary>
        /// Parses a fixed-position time string: hours at 0-1, minutes at 3-4, seconds at 6-7, then
        /// milliseconds at 9-11 when is_ms, or frames at 9-10 otherwise. Separator characters are
        /// never checked. The "0" prefix on each field does not change its parsed value. A string
        /// too short for the chosen form throws IndexOutOfRangeException, and non-digits throw
        /// FormatException.
        /// </summary>
        public static UInt64 string_time_to_pts(string stime, bool is_ms, int fr_id, bool is_drop)
        {
            string hours = "0";
            hours = hours + stime[0] + stime[1];
            string minutes = "0";
            minutes = minutes + stime[3] + stime[4];
            string seconds = "0";
            seconds = seconds + stime[6] + stime[7];
            string milliseconds = "0";
            string frames = "0";
            if (is_ms) milliseconds = milliseconds + stime[9] + stime[10] + stime[11];
            if (!is_ms) frames = frames + stime[9] + stime[10];


            int h = Convert.ToInt32(hours);
            int m = Convert.ToInt32(minutes);
            int s = Convert.ToInt32(seconds);
            int ms = Convert.ToInt32(milliseconds);
            int f = Convert.ToInt32(frames);

            UInt64 ltime = 0;

            if (is_ms)
            {
                // Example: "01:02:03.004" gives 3600000 + 120000 + 3000 + 4 = 3723004 ms, and
                // times 90 for the 90 kHz clock is 335070360. Two-digit hours keep this int sum
                // well inside its range.
                ltime = Convert.ToUInt64((h * 60 * 60 * 1000) + (m * 60 * 1000) + (s * 1000) + ms);
                ltime = ltime * 90; //ptsformat 
                return ltime;
            }

            if (!is_ms)
            {
                // fr_id values 1 to 10 select a timecode rate; any other id keeps the 23.976
                // default.
                BDEditor.TimeModule.TCFrameMode FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_23_976;
                if (fr_id == 1) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_23_976;//="23,976";
                if (fr_id == 2) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_24;//="24,000";
                if (fr_id == 3) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_25;//="25,000";
                if (fr_id == 4) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_29_97;//="29,970";
                if (fr_id == 5) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_30;//="30,000";
                if (fr_id == 6) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_50;//="50,000";
                if (fr_id == 7) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_59_94;//="59,940";
                if (fr_id == 8) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_60;//="60,000";
                if (fr_id == 9) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_100;//="100,000";//AVCHD
                if (fr_id == 10) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_120;//="120,000";//AVCHD
                // Frame and drop-frame arithmetic is left to TimeConverter, with is_drop passed
                // through unchanged.
                ltime = BDEditor.TimeModule.TimeConverter.TimeCodeToPTS_Audio(new BDEditor.TimeModule.TimeCode() { Hours = h, Minutes = m, Seconds = s, Frames = f }, FM, is_drop);
                return ltime;
            }
            return ltime;

        }

        /// <summary>
        /// The reverse of string_time_to_pts. With is_ms it prints HH:MM:SS:mmm from a 90 kHz
        /// count; otherwise it prints HH:MM:SS:FF timecode for frame-rate id fr_id, drop or
        /// non-drop per is_drop. The millisecond form uses ':' before the milliseconds, which
        /// string_time_to_pts still reads because it ignores separators.
        /// </summary>
        public static string pts_time_to_string(UInt64 ltime, bool is_ms, int fr_id, bool is_drop)
        {
            string txt = "";

            if (is_ms)
            {
                // Example: 335070360 / 90 = 3723004 ms, giving ms 4, hh (seconds here) 3, mmm 2
                // and h 1, printed as "01:02:03:004". Remainders below one millisecond are dropped
                // by integer division.
                UInt64 ltime32 = (UInt64)(ltime / 90);

                int ms = Convert.ToInt32(ltime32 % 1000);
                UInt64 ss = ltime32 / 1000;
                int hh = Convert.ToInt32(ss % 60);
                UInt64 mm = (ss / 60);
                int mmm = Convert.ToInt32(mm % 60);
                int h = Convert.ToInt32(mm / 60);


                string value = "";
                string txt2 = "";

                // Hours are padded to two digits but not capped, so 100 hours or more prints three
                // or more digits.
                if (h < 10)
                    value = "0" + Convert.ToString(h);
                else value = Convert.ToString(h);
                txt = txt2 + value + ":";

                if (mmm < 10)
                    value = "0" + Convert.ToString(mmm);
                else value = Convert.ToString(mmm);
                txt = txt + value + ":";

                if (hh < 10)
                    value = "0" + Convert.ToString(hh);
                else value = Convert.ToString(hh);
                txt = txt + value + ":";

                // Pads milliseconds to three digits: 0 gives "000", 7 gives "007", 42 gives "042",
                // and 123 stays as is.
                if (ms == 0)
                    value = "000";
                else
                    if (ms >= 100) value = Convert.ToString(ms);
                else
                    if (ms >= 10) value = "0" + Convert.ToString(ms);
                else
                    value = "00" + Convert.ToString(ms);
                txt = txt + value;
            }

            if (!is_ms)
            {
                //Full TimeCode
                BDEditor.TimeModule.TCFrameMode FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_23_976;
                // Same id-to-rate table as string_time_to_pts, defaulting to 23.976 for unknown
                // ids.
                if (fr_id == 1) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_23_976;//="23,976";
                if (fr_id == 2) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_24;//="24,000";
                if (fr_id == 3) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_25;//="25,000";
                if (fr_id == 4) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_29_97;//="29,970";
                if (fr_id == 5) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_30;//="30,000";
                if (fr_id == 6) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_50;//="50,000";
                if (fr_id == 7) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_59_94;//="59,940";
                if (fr_id == 8) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_60;//="60,000";
                if (fr_id == 9) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_100;//="100,000";//AVCHD
                if (fr_id == 10) FM = BDEditor.TimeModule.TCFrameMode.TC_Rate_120;//="120,000";//AVCHD
                // TimeConverter does the frame and drop-frame arithmetic; this method only formats
                // the returned fields, each padded to at least two digits.
                BDEditor.TimeModule.TimeCode tc = BDEditor.TimeModule.TimeConverter.PTSToTimeCode_Audio(ltime, FM, is_drop);

                int h = tc.Hours;
                int m = tc.Minutes;
                int s = tc.Seconds;
                int f = tc.Frames;

                string value = "";
                string txt2 = "";

                if (h < 10)
                    value = "0" + Convert.ToString(h);
                else value = Convert.ToString(h);
                txt = txt2 + value + ":";

                if (m < 10)
                    value = "0" + Convert.ToString(m);
                else value = Convert.ToString(m);
                txt = txt + value + ":";

                if (s < 10)
                    value = "0" + Convert.ToString(s);
                else value = Convert.ToString(s);
                txt = txt + value + ":";

                if (f < 10)
                    value = "0" + Convert.ToString(f);
                else value = Convert.ToString(f);
                txt = txt + value;
            }
            return txt;
        }
        #endregion
    }
}
