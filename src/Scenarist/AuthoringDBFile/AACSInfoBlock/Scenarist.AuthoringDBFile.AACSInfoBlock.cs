/*
 * Holds the AACS section of the authoring database as XML-serializable types. AACSInfoBlockType's
 * constructor fills in default AACS settings, including a two-slot title list whose first entry is
 * 65535. TitleListType.Add appends title IDs without duplicates, and Sort renumbers every entry
 * after the first into a descending run.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.FolderBlock;

namespace Scenarist.AuthoringDBFile.AACSInfoBlock;

public class TitleListType
{
	[XmlElement("TitleInfo")]
	public TitleInfoType[] TitleInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Add(int titleBDID)
	{
		// A null list is treated as empty, so the first Add creates it with a single entry.
		if (TitleInfo == null)
		{
			TitleInfo = new TitleInfoType[0];
		}
		// Entries are compared by TitleBDID only, in a linear scan; an ID already present makes
		// the call a no-op, otherwise the array grows by one.
		for (int i = 0; i < TitleInfo.Length; i++)
		{
			if (TitleInfo[i].TitleBDID == titleBDID)
			{
				return;
			}
		}
		System.Array.Resize(ref TitleInfo, TitleInfo.Length + 1);
		TitleInfo[TitleInfo.Length - 1].TitleBDID = titleBDID;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Sort()
	{
		if (TitleInfo == null)
		{
			return;
		}
		// Entry 0 is skipped by both loops, so it keeps its value, such as the 65535 set by
		// AACSInfoBlockType. The maximum starts at 0, so if every later ID is 0 or below, the run
		// starts at 0 and goes negative.
		int num = 0;
		for (int i = 1; i < TitleInfo.Length; i++)
		{
			if (TitleInfo[i].TitleBDID > num)
			{
				num = TitleInfo[i].TitleBDID;
			}
		}
		// Each later entry becomes max - j + 1 whatever its old position: IDs [65535, 3, 5, 4]
		// give max 5 and become [65535, 5, 4, 3].
		for (int j = 1; j < TitleInfo.Length; j++)
		{
			TitleInfo[j].TitleBDID = num - j + 1;
		}
	}
}
public class ClipListType
{
	[XmlElement("ClipID")]
	public int[] ClipID;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Add(int clipID)
	{
	}
}
public class AACSInfoBlockType
{
	public AACSInfoType AACSInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public AACSInfoBlockType()
	{
		AACSInfo.ContentCertificateList.ContentCertificate = new ContentCertificateType[1];
		AACSInfo.ContentRevocationListFileSize = 1048576;
		AACSInfo.MediaKeyBlockRoFileSize = 1048576;
		AACSInfo.MediaKeyBlockRwFileSize = 1048576;
		AACSInfo.SequenceKeyBlockFileSize = 1048576;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CpsUnitNo = 1;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.UpdateFlag = true;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.TitleList = new TitleListType();
		// Two slots: the first gets 65535, which Sort never changes, and the second is left as
		// created.
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.TitleList.TitleInfo = new TitleInfoType[2];
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.TitleList.TitleInfo[0].TitleBDID = 65535;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.CCIAndOtherInfoType = 257;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.CCIAndOtherInfoVersion = 256;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.CCIAndOtherInfoDataLength = 132;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.EPN = 1;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.CCI = 0;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CPSUnitUsageFile.BasicCCIForAACS.ImageConstraintToken = 1;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.CopyPermissionIndicator = 0;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.EncriptedFlag = true;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.RetentionMoveMode = 1;
		AACSInfo.CPSUnitInfoList.CPSUnitInfo.RetentionState = 7;
		AACSInfo.ContentID = ProtectedStrings.Get(2584);
		AACSInfo.IsCreateManagedCopyManifestFile = true;
	}
}
