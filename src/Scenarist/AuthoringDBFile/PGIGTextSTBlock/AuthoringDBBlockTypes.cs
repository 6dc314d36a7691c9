/*
 * Defines the XML-serialized data model for several blocks of an authoring project: subtitle and
 * graphics blocks, disc layout, the title and movie-object index, and a folder tree. Most
 * list-holding types keep a plain array that grows by one slot per insert. Their follow-up setters
 * (Connect, ChangeName, ConnectCommand and others) always edit the last element, so each must be
 * called right after the matching Insert. The two GetMuxerData methods turn the stored index and
 * movie objects into Muxer file objects, resolving stored IDs to BDIDs. FolderType walks and
 * builds a name-keyed folder tree from a list of path parts.
 */
using System;
using System.Collections.Generic;

namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
    /// <summary>
    /// Holds the dialog regions of a text subtitle block. XmlElement on the array writes each
    /// region as a repeated DialogRegion element with no wrapping element.
    /// </summary>
    public class DialogRegion_BlockType
    {
        [System.Xml.Serialization.XmlElement("DialogRegion")]
        public DialogRegionType[] DialogRegion;

        /// <summary>
        /// Links only the most recently added region to a region subtitle, so call it right after a
        /// region is appended. A null or empty array makes it a silent no-op.
        /// </summary>
        public void Connect(int regionSubtitleID)
        {
            if (DialogRegion == null)
            {
                return;
            }
            if (DialogRegion.Length == 0)
            {
                return;
            }
            this.DialogRegion[this.DialogRegion.Length - 1].RegionSubtitleIDRef = regionSubtitleID;
        }
    }
}

namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
    /// <summary>
    /// Groups every graphics and text-subtitle sub-block of a project under one object for XML
    /// serialization.
    /// </summary>
    public class PGIGTextST_BlockType
    {
        public IGEpoch_BlockType IGEpoch_Block;

        public PGEpoch_BlockType PGEpoch_Block;

        public IGDisplaySet_BlockType IGDisplaySet_Block;

        public PGDisplaySet_BlockType PGDisplaySet_Block;

        public IGPage_BlockType IGPage_Block;

        public PGPage_BlockType PGPage_Block;

        public EffectSequence_BlockType EffectSequence_Block;

        public Window_BlockType Window_Block;

        public Effect_BlockType Effect_Block;

        public Composition_BlockType Composition_Block;

        public IGPGPalette_BlockType IGPGPalette_Block;

        public TextSTPalette_BlockType TextSTPalette_Block;

        public BOG_BlockType BOG_Block;

        public Button_BlockType Button_Block;

        public DialogStyle_BlockType DialogStyle_Block;

        public RegionStyle_BlockType RegionStyle_Block;

        public UserControlStyle_BlockType UserControlStyle_Block;

        public DialogPresentation_BlockType DialogPresentation_Block;

        public DialogRegion_BlockType DialogRegion_Block;

        public RegionSubtitle_BlockType RegionSubtitle_Block;

        /// <summary>
        /// Creates 16 of the 20 sub-blocks up front. IGEpoch_Block, TextSTPalette_Block,
        /// UserControlStyle_Block and RegionSubtitle_Block stay null until assigned elsewhere, so
        /// code reading them must check for null.
        /// </summary>
        public PGIGTextST_BlockType()
        {
            this.PGEpoch_Block = new PGEpoch_BlockType();
            this.PGDisplaySet_Block = new PGDisplaySet_BlockType();
            this.IGDisplaySet_Block = new IGDisplaySet_BlockType();
            this.PGPage_Block = new PGPage_BlockType();
            this.IGPage_Block = new IGPage_BlockType();
            this.Window_Block = new Window_BlockType();
            this.Composition_Block = new Composition_BlockType();
            this.IGPGPalette_Block = new IGPGPalette_BlockType();
            this.EffectSequence_Block = new EffectSequence_BlockType();
            this.BOG_Block = new BOG_BlockType();
            this.Button_Block = new Button_BlockType();
            this.Effect_Block = new Effect_BlockType();
            this.DialogRegion_Block = new DialogRegion_BlockType();
            this.DialogPresentation_Block = new DialogPresentation_BlockType();
            this.RegionStyle_Block = new RegionStyle_BlockType();
            this.DialogStyle_Block = new DialogStyle_BlockType();
        }
    }
}

