namespace Muxer.BdcCompiler {
    internal class HDMVCommand {
        /// <summary>
        /// Raw operation code word. Compile rebuilds it from the class name and then ORs in the
        /// immediate-operand bits, so it can differ from the code passed to Create.
        /// </summary>
        protected uint operationCode;

        /// <summary>
        /// Set only by Create, after the instance exists, because CommandCodeInfo is constructed
        /// from the command itself; ToString needs it, and a command built with only the
        /// constructor has it null.
        /// </summary>
        private CommandCodeInfo codeInfo;

        /// <summary>
        /// First operand word: either an immediate value or a register encoded as described for
        /// ParseRegister.
        /// </summary>
        protected uint destination;

        /// <summary>
        /// Second operand word, with the same encoding as destination; it stays 0 for commands with
        /// fewer than two arguments.
        /// </summary>
        protected uint source;

        /// <summary>
        /// Holds the formatting options read by the naming and formatting helpers; the constructor
        /// gives a default instance, which Create then replaces.
        /// </summary>
        private DecompileData decompileData;

        public uint GetOperationCode() {
            return operationCode;
        }

        private void SetOperationCode(uint value) {
            operationCode = value;
        }

        public CommandCodeInfo GetCodeInfo() {
            return codeInfo;
        }

        public uint GetDestination() {
            return destination;
        }

        private void SetDestination(uint value) {
            destination = value;
        }

        public uint GetSource() {
            return source;
        }

        private void SetSource(uint value) {
            source = value;
        }

        public DecompileData GetDecompileData() {
            return decompileData;
        }

        public void SetDecompileData(DecompileData value) {
            decompileData = value;
        }

        /// <summary>
        /// Instantiates whatever type HDMVCommandsAndCodes maps the code to, so that type needs a
        /// public parameterless constructor. The order matters: codeInfo is built first, from the
        /// new instance, then the raw fields are filled in.
        /// </summary>
        internal static HDMVCommand Create(uint code, uint destinationOperand, uint sourceOperand, DecompileData data) {
            HDMVCommand command = (HDMVCommand)System.Activator.CreateInstance(HDMVCommandsAndCodes.GetCommandType(code));
            command.codeInfo = new CommandCodeInfo(command);
            command.SetOperationCode(code);
            command.SetDestination(destinationOperand);
            command.SetSource(sourceOperand);
            command.SetDecompileData(data);
            return command;
        }

        internal static HDMVCommand Create(uint code, uint destinationOperand, uint sourceOperand) {
            return Create(code, destinationOperand, sourceOperand, new DecompileData());
        }

        internal static HDMVCommand Create(uint code, uint destinationOperand) {
            return Create(code, destinationOperand, 0u);
        }

        internal static HDMVCommand Create(uint code) {
            return Create(code, 0u, 0u);
        }

