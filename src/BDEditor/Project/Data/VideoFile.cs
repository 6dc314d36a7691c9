/*
 * Describes a video file by width, height, frame rate and an offset sequence, and reads the frame
 * rate and HDR flag lazily from the file's MES data through FileUtils. Two private fields cache
 * those reads, with -1 meaning not yet read, which the constructor sets up.
 */
using BDEditor.InfoParser;
using BDEditor.MesInfoCoding;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace BDEditor.Project.Data
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class VideoFile : BBFile
    {
        public int Width;

        public int Height;

        public int FrameRate;

        public int[] OffsetSequence;

        [XmlIgnore]
        private int m_frameRate;

        [XmlIgnore]
        private int m_isHDR;

        [XmlIgnore]
        public VideoInfoProper PropertyInfo;

        public int GetFrameRate()
        {
            // Once a value other than -1 is stored it is returned without reading the file again;
            // this cache is separate from the public FrameRate field.
            if (m_frameRate != -1)
            {
                return m_frameRate;
            }
            m_frameRate = Utils.FileUtils.GetMESFrameRate(FileName);
            return m_frameRate;
        }

        public bool IsHDR()
        {
            if (m_isHDR != -1)
            {
                // Only a stored value of 16 counts as HDR.
                return m_isHDR == 16;
            }
            // If the MES file is missing the cache stays -1, so this call returns false and the
            // next call checks again.
            if (File.Exists(MESManager.MESManager.GetMESFileName(FileName)))
            {
                m_isHDR = Utils.FileUtils.GetMESValue(FileName, MyMeses.Codes.StreamCoding_HDR_Dynamic_Range_Identifier);
            }
            return m_isHDR == 16;
        }

        public VideoFile()
        {
            // These -1 values mark both caches as unread for GetFrameRate and IsHDR.
            FrameRate = -1;
            m_frameRate = -1;
            m_isHDR = -1;
        }
    }
}
