/*
 * Lists SubPath ID references, each serialized as a repeated SubPath_id_ref XML element.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Scenarist.AuthoringDBFile.PLMarkBlock;
 
namespace Scenarist.AuthoringDBFile.PlayListBlock
{
    public class SubPathIDListType
    {
        [XmlElement("SubPath_id_ref")] public Int32 [] SubPath_id_ref;
    }
}
