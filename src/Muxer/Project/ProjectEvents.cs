/*
 * Log callback signature carrying message id, text, RGB color, bold and always-show flags.
 */
namespace Muxer.Project
{
    public delegate void OnLogOutputEvent(int messageID, string messageString, int colorR, int colorG, int colorB, bool bold, bool showAllways);
}