        /// <summary>
        /// Renders a player status register id. Names are used only when the
        /// PlayerStatusRegisterAsString option is on; with it off, or for an id with no case (for
        /// example 25 or 47), the result is the plain decimal id.
        /// </summary>
        protected string GetPlayerStatusRegisterName(ushort register) {
            if (GetDecompileData().Options.PlayerStatusRegisterAsString) {
                // When set, a second table string is appended after the name, but only for ids up
                // to 45; the cases from 48 to 61 return the name alone.
                bool withNumber = GetDecompileData().Options.NumberInStringPlayerStatusRegister;
                switch (register) {
                case 0:
                    return StringTable.Get(5700) + (withNumber ? StringTable.Get(5742) : "");
                case 1:
                    return StringTable.Get(5752) + (withNumber ? StringTable.Get(5780) : "");
                case 2:
                    return StringTable.Get(5790) + (withNumber ? StringTable.Get(5820) : "");
                case 3:
                    return StringTable.Get(5830) + (withNumber ? StringTable.Get(5844) : "");
                case 4:
                    return StringTable.Get(5854) + (withNumber ? StringTable.Get(5868) : "");
                case 5:
                    return StringTable.Get(5878) + (withNumber ? StringTable.Get(5896) : "");
                case 6:
                    return StringTable.Get(5906) + (withNumber ? StringTable.Get(5926) : "");
                case 7:
                    return StringTable.Get(5936) + (withNumber ? StringTable.Get(5956) : "");
                case 8:
                    return StringTable.Get(5966) + (withNumber ? StringTable.Get(6002) : "");
                case 9:
                    return StringTable.Get(6012) + (withNumber ? StringTable.Get(6026) : "");
                case 10:
                    return StringTable.Get(6036) + (withNumber ? StringTable.Get(6068) : "");
                case 11:
                    return StringTable.Get(6080) + (withNumber ? StringTable.Get(6100) : "");
                case 12:
                    return StringTable.Get(6112) + (withNumber ? StringTable.Get(6142) : "");
                case 13:
                    return StringTable.Get(6154) + (withNumber ? StringTable.Get(6174) : "");
                case 14:
                    return StringTable.Get(6186) + (withNumber ? StringTable.Get(6228) : "");
                case 15:
                    return StringTable.Get(6240) + (withNumber ? StringTable.Get(6274) : "");
                case 16:
                    return StringTable.Get(6286) + (withNumber ? StringTable.Get(6316) : "");
                case 17:
                    return StringTable.Get(6328) + (withNumber ? StringTable.Get(6356) : "");
                case 18:
                    return StringTable.Get(6368) + (withNumber ? StringTable.Get(6396) : "");
                case 19:
                    return StringTable.Get(6408) + (withNumber ? StringTable.Get(6426) : "");
                case 20:
                    return StringTable.Get(6438) + (withNumber ? StringTable.Get(6454) : "");
                case 21:
                    return StringTable.Get(6466) + (withNumber ? StringTable.Get(6510) : "");
                case 22:
                    return StringTable.Get(6522) + (withNumber ? StringTable.Get(6562) : "");
                case 23:
                    return StringTable.Get(6574) + (withNumber ? StringTable.Get(6612) : "");
                case 24:
                    return StringTable.Get(6624) + (withNumber ? StringTable.Get(6652) : "");
                case 29:
                    return StringTable.Get(6664) + (withNumber ? StringTable.Get(6698) : "");
                case 30:
                    return StringTable.Get(6710) + (withNumber ? StringTable.Get(6742) : "");
                case 31:
                    return StringTable.Get(6754) + (withNumber ? StringTable.Get(6798) : "");
                case 36:
                    return StringTable.Get(6810) + (withNumber ? StringTable.Get(6836) : "");
                case 37:
                    return StringTable.Get(6848) + (withNumber ? StringTable.Get(6878) : "");
                case 38:
                    return StringTable.Get(6890) + (withNumber ? StringTable.Get(6922) : "");
                case 39:
                    return StringTable.Get(6934) + (withNumber ? StringTable.Get(6966) : "");
                case 40:
                    return StringTable.Get(6978) + (withNumber ? StringTable.Get(7026) : "");
                case 42:
                    return StringTable.Get(7038) + (withNumber ? StringTable.Get(7082) : "");
                case 43:
                    return StringTable.Get(7094) + (withNumber ? StringTable.Get(7126) : "");
                case 44:
                    return StringTable.Get(7138) + (withNumber ? StringTable.Get(7180) : "");
                case 45:
                    return StringTable.Get(7192) + (withNumber ? StringTable.Get(7244) : "");
                case 48:
                    return StringTable.Get(7256);
                case 49:
                    return StringTable.Get(7324);
                case 50:
                    return StringTable.Get(7392);
                case 51:
                    return StringTable.Get(7460);
                case 52:
                    return StringTable.Get(7528);
                case 53:
                    return StringTable.Get(7596);
                case 54:
                    return StringTable.Get(7664);
                case 55:
                    return StringTable.Get(7732);
                case 56:
                    return StringTable.Get(7800);
                case 57:
                    return StringTable.Get(7868);
                case 58:
                    return StringTable.Get(7936);
                case 59:
                    return StringTable.Get(8004);
                case 60:
                    return StringTable.Get(8072);
                case 61:
                    return StringTable.Get(8140);
                default:
                    return register.ToString();
                }
            }
            return register.ToString();
        }

