/*
 * Runs one of three command-line jobs behind a progress-only window: building MES/MOM sidecar
 * files for a stream, building and compiling a BD project from a Scenarist authoring database, or
 * exporting a BDCMF through a dialog. The constructor sets up the log file and loads a key, Load
 * shrinks the window and starts a one-shot timer, and timerStart_Tick chooses the job from the
 * argument count and checks a day code. The project path goes LoadAuthoringDB, StartProject
 * (ComputeMOM, FillFromScenarist, UpdateFiles, save and reload), then ExportProject. All of them
 * share _adb, _path and _project, and _abortFlag, set only by Abort, lets each step stop early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BDEditor;
using BDEditor.Project;
using BriveVel;
using Scenarist.ProjectGenerator.Assets;
using ObraRel.MOMGenerator;
using STM.Events;
using BDEditor.Utils;
using UserInterface.Log;

namespace ObraRel
{
    public partial class FormSTMMain : Form
    {
        /// <summary>
        /// Database read by LoadAuthoringDB. ComputeMOM writes asset file names back into it before
        /// the project is filled from it.
        /// </summary>
        private Scenarist5.AuthoringDBFile.AuthoringDBFile _adb;
        /// <summary>
        /// Path of the loaded database, whether it is .xml or .sdb. MuxProjectClick builds the
        /// output folder name from it.
        /// </summary>
        private string _xmlFile;
        /// <summary>
        /// Output folder. StartProject empties it and ExportProject compiles into it.
        /// </summary>
        private string _path;
        /// <summary>
        /// Non-null only while generateMOM runs its parser, so that Abort can set the parser's
        /// abort flag.
        /// </summary>
        private MOMGenerator.MOMGenerator _scenaristToMotParser;
        /// <summary>
        /// Assets built by ComputeMOM. Abort only looks at it to decide whether to raise the static
        /// AssetsList.m_abortFlag.
        /// </summary>
        private AssetsList _assets;
        private string[] _args;
        /// <summary>
        /// Set only by Abort. StartProject and timerStart_Tick check it to skip later steps.
        /// </summary>
        private bool _abortFlag;
        /// <summary>
        /// Taken from the command line in timerStart_Tick and written to the registry by
        /// SaveIDHardLock.
        /// </summary>
        private int _hid;
        /// <summary>
        /// Project built by StartProject. After a build it holds the copy reloaded from the
        /// temporary .mfl, not the one that was filled.
        /// </summary>
        private BBProject _project;
        /// <summary>
        /// Last whole percent shown by ReportProgressEx. The bar is only touched when this changes.
        /// </summary>
        private int _currentProgress;
        private FormProgress _formProgress;

        /// <summary>
        /// args must hold at least one element: args[0] is read here to place the log file, so an
        /// empty array throws before the form exists.
        /// </summary>
        public FormSTMMain(string[] args)
        {
            _xmlFile = "";
            _path = "";
            _args = args;
            InitializeComponent();
            // The log sits in the folder of the first argument. StMLog writes to the same log.txt.
            var filename = Path.GetDirectoryName(args[0]) + @"\log.txt";
            // An existing log is deleted so that each run starts with a fresh file.
            if (File.Exists(filename))
                File.Delete(filename);
            LogWindow.SetLogFileName(filename, 2);
            LoadSerialKey();
        }

        /// <summary>
        /// Looks in the executable's own folder for the first file whose extension is .metkey, in
        /// any case. The order is whatever Directory.GetFiles returns. If no such file exists it
        /// returns without a key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSerialKey()
        {
            var dir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            var files = Directory.GetFiles(dir);
            var file1 = "";
            for (var i = 0; i < files.Length; i++)
                if (Path.GetExtension(files[i]).ToLower() == ".metkey")
                {
                    file1 = files[i];
                    break;
                }
            if (file1 == "")
                return;
            if (!File.Exists(file1))
                return;
            var num = new byte[0];
            // The whole file is read into num, from offset 0 up to its size.
            FileUtils.ReadBuffer(file1, 0L, FileUtils.FileSize(file1), out num);
            SetSerialNumber(num);
        }


        [DllImport("bcoder.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe int SetSerialNumber(byte* p);

        /// <summary>
        /// Adds a terminating zero byte and pins the buffer for the native call. A 16-byte key goes
        /// out as 17 bytes, the last one 0.
        /// </summary>
        private static unsafe int SetSerialNumber(byte[] key)
        {
            // Array.Resize puts a larger array into the local key, so the caller's array keeps its
            // own length.
            Array.Resize(ref key, key.Length + 1);
            key[key.Length - 1] = 0;
            // fixed keeps the garbage collector from moving the array while the native side holds
            // the pointer.
            fixed (byte* p = key)
            {
                return SetSerialNumber(p);
            }
        }


        /// <summary>
        /// Loads the authoring database and shows its path. A missing file or any other extension
        /// only adds a red level-3 line to the list view and leaves _adb as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAuthoringDB(string path)
        {
            if (File.Exists(path))
                switch (Path.GetExtension(path).ToLower())
                {
                    // The text box and _xmlFile are set before the read, so they still point at
                    // this file if ReadFromXML throws.
                    case ".xml":
                        this.textBoxXMLFile.Text = path;
                        _xmlFile = path;
                        _adb = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(path);
                        break;

                    // .sdb files are read with the same XML reader as .xml files.
                    case ".sdb":
                        this.textBoxXMLFile.Text = path;
                        _xmlFile = path;
                        var adbFile = Scenarist5.AuthoringDBFile.AuthoringDBFile.ReadFromXML(path);
                        _adb = adbFile;
                        break;

                    default:
                        this.Log(3, "Wrong file selected " + path, 255, 0, 0, true, true);
                        // DoEvents lets the list view paint the message at once.
                        Application.DoEvents();
                        break;
                }
            else
            {
                this.Log(3, "No file found - " + path, 255, 0, 0, true, true);
                Application.DoEvents();
            }
        }

        private void buttonOpenFile_Click(object sender, EventArgs e)
        {
            var openFileDialog = this.openFileDialog1;
            var dialogResult = openFileDialog.ShowDialog();
            // A cancelled dialog leaves the current database loaded.
            if (dialogResult != DialogResult.OK) return;
            LoadAuthoringDB(openFileDialog.FileName);
        }
        
        /// <summary>
        /// Maps the nested Scenarist5 layout, with most blocks under Disc, onto the flat Scenarist
        /// layout. The index block is rebuilt with FirstPlayback and TopMenu taken out of their
        /// wrapper blocks. adb.Disc and the two index wrappers must be non-null or this throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scenarist.AuthoringDBFile.AuthoringDBFile ToBb(Scenarist5.AuthoringDBFile.AuthoringDBFile adb)
        {
            var authoringDbFile = new Scenarist.AuthoringDBFile.AuthoringDBFile();
            authoringDbFile.DBFileInfo = adb.DBFileInfo;
            authoringDbFile.Asset_Block = adb.Disc.Asset_Block;
            authoringDbFile.PGIGTextST_Block = adb.Disc.PGIGTextST_Block;
            authoringDbFile.Folder_Block = adb.Folder_Block;
            authoringDbFile.PlayList_Block = adb.Disc.PlayList_Block;
            authoringDbFile.PlayItem_Block = adb.Disc.PlayItem_Block;
            authoringDbFile.PL_Mark_Block = adb.Disc.PL_Mark_Block;
            authoringDbFile.SubPath_Block = adb.Disc.SubPath_Block;
            authoringDbFile.SubPlayItem_Block = adb.Disc.SubPlayItem_Block;
            authoringDbFile.ClipInfo_Block = adb.Disc.ClipInfo_Block;
            authoringDbFile.DownMixCoefficient_Block = adb.Disc.DownMixCoefficient_Block;
            authoringDbFile.UO_mask_table_Block = adb.Disc.UO_mask_table_Block;
            authoringDbFile.PiPMetadata_Block = adb.Disc.PiPMetadata_Block;
            authoringDbFile.SK_Info = adb.Disc.SK_Info_Block;
            authoringDbFile.Index_Block = new Scenarist.AuthoringDBFile.IndexBlock.Index_BlockType();
            authoringDbFile.Index_Block.FirstPlayback = adb.Disc.Index_Block.FirstPlayback_Block.FirstPlayback;
            authoringDbFile.Index_Block.TopMenu = adb.Disc.Index_Block.TopMenu_Block.TopMenu;
            authoringDbFile.Index_Block.MovieObject_Block = adb.Disc.Index_Block.MovieObject_Block;
            authoringDbFile.Index_Block.Title_Block = adb.Disc.Index_Block.Title_Block;
            authoringDbFile.CmdList_Block = adb.Disc.CmdList_Block;
            authoringDbFile.GPRList_Block = adb.Disc.GPRList_Block;
            authoringDbFile.Layout_Block = adb.Disc.Layout_Block;
            authoringDbFile.ScenarioInfo = adb.Disc.ScenarioInfo;
            authoringDbFile.BDJava_Block = adb.Disc.BDJava_Block;
            authoringDbFile.SimulatorInfo = adb.Disc.SimulatorInfo;
            authoringDbFile.FileRecords = adb.Disc.FileRecords;
            authoringDbFile.AACSInfo_Block = adb.Disc.AACSInfo_Block;
            authoringDbFile.CPCMF_Block = adb.Disc.CPCMF_Block;
            authoringDbFile.BDSystemUseInfo_Block = adb.Disc.BDSystemUseInfo_Block;
            return authoringDbFile;
        }

        /// <summary>
        /// Registers every video, audio and IG stream of the database in a new AssetsList, then
        /// generates MOM data for all of them. Progress goes to the two bars and log text goes to
        /// the status label. It does nothing when there is no database or no asset block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeMOM()
        {
            if (_adb == null)
                return;
            if (_adb.Disc.Asset_Block == null)
                return;
            _assets = new AssetsList();
            if (_adb.Disc.Asset_Block.VideoInfo != null && _adb.Disc.Asset_Block.VideoInfo.Video != null)
            {
                for (int i = 0; i < _adb.Disc.Asset_Block.VideoInfo.Video.Length; i++)
                {
                    // The asset name is the elementary stream's path, the one the project build
                    // reads. It is stored back into the database so that later steps use the same name.
                    string fileName = _adb.Disc.Asset_Block.VideoInfo.Video[i].EsFilePathList.EsFilePath;
                    _adb.Disc.Asset_Block.VideoInfo.Video[i].FileName = fileName;
                    _assets.AddVideo(fileName, 0, 0, (uint)_adb.Disc.Asset_Block.VideoInfo.Video[i].OffsetFromVideo, "");
                }
            }
            // Audio uses EsFilePath directly. Video reads it through EsFilePathList.
            if (_adb.Disc.Asset_Block.AudioInfo != null && _adb.Disc.Asset_Block.AudioInfo.Audio != null)
            {
                for (int j = 0; j < _adb.Disc.Asset_Block.AudioInfo.Audio.Length; j++)
                {
                    string fileName2 = _adb.Disc.Asset_Block.AudioInfo.Audio[j].EsFilePath;
                    _adb.Disc.Asset_Block.AudioInfo.Audio[j].FileName = fileName2;
                    _assets.AddAudio(fileName2, 0, 0, _adb.Disc.Asset_Block.AudioInfo.Audio[j].LanguageCode, (uint)_adb.Disc.Asset_Block.AudioInfo.Audio[j].OffsetFromVideo, "");
                }
            }
            // Unlike video and audio, IGInfo itself is not checked, so it must be present whenever
            // Asset_Block is.
            if (_adb.Disc.Asset_Block.IGInfo.IG != null)
            {
                for (int k = 0; k < _adb.Disc.Asset_Block.IGInfo.IG.Length; k++)
                {
                    string fileName3 = _adb.Disc.Asset_Block.IGInfo.IG[k].FilePath;
                    _adb.Disc.Asset_Block.IGInfo.IG[k].FileName = fileName3;
                    _assets.AddIES(fileName3, 0, 0, _adb.Disc.Asset_Block.IGInfo.IG[k].LanguageCode, 0uL, "", 0, false);
                }
            }
            // GenerateMOM runs on the UI thread. Abort can only reach it through the static
            // AssetsList.m_abortFlag while it pumps messages.
            _assets.GenerateMOM(null, new OnAddLog(Logger), progressBar2, progressBar3, null);
            // The flag is static, so it stays set for any later AssetsList in this process.
            if (AssetsList.m_abortFlag)
            {
                this.Log(3, "Stoped by user", 255, 0, 0, true, true);
            }
        }

        /// <summary>
        /// Only the message reaches the status label. The level and colour arguments are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Logger(int level, string message, int foreColorR, int foreColorG, int foreColorB, bool bold)
        {
            this.toolStripStatusLabel1.Text = message;
        }


        /// <summary>
        /// Builds the project into path, and StartProject deletes everything already in that
        /// folder. After ComputeMOM it fills the project from _adb, refreshes video durations and
        /// clips, aligns it to the BD schema, and saves and reloads it through a temporary .mfl
        /// file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartProject(string path)
        {
            _path = path;
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
            FileUtils.ClearFolder(_path);
            ComputeMOM();
            // Abort has already set this flag. Stopping here leaves _project as it was before the
            // call.
            if (_abortFlag)
                return;
            _project = new BBProject();
            _project.ProjectInfo.Info = "Generated with Scenarist To M-Mux 5.0.1.0";
            _project.FillFromScenarist(_adb, this);
            UpdateFiles(false, true);
            _project.AlignBDSchema();
            // GetTempFileName creates an empty .tmp file. The .mfl takes the same folder and base
            // name, so tmpAB12.tmp gives tmpAB12.mfl.
            var path2 = Path.GetTempFileName();
            var mflFile = Path.GetDirectoryName(path2) + "\\" + Path.GetFileNameWithoutExtension(path2) + ".mfl";
            BBProjectSaver.Save(_project, mflFile, null, null);
            // The reloaded project replaces the one in memory, so ExportProject compiles exactly
            // what the saver wrote.
            _project = BBProjectSaver.Load(mflFile, null, true, true);
        }
        private void MuxProjectClick(object sender, EventArgs e)
        {
            // With no database file on disk nothing is rebuilt, and any _project from an earlier
            // build is left as it is.
            if (!File.Exists(_xmlFile))
                return;
            // The output folder is the database path without its extension: movie.xml in a folder
            // gives a subfolder named movie beside it.
            var path = Path.GetDirectoryName(_xmlFile) + "\\" + Path.GetFileNameWithoutExtension(_xmlFile);
            StartProject(path);
        }

        /// <summary>
        /// Writes a 104-byte buffer to path, replacing any existing file. It has a fixed 8-byte
        /// header, bytes 40 to 59 set to 0xFF, and zeros everywhere else.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateLicenseFile(string path)
        {
            var bytes = new byte[104];
            bytes[0] = 66;
            bytes[1] = 68;
            bytes[2] = 73;
            bytes[3] = 68;
            bytes[4] = 48;
            bytes[5] = 50;
            bytes[6] = 48;
            bytes[7] = 48;
            for (var i = 40; i <= 59; i++)
                bytes[i] = byte.MaxValue;
            if (File.Exists(path))
                File.Delete(path);
            FileUtils.AddToFile(path, bytes);
        }

        /// <summary>
        /// Adds a coloured line to the list view. Its signature matches
        /// Muxer.Project.OnLogOutputEvent, so the compiler can use it as its log callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Log(int level, string message, int fcr, int fcg, int fcb, bool bold, bool italic)
        {
            LogWindow.Add(listView1, level, message, fcr, fcg, fcb, bold, italic);
        }

        /// <summary>
        /// Needs _project from StartProject. Compiles it into _path, fills the bars while it runs
        /// and resets them after.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportProject()
        {
            toolStripStatusLabel1.Text = "";
            _project.hid = License.Status.GetLicenseStatus(true, true, false, false);
            _project.ip = "127.0.0.1";
            // The bars are passed in the order progressBar3, progressBar2, the reverse of the
            // order ComputeMOM uses.
            _project.Compile(_path, new Muxer.Project.OnLogOutputEvent(Log), progressBar3, progressBar2, labelMessages, null, new BDEditor.Options.BBOptions());
            progressBar3.Value = 0;
            progressBar2.Value = 0;
            this.Text = "ObraRel";
        }

        /// <summary>
        /// Handler of the Ok button: builds the project from the loaded database, then compiles it.
        /// If the build stops early, an older _project is still exported when one exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MuxProjectClick(buttonMux, e);
            if (_project != null)
                ExportProject();
        }

        /// <summary>
        /// Handler of the button labelled Close. It only closes the form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GoExport(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Switches to the compact layout: hides file selection, moves the progress box to the top,
        /// shows only Cancel and starts the 500 ms timer. The timer lets the window appear before
        /// the long job starts.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            this.groupBox1.Visible = false;
            this.groupBox2.Left = 12;
            this.groupBox2.Top = 12;
            this.buttonOk.Visible = false;
            this.buttonGo.Visible = false;
            this.Height = 240; 
            this.buttonCancel.Visible = true;
            this.Text = "Import Scenarist";
            this.timerStart.Enabled = true;
        }


        /// <summary>
        /// Raises the abort flag on the parser, the asset list and the project, whichever exist. It
        /// pumps messages so their loops can see the flag, stores _hid in the registry and ends the
        /// application. Control comes back to the caller afterwards, so the caller still has to
        /// check _abortFlag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Abort(object sender, EventArgs e)
        {
            _abortFlag = true;
            if (_scenaristToMotParser != null)
                _scenaristToMotParser.m_abortFlag = _abortFlag;
            if (_assets != null)
                AssetsList.m_abortFlag = _abortFlag;
            if (_project != null)
                _project.AbortFlag = true;
            // Each batch of DoEvents gives the running loops and the closing form time to handle
            // pending messages.
            for (var i = 0; i < 1000; i++)
                Application.DoEvents();
            SaveIDHardLock();
            Application.Exit();
            for (var i = 0; i < 1000; i++)
                Application.DoEvents();
            Close();
            for (var i = 0; i < 1000; i++)
                Application.DoEvents();
            Application.Exit();
        }

        /// <summary>
        /// Replaces only the first line that is exactly [AVCHD_HD_30P] with [HD1080i-50]. The file
        /// is rewritten even when no line matched. It returns false only when the file is missing
        /// or cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MOMPatcher(string fileName)
        {
            if (!File.Exists(fileName))
                return false;
            var array = StringUtils.LoadFromFile(fileName);
            if (array == null)
                return false;
            for (var i = 0; i < array.Length; i++)
            {
                if (!(array[i] == "[AVCHD_HD_30P]"))
                    continue;
                array[i] = "[HD1080i-50]";
                break;
            }

            File.Delete(fileName);
            StringUtils.SaveToFile(array, fileName);
            return true;
        }

        /// <summary>
        /// Log callback for the MOM generator. It writes the message to log.txt in the folder of
        /// _args[0], and any write error is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StMLog(int level, string message, int fcr, int fcg, int fcb, bool bold)
        {
            var name = new List<string> { message };
            try
            {
                {
                    StringUtils.SaveToFile(name.ToArray(), Directory.GetParent(_args[0]).ToString() + @"\log.txt");
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Returns the MES file for a stream. If MESManager already names an existing MES and MOM
        /// pair, that pair is copied to fileName + .mes and .mpm and the .mes path is returned.
        /// Otherwise the MOM generator runs, and the result is patched and registered. An empty
        /// string means stopped or refused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string generateMOM(string fileName)
        {
            var mesFName = MESManager.MESManager.GetMESFileName(fileName);
            var mpmFName = MESManager.MESManager.GetMOMFileName(fileName);
            // Fast path: no parsing. Old copies next to the stream are deleted before the stored
            // pair is copied over them.
            if (File.Exists(mesFName) && File.Exists(mpmFName))
            {
                if (File.Exists(fileName + ".mes"))
                    File.Delete(fileName + ".mes");
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
                if (File.Exists(fileName + ".mpm"))
                    File.Delete(fileName + ".mpm");
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
                File.Copy(mesFName, fileName + ".mes", true);
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
                File.Copy(mpmFName, fileName + ".mpm", true);
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
                return fileName + ".mes";
            }
            else
            {
                // A .sst stream needs a .mux file with the same base name: title.sst requires
                // title.mux. Without it the method returns "" without parsing.
                if (Path.GetExtension(fileName).ToLower() == ".sst" && !File.Exists(Path.ChangeExtension(fileName, ".mux")))
                {
                    Console.WriteLine("Please run ObraRel.exe before" + fileName);
                    return "";
                }
            }


            _scenaristToMotParser = new MOMGenerator.MOMGenerator();
            _scenaristToMotParser.OnLogOutput += new MOMGenerator.OnLogOutputEvent(StMLog);
            // Runs on the UI thread. Abort sets m_abortFlag on this instance while the generator
            // pumps messages.
            _scenaristToMotParser.GenerateMOM(fileName, progressBar2);
            if (_scenaristToMotParser.m_abortFlag)
            {
                Log(3, "Parser stopped by user:"+ fileName, 255, 0, 0, true, true);
                return "";
            }
            // The parser is dropped only on success, so after an abort Abort can still reach it.
            _scenaristToMotParser = null;
            for (var i = 0; i < 10000; i++)
                Application.DoEvents();
            // Only .sst and .cvs sources get the format line in their .mes rewritten.
            if (Path.GetExtension(fileName).ToLower() == ".sst" || Path.GetExtension(fileName).ToLower() == ".cvs")
            {
                MOMPatcher(fileName + ".mes");
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
            }
            // Registration needs both outputs. If the generator wrote only one, the return value
            // still comes from MESManager's name.
            if (File.Exists(fileName + ".mpm") && File.Exists(fileName +".mes"))
            {
                MESManager.MESManager.AssignMOM(fileName + ".mpm", fileName +".mes", fileName);
                for (var i = 0; i < 10000; i++)
                    Application.DoEvents();
            }
            mesFName = MESManager.MESManager.GetMESFileName(fileName);
            for (var i = 0; i < 10000; i++)
                Application.DoEvents();
            return mesFName;
        }

        /// <summary>
        /// Runs once, because the timer is disabled first, and picks the job from the arguments.
        /// With "encrypt" and at least 3 arguments: args[1] is the day code, args[2] is the id and
        /// BDCMF export follows. With 3 arguments: stream file, code and id, leading to
        /// generateMOM. With 4 arguments: database, output folder, code and id, leading to build
        /// and compile. Any other count aborts. Any exception ends the application silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void timerStart_Tick(object sender, EventArgs e)
        {
            this.timerStart.Enabled = false;
            try
            {
                if (_args == null)
                {
                    Abort(this.buttonCancel, e);
                    Application.Exit();
                    Close();
                }
                if (_args.Length >= 3 && _args[0].ToLower() == "encrypt")
                {
                    _hid = int.Parse(_args[2]);
                    // The day code is month × day × 769. On March 14 that is 3 × 14 × 769 = 32298.
                    // The largest value, on December 31, is 286068, well within int.
                    int num2 = DateTime.Today.Month * DateTime.Today.Day * 769;
                    int num3 = 0;
                    try
                    {
                        num3 = int.Parse(_args[1]);
                    }
                    catch
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    if (num2 != num3)
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    // Abort returns here after exiting, so this check is what stops the export
                    // after a bad or missing code.
                    if (_abortFlag)
                        return;
                    MuxProjectFromFile(null, e);
                    Application.Exit();
                    Close();
                    return;
                }
                // The last argument is always the id. If it does not parse, the outer catch closes
                // the application.
                _hid = int.Parse(_args[_args.Length - 1]);
                if (_args.Length == 3)
                {
                    // An .xml first argument with 3 arguments is refused. Databases need the
                    // 4-argument form.
                    if (Path.GetExtension(_args[0]).ToLower() == ".xml")
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    int num4 = DateTime.Today.Month * DateTime.Today.Day * 769;
                    int num5 = 0;
                    try
                    {
                        num5 = int.Parse(_args[1]);
                    }
                    catch
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    if (num4 != num5)
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    // Catches every Abort above, whether from an .xml input, a code that does not
                    // parse or a wrong code, before generateMOM runs.
                    if (_abortFlag)
                        return;
                    generateMOM(_args[0]);
                    for (var i = 0; i < 10000; i++)
                        Application.DoEvents();
                    Application.Exit();
                    Close();
                    return;
                }
                // Abort ends with Application.Exit and Close and then returns. The length check
                // that follows keeps the project build from running with a bad argument count.
                if (_args.Length != 4)
                {
                    Abort(this.buttonCancel, e);
                    Application.Exit();
                    Close();
                }
                // After a bad count Abort returned here, and this test keeps the build from
                // running.
                if (_args.Length == 4)
                {
                    int num6 = DateTime.Today.Month * DateTime.Today.Day * 769;
                    int num7 = 0;
                    try
                    {
                        num7 = int.Parse(_args[2]);
                    }
                    catch
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    if (num6 != num7)
                    {
                        Abort(this.buttonCancel, e);
                        Application.Exit();
                        Close();
                    }
                    try
                    {
                        // The build repeats the code comparison, so a wrong code that aborted
                        // above still never reaches the build.
                        if (num6 == num7)
                        {
                            // The window grows from the compact 240 to 550 so that the log list
                            // shows during the build.
                            this.Height = 550;
                            LoadAuthoringDB(_args[0]);
                            StartProject(_args[1] + "\\");
                            if (!_abortFlag)
                                ExportProject();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Log(3, "Exception met while generating project: "+ ex.Message, 255, 0, 0, true, true);
                        Application.Exit();
                        Close();
                    }

                    Application.Exit();
                    Close();
                }
            }
            catch
            {
                Application.Exit();
                Close();
            }
        }

        /// <summary>
        /// Progress callback for the BDCMF export. rate runs from 0 to 1 and is shown as a whole
        /// percent, so 0.456 shows as 46. rate must stay within 0 to 1, because the bar's Maximum
        /// is 100. It always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReportProgressEx(double rate)
        {
            var num = (int)Math.Round(rate * 100.0);
            if (num != _currentProgress)
            {
                _currentProgress = num;
                _formProgress.progressBarCurrent.Value = num;
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Runs the BDCMF export with settings from FormBDCMF. args[3] and args[4], when present,
        /// fill in the import and export paths. A small progress form is shown under the main
        /// window while the export runs, and the outcome is reported in the log and in a message
        /// box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MuxProjectFromFile(object sender, EventArgs e)
        {
            var formBDCMF = new FormBDCMF();
            var text = "";
            var text2 = "";
            if (_args.Length > 3)
            {
                text = _args[3];
            }
            if (_args.Length > 4)
            {
                text2 = _args[4];
            }
            formBDCMF.textBox_import.Text = text;
            formBDCMF.textBox_export.Text = text2;
            if (formBDCMF.ShowDialog() == DialogResult.OK)
            {
                _formProgress = new FormProgress();
                _formProgress.Owner = this;
                _formProgress.Height = 110;
                _formProgress.StartPosition = FormStartPosition.Manual;
                // The progress form's top sits at half the main window's height. Its left edge is
                // centred: Left 100, Width 648 and a 400-wide form give 224.
                _formProgress.Top = Top + Height / 2;
                _formProgress.Left = Left + (Width - _formProgress.Width) / 2;
                _formProgress.progressBarCurrent.Value = 0;
                _formProgress.progressBarCurrent.Maximum = 100;
                _formProgress.Show();
                _formProgress.SetLiteMode();
                var flag = false;

                // An existing directory as import path is passed as a folder source. Anything else
                // is passed as not a folder.
                bool flag2 = Directory.Exists(formBDCMF.textBox_import.Text);
                try
                {

                    // Layer count is the combo index plus one. Version and region are cast
                    // straight from combo indices, so the combo items must keep the enum order.
                    Bdcmf.ExportBdcmf(ReportProgressEx, formBDCMF.textBox_import.Text, flag2, formBDCMF.textBox_export.Text, false, formBDCMF.comboBox_layerCount.SelectedIndex + 1, formBDCMF.textBox_volume.Text, formBDCMF.textBox_isan.Text, formBDCMF.textBox_uri.Text, (BdcmfVersion)formBDCMF.comboBox_bdcmfVersion.SelectedIndex, (BDRegions)formBDCMF.comboBox_region.SelectedIndex, formBDCMF.textBox_studio.Text, formBDCMF.textBox_author.Text);
                }
                catch (Exception exception)
                {
                    flag = true;
                    this.Log(3, "Error: "+ exception.Message, 255, 0, 0, true, true);
                    MessageBox.Show("Error: "+ exception.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    // flag is set only in the catch, so the success message appears only when
                    // ExportBdcmf returned normally.
                    if (!flag)
                    {
                        this.Log(1, "Project saved:" + formBDCMF.textBox_export.Text, 255, 255, 255, false, true);
                        MessageBox.Show("Project saved:" + formBDCMF.textBox_export.Text, "M-Mux", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                _formProgress.Close();
            }
        }

        /// <summary>
        /// Writes _hid under HKCU as a value named LAst followed by the id: id 42 gives LAst42 =
        /// 42. CreateSubKey also opens the key when it already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveIDHardLock()
        {
            var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\FormSTM\\STM\\mFormModel");
            registryKey.SetValue("LAst" + _hid.ToString(), _hid);
            registryKey.Close();
        }
        
        /// <summary>
        /// Builds a .mes file for a graphic MUI next to it, registers it with its .mom through
        /// MESManager and returns the stream path without extension. A missing file returns "". PTS
        /// values are in 90 kHz units, as the ×1000/9 conversion to 100 ns TimeSpan ticks shows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string MUItoMOM_MES(string fileName)
        {
            if (!File.Exists(fileName))
                return "";
            var num = 131070L;
            var graphicMOM = new BDEditor.MOMParser.GraphicMOM();
            graphicMOM.ReadMUI(fileName);
            // 54000000 in 90 kHz units is 600 seconds. Only offsets at or above that are passed to
            // SetOffset with the new start 131070 folded in.
            if (graphicMOM.GetOffset() >= 54000000L)
                graphicMOM.SetOffset(-54000000L + num);
            graphicMOM.Save();
            // The resolution is read from the stream file itself, the MUI path without its
            // extension. It picks the video format code and the HorzRes and VertRes lines.
            BDEditor.Utils.FileUtils.GetPESInfo(Path.ChangeExtension(fileName, null), out var nHor, out var nVer, out _);
            int videoFormat = BDEditor.Utils.FileUtils.GetVideoFormat(nHor, nVer);
            var destFileName = Path.ChangeExtension(fileName, ".mes");
            var destFileName2 = Path.ChangeExtension(fileName, ".mom");
            File.Delete(destFileName);
            var array = new string[0];
            // Every line is a name=value pair, the form MesReader reads: version and type for the
            // project and the clip item, stream type, block count and start PTS for the muxer, and
            // the length under the key the project reads durations from.
            StringUtils.AddStr(ref array, "version=200");
            StringUtils.AddStr(ref array, "type=" + (byte)Muxer.Project.MesTypesEnum.RAW_PGS);
            StringUtils.AddStr(ref array, "H.STREAM_TYPE=0x90");
            var blockCount = graphicMOM.BlockCount;
            // An empty MUI is still written as one block, so both count lines are at least 1.
            if (blockCount == 0L)
                blockCount = 1L;
            StringUtils.AddStr(ref array, "H.REAL_MUX_SIZE=" + blockCount);
            StringUtils.AddStr(ref array, "NoOfMOM=" + blockCount);
            StringUtils.AddStr(ref array, "NoOfMOMUnits=" + graphicMOM.UnitCount);
            StringUtils.AddStr(ref array, "MOMStartPTS=" + num);
            StringUtils.AddStr(ref array, "VideoFormat=" + videoFormat);
            // HD graphics (1080, 720) are 16:9 (code 3); SD ones are taken as 4:3 (code 2).
            StringUtils.AddStr(ref array, "AspectRatio=" + (videoFormat >= 4 ? 3 : 2));
            // Duration is last PTS minus offset: 900000 − 0 gives 900000 × 1000 / 9 = 100000000
            // ticks, written as 00:00:10.
            var timeSpan = new TimeSpan((graphicMOM.GetLastPTS() - graphicMOM.GetOffset()) * 1000 / 9);
            StringUtils.AddStr(ref array, "13HIM0010=" + timeSpan);
            StringUtils.AddStr(ref array, "");
            // Both graphic times are written relative to the start PTS 131070.
            StringUtils.AddStr(ref array, "STCTimeForGraphic=" + (graphicMOM.GetOffset() - num));
            StringUtils.AddStr(ref array, "LastPTSForGraphic=" + (graphicMOM.GetLastPTS() - num));
            StringUtils.AddStr(ref array, "HorzRes=" + nHor);
            StringUtils.AddStr(ref array, "VertRes=" + nVer);
            StringUtils.SaveToFile(array, destFileName);
            graphicMOM = null;
            var text = Path.ChangeExtension(fileName, null);
            MESManager.MESManager.AssignMOM(destFileName2, destFileName, text);
            return text;
        }
        
        /// <summary>
        /// Rebuilds the MOM data of an IES file. The MES and MOM files that MESManager names are
        /// deleted first. If generation succeeds, the new fileName.mes and .mpm are registered and
        /// the local copies deleted. On failure the old files stay deleted. regenerateMes is not
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateIESFile(string fileName, bool regenerateMes)
        {
            var mOMFileName = MESManager.MESManager.GetMOMFileName(fileName);
            var mESFileName = MESManager.MESManager.GetMESFileName(fileName);
            if (File.Exists(mESFileName))
                File.Delete(mESFileName);
            if (File.Exists(mOMFileName))
                File.Delete(mOMFileName);
            if (Muxer.IesMomGenerator.IesMomBuilder.GenerateIESMOM(fileName))
            {
                this.Log(1, BDEditor.Constants.LogMessage.IESInfoGen + fileName, 0, 0, 0, false, true);
                mESFileName = fileName + ".mes";
                mOMFileName = fileName + ".mpm";
                MESManager.MESManager.AssignMOM(mOMFileName, mESFileName, fileName);
                File.Delete(mESFileName);
                File.Delete(mOMFileName);
            }
        }
        
        /// <summary>
        /// Refreshes only the project's video assets. It returns quietly when the project, its
        /// assets or its video list is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateFiles(bool regenerateMes, bool update)
        {
            if (_project == null)
                return;
            if (_project.Assets == null)
                return;
            if (_project.Assets.Video == null)
                return;
            for (var i = 0; i < _project.Assets.Video.Length; i++)
                UpdateFile(_project.Assets.Video[i], regenerateMes, update);
        }

        /// <summary>
        /// Re-reads a file's duration from its MES file when one exists. For video it then updates
        /// the clip and every playlist the second clip update returns. Video duration comes from
        /// the stream path and audio duration from the MES path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFile(BDEditor.Project.Data.BBFile fileToUpdate, bool regenerateMes, bool update)
        {
            if (fileToUpdate.IsVideo() || fileToUpdate.IsAudio())
            {
                var mESFileName = MESManager.MESManager.GetMESFileName(fileToUpdate.FileName);
                if (File.Exists(mESFileName))
                {
                    if (fileToUpdate.IsVideo())
                        fileToUpdate.Duration = BDEditor.Utils.Times.GetMesDurationVideoV2(fileToUpdate.FileName);
                    else
                        fileToUpdate.Duration = BDEditor.Utils.Times.GetMesDuration(mESFileName);
                }
            }
            if (fileToUpdate.IsVideo())
            {
                try
                {
                    // The first update applies update. The second one, with true as its last
                    // argument, returns the items whose playlists also need updating.
                    _project.Clips.Update((BDEditor.Project.Data.VideoFile)fileToUpdate, update, false);

                    var array = _project.Clips.Update((BDEditor.Project.Data.VideoFile)fileToUpdate, false, true);
                    if (array != null)
                    {
                        for (var j = 0; j < array.Length; j++)
                        {
                            _project.PlayLists.Update(_project, array[j], update, false);
                        }
                    }
                }
                catch
                {
                    // Any failure in the clip or playlist update is logged in red, and the file is
                    // left as it stands.
                    Log(3,BDEditor.Constants.LogError.UPDATEERR1, 255, 0, 0, false, true);
                }
            }
          
        }
    }
}
