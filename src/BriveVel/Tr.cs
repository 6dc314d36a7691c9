namespace BriveVel
{
    /// <summary>
    /// Names of the folders and files of a BD-ROM disc and its AACS folder, as the model lays
    /// them out.
    /// </summary>
    internal static class Tr
    {
        internal const string BdmvDirName = "BDMV";
        internal const string PlaylistDirName = "PLAYLIST";
        internal const string StreamDirName = "STREAM";
        internal const string ClipInfoDirName = "CLIPINF";
        internal const string BackupDirName = "BACKUP";
        internal const string AuxDataDirName = "AUXDATA";
        internal const string BdjoDirName = "BDJO";
        internal const string JarDirName = "JAR";
        internal const string MetaDirName = "META";
        internal const string SsifDirName = "SSIF";
        internal const string CertificateDirName = "CERTIFICATE";
        internal const string CertificateRootName = "app.discroot.crt";
        internal const string CertificateBuName = "bu.discroot.crt";
        internal const string AacsDirName = "AACS";
        internal const string ExtraDirName = "EXTRA";
        internal const string DiscDirName = "DISC";
        internal const string TopLevelDirName = "TOPLEVEL";
        internal const string VolumeDataDirName = "VOLUMEDATA";
        internal const string VolumeMetaDirName = "VOLUMEMETA";
        internal const string KeysAacs = "ContentRevocation.lst";
        internal const string MkbRo = "MKB_RO.inf";
        internal const string MkbRw = "MKB_RW.inf";
        internal const string KeysCps = "Unit_Key_RO.inf";
        internal const string CpsUnit = "CPSUnit00001.cci";
        internal const string DhPairing = "DHPairing.crt";
        internal const string CertMc = "MCMF.xml";
        internal const string CertAcsc0 = "Content000.cer";
        internal const string CertAcsc1 = "Content001.cer";
        internal const string CertApp0 = "ContentHash000.tbl";
        internal const string CertApp1 = "ContentHash001.tbl";
        // Extension of a clip's stream file in the source and in the virtual volume.
        internal const string SourceDirStreamFileKeySuffix = "m2ts";
        internal const string SourceVirtualDirStreamFileKeySuffix = "m2ts";
    }
}
