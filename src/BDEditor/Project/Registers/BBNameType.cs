/*
 * Serializable name kinds: register, number value, title, play item, playlist, movie object.
 */
using System;

namespace BDEditor.Project.Registers
{
    [Serializable]
    public enum BBNameType
    {
        Register,
        NumberValue,
        Title,
        PlayItem,
        PlayList,
        MovieObject
    }
}
