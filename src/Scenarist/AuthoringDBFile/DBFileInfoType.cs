/*
 * Carries a DBFileType value, serialized as an XML attribute, defaulting to "md".
 */
using System.Xml.Serialization;

namespace Scenarist.AuthoringDBFile
{
    public class DBFileInfoType
    {
        [XmlAttribute]
        public string DBFileType = "md";
    }
}
