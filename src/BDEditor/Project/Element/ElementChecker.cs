/*
 * Classifies an element as language-bearing when its type is one of four clip stream kinds:
 * primary audio, secondary audio, PES or IES.
 */
using System;

namespace BDEditor.Project.Element
{
    public static class ElementChecker
    {
        public static bool HasLanguage(BBElement element)
        {
            if (element.Type == ElementType.ClipPriAudio) return true;
            if (element.Type == ElementType.ClipSecAudio) return true;
            if (element.Type == ElementType.ClipPES) return true;
            if (element.Type == ElementType.ClipIES) return true;

            return false;
        }
    }
}
