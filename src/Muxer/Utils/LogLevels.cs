// Log levels as LogWindow reads them: 0 warning, 1 message, 2 correction, 3 error.
namespace Muxer.Project
{
    public static class LogOutputSeverity
    {
        public const int Error = 3;
    }

    public static class LogType
    {
        public const int Error = 3;
    }
}

namespace Muxer.Constants
{
    public static class LogState
    {
        public const int Error = 3;
    }
}
