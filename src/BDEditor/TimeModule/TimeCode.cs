/*
 * Hours, minutes, seconds and frame count stored as plain integer fields.
 */
namespace BDEditor.TimeModule
{
    public struct TimeCode
    {
        public int Hours;
        public int Minutes;
        public int Seconds;
        public int Frames;
    }
}
