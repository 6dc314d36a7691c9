/*
 * Holds the XML-serialized lists of the PGIGTextST block: effect sequences, windows, effects,
 * compositions, palettes, BOGs, buttons, dialog styles, region styles and dialog presentations.
 * Each block wraps one array, and the Insert methods grow it by one slot. Most setters and Connect
 * methods act only on the last element, so callers insert an entry and configure it before
 * inserting the next. When the array is null or empty, those setters return without doing
 * anything. Fields marked XmlIgnore, such as PageID and EpochID, live only in memory so lookups
 * and re-assign passes can pick entries by page or epoch.
 */
using System;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.AssetBlock;

namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
    /// <summary>
    /// Effect sequence list; Insert appends a new entry each time and never replaces an existing
    /// one.
    /// </summary>
    public class EffectSequence_BlockType
    {
        /// <summary>
        /// With XmlElement on the array, each entry is written as a repeated EffectSeq element with
        /// no wrapping element around them.
        /// </summary>
        [XmlElement("EffectSeq")]
        public EffectSeqType[] EffectSeq;
        /// <summary>
        /// Grows the array by one and fills the new last slot, so insertion order is kept and
        /// earlier entries are untouched; with two entries present, the new one lands at index 2.
        /// </summary>
        public void Insert(string Name, int ID, int parentPageID)
        {
            if (EffectSeq == null)
                EffectSeq = new EffectSeqType[0];

            Array.Resize(ref EffectSeq, EffectSeq.Length + 1);

            EffectSeq[EffectSeq.Length - 1] = new EffectSeqType();

            EffectSeq[EffectSeq.Length - 1].ID = ID;
            EffectSeq[EffectSeq.Length - 1].Name = Name;
            EffectSeq[EffectSeq.Length - 1].IsVirtual = true;
            // The page passed in becomes the parent, which places the sequence under that page.
            EffectSeq[EffectSeq.Length - 1].ParentObjectID = parentPageID;
        }

        public void AddWindow(int idWindow)
        {
        }

        public void AddEffect(int idEffect)
        {
        }
    }

    /// <summary>
    /// Window list; the setters and Connect methods below all write to the most recently inserted
    /// window.
    /// </summary>
    public class Window_BlockType
    {
        [XmlElement("Window")]
        public WindowType[] Window;

        /// <summary>
        /// The name comes from the new array length, so the third insert yields "Window3"; the ID
        /// is whatever the caller passes.
        /// </summary>
        public void Insert(int ID)
        {
            if (Window == null)
                Window = new WindowType[0];

            Array.Resize(ref Window, Window.Length + 1);

            Window[Window.Length - 1].ID = ID;
            Window[Window.Length - 1].Name = "Window" + Window.Length.ToString();
        }
        /// <summary>
        /// Returns the position and size of the last window through out parameters, or all zeros
        /// when there is no window.
        /// </summary>
        public void GetParameters(out int horisontalPosition, out int verticalPosition, out int width, out int height)
        {
            // The outputs are zeroed first because out parameters must be assigned before the
            // early returns can run.
            horisontalPosition = 0;
            verticalPosition = 0;
            width = 0;
            height = 0;

            if (Window == null)
                return;
            if (Window.Length == 0)
                return;

            horisontalPosition = Window[Window.Length - 1].AWindow.HorizontalPos;
            verticalPosition = Window[Window.Length - 1].AWindow.VarticalPos;
            width = Window[Window.Length - 1].AWindow.Width;
            height = Window[Window.Length - 1].AWindow.Height;
        }

        /// <summary>
        /// Overwrites the geometry and window ID of the last window; with no window the call is
        /// ignored.
        /// </summary>
        public void SetParameters(int horisontalPos, int verticalPos, int width, int height, int windowID)
        {
            if (Window == null)
                return;
            if (Window.Length == 0)
                return;

            Window[Window.Length - 1].AWindow.HorizontalPos = horisontalPos;
            Window[Window.Length - 1].AWindow.VarticalPos = verticalPos;
            Window[Window.Length - 1].AWindow.Width = width;
            Window[Window.Length - 1].AWindow.Height = height;
            Window[Window.Length - 1].AWindow.WindowID = windowID;
        }

        /// <summary>
        /// Makes the epoch the parent of the last window.
        /// </summary>
        public void Connect(int idEpoch)
        {
            if (Window == null)
                return;
            if (Window.Length == 0)
                return;

            Window[Window.Length - 1].ParentObjectID = idEpoch;
        }

        /// <summary>
        /// Records the page, effect sequence and window number on the last window; GetWindowID
        /// later matches on these same three values.
        /// </summary>
        public void ConnectForEffects(int idPage, int idEffectSequence, int idWindow)
        {
            if (Window == null)
                return;
            if (Window.Length == 0)
                return;

            Window[Window.Length - 1].PageID = idPage;
            Window[Window.Length - 1].EffectSequenceID = idEffectSequence;
            Window[Window.Length - 1].WindowID = idWindow;
        }

        /// <summary>
        /// Linear search for the first window whose page, effect sequence and window number all
        /// equal the arguments. Returns that window's ID, or 0 when the list is empty or nothing
        /// matches.
        /// </summary>
        public int GetWindowID(int idPage, int idEffectSequence, int idWindow)
        {
            if (Window == null)
                return 0;
            if (Window.Length == 0)
                return 0;

            for (int index = 0; index < Window.Length; index++)
            {
                if (
                    (Window[index].PageID == idPage) &&
                    (Window[index].EffectSequenceID == idEffectSequence) &&
                    (Window[index].WindowID == idWindow)
                    )
                {
                    return Window[index].ID;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Effect list; each Insert appends, and the later setters act on the newest effect.
    /// </summary>
    public class Effect_BlockType
    {
        [XmlElement("Effect")]
        public EffectType[] Effect;

        /// <summary>
        /// Parents the effect to the effect sequence and tags it with the page so
        /// ReAssignPalettesIDs can select it; the name follows the new length, such as "Effect1"
        /// for the first.
        /// </summary>
        public void Insert(int ID, int pageID, int effectSequenceID)
        {
            if (Effect == null)
                Effect = new EffectType[0];

            Array.Resize(ref Effect, Effect.Length + 1);

            Effect[Effect.Length - 1].ID = ID;
            Effect[Effect.Length - 1].ParentObjectID = effectSequenceID;
            Effect[Effect.Length - 1].PageID = pageID;

            Effect[Effect.Length - 1].Name = "Effect" + Effect.Length.ToString();

            // Each new effect gets its own BackColorInfo object rather than sharing one.
            Effect[Effect.Length - 1].BackColorInfo = new BackColorInfoType();
        }

        /// <summary>
        /// Sets the duration of the last effect only.
        /// </summary>
        public void SetDuration(uint duration)
        {
            if (Effect == null)
                return;
            if (Effect.Length == 0)
                return;

            Effect[Effect.Length - 1].Duration = duration;
        }

        public void AddCompositionObject(int compositionObjectID)
        {
        }
        /// <summary>
        /// Stores a palette reference on the last effect; ReAssignPalettesIDs later treats this
        /// value as a palette number to look up.
        /// </summary>
        public void SetPalette(int paletteID)
        {
            if (Effect == null)
                return;
            if (Effect.Length == 0)
                return;

            Effect[Effect.Length - 1].PaletteIDRef = paletteID;
        }
        /// <summary>
        /// For every effect on the given page, looks up the palette with that palette number in the
        /// given epoch and replaces the reference with that palette's ID. Effects with no matching
        /// palette keep their value, and effects on other pages are skipped.
        /// </summary>
        public void ReAssignPalettesIDs(AuthoringDBFile project, int epochID, int pageID)
        {
            if (Effect == null)
                return;
            if (Effect.Length == 0)
                return;

            for (int index = 0; index < Effect.Length; index++)
            {
                if (Effect[index].PageID == pageID)
                {
                    // For example, an effect holding 2 in epoch 5 takes the ID of the palette
                    // whose PaletteID is 2 and whose EpochID is 5.
                    IGPGPaletteType palette = project.PGIGTextST_Block.IGPGPalette_Block.GetPalette(Effect[index].PaletteIDRef, epochID);
                    if (palette != null)
                        Effect[index].PaletteIDRef = palette.ID;
                }
            }
        }
    }

    /// <summary>
    /// One composition entry, serialized with ID as an attribute and the other public fields as
    /// child elements.
    /// </summary>
    public class CompositionType
    {
        [XmlAttribute]
        public int ID;
        public string Name;
        public int ParentObjectID;
        public bool IsVirtual;
        public int ObjectIDRef;
        public int WindowIDRef;
        public bool CroppingFlag;
        public CompositionInfoType CompositionInfo;
        public CroppingType Cropping;
        public bool ForcedOnFlag;
        /// <summary>
        /// PageID is kept in memory only; it is set by Composition_BlockType.Insert and used as the
        /// filter in ReAssignObjectsIDs.
        /// </summary>
        [XmlIgnore]
        public int PageID;

        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when reading.
        /// </summary>
        public CompositionType() { }

        public CompositionType(int ID)
        {
            this.ID = ID;
        }

        /// <summary>
        /// Stores the parent display set, still image reference and window reference in one call.
        /// </summary>
        public void Connect(int idDisplaySet, int idStillImage, int idWindow)
        {
            this.ParentObjectID = idDisplaySet;
            this.ObjectIDRef = idStillImage;
            this.WindowIDRef = idWindow;
        }
    }

    /// <summary>
    /// Composition list; the setters change the last composition.
    /// </summary>
    public class Composition_BlockType
    {
        [XmlElement("Composition")]
        public CompositionType[] Composition;

        /// <summary>
        /// The name uses the new length, so the second insert yields "Composition2"; the page is
        /// kept in the non-serialized PageID.
        /// </summary>
        public void Insert(int ID, int pageID)
        {
            if (Composition == null)
                Composition = new CompositionType[0];
            Array.Resize(ref Composition, Composition.Length + 1);
            Composition[Composition.Length - 1] = new CompositionType(ID);
            Composition[Composition.Length - 1].Name = "Composition" + Composition.Length.ToString();
            Composition[Composition.Length - 1].PageID = pageID;
        }

        /// <summary>
        /// Writes the position into the CompositionInfo of the last composition.
        /// </summary>
        public void SetParameters(int horisontalPosition, int verticalPosition)
        {
            if (Composition == null)
                return;
            if (Composition.Length == 0)
                return;

            Composition[Composition.Length - 1].CompositionInfo.HorizontalPosition = horisontalPosition;
            Composition[Composition.Length - 1].CompositionInfo.VerticalPosition = verticalPosition;
        }
        /// <summary>
        /// Sets the cropping flag and rectangle on the last composition; the rectangle is written
        /// even when the flag is false.
        /// </summary>
        public void SetCropping(bool croppingFlag, int horizontal, int vertical, int width, int height)
        {
            if (Composition == null)
                return;
            if (Composition.Length == 0)
                return;

            Composition[Composition.Length - 1].CroppingFlag = croppingFlag;
            Composition[Composition.Length - 1].Cropping.HorizontalPos = horizontal;
            Composition[Composition.Length - 1].Cropping.VerticalPos = vertical;
            Composition[Composition.Length - 1].Cropping.Width = width;
            Composition[Composition.Length - 1].Cropping.Height = height;
        }
        /// <summary>
        /// Sets the forced-on flag of the last composition only.
        /// </summary>
        public void SetForcedOnFlag(bool forcedOnFlag)
        {
            if (Composition == null)
                return;
            if (Composition.Length == 0)
                return;

            Composition[Composition.Length - 1].ForcedOnFlag = forcedOnFlag;
        }

        /// <summary>
        /// Forwards to CompositionType.Connect on the newest entry.
        /// </summary>
        public void Connect(int idDisplaySet, int idStillImage, int idWindow)
        {
            if (Composition == null)
                return;
            if (Composition.Length == 0)
                return;
            Composition[Composition.Length - 1].Connect(idDisplaySet, idStillImage, idWindow);
        }
        /// <summary>
        /// Walks the composition list reached through project, not this instance. For each
        /// composition on the given page, it replaces ObjectIDRef with what
        /// StillImageInfo.GetObjectID returns for the current value.
        /// </summary>
        public void ReAssignObjectsIDs(AuthoringDBFile project, int pageID)
        {
            if (project.PGIGTextST_Block.Composition_Block.Composition == null)
                return;
            if (project.PGIGTextST_Block.Composition_Block.Composition.Length == 0)
                return;

            for (int c = 0; c < project.PGIGTextST_Block.Composition_Block.Composition.Length; c++)
            {
                if (project.PGIGTextST_Block.Composition_Block.Composition[c].PageID == pageID)
                {
                    int objectID = project.Asset_Block.StillImageInfo.GetObjectID(project.PGIGTextST_Block.Composition_Block.Composition[c].ObjectIDRef, false);
                    project.PGIGTextST_Block.Composition_Block.Composition[c].ObjectIDRef = objectID;
                }
            }
        }
    }

    /// <summary>
    /// Palette entry; ID and DataType are written as XML attributes.
    /// </summary>
    public class IGPGPaletteType
    {
        [XmlAttribute]
        public int ID;
        [XmlAttribute]
        public int DataType;
        public string Name;
        public int ParentObjectID;
        public bool IsVirtual;
        public int PaletteID;
        public int PaletteVersionNumber;
        public string PalettesValue;
        /// <summary>
        /// EpochID is kept in memory only; it is set by Insert and matched by GetPalette.
        /// </summary>
        [XmlIgnore]
        public int EpochID;

        public IGPGPaletteType() { }

        /// <summary>
        /// The ID constructor also sets DataType to 25, while the parameterless one used for
        /// deserialization leaves it at its default.
        /// </summary>
        public IGPGPaletteType(int ID)
        {
            this.DataType = 25;
            this.ID = ID;
        }

        public void Connect(int idDisplaySet)
        {
            this.ParentObjectID = idDisplaySet;
        }
    }

    /// <summary>
    /// Palette list, searched by palette number and epoch.
    /// </summary>
    public class IGPGPalette_BlockType
    {
        [XmlElement("IGPGPalette")]
        public IGPGPaletteType[] IGPGPalette;

        /// <summary>
        /// Appends a palette with its number, version, epoch and value text "0", named from the
        /// shared counter. With nameCount 3 the entry is "Palette3" and the caller's counter
        /// becomes 4, so names keep counting across every call that shares the counter.
        /// </summary>
        public void Insert(int ID, int paletteNumber, int paletteVersion, int epochID, ref int nameCount)
        {
            if (IGPGPalette == null)
                IGPGPalette = new IGPGPaletteType[0];
            Array.Resize(ref IGPGPalette, IGPGPalette.Length + 1);

            IGPGPalette[IGPGPalette.Length - 1] = new IGPGPaletteType(ID);
            IGPGPalette[IGPGPalette.Length - 1].PaletteID = paletteNumber;
            IGPGPalette[IGPGPalette.Length - 1].PalettesValue = "0";
            IGPGPalette[IGPGPalette.Length - 1].PaletteVersionNumber = paletteVersion;
            IGPGPalette[IGPGPalette.Length - 1].Name = "Palette" + nameCount.ToString();
            IGPGPalette[IGPGPalette.Length - 1].EpochID = epochID;

            nameCount++;
        }
        public void SetEntry(int entryNumber, int Y, int Cb, int Cr, int transparens)
        {
        }


        /// <summary>
        /// Sets the parent display set of the last palette.
        /// </summary>
        public void Connect(int idDisplaySet)
        {
            if (IGPGPalette == null)
                return;
            if (IGPGPalette.Length == 0)
                return;

            IGPGPalette[IGPGPalette.Length - 1].Connect(idDisplaySet);
        }
        /// <summary>
        /// Returns the first palette matching both palette number and epoch, or null. The same
        /// number can occur in several epochs, so both values are compared.
        /// </summary>
        public IGPGPaletteType GetPalette(int paletteID, int epochID)
        {
            if (IGPGPalette == null)
                return null;
            if (IGPGPalette.Length == 0)
                return null;

            for (int index = 0; index < IGPGPalette.Length; index++)
            {
                if ((IGPGPalette[index].PaletteID == paletteID) && (IGPGPalette[index].EpochID == epochID))
                {
                    return IGPGPalette[index];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// With XmlElement, each ID is written as a repeated ButtonIDRef element.
    /// </summary>
    public class ButtonIDListType
    {
        [XmlElement("ButtonIDRef")]
        public int[] ButtonIDRef;
    }

    public class BOGType
    {
        [XmlAttribute]
        public int ID;
        public string Name;
        public int ParentObjectID;
        public bool IsVirtual;
        public int DefaultValidButtonIDRef;
        public ButtonIDListType ButtonIDList;
    }

    /// <summary>
    /// BOG list; SetDefaultButtonIDRef acts on the newest BOG.
    /// </summary>
    public class BOG_BlockType
    {
        [XmlElement("BOG")]
        public BOGType[] BOG;

        /// <summary>
        /// Appends a BOG under the page with an empty ButtonIDList and names it from the shared
        /// counter, like the palette Insert: nameCount 0 gives "BOG0" and leaves 1.
        /// </summary>
        public void Insert(int ID, int parentPageID, ref int nameCount)
        {
            if (BOG == null)
                BOG = new BOGType[0];

            Array.Resize(ref BOG, BOG.Length + 1);

            BOG[BOG.Length - 1] = new BOGType();
            BOG[BOG.Length - 1].ID = ID;
            BOG[BOG.Length - 1].ParentObjectID = parentPageID;
            BOG[BOG.Length - 1].Name = "BOG" + nameCount.ToString();
            BOG[BOG.Length - 1].ButtonIDList = new ButtonIDListType();

            nameCount++;
        }

        public void AddButtonRef(int buttonIDRef)
        {
        }

        /// <summary>
        /// Finds, through the project's Button_Block, the first button with this in-BOG number on
        /// the page that is not flagged AlreadySeted, and stores its ID as the default on the last
        /// BOG. If Button_Block is null or nothing matches, the default is left unchanged.
        /// </summary>
        public void SetDefaultButtonIDRef(int buttonIDInBOG, AuthoringDBFile project, int pageID)
        {
            if (BOG == null)
                return;
            if (BOG.Length == 0)
                return;

            if (project.PGIGTextST_Block.Button_Block != null)
            {
                ButtonType button = project.PGIGTextST_Block.Button_Block.GetButton(buttonIDInBOG, pageID);
                if (button != null)
                    BOG[BOG.Length - 1].DefaultValidButtonIDRef = button.ID;
            }
        }
    }

    public class ObjectDataIDListType
    {
        [XmlElement("ObjectDataIDRef")]
        public int[] ObjectDataIDRef;
    }

    /// <summary>
    /// Sound and object references for one button state.
    /// </summary>
    public class StateInfoType
    {
        [XmlElement("SoundIDRef")]
        public int[] SoundIDRef;

        public ObjectDataIDListType ObjectDataIDList;

        public void Add(int objectID)
        {
        }
        /// <summary>
        /// Replaces any existing sound list with a one-element array, so only the latest sound is
        /// kept.
        /// </summary>
        public void AddSoundIDRef(int soundID)
        {
            SoundIDRef = new int[1];

            SoundIDRef[0] = soundID;
        }
    }
    /// <summary>
    /// Adds RepeatFlag; ButtonType uses this type for the normal and selected states and the base
    /// type for the activated state.
    /// </summary>
    public class StateInfoRepeatType : StateInfoType
    {
        public int RepeatFlag;
    }

    public class ButtonType
    {
        [XmlAttribute]
        public int ID;
        public string Name;
        public int ParentObjectID;
        public bool IsVirtual;
        public int ButtonID;
        public int NumericSelectValue;
        public int AutoActionFlag;
        public ButtonPositionType ButtonPosition;
        public NeighborInfoType NeighborInfo;
        public StateInfoRepeatType NormalStateInfo;
        public StateInfoRepeatType SelectedStateInfo;
        public StateInfoType ActivatedStateInfo;
        public int NavigationCommandsIDRef;

        /// <summary>
        /// AlreadySeted and PageID are not serialized; GetButton skips any button whose
        /// AlreadySeted is true.
        /// </summary>
        [XmlIgnore]
        public bool AlreadySeted;
        [XmlIgnore]
        public int PageID;
    }

    public class Button_BlockType
    {
        [XmlElement("Button")]
        public ButtonType[] Button;

        public void Insert(int buttonID, int ID, int pageID, ref int nameCount)
        {
        }

        /// <summary>
        /// A value of -1 means no sound for either argument. ActivatedStateInfo is created on
        /// demand, while SelectedStateInfo is used as it is found.
        /// </summary>
        public void SetSoundID(int activeatedSoundID, int selectedSoundID)
        {
            if (Button == null)
                return;
            if (Button.Length == 0)
                return;

            if (activeatedSoundID != -1)
            {
                if (Button[Button.Length - 1].ActivatedStateInfo == null)
                    Button[Button.Length - 1].ActivatedStateInfo = new StateInfoType();
                Button[Button.Length - 1].ActivatedStateInfo.AddSoundIDRef(activeatedSoundID);                
            }
            if (selectedSoundID != -1)
            {
                Button[Button.Length - 1].SelectedStateInfo.AddSoundIDRef(selectedSoundID);                
            }
        }
        public void SetParams(int horisontalPosition, int verticalPosition, int parentBOG, int selectValue, int autoAction)
        {
            if (Button == null)
                return;
            if (Button.Length == 0)
                return;

            Button[Button.Length - 1].ParentObjectID = parentBOG;
            Button[Button.Length - 1].NumericSelectValue = selectValue;
            // Only a nonzero autoAction writes 0x80; a zero leaves the flag as it was.
            if (autoAction != 0)
                Button[Button.Length - 1].AutoActionFlag = 0x80;

            Button[Button.Length - 1].ButtonPosition.HorizontalPos = horisontalPosition;
            Button[Button.Length - 1].ButtonPosition.VerticalPos = verticalPosition;
        }
        /// <summary>
        /// Links the last button to its navigation commands by ID.
        /// </summary>
        public void SetCommandID(int commandID)
        {
            if (Button == null)
                return;
            if (Button.Length == 0)
                return;

            Button[Button.Length - 1].NavigationCommandsIDRef = commandID;
        }

        /// <summary>
        /// Returns the first button matching both the button number and the page, skipping buttons
        /// flagged AlreadySeted, or null when none matches.
        /// </summary>
        public ButtonType GetButton(int buttonID, int pageID)
        {
            if (Button == null)
                return null;

            if (Button.Length == 0)
                return null;

            for (int index = 0; index < Button.Length; index++)
            {
                if ((Button[index].ButtonID == buttonID) && (Button[index].PageID == pageID) && (!Button[index].AlreadySeted))
                {
                    return Button[index];
                }
            }
            return null;
        }

        public void ReAssignIDs(AuthoringDBFile project, int pageID, ref int[] ids, bool eraseIDInfo)
        {
        }
    }

    /// <summary>
    /// Dialog style list; Connect acts on the newest style.
    /// </summary>
    public class DialogStyle_BlockType
    {
        [XmlElement("DialogStyle")]
        public DialogStyleType[] DialogStyle;

        /// <summary>
        /// Sets the palette and appends region style IDs to the last dialog style. A null or empty
        /// ID array returns before anything is done, so the palette is not set either.
        /// </summary>
        public void Connect(int[] regionStyleIDs, int paletteID)
        {
            if (DialogStyle == null)
                return;
            if (DialogStyle.Length == 0)
                return;

            if (regionStyleIDs == null)
                return;
            if (regionStyleIDs.Length == 0)
                return;

            DialogStyle[DialogStyle.Length - 1].PaletteIDRef = paletteID;

            for (int index = 0; index < regionStyleIDs.Length; index++)
            {
                if (DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef == null)
                    DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef = new int[0];
                // The list grows by one slot per ID without a duplicate check, keeping order: an
                // existing [4] plus [7, 9] gives [4, 7, 9].
                Array.Resize(ref DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef, DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef.Length + 1);

                DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef[DialogStyle[DialogStyle.Length - 1].RegionStyleIDList.RegionStyleIDRef.Length - 1] = regionStyleIDs[index];
            }
        }
    }

    public class RegionStyle_BlockType
    {
        [XmlElement("RegionStyle")]
        public RegionStyleType[] RegionStyle;

        /// <summary>
        /// Appends the user control style ID to every region style whose ID matches, not only the
        /// first; when nothing matches, nothing changes.
        /// </summary>
        public void Connect(int regionStyleID, int userControlStyleID)
        {
            if (RegionStyle == null)
                return;
            if (RegionStyle.Length == 0)
                return;

            for (int index = 0; index < RegionStyle.Length; index++)
            {
                if (RegionStyle[index].ID == regionStyleID)
                {
                    if (RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef == null)
                        RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef = new int[0];
                    Array.Resize(ref RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef, RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef.Length + 1);

                    RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef[RegionStyle[index].UserControlStyleIDList.UserControlStyleIDRef.Length - 1] = userControlStyleID;
                }
            }
        }
    }

    public class DialogPresentation_BlockType
    {
        [XmlElement("DialogPresentation")]
        public DialogPresentationType[] DialogPresentation;


        /// <summary>
        /// Appends one region ID to the list of the last dialog presentation, creating the list
        /// array first if it is null.
        /// </summary>
        public void Connect(int dialogRegionID)
        {
            if (DialogPresentation == null)
                return;
            if (DialogPresentation.Length == 0)
                return;

            if (DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef == null)
                DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef = new int[0];
            Array.Resize(ref DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef, DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef.Length + 1);

            DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef[DialogPresentation[DialogPresentation.Length - 1].DialogRegionIDList.DialogRegionIDRef.Length - 1] = dialogRegionID;
        }
    }
}
