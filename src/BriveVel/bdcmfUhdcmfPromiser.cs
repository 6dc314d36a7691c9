/*
 * Builds the promise list XML that describes a Blu-ray package and stores it as a new promise
 * file. The Model members at the top give fixed answers (HD content, update number 0, not
 * updatable), and the nested LoggingSystem reports version 0 for every state it is asked about.
 * Create reads those values and writes the XML in a fixed order: header, packageinfo, contentinfo,
 * filesets built from the given playlist nodes, and lastupdate. It then puts a resource prefix
 * line before the indented XML, encodes the text as UTF-8, and wraps the bytes in a
 * BdcmfUhdcmfPromiser inside the target directory. Create must call UpdateVolumeID before it reads
 * the volume name, because the header and contentinfo write out the trimmed label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;


using ObmeLio;
using BlbObjects;



namespace BriveVel
{
  partial class Model
  {
    // A Blu-ray package, BD or UHD, holds HD content.
    internal bool IsHDContent
    {
      // Because this is true, Create writes "HDPackage" as both the header packagetype and the
      // authored contenttype, and picks the HD creator string.
      get { return true; }
    }

    // A package is written here as the original, never as an update of an earlier one, and it is
    // not opened for updates.
    internal int UpdateNumber
    {
      // Create writes this value into both the current and original attributes of updates, so each
      // comes out as "0".
      get { return 0; }
    }

    /// <summary>
    /// Create reads this to choose the isReadonly current attribute; with false it takes the else
    /// branch and writes the second of its two resource strings.
    /// </summary>
    internal bool CanUpdate
    {
      get { return false; }
    }

    // The stream files of the disc, each named after its clip.
    internal VirtualDirectory StreamDirectory
    {
      // The path is absolute and joins the two directory names with slashes, so names A and B give
      // "/A/B".
      get { return Vv.GetDirectoryByPath("/" + Tr.BdmvDirName + "/" + Tr.StreamDirName); }
    }

    // The disc's control files (index and movie objects) stand in its BDMV folder.
    internal VirtualDirectory ControlDirectory
    {
      get { return Vv.GetDirectoryByPath("/" + Tr.BdmvDirName); }
    }

    // Sets the volume identifier from the label, as the package XML shows it.
    internal void UpdateVolumeID()
    {
      // Trimming drops leading and trailing whitespace, so a label of "  DISC  " becomes "DISC".
      // Create calls this before it writes volumename and contents, and both of those read the
      // name set here.
      Vv.Name = LabelText.Trim();
    }

    // The first file data of a package entry is shown as its text.
    internal static string GetStringDataFromBytes(byte[] data)
    {
      // ASCII decoding turns each byte above 0x7F into '?', so the result always has one character
      // per byte. A null array throws, which is why Create checks the data for null before it
      // calls this.
      return System.Text.Encoding.ASCII.GetString(data);
    }

    internal LoggingSystem GetLoggingSystem()
    {
      // Each call returns a new instance that holds only this model, so the repeated calls in
      // Create share no state beyond the model itself.
      return new LoggingSystem(this);
    }

    /// <summary>
    /// The versions the package XML records. A package written here is the original, so the
    /// source as read, the package and each of its files stand at one version, number 0.
    /// </summary>
    internal class LoggingSystem
    {
      internal class VersionState
      {
        internal int ModificationNumber() { return 0; }

        internal int Version() { return 0; }
      }

      /// <summary>
      /// The model whose volume FindNode searches; the other members do not use it.
      /// </summary>
      Model model;

      internal LoggingSystem(Model model)
      {
        this.model = model;
      }

      /// <summary>
      /// Source and destination both report version 0 and modification number 0, so any difference
      /// computed between them is 0.
      /// </summary>
      internal VersionState SourceVersionState() { return new VersionState(); }

      internal VersionState DestinationVersionState() { return new VersionState(); }

      // The node of that name in the named root folder of the model's volume, or null.
      internal VirtualChild FindNode(string directoryName, string name)
      {
        return model.Vv.GetChildByPath("/" + directoryName, name);
      }

      internal ReadOnlyCollection<VersionState> VersionStates(VirtualFile file)
      {
        // The file argument is ignored and the list always has exactly one entry, so [0] and
        // Last() both give the same state, with version 0.
        return new ReadOnlyCollection<VersionState>(new VersionState[] { new VersionState() });
      }
    }

    internal partial class BdcmfUhdcmfPromiser : BdcmfCmfPromiser
    {
      /// <summary>
      /// The name comes from the string resource table, and Create uses it as the name of the
      /// promise file it makes.
      /// </summary>
      internal static string FileName
      {
        get { return Resources.ModelStringResourceManager.GetString("OperationData257"); }
      }

      /// <summary>
      /// proto supplies the label, flags and disc numbers; directory receives the new file; mpls is
      /// scanned for promise files whose targets become fileset entries. The result is the new
      /// promise file, and its data is the serialized XML.
      /// </summary>
      internal static VirtualPromiseFile Create(
                                                            Model proto, 
                                                            VirtualDirectory directory, 
                                                            Collection<VirtualNode> mpls)
      {
        // The xmlns:xsi declaration added just below binds this namespace to the prefix "xsi", so
        // the schema location attribute serializes as xsi:noNamespaceSchemaLocation and not under
        // a generated prefix.
        XNamespace nspace = "http://www.w3.org/2001/XMLSchema-instance";
        //  Create top-level XML object
        XElement top = new XElement("promiselist");
        top.SetAttributeValue(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance");
        top.SetAttributeValue(nspace + "noNamespaceSchemaLocation", "cds_promiser.xsd");
        //  Create header
        XElement header = new XElement("header");
        top.Add(header);
        // This must run before the volumename element is built, because that element reads the
        // name this call sets.
        proto.UpdateVolumeID();
        header.Add(new XElement("version", "2.5"));
        // The conditional follows IsHDContent, which is true, so this writes "HDPackage".
        header.Add(new XElement("packagetype", proto.IsHDContent ? "HDPackage" : "ODPackage"));
        header.Add(new XElement("volumename", proto.Vv.Name));
        header.Add(new XElement("creator", proto.IsHDContent ? "Blu-ray Promise Builder v5.3.0.0" : "BDCMF Promise Builder v5.3.0.0"));
        if (!proto.IsHDContent)
        {
          XElement containsCModularStructure = new XElement("containsCModularStructure");
          containsCModularStructure.SetAttributeValue("enabled", "true");
          containsCModularStructure.SetAttributeValue("scenaristTitleId", "BDCMF_PLAYLIST");
          header.Add(containsCModularStructure);
        }

        XElement packageinfo = new XElement("packageinfo");
        top.Add(packageinfo);

        XElement containerinfo = new XElement("containerinfo");
        containerinfo.SetAttributeValue("version", "1.0");
        containerinfo.SetAttributeValue("authoringFormat", "2.5");
        containerinfo.SetAttributeValue("authoringProfile", "2.5.0");
        packageinfo.Add(containerinfo);

        XElement updates = new XElement("updates");
        // current and original both take UpdateNumber, which is 0, so each attribute is "0".
        updates.SetAttributeValue("current", proto.UpdateNumber.ToString());
        updates.SetAttributeValue("original", proto.UpdateNumber.ToString());
        if (proto.UpdateNumber == 1)
        {
          updates.SetAttributeValue("date", (proto.GetLoggingSystem().DestinationVersionState().ModificationNumber()).ToString());
        }
        else if (proto.UpdateNumber == 2)
        {
          updates.SetAttributeValue("date", (proto.GetLoggingSystem().SourceVersionState().ModificationNumber()).ToString());
          updates.SetAttributeValue("reference", (proto.GetLoggingSystem().DestinationVersionState().ModificationNumber() - proto.GetLoggingSystem().SourceVersionState().ModificationNumber()).ToString());

        }
        packageinfo.Add(updates);

        XElement isReadonly = new XElement("isReadonly");
        // CanUpdate is false, so current takes the else value below.
        if (proto.CanUpdate)
        {
          isReadonly.SetAttributeValue("current", Resources.ModelStringResourceManager.GetString("DataData32296"));
        }
        else
        {
          isReadonly.SetAttributeValue("current", Resources.ModelStringResourceManager.GetString("DataData35048"));
        }
        // inheritedFrom and overrideable share one resource key, so the two attributes always hold
        // the same text.
        isReadonly.SetAttributeValue("inheritedFrom", Resources.ModelStringResourceManager.GetString("XmlData734"));
        isReadonly.SetAttributeValue("overrideable", Resources.ModelStringResourceManager.GetString("XmlData734"));
        packageinfo.Add(isReadonly);

        XElement container = new XElement("container");
        // All four container attributes read the same resource key. The container element is
        // nested inside isReadonly, not directly inside packageinfo.
        container.SetAttributeValue("name", Resources.ModelStringResourceManager.GetString("XmlData2619"));
        container.SetAttributeValue("containerReadonly", Resources.ModelStringResourceManager.GetString("XmlData2619"));
        container.SetAttributeValue("modularStructure", Resources.ModelStringResourceManager.GetString("XmlData2619"));
        container.SetAttributeValue("description", Resources.ModelStringResourceManager.GetString("XmlData2619"));
        isReadonly.Add(container);

        XElement contentinfo = new XElement("contentinfo");
        top.Add(contentinfo);
        // The text of contents is the trimmed label set by UpdateVolumeID, the same value written
        // to volumename.
        XElement contents = new XElement("contents", proto.Vv.Name);
        contentinfo.Add(contents);

        if (!proto.IsHDContent)
        {
          XElement user = new XElement("user");
          user.SetAttributeValue("userlabel", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          user.SetAttributeValue("name", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          contentinfo.Add(user);

          uint nBdmvMbytes = 0;
          uint nBddvdMbytes = 0;
          uint nCpiMbytes = 0;
          uint nUnknownMbytes = 0;
          uint nClpiMbytes = 0;
          uint nMetaMbytes = 0;
          uint nBdmtMbytes = 0;
          uint nMotionThumbnailsMbytes = 0;
          uint nDeletedMbytes = 0;

          foreach (VirtualChild node in proto.StreamDirectory.Children)
          {
            if (node is VirtualFile) //if node is a file
            {
              int ndx = Blb.ParsePrefix((node as VirtualFile).Name);
              if (ndx < 0)
              {
                throw new ArgumentException(Resources.ModelStringResourceManager.GetString("OperationException507"));
              }
              BlbClipInfoFile clipinfo = proto.Content.ClipInfoFiles[ndx];
              if (clipinfo == null)
              {
                throw new ArgumentException(Resources.ModelStringResourceManager.GetString("TestTest239"));
              }
              UInt64 nTicks = 0;
              foreach (BlbClipSequence seq in clipinfo.Sequences())
              {
                nTicks += (seq.LastProgramInfoAddress() - seq.FirstProgramInfoAddress());
              }
              uint nSeconds = (uint)(nTicks / 45045);
              foreach (KeyValuePair<uint, BlbClipStream> stream in clipinfo.StreamInfos())
              {
                switch (stream.Value.GetCoding())
                {
                  case Blb.StreamCoding.Mpeg4:
                    nBdmvMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.HEVC:
                    nBddvdMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.LPCM:
                    nCpiMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.AC3:
                    nUnknownMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.DTS:
                    nClpiMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.DolbyLossless:
                    nMetaMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.DolbyDigitalPlus:
                  case Blb.StreamCoding.DolbyDigitalPlus2:
                    nBdmtMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.DTSHD:
                  case Blb.StreamCoding.DTSHD2:
                    nMotionThumbnailsMbytes += nSeconds;
                    break;
                  case Blb.StreamCoding.DTSHDXLL:
                    nDeletedMbytes += nSeconds;
                    break;
                }
              }
            }
          }
          BdcmfCmfPromiser.AddTimeValue(nBdmvMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("XmlData2779"));
          BdcmfCmfPromiser.AddTimeValue(nBddvdMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("XmlData2789"));
          BdcmfCmfPromiser.AddTimeValue(nCpiMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("DataData35298"));
          BdcmfCmfPromiser.AddTimeValue(nUnknownMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("DataData35308"));
          BdcmfCmfPromiser.AddTimeValue(nClpiMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("TestTest389"));
          BdcmfCmfPromiser.AddTimeValue(nMetaMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("TestTest403"));
          BdcmfCmfPromiser.AddTimeValue(nBdmtMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("TestTest401"));
          BdcmfCmfPromiser.AddTimeValue(nMotionThumbnailsMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("TestTest399"));
          BdcmfCmfPromiser.AddTimeValue(nDeletedMbytes, contentinfo, Resources.ModelStringResourceManager.GetString("TestTest397"));

          XElement scriptSection = new XElement("scriptsection");
          scriptSection.SetAttributeValue("default", Resources.ModelStringResourceManager.GetString("XmlData2610"));
          top.Add(scriptSection);
          XElement scriptSectionEntry = new XElement("scriptentry");
          scriptSectionEntry.SetAttributeValue("vm", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("moi", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("so", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("source", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("filename", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("md5", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("index", Resources.ModelStringResourceManager.GetString("XmlData2619"));
          scriptSectionEntry.SetAttributeValue("active", "true");
          scriptSection.Add(scriptSectionEntry);

          XElement scriptList = new XElement("scriptlist");
          scriptSection.Add(scriptList);
          XElement aacsFiles = new XElement("aacsfiles");
          scriptSection.Add(aacsFiles);
          foreach (VirtualChild node in proto.AacsDirectory.Children)
          {
            VirtualPromiseFile promiseFile = node as VirtualPromiseFile;
            if (promiseFile != null)
            {
              string fileName = promiseFile.Name;
              VirtualFile sourceFile = proto.GetLoggingSystem().FindNode("AACS", fileName) as VirtualFile;
              if (sourceFile == null)
              {
                throw new ArgumentException("Promised file not found in the logging system");
              }
              AacsPromiser aacsPromiser = promiseFile.target as AacsPromiser;
              if (aacsPromiser == null)
              {
                throw new ArgumentException("Promise file has no AACS promiser");
              }
              if ((aacsPromiser.FileName != null) && (proto.GetLoggingSystem().SourceVersionState().Version() < proto.GetLoggingSystem().VersionStates(promiseFile).Last().Version()))
              {
                XElement fileset = new XElement("fileset");
                fileset.SetAttributeValue("set", aacsPromiser.FileName);
                fileset.SetAttributeValue("dvdpath", fileName);
                fileset.SetAttributeValue("size", aacsPromiser.Size.ToString());
                fileset.SetAttributeValue("type", "aacs");
                aacsFiles.Add(fileset);
                XElement versions = new XElement("versions");
                versions.SetAttributeValue("promise", proto.GetLoggingSystem().VersionStates(promiseFile)[0].ModificationNumber());
                versions.SetAttributeValue("source", proto.GetLoggingSystem().VersionStates(sourceFile)[0].ModificationNumber());
                fileset.Add(versions);
                if (aacsPromiser.Offset != 0)
                {
                  versions.SetAttributeValue("offset", aacsPromiser.Offset.ToString());
                }
              }
            }
          }

          XElement navigate = new XElement("navigate");
          scriptSection.Add(navigate);
          navigate.Add(new XElement("scriptcount", "0"));
          Collection<VirtualFile> cv = new Collection<VirtualFile>();
          foreach (VirtualChild node in proto.StreamDirectory.Children)
          {
            if (node is VirtualFile) //if node is a file
            {
              VirtualFile vf = node as VirtualFile;
              int ndx = Blb.ParsePrefix(vf.Name);
              if (ndx < 0)
              {
                throw new ArgumentException(Resources.ModelStringResourceManager.GetString("OperationException507"));
              }
              cv.Add(vf);
            }
          }
          var sortedByModificationNumberNodes = from e in cv orderby (e.Name) select e;
          Collection<VirtualFile> sortedCv = new Collection<VirtualFile>();
          foreach (VirtualFile vf in sortedByModificationNumberNodes)
          {
            sortedCv.Add(vf);
          }

          BdcmfCmfPromiser.SetDataFilesToXml(sortedCv, navigate);
          cv = new Collection<VirtualFile>();
          if (proto.ControlDirectory != null)
          {
            foreach (VirtualChild node in proto.ControlDirectory.Children)
            {
              if (node is VirtualFile) //if node is a file
              {
                cv.Add(node as VirtualFile);
              }
            }
          }
          if (cv.Count != 0)
          {
            var sortedByModificationNumberCtlFiles = from e in cv orderby (e.Name) select e;
            Collection<VirtualFile> sortedCtlFiles = new Collection<VirtualFile>();
            foreach (VirtualFile vf in sortedByModificationNumberCtlFiles)
            {
              sortedCtlFiles.Add(vf);
            }
            XElement scriptImage = new XElement("scriptimage");
            scriptSection.Add(scriptImage);
            BdcmfCmfPromiser.AssignReadOnlyPartitionToXml(sortedCtlFiles, scriptImage);
          }
        }

        // Filesets appear in the same order as the nodes in mpls. Nodes that are not promise
        // files, or whose target is not a BdcmfPromiser with a set name, are skipped without an
        // error.
        XElement filesets = new XElement("filesets");
        top.Add(filesets);
        foreach (VirtualNode node in mpls)
        {
          if (node is VirtualPromiseFile) //if node is a promise file
          {
            BdcmfPromiser promiser = (node as VirtualPromiseFile).target as BdcmfPromiser;
            // The as-cast gives null for a target of any other type, so the null check also
            // filters out promisers of other kinds.
            if ((promiser != null) && (promiser.GetSophiaSetname() != null))
            {
              XElement fileset = new XElement("fileset");
              fileset.SetAttributeValue("set", promiser.GetSophiaSetname());
              fileset.SetAttributeValue("dvdpath", node.Name);
              fileset.SetAttributeValue("size", promiser.GetSophiaSize());
              filesets.Add(fileset);
              // The isFirstOccurrence child is written only when the promiser reports true;
              // otherwise the element is left out entirely.
              if (promiser.IsFirstOccurrence())
              {
                fileset.Add(new XElement("isFirstOccurrence", Resources.ModelStringResourceManager.GetString("DataData32006")));
              }
              XElement firstFileData;
              // When the promiser has first file data, its bytes are decoded as ASCII text. When
              // it has none, a fixed resource string takes their place. In both cases the encoding
              // attribute is set from the same resource.
              if (promiser.GetSophiaFirstFileData() != null)
              {
                firstFileData = new XElement("firstfiledata", Model.GetStringDataFromBytes(promiser.GetSophiaFirstFileData()));
              }
              else
              {
                firstFileData = new XElement("firstfiledata", Resources.ModelStringResourceManager.GetString("DataData35315"));
              }
              firstFileData.SetAttributeValue("encoding", Resources.ModelStringResourceManager.GetString("DataData3062"));
              fileset.Add(firstFileData);
            }
          }
        }

        // lastupdate records the authoring run. Its contenttype repeats the header packagetype, so
        // both come from IsHDContent.
        XElement lastupdate = new XElement("lastupdate");
        top.Add(lastupdate);
        XElement authored = new XElement("authored");
        authored.SetAttributeValue("contenttype", proto.IsHDContent ? "HDPackage" : "ODPackage");
        lastupdate.Add(authored);
        // This is local time. Year, month, day, hour, minute and second go to a resource format
        // string as six integers, so the layout of the written time depends entirely on that
        // string.
        DateTime now = DateTime.Now;
        authored.SetAttributeValue("time", string.Format(Resources.ModelStringResourceManager.GetString("TestTest84"), now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second));
        XElement appinfo = new XElement("appinfo");
        // A null or empty DiscMasterNumber falls back to the literal "FROM BDMV VOLUME", so
        // appinfo always has a name.
        appinfo.SetAttributeValue("name", (string.IsNullOrEmpty(proto.DiscMasterNumber) ? "FROM BDMV VOLUME" : proto.DiscMasterNumber));
        authored.Add(appinfo);
        // appcompany is written only for a non-empty serial number. The appinfo variable is reused
        // for all three elements, and each one is added to authored before the variable is
        // reassigned.
        if (!string.IsNullOrEmpty(proto.DiscSerialNumber))
        {
          appinfo = new XElement("appcompany");
          appinfo.SetAttributeValue("name", proto.DiscSerialNumber);
          authored.Add(appinfo);
        }
        appinfo = new XElement("appprocessor");
        appinfo.SetAttributeValue("name", Resources.ModelStringResourceManager.GetString("DataData3054"));
        // Type.GetTypeFromHandle(typeof(Model).TypeHandle) gives the same type as typeof(Model).
        // The version therefore belongs to the assembly that contains Model, and its four parts
        // are passed to the format string.
        System.Version v = Type.GetTypeFromHandle(typeof(Model).TypeHandle).Assembly.GetName().Version;
        appinfo.SetAttributeValue("version", string.Format(Resources.ModelStringResourceManager.GetString("XmlData107"), v.Major, v.Minor, v.Build, v.Revision));
        authored.Add(appinfo);

        // XElement.ToString writes no XML declaration, and SaveOptions.None indents the output.
        // The resource line and a newline therefore come before the root element in the stored
        // text.
        string s = Resources.ModelStringResourceManager.GetString("XmlData34") + "\n" + top.ToString(SaveOptions.None);
        // GetBytes writes no byte order mark. The byte count can exceed the character count: an
        // "é" in the label takes two bytes, so the length below must come from the array.
        byte[] bytes = new System.Text.UTF8Encoding().GetBytes(s);
        // The new file is named FileName and is created inside directory. Its promiser carries the
        // encoded XML and its byte length.
        return VirtualPromiseFile.CreateIn(
                                                   FileName,
                                                   directory, 
                                                   new BdcmfUhdcmfPromiser(null, bytes, (uint)bytes.Length, false));
      } //End of Create()
    }
  }
}
