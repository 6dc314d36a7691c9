/*
 * Describes one still image, with defaults set by both constructors and a GetCopy that clones it.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class StillImageAsset
	{
		[XmlAttribute]
		public int ID;
		[XmlAttribute]
		public int EncodeType;
		public string FilePath;
		public string Name;
		public int ParentFolderID;
		public bool IsVirtual;
		public uint FileSize;
		public string FileTime;
		public int ImageWidth;
		public int ImageHeight;
		public string Hash;
		public OdsInfoType OdsInfo;
		[XmlIgnore]
		public int ObjectID;
		[XmlIgnore]
		public string MenuPNGFileName;
		/// <summary>
		/// XmlSerializer uses this parameterless constructor; both constructors set the same
		/// EncodeType, ParentFolderID and empty Hash defaults.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StillImageAsset()
		{
			this.EncodeType = 13;
			this.ParentFolderID = -10;
			this.Hash = "";
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StillImageAsset(int ID)
		{
			this.EncodeType = 13;
			this.ParentFolderID = -10;
			this.ID = ID;
			this.Hash = "";
		}
		/// <summary>
		/// MemberwiseClone shares every reference field with the original, so OdsInfo is rebuilt
		/// from its three fields to give the copy its own object. The rebuilt object is always a
		/// plain OdsInfoType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StillImageAsset GetCopy()
		{
			StillImageAsset stillImageAsset = (StillImageAsset)base.MemberwiseClone();
			if (stillImageAsset.OdsInfo != null)
			{
				stillImageAsset.OdsInfo = new OdsInfoType();
				stillImageAsset.OdsInfo.DataOffset = this.OdsInfo.DataOffset;
				stillImageAsset.OdsInfo.DataLength = this.OdsInfo.DataLength;
				stillImageAsset.OdsInfo.OrigImageID = this.OdsInfo.OrigImageID;
			}
			return stillImageAsset;
		}
	}
}
