/*
 * The root record of an authoring database, with one field per block: assets, subtitles, playlists
 * and play items, clips, index, commands, layout, scenario layout, simulator settings, file
 * records, and protection and certificate blocks among them. As a struct, assigning a DiscType
 * copies every block field, though arrays and class instances inside the blocks stay shared
 * between the copies. PiPMetadata_BlockType is a class, so a default DiscType holds null in
 * PiPMetadata_Block.
 */
namespace Scenarist5.AuthoringDBFile
{
  using System.Windows.Forms;
  using System.Xml.Serialization;
  using Scenarist;
  using Scenarist.AuthoringDBFile.AACSInfoBlock;
  using Scenarist.AuthoringDBFile.AssetBlock;
  using Scenarist.AuthoringDBFile.BDJavaBlock;
  using Scenarist.AuthoringDBFile.BDSystemUseInfoBlock;
  using Scenarist.AuthoringDBFile.ClipInfoBlock;
  using Scenarist.AuthoringDBFile.CmdListBlock;
  using Scenarist.AuthoringDBFile.CPCMFBlock;
  using Scenarist.AuthoringDBFile.DownMixCoefficientBlock;
  using Scenarist.AuthoringDBFile.FileRecords;
  using Scenarist.AuthoringDBFile.GPRListBlock;
  using Scenarist.AuthoringDBFile.LayoutBlock;
  using Scenarist.AuthoringDBFile.PGIGTextSTBlock;
  using Scenarist.AuthoringDBFile.PiPMetadataBlock;
  using Scenarist.AuthoringDBFile.PlayItemBlock;
  using Scenarist.AuthoringDBFile.PlayListBlock;
  using Scenarist.AuthoringDBFile.PLMarkBlock;
  using Scenarist.AuthoringDBFile.ScenarioInfo;
  using Scenarist.AuthoringDBFile.SimulatorInfo;
  using Scenarist.AuthoringDBFile.SKInfo;
  using Scenarist.AuthoringDBFile.SubPathBlock;
  using Scenarist.AuthoringDBFile.SubPlayItemBlock;
  using Scenarist.AuthoringDBFile.UOmasktableBlock;

  public struct DiscType
  {
    /// <summary>
    /// XmlSerializer writes fields in declaration order, so reordering these changes the element
    /// order in saved files.
    /// </summary>
    public Asset_BlockType Asset_Block;
    public PGIGTextST_BlockType PGIGTextST_Block;
    public PlayList_BlockType PlayList_Block;
    public PlayItem_BlockType PlayItem_Block;
    public PL_Mark_BlockType PL_Mark_Block;
    public SubPath_BlockType SubPath_Block;
    public SubPlayItem_BlockType SubPlayItem_Block;
    public ClipInfo_BlockType ClipInfo_Block;
    public DownMixCoefficient_BlockType DownMixCoefficient_Block;
    public UO_mask_table_BlockType UO_mask_table_Block;
    public PiPMetadata_BlockType PiPMetadata_Block;
    public SK_InfoType SK_Info_Block;
    /// <summary>
    /// Index_Block, Certificate_Block and BDCMFInfo_Block name their types in full because no using
    /// here opens those Scenarist5 namespaces.
    /// </summary>
    public Scenarist5.AuthoringDBFile.IndexBlock.Index_BlockType Index_Block;
    public CmdList_BlockType CmdList_Block;
    public GPRList_BlockType GPRList_Block;
    public Layout_BlockType Layout_Block;
    public ScenarioInfoType ScenarioInfo;
    public BDJavaBlockType BDJava_Block;
    public SimulatorInfoType SimulatorInfo;
    public FileRecordsType FileRecords;
    public AACSInfoBlockType AACSInfo_Block;
    public CPCMFBlockType CPCMF_Block;
    public BDSystemUseInfoBlockType BDSystemUseInfo_Block;
    public Scenarist5.AuthoringDBFile.CertificateBlock.CertificateBlockType Certificate_Block;
    public Scenarist5.AuthoringDBFile.BDCMFInfoBlock.BDCMFInfoBlockType BDCMFInfo_Block;
  }
}
