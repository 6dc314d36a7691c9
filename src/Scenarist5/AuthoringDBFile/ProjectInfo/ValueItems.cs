using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using Scenarist.AuthoringDBFile.IndexBlock;
using Scenarist.AuthoringDBFile.PlayListBlock;
using Scenarist.AuthoringDBFile.ProjectInfo;

namespace Scenarist5.AuthoringDBFile.ProjectInfo
{
	#region Project Information
	/// <summary>
	/// 프로젝트 정보
	/// </summary>
	public class ProjectInfoType
	{
		/// <summary>
		/// 프로젝트 ID
		/// </summary>
		[XmlAttribute]
		public int ID;

		/// <summary>
		/// 프로젝트 GUID
		/// </summary>
		[XmlAttribute]
		public Guid ProjectID;

		/// <summary>
		/// 프로젝트 장비 버전
		/// </summary>
		[XmlAttribute]
		public string Version;

		/// <summary>
		/// 프로젝트 버전
		/// </summary>
		public string ApplicationVersion;

		/// <summary>
		/// 프로젝트 반소트 버전
		/// </summary>
		public string BDROMVersion;

		/// <summary>
		/// 프로젝트 이름
		/// </summary>
		public string ProjectName;

		/// <summary>
		/// 디스크의 타이틀 이름
		/// </summary>
		public string DiscTitleName;

		/// <summary>
		/// 배급 및 판매 회사
		/// </summary>
		public string ContentsOwner;

		/// <summary>
		/// 디스크 번호
		/// </summary>
		public string DiscNumber;

		/// <summary>
		/// 제조 회사
		/// </summary>
		public string ManufacturerName;

		/// <summary>
		/// 오서아 이름
		/// </summary>
		public string AuthorName;

		/// <summary>
		/// Path of BDAV files
		/// </summary>
		public string OutputPath;
		public string EncodePath;
		public string DolbyEditingPath;
		public string SimulatePath;

		/// <summary>
		/// 기관 ID
		/// </summary>
		public string OrganizationID;

		/// <summary>
		/// 디스크 ID
		/// </summary>
		public string DiscID;

		/// <summary>
		/// IG Gaphic Parameter 정보
		/// </summary>
		public GraphParamInfoType IgGraphParamInfo;
		
		/// <summary>
		/// PG Graphic Parameter 정보
		/// </summary>
		public GraphParamInfoType PgGraphParamInfo;
		
		/// <summary>
		/// Text STParameter 정보
		/// </summary>
		public TextGraphParamInfoType TextSTGraphParamInfo;

		/// <summary>
		/// 언어코드
		/// </summary>
		public string LanguageCode;

		/// <summary>
		/// IG 버퍼 크기 자동 업데이트 여부
		/// </summary>
		public bool IsAutoUpdateIGBufferSize;

		/// <summary>
		/// PG 버퍼 크기 자동 업데이트 여부
		/// </summary>
		public bool IsAutoUpdatePGBufferSize;

		/// <summary>
		/// Parameter for supporting late version
		/// </summary>
		public string BaseDiscVersion;

		/// <summary>
		/// 생성자
		/// </summary>
		public ProjectInfoType()
		{
		}