        /// <summary>
        /// Decodes an operand word as a register. With bit 31 set, only the low 8 bits are used as
        /// a player status id; otherwise the low 12 bits (0 to 4095) are a general register number.
        /// For example, 0x80000009 yields the status name for 9, and 0x00001005 yields general
        /// register 5 wrapped in the general-register prefix and suffix.
        /// </summary>
        protected string FormatRegister(uint value) {
            bool isPlayerStatus = (value & 2147483648u) != 0u;
            // Each register kind has its own prefix and suffix strings. IsGeneralPurposeRegister
            // and IsPlayerStatusRegister test text for these same pairs, so formatted output can
            // be parsed back.
            string prefix = isPlayerStatus ? StringTable.Get(8214) : StringTable.Get(8208);
            string suffix = isPlayerStatus ? StringTable.Get(8226) : StringTable.Get(8220);
            if (isPlayerStatus) {
                return prefix + GetPlayerStatusRegisterName((ushort)(value & 255u)) + suffix;
            }
            return prefix + (value & 4095u).ToString() + suffix;
        }

        /// <summary>
        /// Formats an immediate as decimal or hex, depending on the HexValues option, and can
        /// append the other base in comment markers. The comment is added only when the decimal
        /// text has two or more digits: 7 never gets one, but 10 does if
        /// AddElseNumeralSystemAsComment is on.
        /// </summary>
        protected string FormatOperand(uint value, bool isImmediate) {
            string result;
            if (isImmediate) {
                string decimalText = value.ToString();
                string hexText = StringTable.Get(8232) + value.ToString(StringTable.Get(8240));
                bool addComment = GetDecompileData().Options.AddElseNumeralSystemAsComment && decimalText.Length > 1;
                result = GetDecompileData().Options.HexValues ? hexText + (addComment ? StringTable.Get(8246) + decimalText + StringTable.Get(8254) : "") : decimalText + (addComment ? StringTable.Get(8246) + hexText + StringTable.Get(8254) : "");
            } else {
                result = FormatRegister(value);
            }
            return result;
        }

        /// <summary>
        /// An empty id from HDMVCommandsAndCodes means the code is unknown. In that case the raw
        /// code is printed instead, in hex or decimal depending on HexUnknownCommand.
        /// </summary>
        protected string GetCommandName(uint code) {
            string name = HDMVCommandsAndCodes.GetCommandID(code);
            if (name == "") {
                if (GetDecompileData().Options.HexUnknownCommand) {
                    name = StringTable.Get(8232) + code.ToString(StringTable.Get(8262));
                } else {
                    name = code.ToString();
                }
            }
            return name;
        }

        /// <summary>
        /// Builds the command name followed by up to two operands, each preceded by the same
        /// separator string. The immediate flag given to FormatOperand comes from the code info:
        /// IfCommand for the destination and GotoLabel for the source.
        /// </summary>
        public override string ToString() {
            string text = GetCommandName(GetOperationCode());
            if (GetCodeInfo().GetArgumentCount() >= 1) {
                text = text + StringTable.Get(3008) + FormatOperand(GetDestination(), GetCodeInfo().IfCommand);
                if (GetCodeInfo().GetArgumentCount() >= 2) {
                    text = text + StringTable.Get(3008) + FormatOperand(GetSource(), GetCodeInfo().GotoLabel);
                }
            }
            return text;
        }

        /// <summary>
        /// Derives the command name from the runtime class name. It keeps the text that starts
        /// three characters after the last match of the table separator, and returns null when that
        /// separator does not occur.
        /// </summary>
        public string Command {
            get {
                string name = GetType().FullName;
                int index = name.LastIndexOf(StringTable.Get(8270));
                if (index == -1) {
                    return null;
                }
                name = name.Substring(index + 3);
                return name;
            }
        }

        /// <summary>
        /// Looks up the numeric code by the class-derived name. Compile depends on this, so
        /// renaming a subclass changes the code it emits.
        /// </summary>
        public uint GetCommandCode() {
            return HDMVCommandsAndCodes.GetCommandCode(Command);
        }

