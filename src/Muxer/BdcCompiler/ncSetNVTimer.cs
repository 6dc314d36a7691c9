/*
 * Compiles a two-operand command from positional arguments into destination and source, and
 * formats them back as text. Each operand is either a general-purpose register, stored as its
 * number, or a literal, stored as its value. A literal sets opcode bit 23 for the first operand or
 * bit 22 for the second. Player status registers are rejected for both.
 */
namespace Muxer.BdcCompiler
{
    using System.Collections.Generic;

    internal class ncSetNVTimer : HDMVCommand
    {


        public override string ToString()
        {
            // Both operands are masked to 12 or 16 bits depending on the code-info flags.
            return
                "SetNVTimer " +
                    "wmsok=" + this.FormatOperand(
                        (uint)GetDestination() & (GetCodeInfo().IfCommand ? (uint)0x0FFF : (uint)0xFFFF),
                        GetCodeInfo().IfCommand) +
                    "wmsok=" + this.FormatOperand(
                        (uint)GetSource() & (GetCodeInfo().GotoLabel ? (uint)0x0FFF : (uint)0xFFFF),
                        GetCodeInfo().GotoLabel
                    );
        }

        public override bool Compile(StringToken Cmnd, List<StringToken> args, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> labels)
        {
            operationCode = GetCommandCode();
            // The expected argument count comes from the command table, and anything other than an
            // exact match is rejected before args is indexed.
            int ParamsCnt = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());

            if (args.Count != ParamsCnt)
            {
                Errors.Add(new HDMVCompiler.CompileError(
                    string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments,
                        Cmnd.Text, ParamsCnt, args.Count), Cmnd));
                return false;
            }

            if (!HDMVCommand.IsValidOperand(args[0].Text))
            { Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, args[0].Text), args[0])); return false; }
            // Player status registers are refused for each operand, with an error naming param1 or
            // param2.
            if (HDMVCommand.IsPlayerStatusRegister(args[0].Text))
            { Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, "param1"), args[0])); return false; }

            if (HDMVCommand.IsGeneralPurposeRegister(args[0].Text))
            {
                this.destination = (uint)HDMVCommand.ParseGeneralPurposeRegister(args[0].Text);
            }
            else
            {
                this.destination = (uint)HDMVCommand.ParseNumber(args[0].Text);
                // A literal first operand must lie in 1-300: 300 is accepted, while 0 and 301 are
                // rejected.
                if (destination < 1 || destination > 300)
                { Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceValueCanBeOnly, "soft timer 1-300" ), args[0])); return false; }
                this.operationCode |= 1 << 23;
            }

            if (!HDMVCommand.IsValidOperand(args[1].Text))
            { Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, args[1].Text), args[1])); return false; }
            if (HDMVCommand.IsPlayerStatusRegister(args[1].Text))
            { Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, "param2"), args[1])); return false; }

            if (HDMVCommand.IsGeneralPurposeRegister(args[1].Text))
            {
                this.source = (uint)HDMVCommand.ParseGeneralPurposeRegister(args[1].Text);
            }
            else
            {
                // The second literal has no range check here; the parsed number is stored whole in
                // source.
                this.source = (uint)HDMVCommand.ParseNumber(args[1].Text);
                this.operationCode |= 1 << 22;
            }

            return true;
        }
    }
}
