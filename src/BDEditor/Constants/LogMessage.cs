namespace BDEditor.Constants
{
    /// <summary>
    /// Log message
    /// </summary>
    public static class LogMessage
    {
        /// <summary>
        /// Program Name
        /// </summary>
        public static string ProgramName = "\r\n" + FileNames.ProgramName + " Ver. ";

        /// <summary>
        /// Project saved with mux settings
        /// </summary>
        public static string ProjectSaved = " Project saved with mux settings. ";

        /// <summary>
        /// Project saving error
        /// </summary>
        public static string ProjectSavingError = " Failed to save the project with mux settings.\r\n\r\nPlease check the following.\r\nFile path length is within 250 bytes.\r\nDrive capacity is sufficient.";

        /// <summary>
        /// Project saving error2
        /// </summary>
        public static string ProjectSavingError2 = "Failed to save the project.\r\n\r\nPlease check the following.\r\nPath length of the saved project is within 250 bytes.\r\nDrive capacity is sufficient.";

        /// <summary>
        /// Mux start
        /// </summary>
        public static string MOMGeneration = "Converting. ";

        /// <summary>
        /// Mux abort
        /// </summary>
        public static string MOMGenAbort = "Cancel conversion.";

        /// <summary>
        /// Mux complete
        /// </summary>
        public static string MOMGenerationOk = "Finished conversion. ";

        /// <summary>
        /// 动画文件已添加
        /// </summary>
        public static string AddedVideoFile = "Added clip file(s). ";

        /// <summary>
        /// 音频文件已添加
        /// </summary>
        public static string AddedAudioFile = "Added audio file(s). ";

        /// <summary>
        /// PES文件已添加
        /// </summary>
        public static string AddedPESFile = "Added PES file(s). ";

        /// <summary>
        /// IES 文件已添加
        /// </summary>
        public static string AddedIESFile = "Added IES file. ";

        /// <summary>
        /// 删除文件时无法删除文件夹
        /// </summary>
        public static string FolderNotEmpty = "This is a folder. Click \"Add\" to add a file or select \"Explorer\" to manage your folder. Folders cannot be deleted in this software.";

        /// <summary>
        /// 动画文件已删除
        /// </summary>
        public static string VideoRemoved = "Removed selected clip file(s). ";

        /// <summary>
        /// 音频文件已删除
        /// </summary>
        public static string AudioRemoved = "Removed selected audio file(s). ";

        /// <summary>
        /// PES文件已删除
        /// </summary>
        public static string PESRemoved = "Removed selected PES file(s). ";

        /// <summary>
        /// IES文件已删除
        /// </summary>
        public static string IESRemoved = "Removed selected IES file. The IES mode is now disabled. Before making BD-ROM, please create IES first, or IES menu function will not work properly. ";

        /// <summary>
        /// 项目文件已载入
        /// </summary>
        public static string ProjectLoaded = " Loaded the project. ";

        /// <summary>
        /// PES文件已创建
        /// </summary>
        public static string PESCreated = "Created PES files. ";

        /// <summary>
        /// 压缩中止
        /// </summary>
        public static string CompAborted = " Conversion aborted. All files are not converted. An error has occurred in source file. ";

        /// <summary>
        /// 压缩指令
        /// </summary>
        public static string CompCmdCompilation = "Commands for conversion";

        /// <summary>
        /// 使用指令
        /// </summary>
        public static string CompCmdAssigned = "Used some parameters.";

        /// <summary>
        /// IES信息生成完成
        /// </summary>
        public static string IESInfoGen = "Created IES file information. ";

        /// <summary>
        /// 在当前目录下发现旧版本(1.0)的工程文件
        /// </summary>
        public static string PrevVersionProj = "Project file (Version 1.0) which was created by this software v1.0 was found on the same directory. ";

        /// <summary>
        /// 执行以下操作
        /// </summary>
        public static string FileInClips = "\r\nThis software automatically makes the following operations. The old clip points to the copy destination.";

        /// <summary>
        /// 删除视频列表中的片段并恢复播放列表中的片段
        /// </summary>
        public static string ClipInPlayList = "1) Removal of clips on the video list and restore of the clips in PlayList.";

        /// <summary>
        /// 生成工程文件（2.0版）
        /// </summary>
        public static string OldProjectSaved = "2) Converts PlayItems in the PlayList into added clips and recompile the project file.\r\nAbove operations are conducted only for the first time. Subsequent operations will be based on the newly updated project file (2.0) .";

        /// <summary>
        /// .bak已存在提示
        /// </summary>
        public static string BakExists = ".bak file already exists in the directory as well as new project file (version 2.0), please delete the project file version 2.0 and old .bak files before the above operation. ";

        /// <summary>
        /// 对视频时间进行修正
        /// </summary>
        public static string UPDATEVIDEO = "Corrected the video time.";

        /// <summary>
        /// 对IN、OUT点进行修正
        /// </summary>
        public static string UPDATEPLAYITEM = "Corrected IN / OUT point. ";

        /// <summary>
        /// 原创检查：动画
        /// </summary>
        public static string CHECKVIDEO = "Source file check: Animation";

        /// <summary>
        /// 原番组检查：IN, OUT。
        /// </summary>
        public static string CHECKPLAYITEM = "Source file check: IN, OUT";

        /// <summary>
        /// 检查IES
        /// </summary>
        public static string CHECKIES = "Source file check: IES";

        /// <summary>
        /// 检查IES帧速
        /// </summary>
        public static string CHECKIES_FRAMERATE = "Obtained IES source file and checked frame rate (1.0 only)";

        /// <summary>
        /// 检查IES流格式
        /// </summary>
        public static string CHECKIES_STREAMODEL = "Obtained IES source file and checked IES stream format (1.0 only)";

        /// <summary>
        /// 重新生成PES信息
        /// </summary>
        public static string PESINFOREGEN = "Regenerated PES inforamtion";

        /// <summary>
        /// Mux文件旧版本的提示
        /// </summary>
        public static string MESVERSIONOLD = "MUX file is an older version. \r\nMUX files are not backwards compatible. \r\nPlease rebuild your project from your original project file. ";

        /// <summary>
        /// MUXファイルが見つからないときの警告
        /// </summary>
        public static string MESNOTFOUND = "The specified.mux file could not be found. Project file imported .";
    }
}