        /// <summary>
        /// Text is accepted either when wrapped in the general-register prefix and suffix, or when
        /// its upper-cased form starts with the alternative table token. No number is checked here;
        /// ParseGeneralPurposeRegister enforces the range.
        /// </summary>
        internal static bool IsGeneralPurposeRegister(string text) {
            return text.StartsWith(StringTable.Get(8208)) && text.EndsWith(StringTable.Get(8220)) || text.ToUpper().StartsWith(StringTable.Get(8280));
        }

        internal static bool IsPlayerStatusRegister(string text) {
            return text.StartsWith(StringTable.Get(8214)) && text.EndsWith(StringTable.Get(8226)) || text.ToUpper().StartsWith(StringTable.Get(8286));
        }

        /// <summary>
        /// Returns -1 for any failure, including a number outside 0 to 4095. The short form drops
        /// one leading character. The wrapped form drops one leading and one trailing character, so
        /// the prefix and suffix are assumed to be one character each.
        /// </summary>
        internal static short ParseGeneralPurposeRegister(string text) {
            if (!IsGeneralPurposeRegister(text)) {
                return -1;
            }
            if (text.ToUpper().StartsWith(StringTable.Get(8280))) {
                text = text.Substring(1, text.Length - 1);
            } else {
                text = text.Substring(1, text.Length - 2);
            }
            long number = ParseNumber(text);
            if (number < 0L || number > 4095L) {
                return -1;
            }
            return (short)number;
        }

        /// <summary>
        /// A result of 3 from KWTree.KeyWord makes the text a named register; any other result
        /// parses it as a number from 0 to 127. Each name test accepts the same string
        /// GetPlayerStatusRegisterName emits, or one alternative. Ids 22, 24 and 45 are named on
        /// output but have no entry here, so those names return -1.
        /// </summary>
        protected static short ParsePlayerStatusRegisterId(string text) {
            string name;
            long number;
            if (HDMVCompiler.KWTree.KeyWord(text, out name) == 3) {
                if (name == StringTable.Get(5700) || name == StringTable.Get(8292)) return 0;
                if (name == StringTable.Get(5752) || name == StringTable.Get(8340)) return 1;
                if (name == StringTable.Get(5790) || name == StringTable.Get(8374)) return 2;
                if (name == StringTable.Get(5830) || name == StringTable.Get(8410)) return 3;
                if (name == StringTable.Get(5854) || name == StringTable.Get(8430)) return 4;
                if (name == StringTable.Get(5878) || name == StringTable.Get(8450)) return 5;
                if (name == StringTable.Get(5906) || name == StringTable.Get(8474)) return 6;
                if (name == StringTable.Get(5936) || name == StringTable.Get(8500)) return 7;
                if (name == StringTable.Get(5966) || name == StringTable.Get(8526)) return 8;
                if (name == StringTable.Get(6012) || name == StringTable.Get(8568)) return 9;
                if (name == StringTable.Get(6036) || name == StringTable.Get(8588)) return 10;
                if (name == StringTable.Get(6080) || name == StringTable.Get(8628)) return 11;
                if (name == StringTable.Get(6112) || name == StringTable.Get(8656)) return 12;
                if (name == StringTable.Get(6154) || name == StringTable.Get(8694)) return 13;
                if (name == StringTable.Get(6186) || name == StringTable.Get(8722)) return 14;
                if (name == StringTable.Get(6240) || name == StringTable.Get(8772)) return 15;
                if (name == StringTable.Get(6286) || name == StringTable.Get(8814)) return 16;
                if (name == StringTable.Get(6328) || name == StringTable.Get(8852)) return 17;
                if (name == StringTable.Get(6368) || name == StringTable.Get(8888)) return 18;
                if (name == StringTable.Get(6408) || name == StringTable.Get(8924)) return 19;
                if (name == StringTable.Get(6438) || name == StringTable.Get(8950)) return 20;
                if (name == StringTable.Get(6466) || name == StringTable.Get(8974)) return 21;
                if (name == StringTable.Get(6574) || name == StringTable.Get(9026)) return 23;
                if (name == StringTable.Get(6664) || name == StringTable.Get(9072)) return 29;
                if (name == StringTable.Get(6710) || name == StringTable.Get(9114)) return 30;
                if (name == StringTable.Get(6754) || name == StringTable.Get(9154)) return 31;
                if (name == StringTable.Get(6810) || name == StringTable.Get(9206)) return 36;
                if (name == StringTable.Get(6848) || name == StringTable.Get(9240)) return 37;
                if (name == StringTable.Get(6890) || name == StringTable.Get(9278)) return 38;
                if (name == StringTable.Get(6934) || name == StringTable.Get(9318)) return 39;
                if (name == StringTable.Get(6978) || name == StringTable.Get(9358)) return 40;
                if (name == StringTable.Get(7038) || name == StringTable.Get(9414)) return 42;
                if (name == StringTable.Get(7094) || name == StringTable.Get(9466)) return 43;
                if (name == StringTable.Get(7138) || name == StringTable.Get(9506)) return 44;
                if (name == StringTable.Get(7256)) return 48;
                if (name == StringTable.Get(7324)) return 49;
                if (name == StringTable.Get(7392)) return 50;
                if (name == StringTable.Get(7460)) return 51;
                if (name == StringTable.Get(7528)) return 52;
                if (name == StringTable.Get(7596)) return 53;
                if (name == StringTable.Get(7664)) return 54;
                if (name == StringTable.Get(7732)) return 55;
                if (name == StringTable.Get(7800)) return 56;
                if (name == StringTable.Get(7868)) return 57;
                if (name == StringTable.Get(7936)) return 58;
                if (name == StringTable.Get(8004)) return 59;
                if (name == StringTable.Get(8072)) return 60;
                if (name == StringTable.Get(8140)) return 61;
                return -1;
            }
            number = ParseNumber(text);
            if (number < 0L || number > 127L) {
                return -1;
            }
            return (short)number;
        }

