/*
 * Turns script source text into HDMV command objects in two passes. SourceToTokensParser.Parse
 * splits the text into LineTokens, each holding its leading labels, one command word and that
 * command's parameters. While doing so it fills a dictionary from upper-cased label names to line
 * indices and adds problems to a shared error list. CommandsParser.ParseCommands then takes those
 * lines and that dictionary and builds one HDMVCommand per line, either by instantiating a type
 * found for the keyword or through the compare factory. MultyParamsParser gives command classes
 * helpers that split prefixed parameters and read each value as a general purpose register or a
 * plain number.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Muxer.BdcCompiler
{
    /// <summary>
    /// A single word cut from the source, with its line and column from HDMVCompiler.PosToLnCol and
    /// its character index in the source. Text is the only settable member, so the word can be
    /// replaced while its location stays fixed for error messages.
    /// </summary>
    public class StringToken
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringToken(string Text, int Line, int Column, int Position)
        {
            text = Text;
            line = Line;
            column = Column;
            position = Position;
        }
        string text;
        public string Text { [MethodImpl(MethodImplOptions.NoInlining)] get { return text; } [MethodImpl(MethodImplOptions.NoInlining)] set { text = value; } }
        int line;
        public int Line { [MethodImpl(MethodImplOptions.NoInlining)] get { return line; } }
        int column;
        public int Column { [MethodImpl(MethodImplOptions.NoInlining)] get { return column; } }
        int position;
        public int Position { [MethodImpl(MethodImplOptions.NoInlining)] get { return position; } }
    }

    /// <summary>
    /// One logical statement: the labels that came before the command word, the command word
    /// itself, and its parameters. Parse does not close a line that holds only labels, so those
    /// labels share a LineTokens with the next command.
    /// </summary>
    internal class LineTokens
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineTokens()
        {
            labels = new List<StringToken>();
            _params = new List<StringToken>();
        }
        List<StringToken> labels;
        public List<StringToken> Labels { [MethodImpl(MethodImplOptions.NoInlining)] get { return labels; } [MethodImpl(MethodImplOptions.NoInlining)] set { labels = value; } }
        StringToken command;
        public StringToken Command { [MethodImpl(MethodImplOptions.NoInlining)] get { return command; } [MethodImpl(MethodImplOptions.NoInlining)] set { command = value; } }
        List<StringToken> _params;
        public List<StringToken> Params { [MethodImpl(MethodImplOptions.NoInlining)] get { return _params; } [MethodImpl(MethodImplOptions.NoInlining)] set { _params = value; } }
        /// <summary>The command token followed by its parameters, the tokens that names and numbers are
        /// substituted in.</summary>
        public List<StringToken> tokens
        {
            // Builds a new list on every call, but the entries are the same StringToken objects,
            // so setting Text on one of them changes this line's command or parameter.
            get
            {
                List<StringToken> list = new List<StringToken>();
                if (command != null) list.Add(command);
                list.AddRange(_params);
                return list;
            }
        }
        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True only when nothing at all was stored; Parse uses it to drop line objects
                // that collected no tokens.
                return labels.Count == 0 && command == null && _params.Count == 0;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Records whether any token has been written yet, so the separator goes between tokens
            // but never before the first one.
            bool res = false;
            if (Labels.Count > 0)
            {
                foreach (StringToken item in Labels)
                {
                    if (res) builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008));
                    builder.Append(item.Text);
                    // Labels get this extra piece after their text; the command and the parameters
                    // do not.
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(190));
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8246));
                    builder.Append(item.Line + 1);
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(11118));
                    builder.Append(item.Column + 1);
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8254));
                    res = true;
                }
            }
            if (Command != null)
            {
                if (res) builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008));
                builder.Append(Command.Text);
                builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8246));
                builder.Append(Command.Line + 1);
                builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(11118));
                builder.Append(Command.Column + 1);
                builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8254));
                res = true;
            }
            if (Params.Count > 0)
            {
                foreach (StringToken param in Params)
                {
                    if (res) builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008));
                    builder.Append(param.Text);
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8246));
                    builder.Append(param.Line + 1);
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(11118));
                    builder.Append(param.Column + 1);
                    builder.Append(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8254));
                    res = true;
                }
            }
            return builder.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringToken FindLabel(string name)
        {
            // Both sides are upper-cased, so the lookup ignores case in the same way as the
            // upper-cased keys of the labels dictionary. Returns null when no label matches.
            string upper = name.ToUpper();
            foreach (StringToken label in Labels)
                if (label.Text.ToUpper() == upper) return label;
            return null;
        }
    }

    internal static class SourceToTokensParser
    {
        /// <summary>
        /// Stores the word covering index to index+length-1 in the current line. While command is
        /// true the word is either a label, when it ends in ':', or the command word. Once the
        /// command word is stored the flag turns false, and every later word on the line becomes a
        /// parameter. A label that parses as a number is reported but still added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddToken(string source, int index, int length, int line, int column, List<LineTokens> tokens, LineTokens currenttokens, ref bool command, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> _check_labels)
        {
            // X is used as the line and Y as the column when the tokens are built below.
            Point pos = HDMVCompiler.PosToLnCol(source, index);
            if (command)
            {
                if (source[index + length - 1] == ':')
                {
                    //label
                    string label = source.Substring(index, length - 1);
                    string labelUpper = label.ToUpper();
                    if (HDMVCompiler.KWTree.IsNumber(label))
                    {
                        //errors command
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNumberAsLabel, label), index));
                    }
                    else
                    {
                        //search thru dictionary to speed up the process and _check_labels to allow goto his_label
                        int lineIndex;
                        // The dictionary keeps the first line each upper-cased label appeared on.
                        // A repeat is reported only when FindLabel finds the label on that stored
                        // line, and the message quotes the first occurrence's one-based position.
                        if (_check_labels.TryGetValue(labelUpper, out lineIndex))
                        {
                            StringToken existing = tokens[lineIndex].FindLabel(label);
                            if (existing != null)
                            {
                                //errors command
                                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceRepeatingLabels, label, existing.Line + 1, existing.Column + 1), index));
                            }
                        }
                        else
                        {
                            // The first sighting stores the current line counter from Parse.
                            _check_labels.Add(labelUpper, line);
                        }
                    }
                    // The label is stored without its colon, and it is added even when it was just
                    // reported as a duplicate or as a number.
                    currenttokens.Labels.Add(new StringToken(label, pos.X, pos.Y, index));
                }
                else
                {
                    //command
                    currenttokens.Command = new StringToken(source.Substring(index, length), pos.X, pos.Y, index);
                    // Clearing the ref flag lets Parse see that this line now has its command.
                    command = false;
                }
            }
            else
            {
                currenttokens.Params.Add(new StringToken(source.Substring(index, length), pos.X, pos.Y, index));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string TokensToString(LineTokens[] lines)
        {
            StringBuilder builder = new StringBuilder();
            foreach (LineTokens tokens in lines)
            {
                builder.AppendLine(tokens.ToString());
            }
            // Builds one text line per LineTokens, then trims trailing breaks and spaces so the
            // output does not end with an empty line.
            return builder.ToString().TrimEnd('\r', '\n', ' ');
        }
        //разбиваем на лексемы
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static LineTokens[] Parse(string c, List<HDMVCompiler.CompileError> e, out Dictionary<string, int> labels)
        {
            // The text is walked once. _start marks the first character of the pending word and _i
            // is the scan position. Separators, comment openings and label colons flush the
            // pending word through AddToken. cmd stays true while the current line still waits for
            // its command word.
            labels = new Dictionary<string, int>();
            List<LineTokens> lines = new List<LineTokens>();
            LineTokens current = new LineTokens();
            lines.Add(current);
            //переменные для позиций
            int _start = 0, _i = 0;
            // line advances only when a line is closed, not at every newline. It is the value
            // AddToken stores for labels.
            int line = 0, column = 0;
            bool cmd = true;
            _i = 0;
            while (_i < c.Length)
            {
                switch (c[_i])
                {
                    case '/':
                        // A '/' that is the last character of the text is just part of the word.
                        if (_i < c.Length - 1)
                        {
                            //comments
                            switch (c[_i + 1])
                            {
                                case '*':
                                    //многострочный комментарий
                                    //слово перед комментарием
                                    if (_i != _start)
                                    {
                                        // The word directly before the comment is flushed first.
                                        // After that the line already has its command, so cmd
                                        // becomes false.
                                        AddToken(c, _start, _i - _start, line, column, lines, current, ref cmd, e, labels);
                                        _start = _i;
                                        cmd = false;
                                    }
                                    if (_i < c.Length - 3)
                                    {
                                        // Searches for the string from GXRNFAoi8iN(8254), starting
                                        // after the two opening characters. This is the same
                                        // string ToString appends after a token's position. When
                                        // it is found, _i ends two characters past the match
                                        // start. When it is missing, or the comment starts too
                                        // close to the end, the rest of the text is skipped.
                                        _i = c.IndexOf(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8254), _i + 2);
                                        if (_i == -1) _i = c.Length - 1; else _i++;
                                    }
                                    else _i = c.Length - 1;
                                    _i++;
                                    _start = _i;
                                    break;
                                case '/':
                                    //однострочный комментарий
                                    if (_i != _start)
                                    {
                                        AddToken(c, _start, _i - _start, line, column, lines, current, ref cmd, e, labels);
                                        _start = _i;
                                        cmd = false;
                                    }
                                    //ищём конец комментрия - переход на след. строку "\n" или конец файла
                                    if (_i < c.Length - 2)
                                    {
                                        _i = c.IndexOf('\n', _i + 2);
                                        // Stepping back one character leaves _i on the '\n' itself
                                        // after the increment below, so the separator case still
                                        // runs and closes the line.
                                        if (_i == -1) _i = c.Length - 1; else _i--;
                                    }
                                    else _i = c.Length - 1;
                                    _i++;
                                    _start = _i;
                                    break;
                                // A '/' followed by any other character stays inside the current
                                // word.
                                default:
                                    _i++;
                                    break;
                            }
                        }
                        else
                        {
                            _i++;
                        }
                        break;
                    case '\n':
                    case ' ':
                    case ',':
                        //колонка\строка
                        if (_i != _start)
                        {
                            AddToken(c, _start, _i - _start, line, column, lines, current, ref cmd, e, labels);
                            cmd = false;
                        }
                        // A newline closes the line only after a command or parameter has been
                        // stored. A blank line, or one with only labels, leaves cmd true, so for
                        // example "start:\n Jump x" yields a single LineTokens with label start
                        // and command Jump.
                        if (c[_i] == '\n')
                        {
                            //текущая строка закрылась
                            if (!cmd)
                            {
                                // An empty line object is dropped, not kept, before a fresh one is
                                // opened.
                                if (current.IsEmpty) lines.Remove(current);
                                current = new LineTokens();
                                lines.Add(current);
                                line++;
                                column = _i + 1;
                            }
                            cmd = true;
                        }
                        _i++;
                        _start = _i;
                        break;
                    case ':':
                        //это метка
                        if (cmd)
                        {
                            // While the line awaits its command, a ':' ends a label. The length
                            // includes the colon so that AddToken can recognise it. After the
                            // command word a ':' is just a character, which lets parameters such
                            // as the prefixed forms read by ParseParams keep their colon.
                            AddToken(c, _start, _i - _start + 1, line, column, lines, current, ref cmd, e, labels);
                            _i++;
                            _start = _i;
                        }
                        else
                        {
                            _i++;
                        }
                        break;
                    default:
                        //просто буквы
                        _i++;
                        break;
                }
            }
            // The last word has no trailing separator, so it is flushed here.
            if (_i != _start)
            {
                AddToken(c, _start, _i - _start, line, column, lines, current, ref cmd, e, labels);
                cmd = false;
            }
            if (current.IsEmpty) lines.Remove(current);
            LineTokens[] result = lines.ToArray();
            // Labels still waiting for a command when the text ends have nothing to mark, so the
            // first of them is reported.
            if (result.Length > 0 && result[result.Length - 1].Command == null && result[result.Length - 1].Labels.Count > 0)
            {
                StringToken samestr = result[result.Length - 1].Labels[0];
                e.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceLabelsAfterEnd, samestr));
            }
            return result;
        }
    }

    internal static class CommandsParser
    {
        //конверт кода в команду
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static HDMVCommand[] ParseCommands(LineTokens[] lines, Dictionary<string, int> labels, List<HDMVCompiler.CompileError> errors)
        {
            // Exactly one entry is added per line, null where the line has no command or its
            // command failed, so commands[i] always belongs to lines[i].
            List<HDMVCommand> commands = new List<HDMVCommand>();
            foreach (LineTokens tokens in lines)
            {
                if (tokens.Command == null)
                {
                    commands.Add(null);
                    continue;
                }
                string name;
                // KeyWord sorts the command word. A result of 0 sends the name it returns to a
                // type lookup, 1 goes to the compare factory, and any other value is an unknown
                // command.
                int kind = HDMVCompiler.KWTree.KeyWord(tokens.Command.Text, out name);
                if (kind == 0)
                {
                    // SomeCommand #x
                    Type type = HDMVCommandsAndCodes.GetKeyWordType(name);
                    if (type == null)
                    {
                        // A keyword with no matching type gives null without adding an error here.
                        commands.Add(null);
                        continue;
                    }
                    else
                    {
                        // The type is built through its parameterless constructor. Compile reads
                        // the parameters and labels and reports its own errors; when it returns
                        // false the line gets null.
                        HDMVCommand command = (HDMVCommand)Activator.CreateInstance(type);
                        if (command.Compile(tokens.Command, tokens.Params, errors, labels)) commands.Add(command); else commands.Add(null);
                    }
                }
                else
                    if (kind == 1)
                    {
                        commands.Add(ncCompare.CompareCommandFactory(tokens.Command, tokens.Params, errors, labels));
                    }
                    else
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceUnknownCommand, tokens.Command.Text), tokens.Command));
                        commands.Add(null);
                    }
            }
            return commands.ToArray();
        }
    }

    internal static class MultyParamsParser
    {
        /// <summary>
        /// Holds a parameter's value after its prefix is removed, together with the source position
        /// of the first character after the prefix, so errors point inside the token.
        /// </summary>
        public class Value
        {
            string text;
            public string Text
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return text;
                }
            }
            int position;
            public int Position
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return position;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Value(string value, int position)
            {
                text = value;
                this.position = position;
            }
        }
        //парсит параметры вида param1: param2: param3: , где param - ключевое слово
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Dictionary<string, int> ParseParams(List<StringToken> parameters, List<HDMVCompiler.CompileError> errors, out Dictionary<string, Value> command_values, params string[] templates)
        {
            // Templates are matched as case-insensitive prefixes of each parameter's text. Returns
            // a map from upper-cased template to parameter index, or null when a template matches
            // twice. command_values, keyed by the template as passed, gets the text after each
            // matched prefix.
            command_values = new Dictionary<string, Value>();
            string[] datemplates = new string[templates.Length];
            for (int i = 0; i < templates.Length; i++)
                datemplates[i] = templates[i].ToUpper();
            Dictionary<string, int> _dict = new Dictionary<string, int>();
            for (int i = 0; i < parameters.Count; i++)
            {
                foreach (string str in datemplates)
                {
                    if (parameters[i].Text.ToUpper().StartsWith(str))
                    {
                        int res;
                        if (_dict.TryGetValue(str, out res))
                        {
                            //error - repeating params
                            errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceRepeatingParameter, parameters[i].Text, parameters[res].Line + 1, parameters[res].Column + 1), parameters[i]));
                            // This early return leaves command_values empty and skips the check
                            // for unmatched parameters.
                            return null;
                        }
                        _dict.Add(str, i);
                    }
                }
            }
            //errors - unnecessary params;
            if (parameters.Count != _dict.Count)
            {
                // Each parameter that matched no template is reported, but the matched ones are
                // still returned.
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (!_dict.ContainsValue(i)) errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceUnnecessaryParameter, parameters[i].Text), parameters[i]));
                }
            }

            // For example, template "to:" and parameter "TO:5" at position 40 give the key "to:"
            // with Value "5" at position 43.
            foreach (string str in templates)
            {
                //kinda eloborate but works good!
                if (_dict.ContainsKey(str.ToUpper())) command_values.Add(str, new Value(parameters[_dict[str.ToUpper()]].Text.Substring(str.Length), parameters[_dict[str.ToUpper()]].Position + str.Length));
            }

            return _dict;
        }
        //разбирает значение одного параметра: регистр GPR или непосредственное значение
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ParseRegisterOrValue(string key, string name, out bool isRegister, out uint value, Dictionary<string, Value> values, List<HDMVCompiler.CompileError> errors)
        {
            // The caller must ensure key is in values, since indexing a Dictionary with a missing
            // key throws KeyNotFoundException. On any failure the outs stay false and 0.
            isRegister = false;
            value = 0;

            //parse param
            string text = values[key].Text;
            if (!HDMVCommand.IsValidOperand(text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceWrongArgument, text), values[key].Position));
                return false;
            }

            // Player status registers are refused, and the message uses name rather than the
            // parameter text.
            if (HDMVCommand.IsPlayerStatusRegister(text))
            {
                errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustNotBeSPR, name), values[key].Position));
                return false;
            }
            isRegister = HDMVCommand.IsGeneralPurposeRegister(text);
            // On success, value holds either the register number or the literal, and isRegister
            // tells which.
            value = isRegister ? (uint)HDMVCommand.ParseGeneralPurposeRegister(text) : (uint)HDMVCommand.ParseNumber(text);
            return true;
        }
    }
}
