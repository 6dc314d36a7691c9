/*
 * Muxed IES graphic; it derives from GraphicMuxInfo, so it lacks IESInfo's File Size.
 */
using System.ComponentModel;
using Muxer.ObjectEditorAttributes;

namespace BDEditor.InfoParser
{
    [TypeConverter(typeof(PropertySorter))]
    public class IESMuxInfo:GraphicMuxInfo
    {
    }
}
