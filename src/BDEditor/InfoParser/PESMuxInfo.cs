using System.ComponentModel;
using BDEditor.Properties;

namespace BDEditor.InfoParser
{
    /// <summary>
    /// PES graphic stream after muxing; adds nothing to GraphicMuxInfo.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class PESMuxInfo:GraphicMuxInfo
    {
    }


}
