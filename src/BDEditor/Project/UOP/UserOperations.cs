/*
 * Holds a set of UOPType settings, one for each playback or menu operation, plus a separate
 * AllFlags value and a raw byte array, and shows each setting as a property in a property grid.
 * Attributes on each property put it in one category, give it a display name and an order, and
 * send editing to BackgroundEditorUOP. SetToAll writes one value into every per-operation field at
 * once, and Clone builds an independent copy. SaveToFile and LoadFromFile round-trip the object
 * through XML with XmlSerializer. Loading first reads into a temporary instance and then copies
 * its values over this one through CopyFrom, so anyone already holding a reference to this object
 * sees the loaded state.
 */
namespace BDEditor.Project.UOP
{
    using Muxer.ObjectEditorAttributes;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// PropertySorter is set as the type converter, which is what a PropertyGrid asks for the list
    /// of properties to show. The PropertyOrder values below run from 5 for AllFlags, then from 10
    /// to 280 in steps of 10, which leaves gaps such as 15 or 25 for a new flag between two
    /// neighbours.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class UserOperations : BDEditor.Project.Element.BBElement
    {
        /// <summary>
        /// Each of these 28 fields holds the setting for one user operation. Outside this class a
        /// field is read and written only through its matching property, and XmlSerializer saves
        /// only those public properties, not the private fields. A new flag therefore needs a
        /// field, a property, and a line in each of SetToAll, Clone and CopyFrom.
        /// </summary>
        private UOPType chapterSearch;
        private UOPType timeSearch;
        private UOPType skipToNextPoint;
        private UOPType skipBackToPreviousPoint;
        private UOPType stopOp;
        private UOPType pauseOn;
        private UOPType stillOff;
        private UOPType forwardPlay;
        private UOPType backwardPlay;
        private UOPType resumeOp;
        private UOPType moveUpSelectedButton;
        private UOPType moveDownSelectedButton;
        private UOPType moveLeftSelectedButton;
        private UOPType moveRightSelectedButton;
        private UOPType selectButton;
        private UOPType activateButton;
        private UOPType selectButtonAndActivate;
        private UOPType primaryAudioStreamNumberChange;
        private UOPType angleNumberChange;
        private UOPType popupOn;
        private UOPType popupOff;
        private UOPType pgTextSTEnableDisable;
        private UOPType pgTextSTStreamNumberChange;
        private UOPType secondaryVideoEnableDisable;
        private UOPType secondaryVideoStreamNumberChange;
        private UOPType secondaryAudioEnableDisable;
        private UOPType secondaryAudioStreamNumberChange;
        private UOPType pipPgTextSTStreamNumberChange;
        /// <summary>
        /// allFlags is separate from the 28 per-operation fields. Setting AllFlags changes no other
        /// field, and SetToAll leaves allFlags as it was, so the two stay independent unless a
        /// caller links them.
        /// </summary>
        private UOPType allFlags;
        /// <summary>
        /// UOPs is a public field, so XmlSerializer writes it along with the public properties, as
        /// one base64 element, which is how it handles byte arrays by default. It may be null, and
        /// nothing in this class fills it from the flags.
        /// </summary>
        public byte[] UOPs;

        /// <summary>
        /// Returns an empty string, so any list, combo box or grid entry that shows the object as
        /// text shows nothing for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// AllFlags comes first in the grid at order 5, ahead of every per-operation flag. Like
        /// them, it is writable and edited through BackgroundEditorUOP. Its setter stores the value
        /// as given with no check.
        /// </summary>
        [DisplayName("All Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(5), Category("Flags"), ReadOnly(false)]
        public UOPType AllFlags
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.allFlags;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.allFlags = value;
            }
        }

        /// <summary>
        /// Every per-operation property follows this pattern: a plain getter and setter over its
        /// private field, the Flags category, BackgroundEditorUOP as the UITypeEditor, and a
        /// PropertyOrder ten higher than the one before. XmlSerializer uses the property name, not
        /// the display name, as the XML element name. Renaming a property therefore changes the
        /// saved format, and files written before the rename will no longer fill that flag on load.
        /// </summary>
        [Category("Flags"), ReadOnly(false), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(10), DisplayName("Chapter search")]
        public UOPType chapter_search
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.chapterSearch;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.chapterSearch = value;
            }
        }

        [Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), DisplayName("Time search"), PropertyOrder(20), ReadOnly(false)]
        public UOPType time_search
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.timeSearch;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.timeSearch = value;
            }
        }

        [DisplayName("Skip to next point"), PropertyOrder(30), ReadOnly(false), Category("Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor))]
        public UOPType skip_to_next_point
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.skipToNextPoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.skipToNextPoint = value;
            }
        }

        [DisplayName("Skip back to previous point"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), ReadOnly(false), PropertyOrder(40)]
        public UOPType skip_back_to_previous_point
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.skipBackToPreviousPoint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.skipBackToPreviousPoint = value;
            }
        }

        /// <summary>
        /// This property is named stop while its field is stopOp, and resume further down works the
        /// same way with resumeOp. The saved XML element follows the property name in both cases.
        /// </summary>
        [DisplayName("Stop"), PropertyOrder(50), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), ReadOnly(false), Category("Flags")]
        public UOPType stop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.stopOp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.stopOp = value;
            }
        }

        [DisplayName("Pause on"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(60), ReadOnly(false), Category("Flags")]
        public UOPType pause_on
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pauseOn;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.pauseOn = value;
            }
        }

        [DisplayName("Still off"), Category("Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(70), ReadOnly(false)]
        public UOPType still_off
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.stillOff;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.stillOff = value;
            }
        }

        [DisplayName("Forward play"), ReadOnly(false), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), PropertyOrder(80)]
        public UOPType forward_play
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.forwardPlay;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.forwardPlay = value;
            }
        }

        [DisplayName("Backward play"), PropertyOrder(90), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), ReadOnly(false)]
        public UOPType backward_play
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.backwardPlay;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.backwardPlay = value;
            }
        }

        [DisplayName("Resume"), ReadOnly(false), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(100), Category("Flags")]
        public UOPType resume
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.resumeOp;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.resumeOp = value;
            }
        }

        [Category("Flags"), PropertyOrder(110), ReadOnly(false), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), DisplayName("Move up selected button")]
        public UOPType move_up_selected_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.moveUpSelectedButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.moveUpSelectedButton = value;
            }
        }

        [DisplayName("Move down selected button"), Category("Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(120), ReadOnly(false)]
        public UOPType move_down_selected_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.moveDownSelectedButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.moveDownSelectedButton = value;
            }
        }

        [PropertyOrder(130), DisplayName("Move left selected button"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), ReadOnly(false)]
        public UOPType move_left_selected_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.moveLeftSelectedButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.moveLeftSelectedButton = value;
            }
        }

        [Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(140), DisplayName("Move right selected button"), Category("Flags"), ReadOnly(false)]
        public UOPType move_right_selected_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.moveRightSelectedButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.moveRightSelectedButton = value;
            }
        }

        /// <summary>
        /// The three button-selection flags at orders 150, 160 and 170 are separate settings.
        /// Setting one does not change the other two.
        /// </summary>
        [PropertyOrder(150), DisplayName("Select button"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), ReadOnly(false), Category("Flags")]
        public UOPType select_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.selectButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.selectButton = value;
            }
        }

        [Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), ReadOnly(false), Category("Flags"), PropertyOrder(160), DisplayName("Activate button")]
        public UOPType activate_button
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.activateButton;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.activateButton = value;
            }
        }

        [ReadOnly(false), DisplayName("Select button and activate"), Category("Flags"), PropertyOrder(170), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor))]
        public UOPType select_button_and_activate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.selectButtonAndActivate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.selectButtonAndActivate = value;
            }
        }

        [Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(180), ReadOnly(false), Category("Flags"), DisplayName("Primary audio stream number change")]
        public UOPType primary_audio_stream_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.primaryAudioStreamNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.primaryAudioStreamNumberChange = value;
            }
        }

        [ReadOnly(false), PropertyOrder(190), DisplayName("Angle number change"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags")]
        public UOPType angle_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.angleNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.angleNumberChange = value;
            }
        }

        /// <summary>
        /// popup_on and popup_off each have their own field, and nothing here keeps them consistent
        /// with each other.
        /// </summary>
        [Category("Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), ReadOnly(false), DisplayName("Popup on"), PropertyOrder(200)]
        public UOPType popup_on
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.popupOn;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.popupOn = value;
            }
        }

        [PropertyOrder(210), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), DisplayName("Popup off"), ReadOnly(false), Category("Flags")]
        public UOPType popup_off
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.popupOff;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.popupOff = value;
            }
        }

        [ReadOnly(false), PropertyOrder(220), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), DisplayName("PG textST enable disable"), Category("Flags")]
        public UOPType PG_textST_enable_disable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pgTextSTEnableDisable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.pgTextSTEnableDisable = value;
            }
        }

        [Category("Flags"), DisplayName("PG textST stream number change"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(230), ReadOnly(false)]
        public UOPType PG_textST_stream_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pgTextSTStreamNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.pgTextSTStreamNumberChange = value;
            }
        }

        /// <summary>
        /// The secondary video and secondary audio settings come as enable/disable and
        /// stream-number pairs at orders 240 to 270. Each pair is two fields that are set
        /// independently.
        /// </summary>
        [DisplayName("Secondary video enable disable"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), ReadOnly(false), PropertyOrder(240)]
        public UOPType secondary_video_enable_disable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.secondaryVideoEnableDisable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.secondaryVideoEnableDisable = value;
            }
        }

        [Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), Category("Flags"), DisplayName("Secondary video stream number change"), ReadOnly(false), PropertyOrder(250)]
        public UOPType secondary_video_stream_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.secondaryVideoStreamNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.secondaryVideoStreamNumberChange = value;
            }
        }

        [Category("Flags"), DisplayName("Secondary audio enable disable"), PropertyOrder(260), ReadOnly(false), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor))]
        public UOPType secondary_audio_enable_disable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.secondaryAudioEnableDisable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.secondaryAudioEnableDisable = value;
            }
        }

        [Category("Flags"), PropertyOrder(270), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), ReadOnly(false), DisplayName("Secondary audio stream number change")]
        public UOPType secondary_audio_stream_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.secondaryAudioStreamNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.secondaryAudioStreamNumberChange = value;
            }
        }

        /// <summary>
        /// This is the last flag, at order 280, so a flag added after it would take 290.
        /// </summary>
        [Category("Flags"), Editor(typeof(BackgroundEditorUOP), typeof(UITypeEditor)), PropertyOrder(280), ReadOnly(false), DisplayName("PiP PG textST stream number change")]
        public UOPType PiP_PG_textST_stream_number_change
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.pipPgTextSTStreamNumberChange;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.pipPgTextSTStreamNumberChange = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and calls it when LoadFromFile
        /// deserializes. Every new or loaded object therefore starts with Type set to
        /// ElementType.UserOP, and every flag starts at UOPType's default value until it is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserOperations()
        {
            this.Type = BDEditor.Project.Element.ElementType.UserOP;
        }

        /// <summary>
        /// Assigns the same value straight to each of the 28 per-operation fields, bypassing the
        /// property setters. allFlags, UOPs, ID and Type are not touched. For example, after
        /// SetToAll(v), reading AllFlags still returns whatever it held before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetToAll(UOPType value)
        {
            this.chapterSearch = value;
            this.timeSearch = value;
            this.skipToNextPoint = value;
            this.skipBackToPreviousPoint = value;
            this.stopOp = value;
            this.pauseOn = value;
            this.stillOff = value;
            this.forwardPlay = value;
            this.backwardPlay = value;
            this.resumeOp = value;
            this.moveUpSelectedButton = value;
            this.moveDownSelectedButton = value;
            this.moveLeftSelectedButton = value;
            this.moveRightSelectedButton = value;
            this.selectButton = value;
            this.activateButton = value;
            this.selectButtonAndActivate = value;
            this.primaryAudioStreamNumberChange = value;
            this.angleNumberChange = value;
            this.popupOn = value;
            this.popupOff = value;
            this.pgTextSTEnableDisable = value;
            this.pgTextSTStreamNumberChange = value;
            this.secondaryVideoEnableDisable = value;
            this.secondaryVideoStreamNumberChange = value;
            this.secondaryAudioEnableDisable = value;
            this.secondaryAudioStreamNumberChange = value;
            this.pipPgTextSTStreamNumberChange = value;
        }

        /// <summary>
        /// Creates a new instance through the constructor, then copies every flag, AllFlags, ID and
        /// Type through the properties. The copy therefore carries the same ID as the original, so
        /// two elements with one ID exist until the caller changes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserOperations Clone()
        {
            UserOperations c = new UserOperations();
            c.activate_button = this.activate_button;
            c.AllFlags = this.AllFlags;
            c.angle_number_change = this.angle_number_change;
            c.backward_play = this.backward_play;
            c.chapter_search = this.chapter_search;
            c.forward_play = this.forward_play;
            c.ID = this.ID;
            c.move_down_selected_button = this.move_down_selected_button;
            c.move_left_selected_button = this.move_left_selected_button;
            c.move_right_selected_button = this.move_right_selected_button;
            c.move_up_selected_button = this.move_up_selected_button;
            c.pause_on = this.pause_on;
            c.PG_textST_enable_disable = this.PG_textST_enable_disable;
            c.PG_textST_stream_number_change = this.PG_textST_stream_number_change;
            c.PiP_PG_textST_stream_number_change = this.PiP_PG_textST_stream_number_change;
            c.popup_off = this.popup_off;
            c.popup_on = this.popup_on;
            c.primary_audio_stream_number_change = this.primary_audio_stream_number_change;
            c.resume = this.resume;
            c.secondary_audio_enable_disable = this.secondary_audio_enable_disable;
            c.secondary_audio_stream_number_change = this.secondary_audio_stream_number_change;
            c.secondary_video_enable_disable = this.secondary_video_enable_disable;
            c.secondary_video_stream_number_change = this.secondary_video_stream_number_change;
            c.select_button = this.select_button;
            c.select_button_and_activate = this.select_button_and_activate;
            c.skip_back_to_previous_point = this.skip_back_to_previous_point;
            c.skip_to_next_point = this.skip_to_next_point;
            c.still_off = this.still_off;
            c.stop = this.stop;
            c.time_search = this.time_search;
            c.Type = this.Type;
            // The bytes are copied one by one into a new array of the same length, so changing a
            // byte in the clone leaves the original unchanged. For example, a 4-byte source gives
            // a new 4-byte array holding the same four values. When UOPs is null the clone's stays
            // null, because the constructor does not create one.
            if (this.UOPs != null)
            {
                c.UOPs = new byte[this.UOPs.Length];
                for (int i = 0; i < this.UOPs.Length; i++)
                {
                    c.UOPs[i] = this.UOPs[i];
                }
            }
            return c;
        }
        /// <summary>
        /// Overwrites every flag, AllFlags, ID and Type of this instance with the values from c,
        /// using the property setters. It is private, and in this class only LoadFromFile calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopyFrom(UserOperations c)
        {
            this.activate_button = c.activate_button;
            this.AllFlags = c.AllFlags;
            this.angle_number_change = c.angle_number_change;
            this.backward_play = c.backward_play;
            this.chapter_search = c.chapter_search;
            this.forward_play = c.forward_play;
            this.ID = c.ID;
            this.move_down_selected_button = c.move_down_selected_button;
            this.move_left_selected_button = c.move_left_selected_button;
            this.move_right_selected_button = c.move_right_selected_button;
            this.move_up_selected_button = c.move_up_selected_button;
            this.pause_on = c.pause_on;
            this.PG_textST_enable_disable = c.PG_textST_enable_disable;
            this.PG_textST_stream_number_change = c.PG_textST_stream_number_change;
            this.PiP_PG_textST_stream_number_change = c.PiP_PG_textST_stream_number_change;
            this.popup_off = c.popup_off;
            this.popup_on = c.popup_on;
            this.primary_audio_stream_number_change = c.primary_audio_stream_number_change;
            this.resume = c.resume;
            this.secondary_audio_enable_disable = c.secondary_audio_enable_disable;
            this.secondary_audio_stream_number_change = c.secondary_audio_stream_number_change;
            this.secondary_video_enable_disable = c.secondary_video_enable_disable;
            this.secondary_video_stream_number_change = c.secondary_video_stream_number_change;
            this.select_button = c.select_button;
            this.select_button_and_activate = c.select_button_and_activate;
            this.skip_back_to_previous_point = c.skip_back_to_previous_point;
            this.skip_to_next_point = c.skip_to_next_point;
            this.still_off = c.still_off;
            this.stop = c.stop;
            this.time_search = c.time_search;
            this.Type = c.Type;
            // Unlike Clone, this assigns UOPs by reference, so afterwards this instance and c
            // share one array, and a null in c makes this one null too. In LoadFromFile, c is a
            // temporary that is dropped right after, so nothing else keeps that array.
            this.UOPs = c.UOPs;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string fileName)
        {
            // Before any file access, every occurrence in fileName of the string returned by
            // kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0) is replaced with the one returned by
            // GXRNFAoi8iN(0x408). LoadFromFile applies the same replacement, so both methods map a
            // given name to the same path. A null fileName throws here, before the try block, and
            // reaches the caller.
            fileName = fileName.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0x408));
            // The existing file is deleted outside the try block. A failed delete, for instance on
            // a read-only file, reaches the caller as an exception instead of showing the message
            // box.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            try
            {
                // Mapping the empty prefix to the empty namespace makes XmlSerializer write the
                // root element without its usual xsi and xsd namespace declarations.
                XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
                xmlns.Add(string.Empty, string.Empty);
                // Built for UserOperations, the serializer writes the public read/write properties
                // and public fields, including UOPs, each under its member name.
                XmlSerializer serializer = new XmlSerializer(typeof(UserOperations));
                TextWriter streamWriter = new StreamWriter(fileName);
                serializer.Serialize(streamWriter, this, xmlns);
                // Closing the writer flushes its buffer and releases the file. Until then, the
                // content on disk may be incomplete.
                streamWriter.Close();
            }
            catch (Exception exception)
            {
                // Any exception from building the serializer, opening the file or writing is
                // caught and only shown in an error message box, whose caption comes from
                // GXRNFAoi8iN(0x2ECA). The method then returns normally, so the caller cannot tell
                // from the call that the save failed.
                MessageBox.Show(exception.Message, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0x2ECA), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Reads the XML at fileName, after the same name replacement as SaveToFile, and replaces
        /// this object's state with it. There is no try block, so a missing file, an unreadable
        /// one, or XML whose root does not match UserOperations throws to the caller. In each of
        /// those cases this instance is left unchanged, because CopyFrom runs only after
        /// deserializing succeeds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadFromFile(string fileName)
        {
            fileName = fileName.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(0x408));
            XmlSerializer deserializer = new XmlSerializer(typeof(UserOperations));
            TextReader textReader = new StreamReader(fileName);
            // Reading into a separate object instead of into this one lets the method swap in the
            // loaded values while callers keep their reference to this instance. A flag element
            // missing from the file keeps the constructor's default in obj2, and CopyFrom then
            // copies that default over this instance's value. A load therefore replaces all flags
            // rather than merging with them.
            UserOperations obj2 = (UserOperations)deserializer.Deserialize(textReader);
            textReader.Close();
            this.CopyFrom(obj2);
        }
    }
}