		#region 체크 : 2012.04.02 v2.73
		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="project">Project 정보 </param>
		/// <param name="ID"></param>
		/// <param name="deleteSimulatePath"></param>
		public ProjectInfoType(Scenarist.AuthoringDBFile.ProjectInfo.ProjectInfoType project, int ID, Guid guid, bool deleteSimulatePath)
		{
			// The ID is supplied by the caller and is not copied from the source project, so the
			// converted project can be given a fresh identity in the target database.
			this.ID = ID;

			this.ProjectID = guid;
			// Version and ApplicationVersion come from the running application, not from the
			// source project, so the converted file records the version that wrote it.
			this.Version = MainWindow.MainWindow.ProjectVersion;
			this.ApplicationVersion = MainWindow.MainWindow.ProjectApplicationVersion;

			this.BDROMVersion = project.BDROMVersion;

			this.ProjectName = project.ProjectName;
			this.DiscTitleName = project.DiscTitleName;
			this.ContentsOwner = project.ContentsOwner;
			this.DiscNumber = project.DiscNumber;
			this.ManufacturerName = project.ManufacturerName;
			this.AuthorName = project.AuthorName;
			this.OutputPath = project.OutputPath;
			this.EncodePath = project.EncodePath;
			// When deleteSimulatePath is true the simulation path is dropped, so the converted
			// project carries no simulation output location from the source.
			if (deleteSimulatePath)
			{
				this.SimulatePath = null;
			}
			else
			{
				this.SimulatePath = project.SimulatePath;
			}

			this.OrganizationID = project.OrganizationID;
			this.DiscID = project.DiscID;
			// IgGraphParamInfo, PgGraphParamInfo and TextSTGraphParamInfo are never assigned in
			// this class, so field-by-field copying only works if GraphParamInfoType and
			// TextGraphParamInfoType are value types; if they were classes these lines would throw
			// on a null field.
			this.IgGraphParamInfo.HorizontalSize = project.IgGraphParamInfo.HorizontalSize;
			this.IgGraphParamInfo.ProgressiveInterlace = project.IgGraphParamInfo.ProgressiveInterlace;
			this.IgGraphParamInfo.VerticalSize = project.IgGraphParamInfo.VerticalSize;
			this.IgGraphParamInfo.VideoFrameRate = project.IgGraphParamInfo.VideoFrameRate;
			this.PgGraphParamInfo.HorizontalSize = project.PgGraphParamInfo.HorizontalSize;
			this.PgGraphParamInfo.ProgressiveInterlace = project.PgGraphParamInfo.ProgressiveInterlace;
			this.PgGraphParamInfo.VerticalSize = project.PgGraphParamInfo.VerticalSize;
			this.PgGraphParamInfo.VideoFrameRate = project.PgGraphParamInfo.VideoFrameRate;

			this.TextSTGraphParamInfo.HorizontalSize = project.TextSTGraphParamInfo.HorizontalSize;
			this.TextSTGraphParamInfo.VerticalSize = project.TextSTGraphParamInfo.VerticalSize;
			this.TextSTGraphParamInfo.VideoFrameRate = project.TextSTGraphParamInfo.VideoFrameRate;
			this.TextSTGraphParamInfo.ProgressiveInterlace = project.TextSTGraphParamInfo.ProgressiveInterlace;
			this.TextSTGraphParamInfo.TextSTCharactorCode = project.TextSTGraphParamInfo.TextSTCharactorCode;

			this.LanguageCode = project.LanguageCode;
			this.IsAutoUpdateIGBufferSize = project.IsAutoUpdateIGBufferSize;
			this.IsAutoUpdatePGBufferSize = project.IsAutoUpdatePGBufferSize;
			// BaseDiscVersion is set to the running application's project version, the same value
			// as Version, rather than taken from the source project.
			this.BaseDiscVersion = MainWindow.MainWindow.ProjectVersion;
		}
		#endregion
	}

	#endregion
}

namespace Scenarist5.AuthoringDBFile.IndexBlock
{
	#region Index.bdmv
	/// <summary>
	/// Index.bdmv 정보
	/// </summary>
	public class IndexBDMVType
	{
		/// <summary>
		/// Index.bdmv ID
		/// </summary>
		[XmlAttribute]
		public int ID;

		/// <summary>
		/// Index.bdmv GUID
		/// </summary>
		[XmlAttribute]
		public Guid GUID;

		/// <summary>
		/// Index.bdmv Update flag
		/// </summary>
		[XmlAttribute]
		public bool UpdateFlag;

		/// <summary>
		/// Index.bdmv name
		/// </summary>
		public string Name;

		/// <summary>
		/// 시작 Playback ID
		/// </summary>
		public int FirstPlaybackIDRef;

		/// <summary>
		/// Top Menu ID
		/// </summary>
		public int TopmenuIDRef;

		/// <summary>
		/// TitleID 목록
		/// </summary>
		public TitleIDListType TitleIDList;

		/// <summary>
		/// 콘텐츠 프로바이더 사용자 데이터
		/// </summary>
		public string ContentProviderUserData;

		/// <summary>
		/// 생성자
		/// </summary>
		public IndexBDMVType()
		{
		}
	}

	/// <summary>
	/// Index 정보
	/// </summary>
	public class IndexBDMV_BlockType
	{
		/// <summary>
		/// Index 정보
		/// </summary>
		public IndexBDMVType IndexBDMV;

		/// <summary>
		/// 생성자
		/// </summary>
		public IndexBDMV_BlockType()
		{
		}

