/*
 * Builds two views of one Blu-ray project: GetCPSStruct gathers the project's titles, movie
 * objects and clips into a CPS.BDCPSStruct, and ShowStructureOnPanel turns the same tree into
 * STPanel controls on a WinForms panel. Panel selection is shared state, kept in m_selectedPanel:
 * SetPanel wires each panel's OnSelect to OnSelect, which deselects the previous panel and raises
 * OnSelectEvent. The serializable classes below hold project metadata, disc settings, SPS3
 * extension data and layout (position, size, coloured connections) for structure elements.
 * BackgroundEditorUOP paints a colour swatch for UOPType values in a property grid.
 */
using System;
using BDEditor;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using BDEditor.Events;
using BDEditor.StructureEditor;
using System.Xml.Serialization;


namespace BDEditor.Project
{
    public partial class BBProject
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CPS.BDCPSStruct GetCPSStruct()
        {

            // Every add reads .Length before Array.Resize, so this relies on BDCPSStruct starting
            // with non-null Titles, MovieObjects and Clips arrays. Each match grows its array by
            // one, so the output order follows the source order.
            CPS.BDCPSStruct output = new CPS.BDCPSStruct();
            if (this.IndexFile != null)
            {
                // Only index entries whose object type is MovieObject become CPS titles. Output
                // order is FirstPlay, then TopMenu, then Titles in index order. With FirstPlay and
                // three MovieObject titles, Titles ends with four entries and FirstPlay at index
                // 0.
                if (this.IndexFile.FirstPlay != null && this.IndexFile.FirstPlay.ObjectType == Project.Index.ObjectType.MovieObject)
                {
                    Array.Resize(ref output.Titles, output.Titles.Length + 1);
                    output.Titles[output.Titles.Length - 1] = this.IndexFile.FirstPlay.ToBDCPSTitle(this);
                }
                if (this.IndexFile.TopMenu != null && this.IndexFile.TopMenu.ObjectType == Project.Index.ObjectType.MovieObject)
                {
                    Array.Resize(ref output.Titles, output.Titles.Length + 1);
                    output.Titles[output.Titles.Length - 1] = this.IndexFile.TopMenu.ToBDCPSTitle(this);
                }
                if (this.IndexFile.Titles != null)
                {
                    for (int i = 0; i < this.IndexFile.Titles.Length; i++)
                    {
                        if (this.IndexFile.Titles[i].ObjectType == Project.Index.ObjectType.MovieObject)
                        {
                            Array.Resize(ref output.Titles, output.Titles.Length + 1);
                            output.Titles[output.Titles.Length - 1] = this.IndexFile.Titles[i].ToBDCPSTitle(this);
                        }
                    }
                }
            }
            if (this.MovieObjects != null)
            {
                for (int i = 0; i < this.MovieObjects.Length; i++)
                {
                    // A movie object is exported on its own only when GetTitleNumberForMO returns
                    // -2 for its BDID. It must also convert to a BDCPSMovieObject with at least
                    // one clip, so a converted object with zero clips is dropped.
                    if (this.GetTitleNumberForMO(this.MovieObjects[i].BDID) == -2)
                    {
                        CPS.BDCPSMovieObject mo = this.MovieObjects[i].ToBDCPSMovieObject(this);
                        if (mo.Clips.Length > 0)
                        {
                            Array.Resize(ref output.MovieObjects, output.MovieObjects.Length + 1);
                            output.MovieObjects[output.MovieObjects.Length - 1] = mo;
                        }
                    }
                }
            }

            if (this.Clips != null && this.Clips.clips != null)
            {
                for (int i = 0; i < this.Clips.clips.Length; i++)
                {
                    // Clips are deduplicated by ClipID through ClipPresent, so the first clip with
                    // a given ID sets the CPSUnit kept. If clips 3, 5, 3 appear in that order, the
                    // output has two entries, and the unit for 3 comes from the first one.
                    if (!output.ClipPresent(this.Clips.clips[i].ClipID))
                    {
                        Array.Resize(ref output.Clips, output.Clips.Length + 1);
                        output.Clips[output.Clips.Length - 1] = new CPS.BDCPSClip(this.Clips.clips[i].ClipID, this.Clips.clips[i].CPSUnit);
                    }
                }
            }
            return output;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Muxer.BdcCompiler.HDMVCompiler.CompilerArguments GetCompilerNames()
        {
            // Returns null, not an empty argument set, when there are no aliases, when Names is
            // null, or when Names is empty. Callers must handle null.
            if (Aliases == null) return null;
            if (Aliases.Names == null) return null;
            if (Aliases.Names.Length == 0) return null;
            Muxer.BdcCompiler.HDMVCompiler.CompilerArguments output = new Muxer.BdcCompiler.HDMVCompiler.CompilerArguments();
            for (int i = 0; i < Aliases.Names.Length; i++)
            {
                // Each alias adds one entry, keyed by its Name, with the alias's ToString() as the
                // value.
                output.Add(Aliases.Names[i].Name, Aliases.Names[i].ToString());
            }
            return output;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BDEditor.StructureEditor.STPanel GetSelectedPanel()
        {
            // The selection is stored untyped and cast back here, so it is null before the first
            // OnSelect and after ClearSelectedPanel.
            return (STPanel)m_selectedPanel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearSelectedPanel()
        {
            m_selectedPanel = null;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnSelect(BDEditor.StructureEditor.STPanel panel)
        {
            // The old panel is told to deselect only when a different panel is chosen. Clicking
            // the same panel again keeps its selected state and still raises OnSelectEvent.
            if (m_selectedPanel != null)
            {
                if (m_selectedPanel != (object)panel)
                {
                    ((STPanel)m_selectedPanel).Deselect();
                }
            }
            m_selectedPanel = panel;
            // Subscribers get the panel's BaseElement, not the panel. The event is raised only
            // after m_selectedPanel is updated, so handlers that call GetSelectedPanel see the new
            // panel.
            if (OnSelectEvent != null) OnSelectEvent(panel.BaseElement);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPanel(Panel basePanel, STPanel panel, VLElement element, string text, ContextMenuStrip menu)
        {
            // Subscribing here routes every panel's selection through OnSelect, which keeps the
            // single-selection rule across all panels on basePanel.
            panel.OnSelect += new STPanel.OnSelectEvent(OnSelect);
            // The parent is set before SetPositions, so the element's stored layout is applied to
            // a panel that already sits inside basePanel.
            panel.Parent = basePanel;
            panel.SetPositions(element);
            panel.BorderStyle = BorderStyle.None;
            panel.ContextMenuStrip = menu;
            panel.Text = text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowStructureOnPanel(Panel basePanel, ToolTip tip, ContextMenuStrip menuTitle, ContextMenuStrip menuMO, ContextMenuStrip menuPL, ContextMenuStrip menuPI, ContextMenuStrip menuSP, ContextMenuStrip menuSI, ContextMenuStrip menuJO, BDEditor.mainForm form)
        {
            try
            {
                // Scroll is reset and the panel hidden before the controls are rebuilt. Adding
                // many controls then happens while hidden, and the new panels are placed against a
                // zero horizontal offset.
                basePanel.HorizontalScroll.Value = 0;
                basePanel.Controls.Clear();
                basePanel.Visible = false;
                basePanel.HorizontalScroll.Value = 0;
                if (this.IndexFile != null)
                {
                    if (this.IndexFile.FirstPlay != null)
                    {
                        // FirstPlay, TopMenu and every title share menuTitle. Each other kind of
                        // element gets its own context menu.
                        STPanel panel = new STPanel(this.IndexFile.FirstPlay, this, form);
                        SetPanel(basePanel, panel, this.IndexFile.FirstPlay, Strings.FirstPlay, menuTitle);
                    }
                    if (this.IndexFile.TopMenu != null)
                    {
                        STPanel panel = new STPanel(this.IndexFile.TopMenu, this, form);
                        SetPanel(basePanel, panel, this.IndexFile.TopMenu, Strings.TopMenu, menuTitle);
                    }
                    // Titles is checked for null here, as in GetCPSStruct.
                    for (int i = 0; this.IndexFile.Titles != null && i < this.IndexFile.Titles.Length; i++)
                    {
                        STPanel panel = new STPanel(this.IndexFile.Titles[i], this, form);
                        // Titles are labelled from 1, while movie objects are labelled from 0. The
                        // third title defaults to "Title 3", but the third movie object defaults
                        // to "MovieObject 2". A non-empty Name replaces either default.
                        string title = Strings.Title + " " + (i + 1).ToString();
                        if (this.IndexFile.Titles[i].Name != "") title = this.IndexFile.Titles[i].Name;
                        SetPanel(basePanel, panel, this.IndexFile.Titles[i], title, menuTitle);
                    }
                }
                if (this.MovieObjects != null)
                {
                    for (int i = 0; i < this.MovieObjects.Length; i++)
                    {
                        STPanel panel = new STPanel(this.MovieObjects[i], this, form);
                        string title = Strings.MovieObject + " " + (i).ToString();
                        if (this.MovieObjects[i].Name != "") title = this.MovieObjects[i].Name;

                        SetPanel(basePanel, panel, this.MovieObjects[i], title, menuMO);
                    }
                }
                if (this.Java != null)
                {
                    if (this.Java.BDJObjects != null)
                    {
                        for (int i = 0; i < this.Java.BDJObjects.Length; i++)
                        {
                            STPanel panel = new STPanel(this.Java.BDJObjects[i], this, form);
                            // BD-J objects are labelled with the file name only, without its
                            // directory.
                            SetPanel(basePanel, panel, this.Java.BDJObjects[i], System.IO.Path.GetFileName(this.Java.BDJObjects[i].FileName), menuJO);
                        }
                    }
                }
                if (this.PlayLists != null)
                {
                    if (this.PlayLists.PList != null)
                    {
                        for (int i = 0; i < this.PlayLists.PList.Length; i++)
                        {
                            // Controls are added depth-first. Each playlist panel comes first,
                            // then its play items, then each sub path followed by that sub path's
                            // sub play items.
                            STPanel plPanel = new STPanel(this.PlayLists.PList[i], this, form);
                            SetPanel(basePanel, plPanel, this.PlayLists.PList[i], this.PlayLists.PList[i].Name, menuPL);
                            if (this.PlayLists.PList[i].PlayItems != null)
                            {
                                for (int j = 0; j < this.PlayLists.PList[i].PlayItems.Length; j++)
                                {
                                    STPanel pi = new STPanel(this.PlayLists.PList[i].PlayItems[j], this, form);
                                    SetPanel(basePanel, pi, this.PlayLists.PList[i].PlayItems[j], this.PlayLists.PList[i].PlayItems[j].Name, menuPI);
                                }
                            }
                            if (this.PlayLists.PList[i].SubPaths != null)
                            {
                                for (int j = 0; j < this.PlayLists.PList[i].SubPaths.Length; j++)
                                {
                                    STPanel sp = new STPanel(this.PlayLists.PList[i].SubPaths[j], this, form);
                                    SetPanel(basePanel, sp, this.PlayLists.PList[i].SubPaths[j], this.PlayLists.PList[i].SubPaths[j].Name, menuSP);
                                    if (this.PlayLists.PList[i].SubPaths[j].SubPlayItems != null)
                                    {
                                        for (int k = 0; k < this.PlayLists.PList[i].SubPaths[j].SubPlayItems.Length; k++)
                                        {
                                            STPanel si = new STPanel(this.PlayLists.PList[i].SubPaths[j].SubPlayItems[k], this, form);
                                            SetPanel(basePanel, si, this.PlayLists.PList[i].SubPaths[j].SubPlayItems[k], this.PlayLists.PList[i].SubPaths[j].SubPlayItems[k].Name, menuSI);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // If any step above throws, the empty catch swallows it. The panels added so far
                // stay, and this line is skipped, so basePanel stays hidden.
                if (!basePanel.Visible) basePanel.Visible = true;
            }
            catch
            {
            }
        }

    }
    /// <summary>
    /// Project-wide metadata, serialized with the project. MaxID is a high-water mark for element
    /// IDs, and TS_rec_rate is marked XmlIgnore, so it is not saved and is not restored from the
    /// file.
    /// </summary>
    [Serializable]
    public class BBProjectInfo
    {
        public string Name;
        public string ProjectFileVersion;
        public string Info;
        public string BDVersion;
        public Int32 UHDType;
        public Int64 MaxID;
        [XmlIgnore]
        public UInt32 TS_rec_rate;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetVersion()
        {
             int v1 = 0;
            int v2 = 0;
            int v3 = 0;
            try
            {
                // Reads exactly one digit at offsets 0, 2 and 4. "5.0.1" gives 5*100+0*10+1 = 501.
                // A shorter string, a null string or a non-digit at those offsets makes the parse
                // throw, and the method returns 0. "5.10.1" also returns 0, because offset 4 is a
                // dot.
                v1 = int.Parse(ProjectFileVersion.Substring(0, 1));
                v2 = int.Parse(ProjectFileVersion.Substring(2, 1));
                v3 = int.Parse(ProjectFileVersion.Substring(4, 1));

            }
            catch (Exception) { return 0; }
            return v1 * 100 + v2 * 10 + v3;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetMaxID (long ID)
        {
            // MaxID only rises. With MaxID 5, SetMaxID(3) leaves 5, and SetMaxID(9) sets 9.
            if (ID > MaxID) MaxID = ID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BBProjectInfo()
        {
            this.Name = Strings.Project;
            this.ProjectFileVersion = "5.0.1"; // file version
            this.Info = Strings.ProjectYEAH;
            this.BDVersion = "0.9";
            this.MaxID = 1;
            // The XmlSerializer calls this parameterless constructor before filling fields.
            // TS_rec_rate is never read from XML, so a loaded project always holds this value.
            this.TS_rec_rate = 6000000;
        }
    }
    [Serializable]
    public class BBProjectSettings
    {
        [XmlAttribute]
        public bool ForceAlign;
        [XmlAttribute]
        public bool AlignOnce;
        public Int64 PresentationStartTime;

        public String CopyrightHolder;
        public String CountryCode;
        public String RecordingNumber;
        public String RecordingYear;
        public String Disc_Organization_ID;
        public String Disc_ID;

        public BBSPS3Info[] BBSPS3Info;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BBProjectSettings()
        {
            PresentationStartTime = 54000000;
            CopyrightHolder = "Tst";
            CountryCode = "UA";
            RecordingNumber = "00001";
            RecordingYear = "UA";
            Disc_Organization_ID = "0000";
            Disc_ID = "0001";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BBProjectSettings ( BBProjectSettings2 source)
        {
            // These defaults are all overwritten by the copies below, so null strings in source
            // come through as null.
            PresentationStartTime = 54000000;
            CopyrightHolder = "Tst";
            CountryCode = "UA";
            RecordingNumber = "00001";
            RecordingYear = "UA";
            Disc_Organization_ID = "0000";
            Disc_ID = "0001";

            // Converts a BBProjectSettings2 down to the base type. AlignToKeyFrame has no base
            // field and is dropped. The BBSPS3Info array is assigned by reference, so both objects
            // share the same array and its entries.
            this.ForceAlign = source.ForceAlign;
            this.AlignOnce = source.AlignOnce;
            this.PresentationStartTime = source.PresentationStartTime;
            this.CopyrightHolder = source.CopyrightHolder;
            this.CountryCode = source.CountryCode;
            this.RecordingNumber = source.RecordingNumber;
            this.RecordingYear = source.RecordingYear;
            this.Disc_Organization_ID = source.Disc_Organization_ID;
            this.Disc_ID = source.Disc_ID;
            this.BBSPS3Info = source.BBSPS3Info;
        }
    }
    [Serializable]
    public class BBProjectSettings2 : BBProjectSettings
    {
        [XmlAttribute]
        public bool AlignToKeyFrame;
    }
    [Serializable]
    public class BBSPS3Info
    {
        public bool Active;
        public String Language;
        public String TitleName;
        public Int32 TotalNumberOfSets;
        public Int32 CurrentNumber;
        public Int32 TitleNumber;
        public string SmallImage;
        public string LargeImage;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveToFile(string filePath)
        {
            String values = "";
            // The metadata file goes in a per-language folder under BDMV\Extensions\sps3. The
            // images are copied one level up into the sps3 folder itself, so entries for several
            // languages share one copy of each image file name.
            String path = filePath + "\\BDMV\\Extensions\\sps3\\" + Language + "\\metadata.properties";
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            // A copy happens only when no file of that name exists yet, so an existing file with
            // the same name is kept and not replaced. File.Copy throws if SmallImage or LargeImage
            // is empty or does not exist.
            if (!System.IO.File.Exists(filePath + "\\BDMV\\Extensions\\sps3\\" + System.IO.Path.GetFileName(this.SmallImage)))
            {
                System.IO.File.Copy(this.SmallImage, filePath + "\\BDMV\\Extensions\\sps3\\" + System.IO.Path.GetFileName(this.SmallImage));
            }
            if ( !System.IO.File.Exists(filePath + "\\BDMV\\Extensions\\sps3\\" + System.IO.Path.GetFileName(this.LargeImage)))
            {
                System.IO.File.Copy(this.LargeImage, filePath + "\\BDMV\\Extensions\\sps3\\" + System.IO.Path.GetFileName(this.LargeImage));
            }
            // Placeholders %0% to %7% map to the title name, set count, current number, title
            // number, small and large image file names, and the two image sizes.
            values =  values.Replace("%0%",  this.TitleName );
            values =  values.Replace("%1%", this.TotalNumberOfSets.ToString());
            values = values.Replace("%2%", this.CurrentNumber.ToString());
            values = values.Replace("%3%", this.TitleNumber.ToString());
            values = values.Replace("%4%", System.IO.Path.GetFileName( this.SmallImage));
            values = values.Replace("%5%", System.IO.Path.GetFileName( this.LargeImage) );
            // Image.FromFile loads each image to measure it. A 320 by 180 small image gives
            // "320x180" for %6%, and the large image gives %7% the same way.
            System.Drawing.Image sm = System.Drawing.Image.FromFile(this.SmallImage);
            string res = sm.Width.ToString() + "x" + sm.Height.ToString();
            values = values.Replace("%6%", res);
            sm = System.Drawing.Image.FromFile(this.LargeImage);
            res = sm.Width.ToString() + "x" + sm.Height.ToString();
            values = values.Replace("%7%", res);
            // WriteAllText creates or overwrites metadata.properties in the language folder
            // created above.
            System.IO.File.WriteAllText(path, values);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BBSPS3Info()
        {
            Language = "ENG";
            TitleName = "";
            TotalNumberOfSets = 1;
            CurrentNumber = 1;
            TitleNumber = 1;
            SmallImage = "";
            LargeImage = "";
        }
    }
    /// <summary>
    /// One coloured link from an element to the element whose ID is stored here. Colour is kept as
    /// separate R, G, B and A byte attributes so it round-trips through XML.
    /// </summary>
    [Serializable]
    public class VLConnection
    {
        [XmlAttribute]
        public Int64 ID;
        [XmlAttribute]
        public byte R;
        [XmlAttribute]
        public byte G;
        [XmlAttribute]
        public byte B;
        [XmlAttribute]
        public byte A;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public VLConnection Clone()
        {
            // Copies all five fields into a new instance, so changing the clone leaves the
            // original unchanged.
            VLConnection output = new VLConnection();
            output.A = this.A;
            output.B = this.B;
            output.G = this.G;
            output.ID = this.ID;
            output.R = this.R;
            return output;
        }
    }
    /// <summary>
    /// Adds structure-editor layout to a project element: a pixel rectangle, outgoing connections,
    /// and a runtime link to the STPanel showing it.
    /// </summary>
    [Serializable]
    public class VLElement : Element.BBElement
    {

        [XmlIgnore]
        private Object m_panel;

        [XmlAttribute]
        public Int32 Left;
        [XmlAttribute]
        public Int32 Top;
        [XmlAttribute]
        public Int32 Width;
        [XmlAttribute]
        public Int32 Height;
        public VLConnection[] Connections;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public STPanel GetPanel()
        {
            return (STPanel)m_panel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPanel(STPanel panel)
        {
            m_panel = panel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetAlign()
        {
            // Zeroing Left and Top makes IsAligned return false, and Connections becomes an empty
            // array rather than null.
            this.Left = 0;
            this.Top = 0;
            this.Width = 0;
            this.Height = 0;
            this.Connections = new VLConnection[] { };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddConnection(Int64 ElementID, Color color)
        {
            // Creates an empty array first, so the first call after loading an element with no
            // Connections element still works. Each call appends one entry and keeps duplicates of
            // the same ID.
            if (this.Connections == null) this.Connections = new VLConnection[] { };
            Array.Resize(ref this.Connections, this.Connections.Length + 1);
            this.Connections[this.Connections.Length - 1] = new VLConnection();
            this.Connections[this.Connections.Length - 1].ID = ElementID;
            this.Connections[this.Connections.Length - 1].R = color.R;
            this.Connections[this.Connections.Length - 1].G = color.G;
            this.Connections[this.Connections.Length - 1].B = color.B;
            this.Connections[this.Connections.Length - 1].A = color.A;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsAligned()
        {
            // Needs both Left and Top non-zero. An element at Left 120, Top 0 counts as not
            // aligned.
            if (Left != 0 && Top != 0) return true;
            return false;
        }
    }
}

namespace BDEditor.Project.UOP
{
    /// <summary>
    /// Property-grid editor for UOPType values. It paints a swatch, orange for Prohibited and green
    /// for None, with no swatch for other values. It reports a modal edit style whenever a context
    /// is supplied.
    /// </summary>
    public class BackgroundEditorUOP : UITypeEditor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The bitmap is one pixel smaller than the bounds and is drawn one pixel in. For
            // bounds 20x14 at (0,0), a 19x13 fill is drawn at (1,1), which leaves a one-pixel
            // margin on the top and left.
            Bitmap image = new Bitmap(e.Bounds.Width - 1, e.Bounds.Height - 1);
            Graphics g = Graphics.FromImage(image);

            if (e.Value == null) return;

            // Only Prohibited and None are painted. Any other UOPType value leaves the swatch area
            // untouched.
            UOPType color = (UOPType)e.Value;

            if (color == UOPType.Prohibited)
            {
                g.Clear(Color.Orange);
                e.Graphics.DrawImage(image, e.Bounds.Left + 1, e.Bounds.Top + 1);
            }
            if (color == UOPType.None)
            {
                g.Clear(Color.Green);
                e.Graphics.DrawImage(image, e.Bounds.Left + 1, e.Bounds.Top + 1);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // When there is no context, the decision goes to the base UITypeEditor.
            if (context != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
