using System;

namespace Muxer.Utils
{
    /// <summary>
    /// Base of the tool's own errors, so callers can catch every format error with one handler.
    /// </summary>
    class MuxException : Exception
    {
        public MuxException(string message)
            : base(message)
        {
        }
    }

    class MuiException : MuxException
    {   // thrown with errors processed Mui or Xui
        public MuiException(string message)
            : base(message)
        {
        }
    }

    class XuiException : MuxException
    {   // thrown with errors processed Mui or Xui
        public XuiException(string message)
            : base(message)
        {
        }
    }

    class MomException : MuxException
    {   // thrown with errors processed Mom
        public MomException(string message)
            : base(message)
        {
        }
    }

    class VesException : MuxException
    {   // thrown with errors processed Ves
        public VesException(string message)
            : base(message)
        {
        }
    }
}