		/// <summary>
		/// 생성자
		/// <param name="Title_Block">타이틀 정보</param>
		/// <param name="project">프로젝트 정보</param>
		/// <param name="firstPlayID">First Play Mobuj Object ID</param>
		/// <param name="topMenuID">Top Menu Movie Object ID</param>
		/// </summary>
		public IndexBDMV_BlockType(Scenarist.AuthoringDBFile.IndexBlock.Title_BlockType Title_Block, AuthoringDBFile project, int firstPlayID, int topMenuID)
		{
			// Each generated block takes its ID from project.GetIDCount(true), so building blocks
			// in a different order changes which block gets which ID.
			this.IndexBDMV = new IndexBDMVType();
			this.IndexBDMV.ID = project.GetIDCount(true);
			this.IndexBDMV.GUID = Guid.NewGuid();
			this.IndexBDMV.Name = "Index.bdmv";
            this.IndexBDMV.FirstPlaybackIDRef = firstPlayID;
			this.IndexBDMV.TopmenuIDRef = topMenuID;
			// This user data value is kept only when Title_Block or its Title array is null;
			// otherwise it is replaced by 32 NUL characters further down.
			this.IndexBDMV.ContentProviderUserData = "InfoModel=Ver5.0";

						// A null title block or title array returns early, leaving TitleIDList
						// untouched and the "InfoModel=Ver5.0" user data in place.
						if (Title_Block == null)
				return;

			if (Title_Block.Title == null)
				return;

			if (Title_Block.Title.Length > 0)
			{

				// TitleIDList is written to without being created here, so it must be a value type
				// or already initialised; the IDs keep the order of Title_Block.Title.
				this.IndexBDMV.TitleIDList.TitleIDRef = new int[Title_Block.Title.Length];

				for (int i = 0; i < Title_Block.Title.Length; i++)
				{
					this.IndexBDMV.TitleIDList.TitleIDRef[i] = Title_Block.Title[i].ID;
				}
			}

			// After a title block is present, the user data becomes exactly 32 NUL characters; an
			// empty Title array still reaches this point and gets them.
			this.IndexBDMV.ContentProviderUserData = "";
			for (int i = 0; i < 32; i++)
			{
				this.IndexBDMV.ContentProviderUserData = this.IndexBDMV.ContentProviderUserData + "\0";
			}
		}
	}

	/// <summary>
	/// First playback 정보
	/// </summary>
	public class FirstPlayback_BlockType
	{
		/// <summary>
		/// First playback 정보
		/// </summary>
		public FirstPlaybackType FirstPlayback;

		/// <summary>
		/// 생성자
		/// </summary>
		public FirstPlayback_BlockType()
		{
		}
	}

	/// <summary>
	/// Top menu 정보
	/// </summary>
	public class TopMenu_BlockType
	{
		/// <summary>
		/// Top menu 정보
		/// </summary>
		public TopMenuType TopMenu;

		/// <summary>
		/// 생성자
		/// </summary>
		public TopMenu_BlockType()
		{
		}
	}
	#endregion

	#region MovieObject.bdmv
	/// <summary>
	/// MovieObject.bdmv 정보
	/// </summary>
	public class MovieObjectBDMVType
	{
		/// <summary>
		/// MovieObject.bdmv ID
		/// </summary>
		[XmlAttribute]
		public int ID;

		/// <summary>
		/// MovieObject.bdmv GUID
		/// </summary>
		[XmlAttribute]
		public Guid GUID;

		/// <summary>
		/// MovieObject.bdmv Update flag
		/// </summary>
		[XmlAttribute]
		public bool UpdateFlag;

		/// <summary>
		/// MovieObject.bdmv name
		/// </summary>
		public string Name;

		/// <summary>
		/// MovieObjectID 목록
		/// </summary>
		public MovieObjectIDListType MovieObjectIDList;

		/// <summary>
		/// 생성자
		/// </summary>
		public MovieObjectBDMVType()
		{
		}
	}

	/// <summary>
	/// MovieObject 정보
	/// </summary>
	public class MovieObjectBDMV_BlockType
	{
		/// <summary>
		/// MovieObject 정보
		/// </summary>
		public MovieObjectBDMVType MovieObjectBDMV;

