/*
 * Callback signatures for abort checks, log output, message pumping, progress and status text; the
 * ref bool lets a handler change abortFlag in the caller's variable.
 */
namespace STM.Events
{
    public delegate void OnAbort(ref bool abortFlag);

    public delegate void OnAddLog(int messageID, string logMessage, int colorValueR, int colorValueG, int colorValueB, bool isBold);

    public delegate void OnProcessMessagesEvent();

    public delegate void OnProgressEvent(int progressValue, int maxProgressValue, ref bool abortFlag);

    public delegate void OnStatusBarOutput(string statusString);
}
