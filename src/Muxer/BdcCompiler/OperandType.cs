/*
 * Four operand kinds with fixed codes 0 to 3, where code 0 is named reserved.
 */
namespace Muxer.BdcCompiler
{
    internal enum OperandType
    {
        reserved = 0,
        Immediate = 1,
        GPR = 2,
        PSR = 3,
    }
}