		/// <summary>
		/// 생성자
		/// </summary>
		public MovieObjectBDMV_BlockType()
		{
		}

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="MovieObject_Block">무비 오브젝트 정보</param>
		/// <param name="project">프로젝트 정보</param>
		public MovieObjectBDMV_BlockType(Scenarist.AuthoringDBFile.IndexBlock.MovieObject_BlockType MovieObject_Block, AuthoringDBFile project)
		{
			this.MovieObjectBDMV = new MovieObjectBDMVType();
			// The ID comes from the project's shared counter, the same one the Index.bdmv block
			// and the BD-CMF block draw from.
			this.MovieObjectBDMV.ID = project.GetIDCount(true);
			this.MovieObjectBDMV.GUID = Guid.NewGuid();
			this.MovieObjectBDMV.Name = "MovieObject.bdmv";

			// A null block or MovieObject array returns early and leaves MovieObjectIDList unset;
			// an empty array yields an empty reference list.
			if (MovieObject_Block == null)
				return;

			if (MovieObject_Block.MovieObject == null)
				return;

			this.MovieObjectBDMV.MovieObjectIDList.MovieObjectIDRef = new int[MovieObject_Block.MovieObject.Length];

			for (int i = 0; i < MovieObject_Block.MovieObject.Length; i++)
			{
				// The reference list keeps the same order as MovieObject_Block.MovieObject, one ID
				// per movie object.
				this.MovieObjectBDMV.MovieObjectIDList.MovieObjectIDRef[i] = MovieObject_Block.MovieObject[i].ID;
			}
		}
	}
	#endregion

	#region IIndex.xml
	/// <summary>
	/// IIndex.xml 정보
	/// </summary>
	public class Index_BlockType
	{
		/// <summary>
		/// Index.bdmv 정보
		/// </summary>
		public IndexBDMV_BlockType IndexBDMV_Block;

		/// <summary>
		/// First playback 정보
		/// </summary>
		public FirstPlayback_BlockType FirstPlayback_Block;

		/// <summary>
		/// Top menu 정보
		/// </summary>
		public TopMenu_BlockType TopMenu_Block;

		/// <summary>
		/// 타이틀 정보
		/// </summary>
		public Scenarist.AuthoringDBFile.IndexBlock.Title_BlockType Title_Block;

		/// <summary>
		/// MovieObject.bdmv 정보
		/// </summary>
		public MovieObjectBDMV_BlockType MovieObjectBDMV_Block;
			
		/// <summary>
		/// MovieObject 정보
		/// </summary>
		public Scenarist.AuthoringDBFile.IndexBlock.MovieObject_BlockType MovieObject_Block;

		/// <summary>
		/// 생성자
		/// </summary>
		public Index_BlockType()
		{
			// The parameterless constructor creates every sub-block, so a freshly built index
			// never holds a null block, though the blocks' own contents stay empty.
			this.IndexBDMV_Block = new IndexBDMV_BlockType();
			this.FirstPlayback_Block = new FirstPlayback_BlockType();
			this.TopMenu_Block = new TopMenu_BlockType();
			this.Title_Block = new Scenarist.AuthoringDBFile.IndexBlock.Title_BlockType();
			this.MovieObjectBDMV_Block = new MovieObjectBDMV_BlockType();
			this.MovieObject_Block = new Scenarist.AuthoringDBFile.IndexBlock.MovieObject_BlockType();
		}

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="index">인덱스 정보</param>
		/// <param name="project">프로젝트 정보</param>
		public Index_BlockType(Scenarist.AuthoringDBFile.IndexBlock.Index_BlockType index, AuthoringDBFile project)
		{
			
		}
	}
	#endregion
}

namespace Scenarist5.AuthoringDBFile.CertificateBlock
{
	#region Index.bdmv에서 참조하는 Certificate
	/// <summary>
	/// Certificate 정보
	/// </summary>
	public class CertificateType
	{
		/// <summary>
		/// Certificate ID
		/// </summary>
		[XmlAttribute]
		public int ID;

		/// <summary>
		/// Certificate GUID
		/// </summary>
		[XmlAttribute]
		public Guid GUID;

		/// <summary>
		/// UpdateFlag
		/// </summary>
		[XmlAttribute]
		public bool UpdateFlag;

		/// <summary>
		/// EncodeType - RSA 1.5 만 사용함
		/// </summary>
		[XmlAttribute]
		public int EncodeType;
		public string FilePath;
		public string Name;
		public string FileSize;
		public string FileTime;

		/// <summary>
		/// 생성자
		/// </summary>
		public CertificateType()
		{
		}
	}

	/// <summary>
	/// Certificate 정보
	/// </summary>
	public class CertificateBlockType
	{
		/// <summary>
		/// Certificate 정보
		/// </summary>
		[XmlElement("Certificate")]
		public CertificateType[] Certificate;

		/// <summary>
		/// 생성자
		/// </summary>
		public CertificateBlockType()
		{
		}

