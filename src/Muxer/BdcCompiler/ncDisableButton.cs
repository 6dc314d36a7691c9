/*
 * Command type with no members of its own; HDMVCommand supplies all its behaviour.
 */
namespace Muxer.BdcCompiler
{
    class ncDisableButton : HDMVCommand
    {
    }
}
