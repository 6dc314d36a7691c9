/*
 * Forwards progress values to a WinForms ProgressBar and, on every call, hands back an abort
 * request read through a pointer to a caller-owned bool; both OnProgress overloads behave the same
 * and ignore the ErrorWarningList.
 */
using System.Windows.Forms;
using STM.Utils;
using STM.Events;
using Muxer.Mom;
using STM.Constants;

namespace STM.Events
{
    public class MOMProgressCallBack
    {
        private ProgressBar m_pb;
        /// <summary>
        /// The bool this points to must stay pinned and alive for as long as OnProgress can be
        /// called.
        /// </summary>
        private unsafe bool* m_abortFlag;
        public unsafe MOMProgressCallBack(ProgressBar progressBar, bool* abortFlag)
        {
            m_pb = progressBar;
            m_abortFlag = abortFlag;
        }

        public unsafe void OnProgress(int value, out bool abort, ErrorWarningList ewl)
        {
            m_pb.Value = value;
            abort = *m_abortFlag;
        }
        public unsafe void OnProgress(int value, out bool abort)
        {
            m_pb.Value = value;
            abort = *m_abortFlag;
        }
    }
}