        /// <summary>
        /// Handles the short form (one leading token character and then a number from 0 to 127) and
        /// the wrapped form, whose inner text may be a name or a number. Both forms return -1 on
        /// failure.
        /// </summary>
        protected static short ParsePlayerStatusRegister(string text) {
            if (!IsPlayerStatusRegister(text)) {
                return -1;
            }
            if (text.ToUpper().StartsWith(StringTable.Get(8286))) {
                long number = ParseNumber(text.Substring(1, text.Length - 1));
                if (number < 0L || number > 127L) {
                    return -1;
                }
                return (short)number;
            }
            return ParsePlayerStatusRegisterId(text.Substring(1, text.Length - 2));
        }

        protected static bool IsNumber(string text) {
            return HDMVCompiler.KWTree.IsNumber(text);
        }

        protected static bool IsRegister(string text) {
            return IsGeneralPurposeRegister(text) || IsPlayerStatusRegister(text);
        }

        protected static bool IsOperand(string text) {
            return IsNumber(text) || IsRegister(text);
        }

        /// <summary>
        /// The number, general register and status register checks each succeed only if the
        /// matching parse does not return -1. So the text must be both well formed and in range,
        /// not just shaped like an operand.
        /// </summary>
        internal static bool IsValidOperand(string text) {
            if (IsNumber(text) && ParseNumber(text) != -1L) {
                return true;
            }
            if (IsGeneralPurposeRegister(text) && ParseGeneralPurposeRegister(text) != -1) {
                return true;
            }
            if (IsPlayerStatusRegister(text) && ParsePlayerStatusRegister(text) != -1) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts at most 32 binary digits, so the result always fits in 32 bits. Any character
        /// other than 0 or 1 gives -1, and empty text gives 0. For example, "101" shifts and ORs to
        /// 1, then 2, then 5.
        /// </summary>
        private static long ParseBinary(string text) {
            if (text.Length > 32) {
                return -1L;
            }
            long value = 0L;
            for (int index = 0; index < text.Length; index++) {
                value <<= 1;
                char digit = text[index];
                if (digit != '0') {
                    if (digit == '1') {
                        value |= 1L;
                    } else {
                        return -1L;
                    }
                }
            }
            if (value < 0L || value > 4294967295L) {
                return -1L;
            }
            return value;
        }

        /// <summary>
        /// Tries three forms in order: a two-character binary prefix, a two-character hex prefix
        /// (both matched case-insensitively), then plain decimal. Every branch limits the result to
        /// 0 to 4294967295, so -1 is reserved as the failure value.
        /// </summary>
        internal static long ParseNumber(string text) {
            if (text.StartsWith(StringTable.Get(9556), ignoreCase: true, null)) {
                return ParseBinary(text.Substring(2));
            }
            long value;
            if (text.StartsWith(StringTable.Get(8232), ignoreCase: true, null)) {
                // AllowHexSpecifier reads the digits after the prefix as hex. A sign or spaces
                // make TryParse fail, which returns -1.
                if (!long.TryParse(text.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value)) {
                    return -1L;
                }
                if (value < 0L || value > 4294967295L) {
                    return -1L;
                }
                return value;
            }
            // Plain decimal parsing follows the current culture's number rules. Values that are
            // negative or wider than 32 bits are rejected just after.
            if (!long.TryParse(text, out value)) {
                return -1L;
            }
            if (value < 0L || value > 4294967295L) {
                return -1L;
            }
            return value;
        }

        /// <summary>
        /// The player status test runs second, so if text matched both kinds, its result would win.
        /// A valid status id gets bit 31 set, which FormatRegister reads back. For example, status
        /// register 9 becomes 0x80000009, while general register 5 stays 5.
        /// </summary>
        internal static long ParseRegister(string text) {
            long register = -1L;
            if (IsGeneralPurposeRegister(text)) {
                register = ParseGeneralPurposeRegister(text);
            }
            if (IsPlayerStatusRegister(text)) {
                register = ParsePlayerStatusRegister(text);
                if (register != -1L) {
                    register |= 2147483648L;
                }
            }
            return register;
        }

        /// <summary>
        /// Fills the command from its parsed arguments. The code comes from the class name, and the
        /// argument count must match the table exactly. On the first bad argument, one error is
        /// added and false is returned; the fields set up to that point are left changed.
        /// </summary>
        public virtual bool Compile(StringToken token, System.Collections.Generic.List<StringToken> arguments, System.Collections.Generic.List<HDMVCompiler.CompileError> errors, System.Collections.Generic.Dictionary<string, int> labels) {
            operationCode = GetCommandCode();
            int argumentCount = HDMVCommandsAndCodes.GetArgumentCount(GetCommandCode());
            if (arguments.Count != argumentCount) {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceIncorrectCountOfArguments, token.Text, argumentCount.ToString(), arguments.Count.ToString()), token));
                return false;
            }
            if (argumentCount > 0) {
                if (!IsValidOperand(arguments[0].Text)) {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, (object)arguments[0].Text), arguments[0]));
                    return false;
                }
                if (IsRegister(arguments[0].Text)) {
                    // The cast to uint keeps all 32 bits, so a status register keeps bit 31. The
                    // range checks already ensure this is never -1 here.
                    destination = (uint)ParseRegister(arguments[0].Text);
                } else {
                    destination = (uint)ParseNumber(arguments[0].Text);
                    // An immediate destination sets bit 23 in the operation code, which keeps
                    // immediates apart from registers in the encoded command.
                    operationCode |= 8388608u;
                }
                if (argumentCount > 1) {
                    if (!IsValidOperand(arguments[1].Text)) {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, (object)arguments[1].Text), arguments[1]));
                        return false;
                    }
                    if (IsRegister(arguments[1].Text)) {
                        source = (uint)ParseRegister(arguments[1].Text);
                    } else {
                        source = (uint)ParseNumber(arguments[1].Text);
                        // An immediate source sets bit 22, the companion to the destination's bit
                        // 23.
                        operationCode |= 4194304u;
                    }
                }
            }
            return true;
        }

        public HDMVCommand() {
            RuntimeInitializer.Initialize();
            decompileData = new DecompileData();
        }

        /// <summary>The navigation timer is player status register 9.</summary>
        internal static bool IsTimer(string text) { return IsPlayerStatusRegister(text) && ParsePlayerStatusRegister(text) == 9; }
        /// <summary>A general register's number; an immediate operand gives its value.</summary>
        internal static long GetGPR(string text) { return IsGeneralPurposeRegister(text) ? ParseGeneralPurposeRegister(text) : ParseNumber(text); }
    }
}
