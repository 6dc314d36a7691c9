/*
 * Builds a model of an output volume from a source volume. Create checks its numeric arguments,
 * runs the constructor, and then runs PerformConstructionSteps. Those steps decode the source
 * while hashing it, pick the RF mode from what decoding reports, and wrap the source in a
 * VirtualVolume. They then set the volume's name and layer sizes and locate the AACS folders in
 * it. ModelErrors and DiscErrors hold the reported problems: AddClientErrors appends to DiscErrors
 * and ErrorFound searches both lists. The recorded SHA-1 lets CheckSha1 compare a later decode of
 * the same source. Static helpers return SHA-1 and SHA-256 digests after checking their length.
 */
using BlbObjects;
using TelleRia;
using ObmeLio;
using System;
using System.Collections.ObjectModel;

namespace BriveVel
{
   partial class Model
   {
      // Properties.

      internal SourceVolume Source { get; private set; }

      /// <summary>
      /// Created by PerformConstructionSteps, so it stays null until Create has run those steps.
      /// </summary>
      internal VirtualVolume Vv { get; private set; }

      /// <summary>
      /// Both error lists are created in the constructor and emptied again by CleanUp during
      /// construction.
      /// </summary>
      internal Collection<ReportableError> ModelErrors { get; private set; }

      internal Collection<ReportableError> DiscErrors { get; private set; }

      internal bool IsEBook { get; private set; }

      internal bool UseFrench { get; private set; }

      internal bool IsL4LR { get; private set; }

      /// <summary>
      /// Chosen by PerformConstructionSteps from the decoded content, and it in turn selects
      /// LanguageFileName.
      /// </summary>
      internal bool BdmvRf { get; private set; }

      /// <summary>
      /// Create accepts only 0, 1 or 2 here, so the cast to uint in Create cannot wrap.
      /// </summary>
      internal uint BdmvBitrate { get; private set; }

      internal string LabelText { get; private set; }

      internal string DiscSerialNumber { get; private set; }

      internal string DiscMasterNumber { get; private set; }

      /// <summary>
      /// Upper-case hex of the SHA-1 taken while decoding the source, with no separators, for
      /// example "0A1B…". CheckSha1 compares against it.
      /// </summary>
      internal string UncompressedAuthorFileSha1 { get; private set; }

      /// <summary>
      /// The parameter hides the property of the same name, so the result depends only on the
      /// argument: false gives 12200000 and true gives 16100000. PerformConstructionSteps uses the
      /// result as Vv.LayerSize.
      /// </summary>
      internal static uint SectorSizeFor(bool IsL4LR)
      {
         if (!IsL4LR)
         {
            return 12200000;
         }

         return 16100000;
      }

      internal string FocusVideoSourceSha1 { get; set; }

      internal BdcmfVersion Version { get; private set; }

      internal string VideoSourceDescriptionText { get; private set; }

      internal BDRegions AllowedRegions { get; set; }

      /// <summary>
      /// With BdmvRf true the result is the RF file; otherwise it is the L4LR file, which is also
      /// one of the names PerformConstructionSteps passes to FromIso.
      /// </summary>
      internal string LanguageFileName
      {
         get
         {
            if (!BdmvRf)
            {
               return "Language10-16.L4LR.xml";
            }

            return "Language10-16.RF.xml";
         }
      }

      internal string ModeName
      {
         get
         {
            if (!BdmvRf)
            {
               return "";
            }

            return "";
         }
      }

      // Constructors.

