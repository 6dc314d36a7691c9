/*
 * Defines the editable, XML-serializable property-grid models for play items and
 * picture-in-picture data. PLCommonItem keeps a clip reference by BD ID plus IN and OUT times as
 * PTS values, and shows them as frame strings using the frame rate of the referenced clip, which
 * it finds through the shared Project. PiPData owns an array of PiPEntry objects, and each entry
 * gets its frame rate by asking the project which PlayItem holds it. Both nested ObjectIDEditor
 * classes open a modal TimeEditForm from the grid and return the chosen time string, which the
 * grid then passes to the matching property setter. Project is not serialized and has to be
 * assigned before clip lookups or time displays give real values; until then the frame rate falls
 * back to 1.
 */
namespace BDEditor.Project.PlayLists
{
    using BDEditor.Constants;
    using BDEditor.Project.Clips;
    using Muxer.ObjectEditorAttributes;
    using BDEditor.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    [TypeConverter(typeof(PropertySorter))]
    public class PLCommonItem : VLElement
    {
        /// <summary>
        /// -1 marks "no clip"; GetClip and GetFrameRate test for it before any lookup.
        /// </summary>
        private int mClipID;
     private ConnectionCondition mConnectionCondition;
     /// <summary>
     /// INTime and OUTTime are the serialized raw PTS values; StartTime and EndTime are XmlIgnore
     /// views of them, so the stored times do not depend on the frame rate.
     /// </summary>
     public long INTime;
     public long OUTTime;
     /// <summary>
     /// Not serialized, so after loading the caller must set Project again, otherwise GetClip
     /// returns null and GetFrameRate returns 1.
     /// </summary>
     [XmlIgnore]
     public BBProject Project;

     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public PLCommonItem()
     {
            this.mClipID = -1;
     }

     /// <summary>
     /// Returns null when there is no project, no clip collection, or the id is -1, and otherwise
     /// hands the id to the project's clip lookup; callers still test the result for null.
     /// </summary>
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public Clip GetClip()
     {
            if (this.Project == null)
            {
                return null;
            }
            if (this.Project.Clips == null)
            {
                return null;
            }
            if (this.mClipID == -1)
            {
                return null;
            }
            return this.Project.Clips.GetClipByBDID(mClipID);
     }

     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public override string ToString()
     {
      return "";
     }

     /// <summary>
     /// Uses the same StringTable format as the ClipID getter, so both give identical text.
     /// </summary>
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public string GetClipID()
     {
            return this.mClipID.ToString((string)StringTable.Get(788));
     }

     [Category("Properties")]
     [ReadOnly(true)]
     [PropertyOrder(10)]
     [DisplayName("Clip ID")]
     public string ClipID
     {

      get
      {
            return this.mClipID.ToString((string)StringTable.Get(788));
      }
      set
      {
                // int.Parse throws FormatException on text that is not a whole number, leaving
                // mClipID unchanged; the grid shows this row as read-only.
                this.mClipID = int.Parse(value);
      }
     }

     [Category("Properties")]
     [DisplayName("Connection condition")]
     [PropertyOrder(30)]
     [ReadOnly(false)]
     [Description("This field indicates the connection condition between the Start Time of the current PlayItem and the End Time of the previous PlayItem. Only three values NotSeamless, Seamless and SeamlessConcatenated are possible for the connection condition. ")]
     [TypeConverter(typeof(EnumTypeConverter))]
     public ConnectionCondition ConnectionCondition
     {

      get
      {
            return this.mConnectionCondition;
      }
      set
      {
            this.mConnectionCondition = value;
      }

     }

     /// <summary>
     /// Falls back to 1 when there is no project, the id is -1, or no clip has that id; otherwise
     /// the clip works out its own rate with the project. Every time property calls this, so
     /// conversions still run, at rate 1, before Project is set.
     /// </summary>
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     public int GetFrameRate()
     {
            if (this.Project == null)
            {
                return 1;
            }
            if (this.mClipID == -1)
            {
                return 1;
            }

            Clip c= Project.Clips.GetClipByBDID(this.mClipID);
            if (c == null)
            {
                return 1;
            }
         return c.GetFrameRate(this.Project);
      }

     [ReadOnly(true)]
     [PropertyOrder(35)]
     [Description("")]
     [Category("Properties")]
     [DisplayName("Frame Rate")]
     public string Framerate
     {

      get
      {
            // Recomputed on each read, so it follows a change of clip; the StringTable suffix is
            // appended to the formatted rate.
            return Times.FrameRateToStr(GetFrameRate()) + StringTable.Get(40858);
      }

     }

