/*
 * Base for files tied to a language, adding a free-form language string to BBFile.
 */
using Muxer.ObjectEditorAttributes;
using System;
using System.ComponentModel;

namespace BDEditor.Project.Data
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class LangFile : BBFile
    {
        public string Language;
    }
}
