using System.ComponentModel;

namespace BDEditor.Project.Index
{
    /// <summary>
    /// Movie Object or Bytecode Interpreter type
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Starts at 1; the default value zero is not a named member.
        /// </summary>
        [Description("1 - Movie Object")]
        MovieObject = 1,

        [Description("2 - Java Object")]
        JavaObject = 2
    }
}
