/*
 * Log callback carrying a message ID, text, RGB colour, bold flag and showAllways flag.
 */
namespace BDEditor.Events
{
    public delegate void OnLogOutputEvent(int messageID, string messageString, int colorR, int colorG, int colorB, bool bold, bool showAllways);
}
