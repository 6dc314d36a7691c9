namespace Muxer.BdcCompiler
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One argument: a general register or an immediate output mode.
    /// </summary>
    internal class ncSetOutputMode : HDMVCommand
    {
        public override bool ParseParams(StringToken command, List<StringToken> arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            opCode = GetOpCode();
            // The argument count comes from the command table for this opcode and must match
            // exactly.
            int argumentCount = HDMVCommandsAndCodes.GetArgumentCount(GetOpCode());
            if (arguments.Count != argumentCount)
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, command.Text, argumentCount, arguments.Count), command)));
                return false;
            }
            if (!IsValidArgument(arguments[0].Text))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, arguments[0].Text), arguments[0])));
                return false;
            }
            // Special registers are rejected; only general registers or immediates are allowed.
            if (IsSpecialRegister(arguments[0].Text))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, ncSetOutputModeParameters.OutputModeName), arguments[0])));
                return false;
            }
            if (IsGeneralRegister(arguments[0].Text))
            {
                // Register form: the destination holds the register number, and the opcode flag
                // stays clear.
                destinationOperand = (UInt32)GetRegisterNumber(arguments[0].Text);
            }
            else
            {
                destinationOperand = (UInt32)GetImmediateValue(arguments[0].Text);
                // Immediate form: only 0 and 1 are accepted.
                if (destinationOperand > 1)
                {
                    errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, ncSetOutputModeParameters.MaxOutputMode), arguments[0])));
                    return false;
                }
                // Bit 23 of the opcode marks the destination as an immediate, not a register.
                opCode |= 0x800000;
            }
            return true;
        }
    }
}
