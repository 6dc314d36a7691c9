/*
 * Declares a command whose behaviour comes wholly from HDMVCommand.
 */
namespace Muxer.BdcCompiler
{
    internal class ncStillOn : HDMVCommand
    {

    }
}