      Model(SourceVolume Source,
            uint         BdmvBitrate,
            bool         UseFrench,
            string       LabelText,
            string       FocusVideoSourceSha1,
            string       VideoSourceDescriptionText,
            BdcmfVersion Version,
            BDRegions    AllowedRegions,
            string       DiscSerialNumber,
            string       DiscMasterNumber)
      {
         // The lists are created before anything else so that CleanUp and ErrorFound never meet a
         // null collection.
         ModelErrors = new Collection<ReportableError>();
         DiscErrors = new Collection<ReportableError>();

         IsEBook = false;

         this.Source = Source;

         this.LabelText = LabelText;

         this.VideoSourceDescriptionText = VideoSourceDescriptionText;
         this.FocusVideoSourceSha1 = FocusVideoSourceSha1;

         this.Version = Version;
         this.AllowedRegions = AllowedRegions;

         this.DiscSerialNumber = DiscSerialNumber;
         this.DiscMasterNumber = DiscMasterNumber;

         this.UseFrench = UseFrench;

         this.BdmvBitrate = BdmvBitrate;
      }

      // Methods of creating a Model object.

      internal static Model Create(SourceVolume Source,
                                   int BdmvBitrate,
                                   bool UseFrench,
                                   string LabelText,
                                   string FocusVideoSourceSha1,
                                   string VideoSourceDescriptionText,
                                   BdcmfVersion Version,
                                   BDRegions AllowedRegions,
                                   string DiscSerialNumber,
                                   string DiscMasterNumber)
      {
         if (Source == null)
         {
            throw new ReportableException("Couldn't find Scenarist XML file.");
         }

         // The accepted range is 0 to 2 inclusive, so 3 or -1 is rejected before the object is
         // built.
         if ((BdmvBitrate < 0) || (BdmvBitrate > 2))
         {
            throw new ReportableException("The Bitrate parameter is outside the accepted range.");
         }

         // Only Version values 0 to 4 pass, and only AllowedRegions values 0 to 7 pass the check
         // below. Comparing an enum with the literal 0 compiles without a cast.
         if ((Version < 0) ||
             ((int)Version >= 5))
         {
            throw new ReportableException("The Version parameter is outside the accepted range.");
         }

         if ((AllowedRegions < 0) ||
             ((int)AllowedRegions >= 8))
         {
            throw new ReportableException("The allowedRegions parameter is outside the accepted range.");
         }

         Model RetVal = new Model(Source,
                                  (uint)BdmvBitrate,
                                  UseFrench,
                                  LabelText,
                                  FocusVideoSourceSha1,
                                  VideoSourceDescriptionText,
                                  Version,
                                  AllowedRegions,
                                  DiscSerialNumber,
                                  DiscMasterNumber);

         // Rebuild is false on this path, so the check on an RF-only flag in
         // PerformConstructionSteps applies here.
         RetVal.PerformConstructionSteps(false);

         return RetVal;
      }
      void PerformConstructionSteps(bool Rebuild)
      {
         // The hash object is passed to BlbContent.Decode so the digest covers the decoded data.
         // GetHash must be read inside the using block, before disposal.
         using (HashSHA1 Dummy = new HashSHA1())
         {
            this.Content = BlbContent.Decode(Source,
                                                 Dummy);

            // BitConverter gives "0A-1B"; removing the dashes leaves "0A1B", the same form that
            // CheckSha1 and Hash1String produce.
            this.UncompressedAuthorFileSha1 = System.BitConverter.ToString(Dummy.GetHash()).Replace("-",
                                                                                                 "");

            bool IsRf = Content.LibD1D3MessageFileNotDecoded;
            bool IsL = Content.UhdMessageFileNotDecoded;

            // Both decode flags set at once is always rejected, whatever Rebuild is.
            if (IsRf && IsL)
            {
               throw new ReportableException("A video stream cannot have both 'RF' and '4LRHO' options.");
            }

            if (IsRf && !Rebuild)
            {
               throw new ReportableException("A video stream cannot have both 'RF' and '4LRHO' options.");
            }

            // Of the remaining cases, RF sets BdmvRf to true and the 4LRHO flag alone sets it to
            // false. With neither flag set, BdmvRf takes the current IsL4LR value.
            if (IsRf)
            {
               this.BdmvRf = true;
            }
            else if (IsL && IsL4LR)
            {
               throw new ReportableException("A video stream cannot have both 'RF' and '4LRHO' options.");
            }
            else if (IsL)
            {
               this.BdmvRf = false;
            }
            else
            {
               this.BdmvRf = IsL4LR;
            }
         }
         // The names are collected only while IsEBook is false and are handed to
         // VirtualVolume.FromIso together with the source.
         Collection<string> Exceptions = new Collection<string>();

         if (!IsEBook)
         {
            Exceptions.Add("L4LR_MSN.xml");
            Exceptions.Add("DLB_TSN.xml");
            Exceptions.Add("DLB_TSS.xml");
            Exceptions.Add("DLB_MSN.xml");
            Exceptions.Add("L4LR_TSN.xml");
            Exceptions.Add("PLAYLIST11-17-15.xml");
            Exceptions.Add("Title_root.xml");
            Exceptions.Add("Player_root.xml");
            Exceptions.Add("Language10-16.L4LR.xml");
         }

         Vv = VirtualVolume.FromIso(true,
                                   Source,
                                   Exceptions);

         // Vv must already exist here. Each later step, from the playlist step through
         // BuildFoundationDirectories, works on this volume.
         Vv.Name = LabelText;

         if (!IsEBook)
         {
            // Playlist steps run only when the source holds Title_root.xml at its root.
            DoUsePlaylistSteps(Source.FindFile("Title_root.xml", "") != null);
         }

         // Runs after the playlist step, so both error lists are empty when construction ends.
         CleanUp();

         // The padding is 262144 bytes, which is 256 × 1024 (256 KiB); the volume counts it in
         // sectors.
         Vv.MinimumLayer0Size = VirtualVolume.SectorFromUdfByte(262144);

         // The layer size follows IsL4LR through SectorSizeFor: 12200000 when it is false.
         Vv.LayerSize = SectorSizeFor(IsL4LR);

         BuildFoundationDirectories();
      }
      /**
       * Playlist steps: the clips of multi-clip main movie play items are gathered only for a
       * source that carries Title_root.xml.
       */
      void DoUsePlaylistSteps(bool UsePlaylists)
      {
         if (UsePlaylists)
         {
            setupMissingClips();
         }
      }
      /**
       * Clears what an earlier construction left in the error lists.
       */
      void CleanUp()
      {
         ModelErrors.Clear();
         DiscErrors.Clear();
      }
      /**
       * The copy-protection folder and its duplicate folder are taken from the disc; a disc
       * without an AACS folder has neither.
       */
      void BuildFoundationDirectories()
      {
         // A source without an AACS folder returns here and leaves both directory properties
         // unset.
         if (NoAacs)
         {
            return;
         }

         // Throws if the AACS folder is absent from Vv. The DUPLICATE subfolder, by contrast, is
         // created when missing.
         AacsDirectory = AssertDirExists("/" + Tr.AacsDirName);
         AacsDuplicateDirectory = FindOrCreateSubdirectory("DUPLICATE",
                                                           AacsDirectory);
      }
      void CheckSha1()
      {
         // E-book models skip the comparison entirely.
         if (IsEBook)
         {
            return;
         }

         using (HashSHA1 Tmp = new HashSHA1())
         {
            // Decodes the source a second time only to hash it; the decoded result is dropped. A
            // mismatch with the stored hash throws.
            BlbContent.Decode(Source,
                              Tmp);

            string Actual = System.BitConverter.ToString(Tmp.GetHash()).Replace("-",
                                                                             "");

            if (Actual != UncompressedAuthorFileSha1)
            {
               throw new ReportableException("The recorded SHA1 hash does not match the actual hash.");
            }
         }
      }
      VirtualDirectory AssertDirExists(string DirPath)
      {
         // The lookup result is cast with "as", so a missing path or a non-directory entry both
         // become null and throw.
         VirtualDirectory RetVal = Vv.GetDirectoryByPath(DirPath) as VirtualDirectory;

         if (RetVal == null)
         {
            throw new ReportableException("The required directory was not found.",
                                          DirPath);
         }

         return RetVal;
      }
      VirtualDirectory AddNewSubdirectory(string DirName,
                                          VirtualDirectory Parent)
      {
         // The child path is the parent path, a slash, and the name: "/A" with "B" gives "/A/B".
         // This method refuses an existing path, while FindOrCreateSubdirectory reuses it.
         string Temp = Parent.Path + "/" + DirName;

         if (Vv.GetDirectoryByPath(Temp) != null)
         {
            throw new ReportableException("A duplicate directory was added.",
                                          Temp);
         }

         return VirtualDirectory.CreateChild(DirName,
                                             Parent);
      }
      VirtualDirectory FindOrCreateSubdirectory(string DirName,
                                                VirtualDirectory Parent)
      {
         string Temp = Parent.Path + "/" + DirName;

         VirtualDirectory RetVal = Vv.GetDirectoryByPath(Temp) as VirtualDirectory;

         if (RetVal == null)
         {
            RetVal = VirtualDirectory.CreateChild(DirName,
                                                  Parent);
         }

         return RetVal;
      }
      /// <summary>
      /// Either returns true or throws on the first child of Directory missing from
      /// DirectoryContents. Extra entries in DirectoryContents are ignored.
      /// </summary>
      bool AllChildrenAccounted(VirtualDirectory Directory,
                                Collection<VirtualChild> DirectoryContents)
      {
         foreach (VirtualChild Child in Directory.Children)
         {
            if (DirectoryContents.Contains(Child) == false)
            {
               throw new ReportableException("A directory was found, with a child missing from our list.",
                                             Directory.Path);
            }
         }

         return true;
      }
      /// <summary>
      /// Returns true as soon as an error whose Level equals MinSev is found, searching ModelErrors
      /// first and then DiscErrors. Empty lists give false.
      /// </summary>
      internal bool ErrorFound(ReportableError.Severity MinSev)
      {
         foreach (ReportableError Error in ModelErrors)
         {
            if (Error.Level == MinSev)
            {
               return true;
            }
         }

         foreach (ReportableError Error in DiscErrors)
         {
            if (Error.Level == MinSev)
            {
               return true;
            }
         }

         return false;
      }
      /// <summary>
      /// Appends in the client's order and keeps duplicates; ModelErrors is left unchanged.
      /// </summary>
      internal void AddClientErrors(ReadOnlyCollection<ReportableError> ClientErrors)
      {
         foreach (ReportableError Error in ClientErrors)
         {
            DiscErrors.Add(Error);
         }
      }
      // Static utility methods.

      internal static byte[] Hash(byte[] Input)
      {
         using (HashSHA1 Temp = new HashSHA1())
         {
            Temp.Update(Input,
                            (uint)Input.Length);

            byte[] RetVal = Temp.GetHash();

            // SHA-1 digests are 20 bytes long; any other length throws instead of returning.
            if (RetVal.Length != 20)
            {
               throw new System.ArgumentException("The calculated hash was not the expected size.");
            }

            return RetVal;
         }
      }
      internal static byte[] Hash2(byte[] Input)
      {
         using (HashSHA256 Temp = new HashSHA256())
         {
            Temp.Update(Input,
                            (uint)Input.Length);

            byte[] RetVal = Temp.GetHash();

            // SHA-256 digests are 32 bytes long; any other length throws.
            if (RetVal.Length != 32)
            {
               throw new System.ArgumentException("The calculated hash was not the expected size.");
            }

            return RetVal;
         }
      }
      internal static string Hash1String(byte[] Input)
      {
         // Bytes {0x0A, 0xFF} become "0A-FF" and then "0AFF".
         return System.BitConverter.ToString(Hash(Input)).Replace("-",
                                                                  "");
      }
   }
}
