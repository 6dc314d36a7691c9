/*
 * Describes one elementary stream of a clip for editing in a property grid and for saving with the
 * project: its identity, PID, cut and offset positions, a duration in PTS and a link to its source
 * asset. The frame rate is cached in a field that SetTimes and SetFrameRate fill directly. The
 * FrameRate property refreshes that field by looking up the linked asset in the project given
 * through SetProject, and Duration formats the PTS duration with whatever rate is cached at that
 * moment. Conversion and copy methods build new stream objects from the same values, including the
 * language-aware subtype and the IES variant defined here, whose duration members hide the base
 * ones.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using BDEditor.Project.Element;
using BDEditor.Project.Data;
using Muxer.ObjectEditorAttributes;
using BDEditor.Utils;
namespace BDEditor.Project.Clips
{
    [Serializable, TypeConverter(typeof(PropertySorter))]
    public class ClipStream : BBElement
    {
        /// <summary>
        /// Key that FrameRate uses to look up the source asset among the project's IES, video,
        /// audio and PES assets.
        /// </summary>
        public long LinkDataID;
        private string m_name;
        private int m_PID;
        private long m_offset;
        private long m_cut;
        private long m_durationPTS;
        private bool m_emptyStream;
        private BBFile m_file;
        /// <summary>
        /// Cached frame rate shared by Duration, FrameRate and GetFrameRate; it stays 0 until
        /// SetTimes, SetFrameRate or a successful lookup in FrameRate sets it.
        /// </summary>
        private int m_frameRate;

        /// <summary>
        /// Kept as object and set only through SetProject, so GetProject's cast sees either a
        /// BBProject or null.
        /// </summary>
        [XmlIgnore]
        private object m_project;

        public BBProject GetProject()
        {
            return (BBProject)m_project;
        }

        public void SetProject(BBProject project)
        {
            m_project = project;
        }

        /// <summary>
        /// Returns an empty string, so anything that shows the stream through ToString displays
        /// nothing.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        [DisplayName("Name"), ReadOnly(false), PropertyOrder(10),
            Category("Stream Properties")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Follows the ShouldSerialize pattern for Name and always answers false.
        /// </summary>
        private bool ShouldSerializeName()
        {
            return false;
        }

        [DisplayName("PID"), ReadOnly(true), PropertyOrder(20),
            Category("Stream Properties")]
        public int PID
        {
            get { return m_PID; }
            set { m_PID = value; }
        }


        [DisplayName("Offset"), ReadOnly(true), PropertyOrder(30),
            Category("Stream Properties")]
        public long Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        [DisplayName("Cut"), ReadOnly(true), PropertyOrder(40),
         Category("Stream Properties")]
        public long Cut
        {
            get { return m_cut; }
            set { m_cut = value; }
        }

        [DisplayName("Duration"), ReadOnly(true), PropertyOrder(46),
            Category("Stream Properties")]
        public string Duration
        {
            // Uses the cached m_frameRate, so the text depends on whether a frame rate has been
            // set, or FrameRate read, beforehand.
            get { return Times.PTStoFrameStr(DurationPTS, m_frameRate); }
        }

        [DisplayName("DurationPTS"), ReadOnly(true), PropertyOrder(50),
            Category("Stream Properties")]
        public long DurationPTS
        {
            get { return m_durationPTS; }
            set { m_durationPTS = value; }
        }


        [DisplayName("Duration (Real time)"), ReadOnly(true), PropertyOrder(60),
            Category("Stream Properties")]
        public string DurationReal
        {
            // Converts the PTS duration to real time and does not need the frame rate.
            get { return Times.PTStoStr(m_durationPTS); }
        }


        [DisplayName("EmptyStream"), ReadOnly(true), PropertyOrder(80),
            Category("Stream Properties")]
        public bool EmptyStream
        {
            get { return m_emptyStream; }
            set { m_emptyStream = value; }
        }

        [DisplayName("Asset"), ReadOnly(true), Description(""),
            Category("Stream Properties"), PropertyOrder(90),
            XmlIgnore]
        public BBFile Asset
        {
            get { return m_file; }
            set { m_file = value; }
        }

        /// <summary>
        /// Sets all timing values at once, including the frame rate that Duration needs.
        /// </summary>
        public void SetTimes(long cut, long offset, long duration, int frameRate)
        {
            m_frameRate = frameRate;
            Cut = cut;
            Offset = offset;
            DurationPTS = duration;
        }


        public void SetFrameRate(int frameRate)
        {
            m_frameRate = frameRate;
        }


        [DisplayName("Frame Rate"), ReadOnly(true), PropertyOrder(43), Category("Stream Properties")]
        public string FrameRate
        {
            get
            {
                // Without a project nothing is looked up, and the cached rate is formatted as it
                // stands.
                if (m_project != null)
                {
                    // Asset kinds are tried in the order IES, video, audio, PES, and done skips
                    // the later tries once one kind has produced a rate. Each try has its own
                    // catch that discards exceptions, so a lookup or rate read that throws leaves
                    // done false and the next kind is tried; if every try fails, the previous
                    // m_frameRate is kept.
                    bool done = false;
                    //First try an IES file
                    try
                    {
                        IESFile ies = ((BBProject)m_project).Assets.GetIES(LinkDataID);
                        if (ies != null)
                        {
                            m_frameRate = FileUtils.GetFrameRateIES(ies.FileName);
                            done = true;
                        }
                    }
                    catch { }

                    //Second try a MES file:
                    try
                    {
                        if (!done)
                        {
                            VideoFile mes = ((BBProject)m_project).Assets.GetVideo(LinkDataID);
                            if (mes != null)
                            {
                                m_frameRate = FileUtils.GetMESFrameRate(mes.FileName);
                                done = true;
                            }
                        }
                    }
                    catch { }
                    //Third try an Audio file
                    try
                    {
                        if (!done)
                        {
                            AudioFile audio = ((BBProject)m_project).Assets.GetAudio(LinkDataID);
                            if (audio != null)
                            {
                                m_frameRate = ((BBProject)m_project).GetFrameRateAudio(audio.FileName);
                                done = true;
                            }
                        }
                    }
                    catch { }
                     //Fourth try a PES file
                    try
                    {
                        if (!done)
                        {
                            PESFile PES = ((BBProject)m_project).Assets.GetPES(LinkDataID);
                            if (PES != null)
                            {
                                m_frameRate = ((BBProject)m_project).GetFrameRatePES(PES.FileName);
                                done = true;
                            }
                        }
                    }
                    catch { }
                }
                // Reading this property therefore updates the cached rate as a side effect before
                // formatting it.
                return Times.FrameRateToStr(m_frameRate) + " FPS";
            }
        }

        public int GetFrameRate()
        {
            // For a rate of 0 or less, reading FrameRate runs the asset lookup, which may replace
            // m_frameRate; only that side effect matters, and since the field is read afterwards,
            // a rate found by the lookup is returned rather than the old value.
            if (m_frameRate <= 0)
            {
                string frameRate = FrameRate + " could not determine frame rate.";
                return m_frameRate;
            }
            else
            {
                return m_frameRate;
            }
        }

        /// <summary>
        /// Builds a LangClipStream from this stream's values with the language preset to "eng"; the
        /// project is attached with SetProject, and Type is copied after the initializer.
        /// </summary>
        public LangClipStream ToLangClipStream()
        {
            //Create a new Stream element with properties copied over
            LangClipStream retVal = new LangClipStream()
            {
                Asset = Asset,
                Cut = Cut,
                DurationPTS = DurationPTS,
                EmptyStream = EmptyStream,
                ID = ID,
                Language = "eng",
                LinkDataID = LinkDataID,
                Name = Name,
                Offset = Offset,
                PID = PID
            };
            retVal.SetProject(GetProject());
            retVal.Type = Type;
            return retVal;
        }

        //Method to return a copy of this clip stream element
        public ClipStream Clone()
        {
            //Create a new Stream element with properties copied over
            ClipStream retVal = new ClipStream()
            {
                Asset = Asset,
                Cut = Cut,
                DurationPTS = DurationPTS,
                EmptyStream = EmptyStream,
                ID = ID,
                LinkDataID = LinkDataID,
                Name = Name,
                Offset = Offset,
                PID = PID
            };
            // Attaching the same project lets the copy resolve its asset when FrameRate is read.
            retVal.SetProject(GetProject());
            retVal.Type = Type;

            return retVal;
        }
    }

    /// <summary>
    /// IES variant whose duration members are hidden from the property grid by Browsable(false);
    /// they hide the base members and use their own field, so a DurationPTS assigned through a
    /// ClipStreamIES reference lands here, not in the base field.
    /// </summary>
    [Serializable, TypeConverter(typeof(PropertySorter))]
    public class ClipStreamIES : LangClipStream
    {
        private long m_durationPTS;

        [Browsable(false)]
        public string Duration
        {
            // Always empty for this type.
            get { return ""; }
        }

        [Browsable(false)]
        public long DurationPTS
        {
            get { return m_durationPTS; }
            set { m_durationPTS = value; }
        }

        [Browsable(false)]
        public string DurationReal
        {
            get { return Times.PTStoStr(m_durationPTS); }
        }
    }
}