namespace Scenarist.AuthoringDBFile.MFDeleteInfo
{
    public class MFDeleteInfoBlock
    {
    }
}

namespace Scenarist.AuthoringDBFile.MetadataSceneInfo
{
    public class MetadataSceneInfoBlock
    {
    }
}

namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    /// <summary>
    /// Describes the disc volume. ID, GUID and UpdateFlag are XML attributes, and Volume_ID is a
    /// child element.
    /// </summary>
    public class VolumeInfoType
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public Guid GUID;

        [System.Xml.Serialization.XmlAttribute()]
        public bool UpdateFlag;

        public string Volume_ID;
    }
}
		
namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    /// <summary>
    /// The XmlElement name maps each item of Files to a repeated Content element rather than a
    /// Files wrapper.
    /// </summary>
    public class File_entry_listType
    {
        [System.Xml.Serialization.XmlElement("Content")]
        public FileContent[] Files;
    }
}

namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    /// <summary>
    /// Serializes each directory number as its own Dir_ID element.
    /// </summary>
    public class DirEntryArray
    {
        [System.Xml.Serialization.XmlElement(ElementName = "Dir_ID")]
        public int[] DirID;
    }
}

namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    public class Interleave_grouping_struct_type
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public Guid GUID;

        [System.Xml.Serialization.XmlAttribute()]
        public bool UpdateFlag;

        public Sequence_unit_type Sequence_unit;
    }
}

namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    /// <summary>
    /// Layer setup for the disc: maximum layer size, layer count, break and mirror settings, and a
    /// numeric disc type.
    /// </summary>
    public class Layer_Info_type
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public Guid GUID;

        [System.Xml.Serialization.XmlAttribute()]
        public bool UpdateFlag;

        public long Layer_max_size;

        public int number_of_layer;

        public Layer_break_type Layer_break;

        public Metadata_Mirror_type Metadata_Mirror;

        public int DiscType;
    }
}

namespace Scenarist.AuthoringDBFile.LayoutBlock
{
    /// <summary>
    /// Root of the layout block, tying together file contents, volume info, interleave grouping and
    /// layer info.
    /// </summary>
    public class Layout_BlockType
    {
        public File_entry_listType Contents;

        public VolumeInfoType VolumeInfo;

        public Interleave_grouping_struct_type Interleave_grouping_struct;

        public Layer_Info_type Layer_Info;

        /// <summary>
        /// Builds an identifier from 16 random values, each in 0 to 255. Each value is formatted
        /// with the format string returned by GXRNFAoi8iN(2248), upper-cased and appended in order.
        /// A new Random is created per call, so the result is not reproducible between calls.
        /// </summary>
        public string getFileID()
        {
            string text = "";
            Random random = new Random();
            for (int i = 0; i < 16; i++)
            {
                text += random.Next(256).ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(2248)).ToUpper();
            }
            return text;
        }
    }
}

namespace Scenarist.AuthoringDBFile.IndexBlock
{
    /// <summary>
    /// One entry of the title table. Only DVDName is XmlIgnore, so it exists only in memory and is
    /// lost when the project is saved and reloaded.
    /// </summary>
    public class TitleType
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public int BDID;

        public string Name;

        public int Title_object_type;

        public string Title_access_type;

        public int Title_playback_type;

        public int Title_obj_id_ref;

        [System.Xml.Serialization.XmlAttribute()]
        public bool UpdateFlag;

        [System.Xml.Serialization.XmlIgnore]
        public string DVDName;
    }
}
namespace Scenarist.AuthoringDBFile.IndexBlock
{
    /// <summary>
    /// Title table of the index. The two counters are XmlIgnore, so after deserialization they
    /// start again at zero.
    /// </summary>
    public class Title_BlockType
    {
        [System.Xml.Serialization.XmlElement("Title")]
        public TitleType[] Title;

        /// <summary>
        /// Counts titles added through Insert. It also supplies the number appended to each default
        /// title name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int HDMVTitleCount;

        [System.Xml.Serialization.XmlIgnore]
        public int BDJavaTitleCount;

