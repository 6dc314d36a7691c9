/*
 * Serves as the root object of the Scenarist5 authoring database XML and hands out object IDs. The
 * constructor creates each block of the Disc section plus the folder data editor, leaving Net,
 * DiscProjectInfo and NetProjectInfo unset. IDCount, which XmlSerializer skips, is the counter
 * other code draws IDs from through GetIDCount(true), so an object from ReadFromXML restarts it at
 * 2 rather than past the IDs already in the file. WriteToXML rewrites the output paths of both
 * project infos and then serializes the whole object.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile;
using Scenarist.AuthoringDBFile.AACSInfoBlock;
using Scenarist.AuthoringDBFile.AssetBlock;
using Scenarist.AuthoringDBFile.BDJavaBlock;
using Scenarist.AuthoringDBFile.BDSystemUseInfoBlock;
using Scenarist.AuthoringDBFile.CPCMFBlock;
using Scenarist.AuthoringDBFile.ClipInfoBlock;
using Scenarist.AuthoringDBFile.CmdListBlock;
using Scenarist.AuthoringDBFile.FileRecords;
using Scenarist.AuthoringDBFile.FolderBlock;
using Scenarist.AuthoringDBFile.GPRListBlock;
using Scenarist.AuthoringDBFile.LayoutBlock;
using Scenarist.AuthoringDBFile.PGIGTextSTBlock;
using Scenarist.AuthoringDBFile.PLMarkBlock;
using Scenarist.AuthoringDBFile.PiPMetadataBlock;
using Scenarist.AuthoringDBFile.PlayItemBlock;
using Scenarist.AuthoringDBFile.PlayListBlock;
using Scenarist.AuthoringDBFile.ScenarioInfo;
using Scenarist.AuthoringDBFile.SubPathBlock;
using Scenarist.AuthoringDBFile.SubPlayItemBlock;
using Scenarist.AuthoringDBFile.UOmasktableBlock;
using STM;
using Scenarist5.AuthoringDBFile.IndexBlock;
using Scenarist5.AuthoringDBFile.ProjectInfo;

namespace Scenarist5.AuthoringDBFile;

public class AuthoringDBFile
{
	public Scenarist.AuthoringDBFile.DBFileInfoType DBFileInfo;

	public DiscProjectInfoType DiscProjectInfo;

	public DiscProjectInfoType NetProjectInfo;

	public Folder_BlockType Folder_Block;

	public DiscType Disc;

	public DiscType Net;

	[XmlIgnore]
	public int IDCount;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public AuthoringDBFile()
	{
		DBFileInfo = new Scenarist.AuthoringDBFile.DBFileInfoType();
		// IDs start at 2 and IncIDCount skips 3, so successive GetIDCount(true) calls return 2, 4,
		// 5, 6 and so on.
		IDCount = 2;
		Disc.Asset_Block = new Asset_BlockType();
		Disc.PGIGTextST_Block = new PGIGTextST_BlockType();
		Disc.ClipInfo_Block = new ClipInfo_BlockType();
		Disc.Index_Block = new Index_BlockType();
		Disc.Layout_Block = new Layout_BlockType();
		Disc.ScenarioInfo = new ScenarioInfoType();
		Disc.FileRecords = new FileRecordsType();
		Disc.AACSInfo_Block = new AACSInfoBlockType();
		Disc.CPCMF_Block = new CPCMFBlockType();
		Disc.UO_mask_table_Block = new UO_mask_table_BlockType();
		Disc.CmdList_Block = new CmdList_BlockType();
		Disc.PlayList_Block = new PlayList_BlockType();
		Disc.PlayItem_Block = new PlayItem_BlockType();
		Disc.PL_Mark_Block = new PL_Mark_BlockType();
		Disc.SubPath_Block = new SubPath_BlockType();
		Disc.SubPlayItem_Block = new SubPlayItem_BlockType();
		Disc.BDJava_Block = new BDJavaBlockType();
		Disc.BDSystemUseInfo_Block = new BDSystemUseInfoBlockType();
		Disc.PiPMetadata_Block = new PiPMetadata_BlockType();
		// GPRList_Block gets its default value rather than a new instance, unlike the other
		// blocks.
		Disc.GPRList_Block = default(GPRList_BlockType);
		Folder_Block.DataEditor = new DataEditorType();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetIDCount()
	{
		return IDCount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetIDCount(bool increaseCount)
	{
		// Returns the value from before the increment, so by the time the caller has it the
		// counter has moved past it.
		int iDCount = GetIDCount();
		if (increaseCount)
		{
			IncIDCount();
		}
		return iDCount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void IncIDCount()
	{
		IDCount++;
		// 3 is never handed out: a single call moves the count from 2 straight to 4.
		if (IDCount == 3)
		{
			IDCount++;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void WriteToXML(string fileName, string projectName)
	{
		// Both project infos get paths built from projectName plus fixed suffixes, replacing what
		// they held; this changes the object itself before it is written, and a missing info is
		// skipped.
		if (DiscProjectInfo != null && DiscProjectInfo.ProjectInfo != null)
		{
			DiscProjectInfo.ProjectInfo.OutputPath = projectName + ProtectedStrings.Get(2636);
			DiscProjectInfo.ProjectInfo.EncodePath = projectName + ProtectedStrings.Get(2676);
			DiscProjectInfo.ProjectInfo.DolbyEditingPath = projectName + ProtectedStrings.Get(2716);
		}
		if (NetProjectInfo != null && NetProjectInfo.ProjectInfo != null)
		{
			NetProjectInfo.ProjectInfo.OutputPath = projectName + ProtectedStrings.Get(2636);
			NetProjectInfo.ProjectInfo.EncodePath = projectName + ProtectedStrings.Get(2676);
			NetProjectInfo.ProjectInfo.DolbyEditingPath = projectName + ProtectedStrings.Get(2716);
		}
		XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
		// Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
		// default xsi and xsd namespace declarations to the root element.
		xmlSerializerNamespaces.Add(string.Empty, string.Empty);
		// Serializes this whole object graph through its public fields, except IDCount.
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuthoringDBFile));
		fileName = fileName.Replace(ProtectedStrings.Get(0), ProtectedStrings.Get(1032));
		TextWriter textWriter = new StreamWriter((Stream)Win32File.Create(fileName));
		xmlSerializer.Serialize(textWriter, this, xmlSerializerNamespaces);
		textWriter.Close();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static AuthoringDBFile ReadFromXML(string fileName)
	{
		// Deserialization runs the parameterless constructor first, so fields absent from the file
		// keep the defaults set there, and IDCount is 2.
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuthoringDBFile));
		TextReader textReader = new StreamReader(fileName);
		AuthoringDBFile result = (AuthoringDBFile)xmlSerializer.Deserialize(textReader);
		textReader.Close();
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddDirectory(int insertToDirNumber)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddInDirectory(int fileID, int folderID)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddInDirectory(string fileName, string folderName)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddInDirectory(int fileID, string folderName, string rootFolderName)
	{
	}
}
