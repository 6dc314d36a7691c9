/*
 * Pairs a label name with the ID of a command.
 */
using System;
namespace Scenarist.AuthoringDBFile.CmdListBlock
{
    //
    // hand made
    // macro Scenarist.Editor.CmdListBlock.LabelType
    //
    public struct LabelType
    {
        public String Name;
        public Int32 CommandID;
    }
}