     [PropertyOrder(40)]
     [Category("Properties")]
     [ReadOnly(false)]
     [XmlIgnore]
     [DisplayName("Start Time")]
     [Editor(typeof(PLCommonItem.ObjectIDEditor), typeof(UITypeEditor))]
     public string StartTime
     {

      get
      {
            // Built fresh from INTime at the current frame rate, so a different clip rate changes
            // the text without touching INTime.
            return Times.PTStoFrameStr(this.INTime, GetFrameRate());
      }
      set
      {
                // Text already in frame format is converted straight to PTS.
                if (Times.CheckFrameStringFormat(value, GetFrameRate()))
                {
                    INTime = Times.FrameStrToPTS(value, GetFrameRate());
                    return;
                }
            else
            {
                // Any other text opens TimeEditForm seeded with what was typed; on Cancel INTime
                // keeps its old value.
                TimeEditForm f = new TimeEditForm();
                if (f.ShowDialog(value, GetFrameRate(), -1, null, false) == DialogResult.OK)
                {
                    INTime = Times.FrameStrToPTS(f.Time, GetFrameRate());
                }
            }

      }

     }

     [DisplayName("End Time")]
     [Category("Properties")]
     [ReadOnly(false)]
     [PropertyOrder(50)]
     [XmlIgnore]
     [Editor(typeof(PLCommonItem.ObjectIDEditor), typeof(UITypeEditor))]
     public string EndTime
     {

      get
      {
            return Times.PTStoFrameStr(this.OUTTime, GetFrameRate());
      }
      set
      {
            // Same two paths as StartTime, except that text in frame format is first checked
            // against the clip's duration.
            if(Times.CheckFrameStringFormat(value,GetFrameRate()))
            {
                    Clip clip = GetClip();
                    if (clip != null)
                    {
                        if (clip.ApplicationType == ClipApplicationType.Type1)
                        {
                            // The check compares the length of the item (end minus INTime) with
                            // the clip's duration, and on overflow OUTTime is set to INTime plus
                            // the duration. Only Type1 clips are
                            // limited; other application types keep any end time.
                            if ((Times.FrameStrToPTS(value, GetFrameRate()) - INTime) > clip.DurationPTS)
                            {
                                // Example: INTime 1000, DurationPTS 5000, typed end converting to
                                // 7000: 7000 - 1000 = 6000 > 5000, so after the message OUTTime
                                // becomes 6000 and the typed value is dropped.
                                MessageBox.Show(MessageBoxText.ErrorPlayItemDuration, StringTable.Get(11962), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                OUTTime = INTime + clip.DurationPTS;
                                return;
                            }
                        }
                    }

                    // Reached when there is no clip, the clip is not Type1, or the length fits in
                    // the duration.
                    OUTTime = Times.FrameStrToPTS(value, GetFrameRate());
                    return;
            }
            else
            {
                // Non-matching text opens the dialog; on Cancel OUTTime keeps its old value.
                TimeEditForm f = new TimeEditForm();
                if (f.ShowDialog(value, GetFrameRate(), -1, null, false) == DialogResult.OK)
                {
                    OUTTime = Times.FrameStrToPTS(f.Time, GetFrameRate());
                }
            }

      }
     }

     /// <summary>
     /// Modal editor for PLCommonItem times. It reads frame rate and clip only when the instance's
     /// runtime type name equals PlayItem's; for any other instance the dialog runs at rate 1 and
     /// no end-time check is made.
     /// </summary>
     public class ObjectIDEditor : UITypeEditor
     {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
               int frameRate = 1;
               bool endtime = false;
               PlayItem pi = null;
               if (context.Instance != null && (context.Instance.GetType().ToString() == typeof(PlayItem).ToString()))
               {
                  pi = (PlayItem)context.Instance;
                  frameRate = pi.GetFrameRate();
                  // Tells start from end only by comparing the incoming text with the current
                  // EndTime text, so when StartTime and EndTime show the same text a start edit
                  // also goes through the end-time check.
                  if (pi.EndTime == (string)value) endtime = true;
               }
               TimeEditForm f = new TimeEditForm();
               if(f.ShowDialog((string)value,frameRate,-1, null,false) == DialogResult.OK)
               {
                  if (endtime==true)
                  {
                     // pi is non-null here, because endtime is set only inside the PlayItem
                     // branch.
                     Clip c = pi.GetClip();
                     if (c != null)
                     {
                        if (c.ApplicationType == ClipApplicationType.Type1)
                        {
                           if ((Times.FrameStrToPTS(f.Time, frameRate) - pi.INTime) > c.DurationPTS)
                           {
                              MessageBox.Show(MessageBoxText.ErrorPlayItemDuration, StringTable.Get(11962), MessageBoxButtons.OK, MessageBoxIcon.Error);
                              // Rewrites the dialog result, not OUTTime; with INTime 1000 and
                              // DurationPTS 5000 the text becomes the frame string for 6000, which
                              // then reaches the EndTime setter and is checked there again.
                              f.Time = Times.PTStoFrameStr(pi.INTime + c.DurationPTS, frameRate);
                           }
                        }
                     }
                  }
                  value = f.Time;
               }
               // UITypeEditor's base EditValue returns the value it is given, so this yields the
               // dialog's time, or the original text after Cancel.
               return base.EditValue(context, provider, value);
            }

           [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
           public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // Modal gives the grid row a button that opens EditValue; with no context the base
                // style is used.
                if (context != null)
                {
                    return UITypeEditorEditStyle.Modal;
                }
                return base.GetEditStyle(context);
            }
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class PiPEntry
    {
        [XmlIgnore]
        public BBProject Project;
        /// <summary>
        /// Serialized PTS start of this entry; StartTime is its XmlIgnore frame-string view.
        /// </summary>
        public long m_timeStamp;
        private int mHPos;
        private int mVPos;
        private PiPScaleType mScale;


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
          return "";
        }

        /// <summary>
        /// An entry has no rate of its own: it asks the project for the PlayItem that holds this
        /// entry and uses that item's rate, falling back to 1 when there is no project, no
        /// playlists, or no owning item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetFrameRate()
        {
            if (this.Project == null)
            {
                return 1;
            }
            if (this.Project.PlayLists == null)
            {
                return 1;
            }

            PlayItem pi = Project.PlayLists.GetPlayItemByPiP(this);
            if (pi != null)
            {
                return pi.GetFrameRate();
            }
            return 1;
        }

        [PropertyOrder(5)]
        [DisplayName("Frame Rate")]
        [ReadOnly(true)]
        [Category("PiP Entry")]
        [Description("")]
        public string Framerate
        {
            get
            {
                return Times.FrameRateToStr(GetFrameRate()) + StringTable.Get(40858);
            }

        }

        /// <summary>
        /// Inside PiPEntry the name ObjectIDEditor resolves to the nested PiPEntry.ObjectIDEditor,
        /// not PLCommonItem's.
        /// </summary>
        [PropertyOrder(10)]
        [DisplayName("Start Time")]
        [XmlIgnore]
        [Editor(typeof(ObjectIDEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [Category("PiP Entry")]
        public string StartTime
        {


            get
            {
                return Times.PTStoFrameStr(this.m_timeStamp, GetFrameRate());
            }
            set
            {
                // Text in frame format is stored directly; other text opens TimeEditForm, and on
                // Cancel m_timeStamp is left as it was.
                if (Times.CheckFrameStringFormat(value, GetFrameRate()))
                {
                    m_timeStamp = Times.FrameStrToPTS(value, GetFrameRate());
                    return;
                }
                else
                {
                    TimeEditForm f = new TimeEditForm();
                    if (f.ShowDialog(value, GetFrameRate(), -1, null, false) == DialogResult.OK)
                    {
                        m_timeStamp = Times.FrameStrToPTS(f.Time, GetFrameRate());
                    }
                }

            }
        }

        [DisplayName("Horizontal Position")]
        [Category("PiP Entry")]
        [ReadOnly(false)]
        [PropertyOrder(20)]
        public int HPos
        {
            get
            {
                return this.mHPos;
            }
            set
            {
                this.mHPos = value;
            }
        }

        [ReadOnly(false)]
        [Category("PiP Entry")]
        [DisplayName("Vertical Position")]
        [PropertyOrder(30)]
        public int VPos
        {
            get
            {
                return this.mVPos;
            }
            set
            {
                this.mVPos = value;
            }
        }

        [TypeConverter(typeof(EnumTypeConverter))]
        [ReadOnly(false)]
        [DisplayName("Scale")]
        [Category("PiP Entry")]
        [PropertyOrder(40)]
        public PiPScaleType Scale
        {
            get
            {
                return this.mScale;
            }
            set
            {
                this.mScale = value;
            }
        }

        /// <summary>
        /// Project is shared, not copied. The start time is copied as the stored m_timeStamp, so
        /// it does not depend on the frame rate this clone resolves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PiPEntry Clone()
        {
            // HPos and mHPos, Scale and mScale, VPos and mVPos each set the same field with the
            // same value, so the assignment order does not change the result.
            return new PiPEntry()
            {
                HPos = this.HPos,
                m_timeStamp = this.m_timeStamp,
                mScale = this.mScale,
                mHPos = this.mHPos,
                mVPos = this.mVPos,
                Project = this.Project,
                Scale = this.Scale,
                VPos = this.VPos
            };
        }

        /// <summary>
        /// Same dialog flow as PLCommonItem's editor but with no duration check; the entry's frame
        /// rate is used only when the instance's type name exactly matches PiPEntry, otherwise rate
        /// 1.
        /// </summary>
        public class ObjectIDEditor : UITypeEditor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                int frameRate = 1;
                if (context.Instance != null && (context.Instance.GetType().ToString() == typeof(PiPEntry).ToString()))
                {
                    frameRate = ((PiPEntry)context.Instance).GetFrameRate();
                }
                TimeEditForm f = new TimeEditForm();
                if (f.ShowDialog((string)value, frameRate, -1, null, false) == DialogResult.OK)
                {
                    value = f.Time;
                }
                return base.EditValue(context, provider, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context != null)
                {
                    return UITypeEditorEditStyle.Modal;
                }
                return base.GetEditStyle(context);
            }
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class PiPData
    {
        private int mRefToPlayItemID;
        private int mRefToVideoStream;
        private PiPTypeType mPiPType;
        private bool mIsLumaKey;
        /// <summary>
        /// Stored as a byte, so only 0 to 255 can be held.
        /// </summary>
        private byte mLumaKeyValue;
        private bool mTrickPlaying;
        private PiPEntry[] mPiPEntries;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
          return "";
        }

        [DisplayName("Ref to PlayItem ID")]
        [PropertyOrder(10)]
        [Category("PiP Data")]
        [ReadOnly(false)]
        public int RefToPlayItemID
        {
            get
            {
                return this.mRefToPlayItemID;
            }
            set
            {
                this.mRefToPlayItemID = value;
            }
        }

        [PropertyOrder(20)]
        [DisplayName("Ref to Video Stream")]
        [ReadOnly(false)]
        [Category("PiP Data")]
        public int RefToVideoStream
        {
            get
            {
                return this.mRefToVideoStream;
            }
            set
            {
                this.mRefToVideoStream = value;
            }
        }

        [PropertyOrder(30)]
        [Category("PiP Data")]
        [ReadOnly(false)]
        [DisplayName("PiP Type")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public PiPTypeType PiPType
        {
            get
            {
                return this.mPiPType;
            }
            set
            {
                this.mPiPType = value;
            }
        }

        [DisplayName("Is Luma Key")]
        [ReadOnly(false)]
        [PropertyOrder(40)]
        [Category("PiP Data")]
        public bool IsLumaKey
        {
            get
            {
                return this.mIsLumaKey;
            }
            set
            {
                this.mIsLumaKey = value;
            }
        }

        [PropertyOrder(45)]
        [DisplayName("Luma Key Value")]
        [ReadOnly(false)]
        [Category("PiP Data")]
        public byte LumaKeyValue
        {
            get
            {
                return this.mLumaKeyValue;
            }
            set
            {
                this.mLumaKeyValue = value;
            }
        }

        [ReadOnly(false)]
        [Category("PiP Data")]
        [DisplayName("Trick playing")]
        [PropertyOrder(50)]
        public bool TrickPlaying
        {
            get
            {
                return this.mTrickPlaying;
            }
            set
            {
                this.mTrickPlaying = value;
            }
        }

        /// <summary>
        /// ReadOnly only keeps the grid from replacing the array; the setter stays public for code
        /// and XML loading.
        /// </summary>
        [TypeConverter(typeof(ArrayTypeConverter))]
        [ReadOnly(true)]
        [DisplayName("PiP Entries List")]
        [Category("PiP Data")]
        [PropertyOrder(60)]
        public PiPEntry[] PiPEntries
        {
            get
            {
                return this.mPiPEntries;
            }
            set
            {
                this.mPiPEntries = value;
            }
        }

        /// <summary>
        /// Deep copy: each entry is cloned, so edits to the copy leave the source entries alone. A
        /// null array stays null, while a null element would throw when its Clone is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PiPData Clone()
        {
            var clone = new PiPData();
            clone.IsLumaKey = this.IsLumaKey;
            clone.LumaKeyValue = this.LumaKeyValue;
            if (this.PiPEntries != null)
            {
                clone.PiPEntries = new PiPEntry[this.PiPEntries.Length];
                for (var i = 0; i < this.PiPEntries.Length; i++)
                {
                    clone.PiPEntries[i] = this.PiPEntries[i].Clone();
                }
            }
            clone.PiPType = this.PiPType;
            clone.RefToPlayItemID = this.RefToPlayItemID;
            clone.RefToVideoStream = this.RefToVideoStream;
            clone.TrickPlaying = this.TrickPlaying;
            return clone;
        }
    }
}