		/// <summary>
		/// 파일 이름 체크
		/// </summary>
		/// <param name="name">파일 이름</param>
		/// <returns>체크 여부</returns>
		private bool existFile(string name)
		{
			// Returns false for a null or empty certificate list; otherwise it compares names
			// exactly and case-sensitively, and the first match wins.
			if (this.Certificate == null)
				return false;

			if (this.Certificate.Length == 0)
				return false;

			for (int i = 0; i < this.Certificate.Length; i++)
			{
				// A certificate entry that is itself null would throw here, so the array must not
				// contain null slots.
				if (name == this.Certificate[i].Name)
					return true;
			}

			return false;
		}
	}
	#endregion
}

namespace Scenarist5.AuthoringDBFile.BDCMFInfoBlock
{
	#region BD-CMF
	/// <summary>
	/// BD-CMF 정보
	/// </summary>
	public class PackageInfType
	{
		/// <summary>
		/// 생성자
		/// </summary>
		public PackageInfType()
		{
		}
	}

	/// <summary>
	/// BD-CMF 분배 정보
	/// </summary>
	public class DistributionInfType
	{
		/// <summary>
		/// 생성자
		/// </summary>
		public DistributionInfType()
		{
		}
	}

	/// <summary>
	/// BD-CMF 정보
	/// </summary>
	public class BDCMFInfoType
	{
		/// <summary>
		/// BD_CMF ID
		/// </summary>
		[XmlAttribute]
		public int ID;

		/// <summary>
		/// BD_CMF GUID
		/// </summary>
		[XmlAttribute]
		public Guid GUID;

		/// <summary>
		/// BD_CMF Update flag
		/// </summary>
		[XmlAttribute]
		public bool UpdateFlag;

		/// <summary>
		/// BDCMF name
		/// </summary>
		public string Name;

		/// <summary>
		/// 정보
		/// </summary>
		public GeneralType1 General;

		/// <summary>
		/// 디스크 인포메이션
		/// </summary>
		public DiscInfoType1 DiscInfo;

		/// <summary>
		/// 타이틀 인포메이션
		/// </summary>
		public TitleInfoType1 TitleInfo;

		/// <summary>
		/// 컨텐츠 프로텍션 정보
		/// </summary>
		public ContentProtectionType1 ContentProtection;

		/// <summary>
		/// 프로세스 히스토리
		/// </summary>
		public ProcessHistoryType1 ProcessHistory;

		/// <summary>
		/// 생성자
		/// </summary>
		public BDCMFInfoType()
		{
		}

		/// <summary>
		/// 기본 생성자
		/// </summary>
		/// <param name="project">기본 정보</param>
		public BDCMFInfoType(AuthoringDBFile project)
		{
			// The BD-CMF block draws its ID from the same project counter as the other generated
			// blocks.
			this.ID = project.GetIDCount(true);
			this.GUID = Guid.NewGuid();
			this.Name = "BD-CMF";

			// General, DiscInfo, TitleInfo and ContentProtection are written to without being
			// created, so these assignments depend on those members being value types.
			this.General.CMFType = "MediaKey";
			
			// 디스크인포메이션
			this.DiscInfo.DiscType.DiscSize = 12;

			// 디스크셋팅의 기본
			this.DiscInfo.BDInfo.Density = 25;
			// These are fixed default values for a new project; nothing in this constructor
			// derives them from the project.
			this.DiscInfo.BDInfo.BCAInfo.BDI = 1;
			this.DiscInfo.BDInfo.BCAInfo.PMSN = 2;
			this.DiscInfo.BDInfo.BCAInfo.BCAIDSN = 2;
			this.DiscInfo.BDInfo.BCAInfo.BCAIDUD = 2;

			// 타이틀 인포메이션
			this.TitleInfo.ContentInfo.BDLive = 1;
			this.TitleInfo.Region.A = 2;
			this.TitleInfo.Region.B = 2;
			this.TitleInfo.Region.C = 2;

			this.ContentProtection.Option.SRMDTCP = 1;
			this.ContentProtection.Option.SRMHDCP = 1;
		}
	}

	/// <summary>
	/// BD-CMF.bdmv 정보
	/// </summary>
	public class BDCMFInfoBlockType
	{
		/// <summary>
		/// BD-CMF 정보
		/// </summary>
		public BDCMFInfoType BDCMFInfo;

		/// <summary>
		/// 생성자
		/// </summary>
		public BDCMFInfoBlockType()
		{
			
		}

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="project">프로젝트 정보</param>
		public BDCMFInfoBlockType(AuthoringDBFile project)
		{
			// BD-CMF information is built only by this constructor; the parameterless constructor
			// leaves BDCMFInfo null.
			this.BDCMFInfo = new BDCMFInfoType(project);
		}
	}
	#endregion
}
