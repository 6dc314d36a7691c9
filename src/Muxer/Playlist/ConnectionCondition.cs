/*
 * Connection condition codes 1, 5 and 6; each Description repeats its numeric value as text.
 */
using System.ComponentModel;
namespace Muxer.Playlist
{
    public enum ConnectionCondition
    {
        [Description("1")]
        cc1 = 1,
        [Description("5")]
        cc5 = 5,
        [Description("6")]
        cc6 = 6,
    }
}