        /// <summary>
        /// Appends a title and returns its BDID. The BDID is the array length after the resize, so
        /// it is 1-based: on an empty table the first Insert yields BDID 1, the next yields 2. The
        /// object type and playback type are fixed at 1, and the access type comes from a stored
        /// string. That string is later parsed with byte.Parse in Index_BlockType.GetMuxerData, so
        /// it must hold a number.
        /// </summary>
        public int Insert(int ID, int objectID, string DVDName)
        {
            if (Title == null)
            {
                // Starting from an empty array lets Array.Resize grow it the same way on the first
                // insert as on later ones.
                Title = new TitleType[0];
            }
            Array.Resize<TitleType>(ref this.Title, this.Title.Length + 1);
            this.Title[this.Title.Length - 1] = new TitleType();
            this.Title[this.Title.Length - 1].ID = ID;
            this.Title[this.Title.Length - 1].BDID = this.Title.Length;
            this.Title[this.Title.Length - 1].Title_object_type = 1;
            this.Title[this.Title.Length - 1].Title_access_type = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(182);
            this.Title[this.Title.Length - 1].Title_obj_id_ref = objectID;
            this.Title[this.Title.Length - 1].Title_playback_type = 1;
            this.HDMVTitleCount++;
            // Example: the third Insert call gives HDMVTitleCount 3, so the name is the looked-up
            // prefix followed by "3".
            this.Title[this.Title.Length - 1].Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(2256) + this.HDMVTitleCount.ToString();
            this.Title[this.Title.Length - 1].DVDName = DVDName;
            return this.Title[this.Title.Length - 1].BDID;
        }

        /// <summary>
        /// Renames only the last title, so it must follow the Insert it is meant to change. It does
        /// nothing when no titles exist.
        /// </summary>
        public void ChangeName(string newName)
        {
            if (Title == null)
            {
                return;
            }
            if (Title.Length == 0)
            {
                return;
            }
            this.Title[this.Title.Length - 1].Name = newName;
        }

        /// <summary>
        /// Like ChangeName, this changes only the last inserted title and ignores an empty table.
        /// </summary>
        public void ChangePlaybackType(int newPlaybackType)
        {
            if (Title == null)
            {
                return;
            }
            if (Title.Length == 0)
            {
                return;
            }
            this.Title[this.Title.Length - 1].Title_playback_type = newPlaybackType;
        }

