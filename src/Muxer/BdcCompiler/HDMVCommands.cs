using System;
using System.Collections.Generic;

namespace Muxer.BdcCompiler
{
    /// <summary>
    /// Carries no behavior of its own; compiling and printing come from HDMVCommand.
    /// </summary>
    class ncNop : HDMVCommand
    {
        public ncNop()
        {
        }
    }
    /// <summary>
    /// Jump command whose single target can be a register or a label name resolved through the
    /// compiler's Labels dictionary.
    /// </summary>
    class ncGoTo : HDMVCommand
    {
        /// <summary>
        /// Prints the jump with a label name in place of the raw destination only when three things
        /// hold: MakeLabels is on, the code info's IfCommand flag is set, and Labels has a name for
        /// the destination. Every other case falls back to the base text.
        /// </summary>
        public override string ToString()
        {
            if (GetDecompileData().Options.MakeLabels)
                if (GetCodeInfo().IfCommand)
                {
                    string sLabel;
                    // For example, with a label stored for destination 12 the result is the
                    // command name, one space and that label name; with no label it is the base
                    // text.
                    if (GetDecompileData().Labels.TryGetLabel(GetDestination(), out sLabel))
                        return Command + @" " + sLabel;
                    return base.ToString();
                }
                else
                    return base.ToString();
            else
                return base.ToString();
        }    
        /// <summary>
        /// Takes exactly one argument: a PSR, a GPR or a label. A PSR leaves operationCode at its
        /// base value, while a GPR or a label sets 0x00800000. A count other than one, or an
        /// unknown label, adds an error and returns false.
        /// </summary>
        public override bool Compile(StringToken Token, List<StringToken> Arguments, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> Labels)
        {
            operationCode = GetCommandCode();
            if (Arguments.Count != 1)
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, Token.Text, 1, Arguments.Count), Token));
                return false;
            }
            if (HDMVCommand.IsValidOperand(Arguments[0].Text))
            {
                // A register operand is stored as its index; the PSR test comes first, and any
                // other valid operand goes through GetGPR.
                if (HDMVCommand.IsPlayerStatusRegister(Arguments[0].Text))
                    destination = (uint)HDMVCommand.ParseRegister(Arguments[0].Text);
                else
                {
                    destination = (uint)HDMVCommand.GetGPR(Arguments[0].Text);
                    operationCode |= 0x00800000;
                }
            }
            else
            {
                int i;
                // Anything IsValidOperand rejects is treated as a label name. The lookup uses the
                // upper-cased argument text, so it only matches dictionary keys stored in upper
                // case.
                if (Labels.TryGetValue(Arguments[0].Text.ToUpper(), out i))
                {
                    // The label's value from the dictionary becomes the destination, with the same
                    // 0x00800000 bit that a GPR operand gets.
                    destination = (uint)i;
                    operationCode |= 0x00800000;
                }
                else
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotFoundLabel, Arguments[0].Text), Arguments[0]));
                    return false;
                }
            }

            return true;
        }
    }
    class ncBreak : HDMVCommand
    {
        public ncBreak()
        {
        }
    }
    class ncJumpObject : HDMVCommand
    {
        public ncJumpObject()
        {
        }
    }
    class ncJumpTitle : HDMVCommand
    {
        public ncJumpTitle()
        {
        }
    }
    class ncCallObject : HDMVCommand
    {
        public ncCallObject()
        {
        }
    }
    class ncCallTitle : HDMVCommand
    {
        public ncCallTitle()
        {
        }
    }
    class ncResume : HDMVCommand
    {
        public ncResume()
        {
        }
    }
    class ncPlayPL : HDMVCommand
    {
        public ncPlayPL()
        {
        }
    }
    class ncPlayPLatPI : HDMVCommand
    {
        public ncPlayPLatPI()
        {
        }
    }
    class ncPlayPLatMK : HDMVCommand
    {
        public ncPlayPLatMK()
        {
        }
    }
    class ncTerminatePL : HDMVCommand
    {
        public ncTerminatePL()
        {
        }
    }
    class ncLinkPI : HDMVCommand
    {
        public ncLinkPI()
        {
        }
    }
    class ncLinkMK : HDMVCommand
    {
        public ncLinkMK()
        {
        }
    }
    /// <summary>
    /// Base of the seven comparison commands; subclasses only supply the operator text that
    /// ToString prints, and the shared factory below chooses which one to build.
    /// </summary>
    class ncCompare : HDMVCommand
    {
        /// <summary>
        /// Fallback text shown when a subclass does not override it.
        /// </summary>
        protected virtual string GetOperator()
        {
            return "?";
        }
        public override string ToString()
        {
            // With ComparationByIf on, the command prints as an if-expression: ncGE, for example,
            // gives "if", the formatted destination, ">=" and the formatted source, separated by
            // single spaces. The code info's IfCommand flag is passed to FormatOperand for the
            // left operand and GotoLabel for the right.
            if (GetDecompileData().Options.ComparationByIf)
                return @"if " + FormatOperand(destination, GetCodeInfo().IfCommand) + " " + GetOperator() + " " + FormatOperand(source, GetCodeInfo().GotoLabel);
            else
                return base.ToString();
        }
        /// <summary>
        /// Builds a compare command from operand, operator, operand tokens. It adds errors and
        /// returns null when the count is not three, when the operator or either operand is
        /// rejected, or when the chosen command's Compile fails. A non-null result is therefore
        /// always a compiled command.
        /// </summary>
        internal static HDMVCommand CompareCommandFactory(StringToken Token, List<StringToken> Arguments, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> Labels)
        {
            if (Arguments.Count != 3)
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, Token.Text, 3, Arguments.Count), Token));
                return null;
            }

            bool IsOK = true;

            string scmp;
            // The operator must be a keyword of the comparison kind (2) in KWTree. Anything
            // else is reported, but checking continues so that bad operands are reported in the
            // same pass.
            int cmpOpCount = HDMVCompiler.KWTree.KeyWord(Arguments[1].Text, out scmp);
            if (cmpOpCount != 2)
            {
                Errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceWrongComparationOperator, Arguments[1].Text), Arguments[1]));
                IsOK = false;
            }
            if (!HDMVCommand.IsValidOperand(Arguments[0].Text))
            {
                Errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                IsOK = false;
            }
            if (!HDMVCommand.IsValidOperand(Arguments[2].Text))
            {
                Errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[2].Text), Arguments[2]));
                IsOK = false;
            }

            // All three checks have run by this point, so one malformed comparison can add up to
            // three errors.
            if (!IsOK)
                return null;

            // The operator token is dropped because the chosen subclass encodes it; Compile
            // receives only the two operands, destination first, then source.
            List<StringToken> CmpArgs = new List<StringToken>();
            CmpArgs.Add(Arguments[0]);
            CmpArgs.Add(Arguments[2]);

            HDMVCommand Command = null;

            // Operators are matched by exact text. For example, tokens for a register, ">=" and 5
            // produce an ncGE compiled with the register and 5 as its two arguments.
            switch (Arguments[1].Text)
            {
                case "&":  Command = new ncBC(); break;
                case "==": Command = new ncEQ(); break;
                case "!=": Command = new ncNE(); break;
                case ">=": Command = new ncGE(); break;
                case ">":  Command = new ncGT(); break;
                case "<=": Command = new ncLE(); break;
                case "<":  Command = new ncLT(); break;
                
                // Reached by any operator that KWTree accepts as a comparison keyword but that has
                // no case above.
                default:
                    {
                        Errors.Add(new HDMVCompiler.CompileError(String.Format(HDMVCompiler.CompileError.ceWrongComparationOperator, Arguments[2].Text), Arguments[2]));
                        return null;
                    }
            }
            // ncCompare and its subclasses do not override Compile, so this runs the HDMVCommand
            // one; a false result discards the built command.
            return (Command.Compile(Token, CmpArgs, Errors, Labels)?Command:null);
        }
    }
    /// <summary>
    /// Prints "&amp;" as its operator; like the other six comparison classes, it differs from
    /// ncCompare only in GetOperator.
    /// </summary>
    class ncBC : ncCompare
    {
        protected override string GetOperator()
        {
            return "&";
        }
    }
    class ncEQ : ncCompare
    {
        protected override string GetOperator()
        {
            return "==";
        }
    }
    class ncNE : ncCompare
    {
        protected override string GetOperator()
        {
            return "!=";
        }
    }
    class ncGE : ncCompare
    {
        protected override string GetOperator()
        {
            return ">=";
        }
    }
    class ncGT : ncCompare
    {
        protected override string GetOperator()
        {
            return ">";
        }
    }
    class ncLE : ncCompare
    {
        protected override string GetOperator()
        {
            return "<=";
        }
    }
    class ncLT : ncCompare
    {
        protected override string GetOperator()
        {
            return "<";
        }
    }
    /// <summary>
    /// Shared Compile for the set and arithmetic commands. The argument count comes from the opcode
    /// table; the first argument is the destination register and the second, when present, the
    /// source.
    /// </summary>
    class ncSetGroup : HDMVCommand
    {
        public override bool Compile(StringToken Token, List<StringToken> Arguments, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> Labels)
        {
            // operationCode is reset to the opcode's base value before the flags are ORed in, so a
            // repeated Compile does not carry flags over from an earlier run.
            operationCode = GetCommandCode();
            // Because the expected count is looked up per opcode, an opcode that takes zero
            // arguments compiles to its bare code, and only a count mismatch fails.
            int ArgsCount = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());
            if (Arguments.Count != ArgsCount)
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, Token.Text, ArgsCount, Arguments.Count), Token));
                return false;
            }
            if (ArgsCount > 0)
            {
                if (!HDMVCommand.IsValidOperand(Arguments[0].Text))
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                    return false;
                }
                // The destination receives the result, so it must be a PSR or GPR. Integer and
                // timer operands are rejected even though IsValidOperand accepts them.
                if (HDMVCommand.IsNumber(Arguments[0].Text) || HDMVCommand.IsTimer(Arguments[0].Text))
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, this.Command), Arguments[0]));
                    return false;
                }
                // A PSR destination leaves the 0x00800000 bit clear; a GPR destination sets it.
                if (HDMVCommand.IsPlayerStatusRegister(Arguments[0].Text))
                {
                    destination = (uint)HDMVCommand.ParseRegister(Arguments[0].Text);
                }
                else
                {
                    destination = (uint)HDMVCommand.GetGPR(Arguments[0].Text);
                    operationCode |= 0x00800000;
                }
                
                // Only the destination is screened for numbers and timers; the source may be any
                // valid operand.
                if (ArgsCount > 1)
                {
                    if (!HDMVCommand.IsValidOperand(Arguments[1].Text))
                    {
                        Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                        return false;
                    }
                    // Any source that is not a PSR goes through GetGPR and sets 0x00400000.
                    // Example: a GPR destination with a PSR source gives the base code with
                    // 0x00800000 set and 0x00400000 clear.
                    if (HDMVCommand.IsPlayerStatusRegister(Arguments[1].Text))
                    {
                        source = (uint)HDMVCommand.ParseRegister(Arguments[1].Text);
                    }
                    else
                    {
                        source = (uint)HDMVCommand.GetGPR(Arguments[1].Text);
                        operationCode |= 0x00400000;
                    }
                }
            }

            return true;
        }
    }
    /// <summary>
    /// Uses ncSetGroup.Compile unchanged, as do the arithmetic, bitwise and shift commands below
    /// apart from ncSwap and ncRnd.
    /// </summary>
    class ncMove : ncSetGroup
    {
        public ncMove()
        {
        }
    }
    /// <summary>
    /// Both operands must be registers here, unlike ncSetGroup where only the destination must be;
    /// a number or timer in either place is rejected with ceMustBeGPR naming position 1 or 2.
    /// </summary>
    class ncSwap : ncSetGroup
    {
        public override bool Compile(StringToken Token, List<StringToken> Arguments, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> Labels)
        {
            operationCode = GetCommandCode();
            int ArgsCount = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());
            if (Arguments.Count != ArgsCount)
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, Token.Text, ArgsCount, Arguments.Count), Token));
                return false;
            }
            if (ArgsCount > 0)
            {
                if (!HDMVCommand.IsValidOperand(Arguments[0].Text))
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                    return false;
                }
                if (HDMVCommand.IsNumber(Arguments[0].Text) || HDMVCommand.IsTimer(Arguments[0].Text))
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, this.Command), Arguments[0]));
                    return false;
                }
                
                if (HDMVCommand.IsPlayerStatusRegister(Arguments[0].Text))
                {
                    destination = (uint)HDMVCommand.ParseRegister(Arguments[0].Text);
                }
                else
                {
                    destination = (uint)HDMVCommand.GetGPR(Arguments[0].Text);
                    operationCode |= 0x00800000;
                }
                
                if (ArgsCount > 1)
                {
                    if (!HDMVCommand.IsValidOperand(Arguments[1].Text))
                    {
                        Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                        return false;
                    }
                    // This source screening is the only step that differs from ncSetGroup.Compile.
                    if (HDMVCommand.IsNumber(Arguments[1].Text) || HDMVCommand.IsTimer(Arguments[1].Text))
                    {
                        Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 2, this.Command), Arguments[1]));
                        return false;
                    }

                    if (HDMVCommand.IsPlayerStatusRegister(Arguments[1].Text))
                    {
                        source = (uint)HDMVCommand.ParseRegister(Arguments[1].Text);
                    }
                    else
                    {
                        source = (uint)HDMVCommand.GetGPR(Arguments[1].Text);
                        operationCode |= 0x00400000;
                    }
                }
            }

            return true;
        }
    }
    class ncAdd : ncSetGroup
    {
        public ncAdd()
        {
        }
    }
    class ncSub : ncSetGroup
    {
        public ncSub()
        {
        }
    }
    class ncMul : ncSetGroup
    {
        public ncMul()
        {
        }
    }
    class ncDiv : ncSetGroup
    {
        public ncDiv()
        {
        }
    }
    class ncMod : ncSetGroup
    {
        public ncMod()
        {
        }
    }
    class ncRnd : ncSetGroup
    {
        /// <summary>
        /// Reads Arguments[0] and Arguments[1] without the ArgsCount guards used in ncSetGroup. It
        /// relies on the opcode table giving this command at least two arguments, so that the count
        /// check alone makes both indexes exist.
        /// </summary>
        public override bool Compile(StringToken Token, List<StringToken> Arguments, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> Labels)
        {
            operationCode = GetCommandCode();
            int ArgsCount = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());
            if (Arguments.Count != ArgsCount)
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, Token.Text, ArgsCount, Arguments.Count), Token));
                return false;
            }
            if (!HDMVCommand.IsValidOperand(Arguments[0].Text))
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[0].Text), Arguments[0]));
                return false;
            }
            if (HDMVCommand.IsNumber(Arguments[0].Text) || HDMVCommand.IsTimer(Arguments[0].Text))
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeGPR, 1, this.Command), Arguments[0]));
                return false;
            }
            
            if (HDMVCommand.IsPlayerStatusRegister(Arguments[0].Text))
            {
                destination = (uint)HDMVCommand.ParseRegister(Arguments[0].Text);
            }
            else
            {
                destination = (uint)HDMVCommand.GetGPR(Arguments[0].Text);
                operationCode |= 0x00800000;
            }

            // The source is not screened for numbers or timers, and a PSR source is taken as is.
            if (!HDMVCommand.IsValidOperand(Arguments[1].Text))
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, Arguments[1].Text), Arguments[1]));
                return false;
            }
            
            if (HDMVCommand.IsPlayerStatusRegister(Arguments[1].Text))
            {
                source = (uint)HDMVCommand.ParseRegister(Arguments[1].Text);
            }
            else
            {
                source = (uint)HDMVCommand.GetGPR(Arguments[1].Text);
                // A non-PSR source whose GetGPR index is 0 is rejected with ceSmallValue naming
                // GPR[0]. The check comes before 0x00400000 is set, and a PSR source gets no such
                // check.
                if (source == 0)
                {
                    Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceSmallValue, "GPR[0]"), Arguments[1]));
                    return false;
                }
                operationCode |= 0x00400000;
            }

            return true;
        }
    }
    /// <summary>
    /// Like ncAdd, this command and the bit and shift commands below get their operand encoding
    /// entirely from ncSetGroup.Compile.
    /// </summary>
    class ncAnd : ncSetGroup
    {
        public ncAnd()
        {
        }
    }
    class ncOr : ncSetGroup
    {
        public ncOr()
        {
        }
    }
    class ncXor : ncSetGroup
    {
        public ncXor()
        {
        }
    }
    class ncBitSet : ncSetGroup
    {
        public ncBitSet()
        {
        }
    }
    class ncBitClear : ncSetGroup
    {
        public ncBitClear()
        {
        }
    }
    /// <summary>
    /// Compiled by ncSetGroup.Compile, with the second argument encoded as the source operand.
    /// </summary>
    class ncShiftLeft : ncSetGroup
    {
        public ncShiftLeft()
        {
        }
    }
    class ncShiftRight : ncSetGroup
    {
        public ncShiftRight()
        {
        }
    }
}
