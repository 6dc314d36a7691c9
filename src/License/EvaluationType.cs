/*
 * Two evaluation modes: 0 counts trial days, 1 counts runtime minutes.
 */
namespace License
{
    internal enum EvaluationType
    {
        Trial_Days = 0,
        Runtime_Minutes = 1,
    }
}