        /// <summary>
        /// Linear search by DVDName that returns the first match. DVDName is not saved, so on a
        /// reloaded project it is null for every title, and only a null argument would match.
        /// </summary>
        public TitleType GetTitleByDVDName(string DVDName)
        {
            if (Title == null)
            {
                return null;
            }
            if (Title.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < this.Title.Length; i++)
            {
                if (this.Title[i].DVDName == DVDName)
                {
                    return this.Title[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search for the first title whose BDID equals titleBDID, or null if none.
        /// </summary>
        public TitleType GetTitleByBDID(int titleBDID)
        {
            if (Title == null)
            {
                return null;
            }
            if (Title.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < this.Title.Length; i++)
            {
                if (this.Title[i].BDID == titleBDID)
                {
                    return this.Title[i];
                }
            }
            return null;
        }
    }
}

namespace Scenarist.AuthoringDBFile.IndexBlock
{
    /// <summary>
    /// One movie object. The XmlIgnore fields after UpdateFlag carry in-memory state only and are
    /// not written to the project XML.
    /// </summary>
    public class MovieObjectType
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public int BDID;

        public string Name;

        public int ParentObjectID;

        public bool resume_intention_flag;

        public bool menu_call_mask;

        public bool title_search_mask;

        public int CmdList_id_ref;

        [System.Xml.Serialization.XmlAttribute()]
        public bool UpdateFlag;

        /// <summary>
        /// Set to -3 by Insert. No code in this document changes it later.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int TitleID;

        [System.Xml.Serialization.XmlIgnore]
        public int PlayListBDID;

        [System.Xml.Serialization.XmlIgnore]
        public string DVDName;

        [System.Xml.Serialization.XmlIgnore]
        public string[] BDCommands;

        [System.Xml.Serialization.XmlIgnore]
        public string[] DVDCommands;

        [System.Xml.Serialization.XmlIgnore]
        public int VTS;

        [System.Xml.Serialization.XmlIgnore]
        public string Language;

        [System.Xml.Serialization.XmlIgnore]
        public int MenuID;

        [System.Xml.Serialization.XmlIgnore]
        public int PGCinVMG;
    }
}

namespace Scenarist.AuthoringDBFile.IndexBlock
{
    /// <summary>
    /// Movie object table. Each entry's ID is the project-wide identifier used by lookups, and BDID
    /// is its 0-based position, which is written into the index table.
    /// </summary>
    public class MovieObject_BlockType
    {
        [System.Xml.Serialization.XmlElement("MovieObject")]
        public MovieObjectType[] MovieObject;

        /// <summary>
        /// Builds the Muxer movie-object file in array order, so entry i of the output is
        /// MovieObject[i]. A null table is first replaced with an empty array, which is then kept
        /// on this object. Each entry's commands come from project.CmdList_Block by CmdList_id_ref.
        /// When no command list or no Cmd array is found, Loop_navigation_command is left
        /// unassigned for that entry.
        /// </summary>
        public Muxer.MovieObject.MovieObjectFile GetMuxerData(AuthoringDBFile project)
        {
            Muxer.MovieObject.MovieObjectFile movieObjectFile = new Muxer.MovieObject.MovieObjectFile();
            movieObjectFile.version_number = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(1772);
            if (MovieObject == null)
            {
                MovieObject = new MovieObjectType[0];
            }

            movieObjectFile.MovieObjects = new Muxer.MovieObject.MovieObjectFileMovieObjects();
            movieObjectFile.MovieObjects.Loop_MovieObject = new Muxer.MovieObject.MovieObjectFileMovieObjectsMovieObject[MovieObject.Length];
            for (int i = 0; i < this.MovieObject.Length; i++)
            {
                movieObjectFile.MovieObjects.Loop_MovieObject[i] = new Muxer.MovieObject.MovieObjectFileMovieObjectsMovieObject();
                // TerminalInfo is written to directly without being created here. This works only
                // if the MovieObjectFileMovieObjectsMovieObject constructor or type already
                // supplies it.
                movieObjectFile.MovieObjects.Loop_MovieObject[i].TerminalInfo.menu_call_mask = this.MovieObject[i].menu_call_mask;
                movieObjectFile.MovieObjects.Loop_MovieObject[i].TerminalInfo.resume_intention_flag = this.MovieObject[i].resume_intention_flag;
                movieObjectFile.MovieObjects.Loop_MovieObject[i].TerminalInfo.title_search_mask = this.MovieObject[i].title_search_mask;
                Scenarist.AuthoringDBFile.CmdListBlock.CmdListType commands = project.CmdList_Block.GetCommands(this.MovieObject[i].CmdList_id_ref);
                if (commands != null && commands.CmdInfo != null && (commands.CmdInfo.Cmd != null))
                {
                    movieObjectFile.MovieObjects.Loop_MovieObject[i].Loop_navigation_command = new Muxer.MovieObject.MovieObjectFileMovieObjectsMovieObjectCommand[commands.CmdInfo.Cmd.Length];
                    for (int j = 0; j < commands.CmdInfo.Cmd.Length; j++)
                    {
                        movieObjectFile.MovieObjects.Loop_MovieObject[i].Loop_navigation_command[j] = new Muxer.MovieObject.MovieObjectFileMovieObjectsMovieObjectCommand();
                        // operation_code is a hex string holding three 8-digit fields at offsets
                        // 0, 8 and 16, so it needs at least 24 characters. Example: a string
                        // starting "12345678" gives operation_code 0x12345678. The next eight
                        // digits become destination_operand and the eight after that become
                        // source_operand.
                        movieObjectFile.MovieObjects.Loop_MovieObject[i].Loop_navigation_command[j].operation_code = uint.Parse(commands.CmdInfo.Cmd[j].operation_code.Substring(0, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                        movieObjectFile.MovieObjects.Loop_MovieObject[i].Loop_navigation_command[j].destination_operand = uint.Parse(commands.CmdInfo.Cmd[j].operation_code.Substring(8, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                        movieObjectFile.MovieObjects.Loop_MovieObject[i].Loop_navigation_command[j].source_operand = uint.Parse(commands.CmdInfo.Cmd[j].operation_code.Substring(16, 8), System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                }
            }
            return movieObjectFile;
        }

        /// <summary>
        /// Appends a movie object whose BDID is its 0-based index, so the first insert gets BDID 0.
        /// Its default name suffix is the 1-based count, so that same object is named prefix plus
        /// "1". Link fields start at -1, and resume_intention_flag starts true. Call
        /// ConnectCommand, SetDVDMenuData or ChangeName right after this, because they edit only
        /// the last entry.
        /// </summary>
        public void Insert(int ID, string DVDName)
        {
            if (MovieObject == null)
            {
                MovieObject = new MovieObjectType[0];
            }
            Array.Resize<MovieObjectType>(ref this.MovieObject, this.MovieObject.Length + 1);
            this.MovieObject[this.MovieObject.Length - 1] = new MovieObjectType();
            this.MovieObject[this.MovieObject.Length - 1].ID = ID;
            this.MovieObject[this.MovieObject.Length - 1].BDID = this.MovieObject.Length - 1;
            this.MovieObject[this.MovieObject.Length - 1].Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(2272) + this.MovieObject.Length.ToString();
            this.MovieObject[this.MovieObject.Length - 1].ParentObjectID = -1;
            this.MovieObject[this.MovieObject.Length - 1].TitleID = -3;
            this.MovieObject[this.MovieObject.Length - 1].PlayListBDID = -1;
            this.MovieObject[this.MovieObject.Length - 1].DVDName = DVDName;
            this.MovieObject[this.MovieObject.Length - 1].VTS = -1;
            this.MovieObject[this.MovieObject.Length - 1].Language = "";
            this.MovieObject[this.MovieObject.Length - 1].MenuID = -1;
            this.MovieObject[this.MovieObject.Length - 1].PGCinVMG = -1;
            this.MovieObject[this.MovieObject.Length - 1].resume_intention_flag = true;
        }

        /// <summary>
        /// Records DVD menu origin data (VTS, language, menu ID, PGC in VMG) on the last inserted
        /// movie object only.
        /// </summary>
        public void SetDVDMenuData(int VTS, string language, int menuID, int PGCinVMG)
        {
            if (MovieObject == null)
            {
                return;
            }
            if (MovieObject.Length == 0)
            {
                return;
            }
            this.MovieObject[this.MovieObject.Length - 1].VTS = VTS;
            this.MovieObject[this.MovieObject.Length - 1].Language = language;
            this.MovieObject[this.MovieObject.Length - 1].MenuID = menuID;
            this.MovieObject[this.MovieObject.Length - 1].PGCinVMG = PGCinVMG;
        }

        /// <summary>
        /// Replaces the name of the last movie object with the given value, even though the
        /// parameter is named DVDName.
        /// </summary>
        public void ChangeName(string DVDName)
        {
            if (MovieObject == null)
            {
                return;
            }
            if (MovieObject.Length == 0)
            {
                return;
            }
            this.MovieObject[this.MovieObject.Length - 1].Name = DVDName;
        }

        /// <summary>
        /// Points the last movie object at a command list. GetMuxerData later resolves this ID
        /// through project.CmdList_Block.
        /// </summary>
        public void ConnectCommand(int commandID)
        {
            if (MovieObject == null)
            {
                return;
            }
            if (MovieObject.Length == 0)
            {
                return;
            }
            this.MovieObject[this.MovieObject.Length - 1].CmdList_id_ref = commandID;
        }

        /// <summary>
        /// Sets ParentObjectID on the first movie object whose ID equals objectID and stops there.
        /// An unmatched ID changes nothing.
        /// </summary>
        public void ConnectHTMVTitle(int objectID, int titleID)
        {
            if (MovieObject == null)
            {
                return;
            }
            if (MovieObject.Length == 0)
            {
                return;
            }
            for (int i = 0; i < MovieObject.Length; i++)
            {
                if (MovieObject[i].ID == objectID)
                {
                    MovieObject[i].ParentObjectID = titleID;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the array position of the first object with this ID, or -1 when the ID is absent
        /// or the table is empty.
        /// </summary>
        public int GetMovieObject(int objectID)
        {
            if (MovieObject == null)
            {
                return -1;
            }
            if (MovieObject.Length == 0)
            {
                return -1;
            }
            for (int i = 0; i < MovieObject.Length; i++)
            {
                if (MovieObject[i].ID == objectID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps a project ID to the stored BDID. The -1 result for a miss becomes 65535 when
        /// Index_BlockType casts it to ushort under default unchecked arithmetic.
        /// </summary>
        public int GetMovieObjectBDID(int objectID)
        {
            if (MovieObject == null)
            {
                return -1;
            }
            if (MovieObject.Length == 0)
            {
                return -1;
            }
            for (int i = 0; i < this.MovieObject.Length; i++)
            {
                if (this.MovieObject[i].ID == objectID)
                {
                    return this.MovieObject[i].BDID;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gives the object that the last-entry setters would change, or null when none exist.
        /// </summary>
        public MovieObjectType GetLastMovieObject()
        {
            if (MovieObject == null)
            {
                return null;
            }
            if (MovieObject.Length == 0)
            {
                return null;
            }
            return this.MovieObject[this.MovieObject.Length - 1];
        }

        /// <summary>
        /// Returns the first movie object whose in-memory DVDName matches, or null.
        /// </summary>
        public MovieObjectType GetMovieObjectByDVDName(string DVDName)
        {
            if (MovieObject == null)
            {
                return null;
            }
            if (MovieObject.Length == 0)
            {
                return null;
            }
            for (int i = 0; i < MovieObject.Length; i++)
            {
                if (MovieObject[i].DVDName == DVDName)
                {
                    return MovieObject[i];
                }
            }
            return null;
        }
    }
}

namespace Scenarist.AuthoringDBFile.IndexBlock
{
    /// <summary>
    /// Top of the index: first playback, top menu, the title table and the movie object table.
    /// </summary>
    public class Index_BlockType
    {
        public FirstPlaybackType FirstPlayback;

        public TopMenuType TopMenu;

        public Title_BlockType Title_Block;

        public MovieObject_BlockType MovieObject_Block;

        /// <summary>
        /// FirstPlayback and TopMenu are filled in field by field without a constructor call. Both
        /// start as object type 1, with FirstPlayback BDID 65535 and TopMenu ID 1.
        /// </summary>
        public Index_BlockType()
        {
            this.FirstPlayback.BDID = 65535;
            this.FirstPlayback.UpdateFlag = true;
            this.FirstPlayback.FirstPlayback_object_type = 1;
            this.TopMenu.ID = 1;
            this.TopMenu.UpdateFlag = true;
            this.TopMenu.TopMenu_object_type = 1;
            this.MovieObject_Block = new MovieObject_BlockType();
            this.Title_Block = new Title_BlockType();
        }

        /// <summary>
        /// Produces the Muxer index table. It takes AppInfoBDMV from indexInit and then gives it a
        /// fresh 32-byte content_provider_user_data. For first playback, top menu and each title,
        /// object type 1 fills an HDMV entry with a movie object BDID. Object type 2 fills a BD-J
        /// entry with a BDJ object BDID formatted as a file name. Any other type leaves both
        /// entries null.
        /// </summary>
        public Muxer.IndexTable.IndexTableFile GetMuxerData(AuthoringDBFile project, Muxer.IndexTable.IndexTableFile indexInit)
        {
            Muxer.IndexTable.IndexTableFile indexTableFile = new Muxer.IndexTable.IndexTableFile();

            indexTableFile.AppInfoBDMV = indexInit.AppInfoBDMV;

            string cp = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(2282);
            // Each character of the looked-up string is narrowed to one byte and copied from
            // offset 0. The bytes after it stay zero, so the string must not be longer than 32
            // characters.
            indexTableFile.AppInfoBDMV.content_provider_user_data = new byte[32];
            for (int i = 0; i < cp.Length; i++)
                indexTableFile.AppInfoBDMV.content_provider_user_data[i] = (byte)cp[i];

            indexTableFile.Indexes = new Muxer.IndexTable.IndexTableFileIndexes();
            indexTableFile.Indexes.FirstPlayback = new Muxer.IndexTable.IndexTableFileIndexesFirstPlayback();
            indexTableFile.Indexes.FirstPlayback.FirstPlayback_object_type = (byte)FirstPlayback.FirstPlayback_object_type;
            if (indexTableFile.Indexes.FirstPlayback.FirstPlayback_object_type == 1)
            {
                indexTableFile.Indexes.FirstPlayback.HDMV_Title_playback = new Muxer.IndexTable.HDMV();
                indexTableFile.Indexes.FirstPlayback.HDMV_Title_playback.HDMV_type = (byte)FirstPlayback.HDMV_Title_playback_type;
                indexTableFile.Indexes.FirstPlayback.HDMV_Title_playback.mobj_id_ref = (ushort)this.MovieObject_Block.GetMovieObjectBDID(FirstPlayback.FirstPlayback_obj_id_ref);
            }
            if (indexTableFile.Indexes.FirstPlayback.FirstPlayback_object_type == 2)
            {
                indexTableFile.Indexes.FirstPlayback.BD_J_Title_playback = new Muxer.IndexTable.Bdjo();
                indexTableFile.Indexes.FirstPlayback.BD_J_Title_playback.BD_J_type = (byte)FirstPlayback.BD_J_Title_playback_type;
                indexTableFile.Indexes.FirstPlayback.BD_J_Title_playback.bdjo_file_name = project.BDJava_Block.BDJObject_Block.GetBDID(FirstPlayback.FirstPlayback_obj_id_ref).ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788));
            }

            indexTableFile.Indexes.TopMenu = new Muxer.IndexTable.IndexTableFileIndexesTopMenu();
            indexTableFile.Indexes.TopMenu.TopMenu_object_type = (byte)TopMenu.TopMenu_object_type;
            if (indexTableFile.Indexes.TopMenu.TopMenu_object_type == 1)
            {
                indexTableFile.Indexes.TopMenu.HDMV_Title_playback = new Muxer.IndexTable.HDMVReadOnlyType();
                // Unlike first playback and titles, the top menu ignores any stored playback type
                // and always writes HDMV type 1, or BD-J type 3 in the branch below.
                indexTableFile.Indexes.TopMenu.HDMV_Title_playback.HDMV_type = 1;
                indexTableFile.Indexes.TopMenu.HDMV_Title_playback.mobj_id_ref = (ushort)this.MovieObject_Block.GetMovieObjectBDID(TopMenu.TopMenu_obj_id_ref);
            }
            if (indexTableFile.Indexes.TopMenu.TopMenu_object_type == 2)
            {
                indexTableFile.Indexes.TopMenu.BD_J_Title_playback = new Muxer.IndexTable.BdjoReadOnlyType();
                indexTableFile.Indexes.TopMenu.BD_J_Title_playback.BD_J_type = 3;
                indexTableFile.Indexes.TopMenu.BD_J_Title_playback.bdjo_file_name = project.BDJava_Block.BDJObject_Block.GetBDID(TopMenu.TopMenu_obj_id_ref).ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788));
            }

            // An empty title array produces an empty Loop_Title instead of failing. This
            // assignment also changes the stored Title_Block itself.
            if (Title_Block.Title == null)
            {
                Title_Block.Title = new TitleType[0];
            }
            indexTableFile.Indexes.Loop_Title = new Muxer.IndexTable.IndexTableFileIndexesTitle[this.Title_Block.Title.Length];
            for (int j = 0; j < this.Title_Block.Title.Length; j++)
            {
                indexTableFile.Indexes.Loop_Title[j] = new Muxer.IndexTable.IndexTableFileIndexesTitle();
                // Title_access_type is stored as text and must parse as a number from 0 to 255, or
                // byte.Parse throws.
                indexTableFile.Indexes.Loop_Title[j].Title_access_type = byte.Parse(this.Title_Block.Title[j].Title_access_type);
                indexTableFile.Indexes.Loop_Title[j].Title_object_type = (byte)this.Title_Block.Title[j].Title_object_type;
                
                if (indexTableFile.Indexes.Loop_Title[j].Title_object_type == 1)
                {
                    indexTableFile.Indexes.Loop_Title[j].HDMV_Title_playback = new Muxer.IndexTable.HDMV();
                    indexTableFile.Indexes.Loop_Title[j].HDMV_Title_playback.HDMV_type = (byte)this.Title_Block.Title[j].Title_playback_type;
                    indexTableFile.Indexes.Loop_Title[j].HDMV_Title_playback.mobj_id_ref = (ushort)this.MovieObject_Block.GetMovieObjectBDID(this.Title_Block.Title[j].Title_obj_id_ref);
                }
                if (indexTableFile.Indexes.Loop_Title[j].Title_object_type == 2)
                {
                    indexTableFile.Indexes.Loop_Title[j].BD_J_Title_playback = new Muxer.IndexTable.Bdjo();
                    indexTableFile.Indexes.Loop_Title[j].BD_J_Title_playback.BD_J_type = (byte)this.Title_Block.Title[j].Title_playback_type;
                    indexTableFile.Indexes.Loop_Title[j].BD_J_Title_playback.bdjo_file_name = project.BDJava_Block.BDJObject_Block.GetBDID(this.Title_Block.Title[j].Title_obj_id_ref).ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(788));
                }
            }

            return indexTableFile;
        }
    }
}

namespace Scenarist.AuthoringDBFile.FolderBlock
{
    /// <summary>
    /// A node in a named folder tree. ID and GUID are XML attributes, and children are repeated
    /// Folder elements.
    /// </summary>
    public class FolderType
    {
        [System.Xml.Serialization.XmlAttribute()]
        public int ID;

        [System.Xml.Serialization.XmlAttribute()]
        public string GUID;

        [System.Xml.Serialization.XmlAttribute()]
        public string Name;

        [System.Xml.Serialization.XmlElement("Folder")]
        public FolderType[] Folders;

        /// <summary>
        /// Starts with an empty child array, so lookups and Array.Resize never meet a null Folders.
        /// </summary>
        public FolderType()
        {
            this.Folders = new FolderType[0];
        }

        /// <summary>
        /// Gives every descendant a fresh GUID, depth first, but leaves this folder's own GUID
        /// unchanged. Folders created by FindOrCreateFolder have no GUID until this runs.
        /// </summary>
        public void SetUpGUIDs()
        {
            for (int i = 0; i < this.Folders.Length; i++)
            {
                this.Folders[i].GUID= Guid.NewGuid().ToString();
                this.Folders[i].SetUpGUIDs();
            }
        }

        /// <summary>
        /// Returns the first direct child whose Name equals name, or null. Matching follows string
        /// equality, so it is case-sensitive.
        /// </summary>
        private FolderType FindFolder(string name)
        {
            FolderType[] folders = this.Folders;
            for (int i = 0; i < folders.Length; i++)
            {
                FolderType folder = folders[i];
                if (folder.Name == name)
                {
                    return folder;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a path one name per level. Example: with ["A","B"] it finds child A, removes
        /// "A" from the caller's list, and then looks up B inside A. The list must hold at least
        /// one name. It is consumed as it goes and ends with only the last name. A missing level
        /// returns null at once.
        /// </summary>
        public FolderType GetFolder(List<string> list)
        {
            FolderType folder = this.FindFolder(list[0]);
            if (folder == null || list.Count == 1)
            {
                return folder;
            }
            list.RemoveAt(0);
            return folder.GetFolder(list);
        }

        /// <summary>
        /// Returns the first direct child with this name. If none exists, it appends a new child
        /// named name whose ID comes from project.GetIDCount(true).
        /// </summary>
        private FolderType FindOrCreateFolder(string name, AuthoringDBFile project)
        {
            FolderType[] folders = this.Folders;
            for (int i = 0; i < folders.Length; i++)
            {
                FolderType folder = folders[i];
                if (folder.Name == name)
                {
                    return folder;
                }
            }
            Array.Resize<FolderType>(ref this.Folders, this.Folders.Length + 1);
            this.Folders[this.Folders.Length - 1] = new FolderType();
            this.Folders[this.Folders.Length - 1].ID = project.GetIDCount(true);
            this.Folders[this.Folders.Length - 1].Name = name;
            return this.Folders[this.Folders.Length - 1];
        }

        /// <summary>
        /// Same path walk as GetFolder, but it creates each missing level, so it never returns null
        /// for a non-empty list. It also removes leading names from the caller's list.
        /// </summary>
        public FolderType GetOrCreateFolder(List<string> list, AuthoringDBFile project)
        {
            FolderType folder = this.FindOrCreateFolder(list[0], project);
            if (list.Count == 1)
            {
                return folder;
            }
            list.RemoveAt(0);
            return folder.GetOrCreateFolder(list, project);
        }
    }
}
