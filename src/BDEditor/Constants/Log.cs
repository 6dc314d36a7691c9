/*
 * Four integer log-message category codes, numbered 0 through 3.
 */
namespace BDEditor.Constants
{
    public static class Log
    {
        public const int WARN = 0;
        public const int INFO = 1;
        public const int CORR = 2;
        public const int ERROR = 3;
    }
}
