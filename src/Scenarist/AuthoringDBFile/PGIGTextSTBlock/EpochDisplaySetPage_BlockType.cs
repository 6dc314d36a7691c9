using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile.PGIGTextSTBlock
{
    /// <summary>
    /// One epoch, display set or page of an IG stream. Each names its parent (IG asset, epoch,
    /// display set) by ParentObjectID; DataType is copied into the scenario cards.
    /// </summary>
    public class IGStructureType
    {
        [XmlAttribute]
        public int ID;
        public int ParentObjectID;
        public int DataType;
    }

    public class IGEpoch_BlockType
    {
        [XmlElement("IGEpoch")]
        public IGStructureType[] IGEpoch;
    }

    public class IGDisplaySet_BlockType
    {
        [XmlElement("IGDisplaySet")]
        public IGStructureType[] IGDisplaySet;
    }

    public class IGPage_BlockType
    {
        [XmlElement("IGPage")]
        public IGStructureType[] IGPage;
    }

    /// <summary>
    /// The PG blocks are kept in the DB; nothing reads their content.
    /// </summary>
    public class PGEpoch_BlockType
    {
    }

    public class PGDisplaySet_BlockType
    {
    }

    public class PGPage_BlockType
    {
    }

    public class EffectSeqType
    {
        [XmlAttribute]
        public int ID;
        public string Name;
        public int ParentObjectID;
        public bool IsVirtual;
    }
}
