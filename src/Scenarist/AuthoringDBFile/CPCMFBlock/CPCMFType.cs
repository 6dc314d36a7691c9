/*
 * One XML record of CPCMF settings, with UpdateFlag as an attribute and the rest as elements.
 */
using System.Xml.Serialization;
namespace Scenarist.AuthoringDBFile.CPCMFBlock
{
    //
    // macro Scenarist.Editor.CPCMFBlock.CPCMFType
    //
    public struct CPCMFType
    {
        /// <summary>
        /// true:更新, false:未更新
        /// </summary>
        [XmlAttribute]
        public bool UpdateFlag;
        /// <summary>
        /// コンテンツ証明ファイルバージョン
        /// </summary>
        public string CptblVer;
        public string UniqueID;
        /// <summary>
        /// Mode, flag and region are plain ints with no range checks.
        /// </summary>
        public int CpMode;
        public int BCAFlag;
        public int RegionCode;
    }
}
