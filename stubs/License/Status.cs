// Stand-in for the licensing library's status call. The library is not part of this source tree and
// cannot be had, so this stand-in answers as a machine that holds no licence: an empty status (no
// licence id). Nothing (argument, file, setting, date or environment variable) changes that answer.
namespace License
{
    public static class Status
    {
        public static string GetLicenseStatus(bool option1, bool option2, bool option3, bool option4)
        {
            return "";
        }
    }
}
