/*
 * Carries problems and progress to callers. ReportableError holds a warning or error message, and
 * ReportableException holds a thrown message with or without an inner exception; both take up to
 * three optional text parameters that stay null when not given. ReportableProgress forwards a
 * running amount to a Bdcmf.ExportProgress callback only at fixed steps and remembers a
 * cancellation once the callback returns false.
 */
using System;

namespace BriveVel
{
    public class ReportableError
    {
        internal enum Severity { Warning, Error };
        internal Severity Level { get; private set; }

        /// <summary>
        /// Severity is internal, so this property is the public way to tell the two levels apart.
        /// </summary>
        public bool IsWarning { get { return Level == Severity.Warning; } }
        public string Message { get; private set; }

        public string Parameter1 { get; private set; }
        public string Parameter2 { get; private set; }
        public string Parameter3 { get; private set; }

        internal ReportableError(Severity severity,
                                 string description,
                                 string parameter1 = null,
                                 string parameter2 = null,
                                 string parameter3 = null)
        {
            Level = severity;
            Message = description;

            Parameter1 = parameter1;
            Parameter2 = parameter2;
            Parameter3 = parameter3;
        }
    }

    [Serializable]
    public class ReportableException : Exception
    {
        public string Parameter1 { get; private set; }
        public string Parameter2 { get; private set; }
        public string Parameter3 { get; private set; }

        internal ReportableException(string message,
                                     string parameter1 = null,
                                     string parameter2 = null,
                                     string parameter3 = null)
            : base(message)
        {
            Parameter1 = parameter1;
            Parameter2 = parameter2;
            Parameter3 = parameter3;
        }
        internal ReportableException(string message,
                                     Exception inner,
                                     string parameter1 = null,
                                     string parameter2 = null,
                                     string parameter3 = null)
            : base(message, inner)
        {
            Parameter1 = parameter1;
            Parameter2 = parameter2;
            Parameter3 = parameter3;
        }
    }

    internal class ReportableProgress
    {
        Bdcmf.ExportProgress _progress;
        double _current;
        double _reported;
        double _step;
        bool _cancelled;

        internal double Total { get; private set; }

        internal double Current
        {
            get { return _current; }
            set
            {
                _current = value;
                // _reported moves up by one step per report rather than to _current, so after a
                // big jump later sets keep reporting. With step 5, setting 12 reports and moves
                // _reported to 5, and then setting 13 reports again and moves it to 10.
                if (_current < _reported + _step) { return; }
                _reported += _step;
                // Once the callback returns false the flag stays set, since nothing resets it;
                // callers learn of it only by polling Cancelled().
                if (!_progress(_current / Total)) { _cancelled = true; }
            }
        }

        internal bool Cancelled() { return _cancelled; }

        internal ReportableProgress(double total, Bdcmf.ExportProgress progress)
        {
            _progress = progress;
            _current = 0;
            _reported = 0;
            // The step is total * 100 / 24576, rounded: a total of 245760 gives 1000. A total of
            // 122 or less rounds to 0, so every set reports and _reported never advances.
            _step = Math.Round(total / 2048 / 12 * 100);
            _cancelled = false;
            Total = total;
        }
    }
}
