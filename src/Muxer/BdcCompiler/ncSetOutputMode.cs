/*
 * Compiles a one-argument output-mode command. It first checks the argument count against the
 * count stored for this command code, then accepts either a general purpose register or a literal
 * 0 or 1, and rejects player status registers. A register is stored as its number in destination.
 * A literal is stored as its value, and bit 23 of operationCode is set so the two forms can be
 * told apart.
 */
namespace Muxer.BdcCompiler
{
    using System;
    using System.Collections.Generic;

    internal class ncSetOutputMode : HDMVCommand
    {
        public override bool Compile(StringToken command, List<StringToken> arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            operationCode = GetCommandCode();
            // The expected count is looked up by command code, not fixed here.
            int argumentCount = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());
            if (arguments.Count != argumentCount)
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, command.Text, argumentCount, arguments.Count), command)));
                return false;
            }
            if (!IsValidOperand(arguments[0].Text))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, arguments[0].Text), arguments[0])));
                return false;
            }
            // Player status registers pass IsValidOperand, so they need this separate rejection.
            if (IsPlayerStatusRegister(arguments[0].Text))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, ncSetOutputModeParameters.OutputModeName), arguments[0])));
                return false;
            }
            if (IsGeneralPurposeRegister(arguments[0].Text))
            {
                destination = (UInt32)ParseGeneralPurposeRegister(arguments[0].Text);
            }
            else
            {
                destination = (UInt32)ParseNumber(arguments[0].Text);
                // Only 0 and 1 pass. A literal 2, for example, is reported with MaxOutputMode in
                // the message.
                if (destination > 1)
                {
                    errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, ncSetOutputModeParameters.MaxOutputMode), arguments[0])));
                    return false;
                }
                operationCode |= 0x800000;
            }
            return true;
        }
    }
}
