using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace Muxer.BdcCompiler
{
    /// <summary>
    /// Класс компилятора
    /// </summary>
    public static class HDMVCompiler
    {
        /// <summary>
        /// Дерево ключевых слов
        /// </summary>
        internal static KeyWordsTree KWTree = new KeyWordsTree();

        /// <summary>
        /// Очистить список зарезервированных слов
        /// </summary>
        public static void ClearReservedNames()
        {
            // очищаем список заново инициализированным классом
            KWTree = new KeyWordsTree();
        }

        /// <summary>
        /// Добавить слово в список
        /// </summary>
        /// <param name="reservedName">Слово</param>
        public static bool AddReservedWord(string reservedName)
        {
            // The check is case-insensitive. "add" is rejected because the built-in "ADD" already
            // exists.
            if (KWTree.WordExists(reservedName))
            {
                return false;
            }

            // The new word is not searchable until ApplyReservedWords rebuilds the tree.
            KWTree.AddName(reservedName);

            return true;
        }

        /// <summary>
        /// Проверить существует ли слово в списке
        /// </summary>
        /// <param name="reservedName">Слово</param>
        public static bool WordExists(string reservedName)
        {
            return KWTree.WordExists(reservedName);
        }

        /// <summary>
        /// Применить все введенные слова
        /// </summary>
        public static void ApplyReservedWords()
        {
            // создаем список первых индексов всех символов, требуемых в нашем списке слов
            KWTree.InitCharIndexes();

            // инициализируем дерево ключевых слов
            KWTree.InitCharTree();
        }

        /// <summary>
        /// Вернуть массив строк с ошибки в компиляторе в виде текста
        /// </summary>
        /// <param name="c">Список ошибок компиляции</param>
        /// <param name="value">Исходный код</param>
        /// <returns>массив строк с ошибки в компиляторе в виде текста</returns>
        private static string GetErrorText(List<CompileError> c, string value)
        {
            StringBuilder tempResult = new StringBuilder();

            // берем каждую из ошибок в отдельности и проходим по всем им
            foreach (CompileError x in c)
            {
                tempResult.AppendLine(x.ToString(value));
            }

            // возвращаем
            return tempResult.ToString().TrimEnd('\r', '\n', ' ');
        }

        /// <summary>
        /// Перевести список HDMV-команд в их бинарное представление
        /// </summary>
        /// <param name="c">Массив HDMV-команд</param>
        /// <returns></returns>
        private static uint[] ConvertHDMVToRaw(HDMVCommand[] c)
        {
            // результирующий массив id-команд
            uint[] temp = new uint[c.Length * 3];

            // перебираем каждую команду
            for (int i = 0; i < c.Length; i++)
            {
                // если команда не null, то она существует
                if (c[i] != null)
                {
                    temp[i * 3] = c[i].GetOperationCode();
                    temp[i * 3 + 1] = c[i].GetDestination();
                    temp[i * 3 + 2] = c[i].GetSource();
                }
            }

            return temp;
        }

        /// <summary>
        /// Перевести исходный код в массив HDMV-команд представленных в декомпилированной форме
        /// </summary>
        /// <param name="value">Исходный код</param>
        /// <param name="compilationType">Тип компиляции</param>
        /// <param name="errors">Список ошибок компиляции</param>
        /// <param name="debugTest"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        public static uint[] Compile(string value, CompilationType compilationType, out List<CompileError> errors, out string debugTest, CompilerArguments names)
        {
            return Compile(value, compilationType, out errors, out debugTest, names, null);
        }

        private static bool IsDigit(char c)
        {
            if (c == '0')
            {
                return true;
            }
            if (c == '1')
            {
                return true;
            }
            if (c == '2')
            {
                return true;
            }
            if (c == '3')
            {
                return true;
            }
            if (c == '4')
            {
                return true;
            }
            if (c == '5')
            {
                return true;
            }
            if (c == '6')
            {
                return true;
            }
            if (c == '7')
            {
                return true;
            }
            if (c == '8')
            {
                return true;
            }
            if (c == '9')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when there are no digits, never 0.
        /// </summary>
        private static int DigCount(string value, int position)
        {
            int result = 0;

            for (int i = position; i < value.Length; ++i)
            {
                if(IsDigit(value[i]) == true)
                {
                    result++;
                }
            }

            if (result == 0)
            {
                return -1;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// "x4_12" becomes "PSR(12)" and "x5_7" becomes "GPR(7)". The match on the prefix ignores
        /// case.
        /// </summary>
        private static string ReplaceTextToNumber(string value)
        {
            if(value.ToLower().IndexOf("x4_") == 0)
            {
                // DigCount counts every digit after the prefix, not a run of digits. The rewrite
                // happens only when every character after the prefix is a digit. "x4_" alone gives
                // -1 and does not match.
                int count = DigCount(value, 3);

                if ((count == value.Length - 3))
                {
                    return "PSR(" + value.Substring(3, count) + ")";
                }

            }        
            
            if (value.ToLower().IndexOf("x5_") == 0)
            {
                int count = DigCount(value, 3);

                if ((count == value.Length - 3))
                {
                    return "GPR(" + value.Substring(3, count) + ")";
                }

            }

            return value;
        }

        /// <summary>
        /// Перевести исходный код в массив HDMV-команд представленных в декомпилированной форме
        /// </summary>
        /// <param name="value">Исходный код</param>
        /// <param name="compilationType">Тип компиляции</param>
        /// <param name="errors">Список ошибок компиляции</param>
        /// <param name="debugTest"></param>
        /// <param name="names"></param>
        /// <param name="labels">Список меток, заменяющий найденные в исходном коде</param>
        /// <returns></returns>
        public static uint[] Compile(string value, CompilationType compilationType, out List<CompileError> errors, out string debugTest, CompilerArguments names, Dictionary<string, int> labels)
        {
            // создаем список ошибок
            errors = new List<CompileError>();

            // список зарегистрированных меток
            Dictionary<string, int> foundLabels;

            // имем список пар (строка-номер_команды)
            LineTokens[] linetokens = SourceToTokensParser.Parse(value, errors, out foundLabels);

            // если метки заданы извне, то используем их
            if (labels != null)
            {
                // Labels passed in by the caller replace the ones the parser found, not add to
                // them.
                foundLabels = labels;
            }

            // если список параметров не равен null
            if (names != null && linetokens != null)
            {
                // перебираем все строки
                for (int i = 0; i < linetokens.Length; i++)
                {
                    // перебираем все токены
                    for (int j = 0; j < linetokens[i].tokens.Count; j++)
                    {
                        // берем значение для текущей переменной...
                        string newvalue = names.GetValue(linetokens[i].tokens[j].Text);

                        // если значение не совпадает с искомым, то заменяем его
                        if (newvalue != null)
                        {
                            // User names are replaced before the x4_/x5_ rewrite. So a name can
                            // map to something like "x4_3" and still become PSR(3).
                            linetokens[i].tokens[j].Text = newvalue;
                        }
                    }
                }
            }

            // Unlike the names loop, this one does not check linetokens for null.
            for (int i = 0; i < linetokens.Length; i++)
            {
                for (int j = 0; j < linetokens[i].tokens.Count; j++)
                {
                    linetokens[i].tokens[j].Text = ReplaceTextToNumber(linetokens[i].tokens[j].Text);
                }
            }

            // выбиваем из пар команды
            HDMVCommand[] temp = CommandsParser.ParseCommands(linetokens, foundLabels, errors);

            // перебираем все команды
            for (int i = 0; i < temp.Length; i++)
            {
                // если команда не пуста, то
                if (temp[i] != null)
                {
                    // проверяем, допустима ли команда для этого типа компиляции
                    switch (temp[i].Command)
                    {
                        case "JUMP_TITLE":
                        case "JUMP_OBJECT":
                        case "JUMP_BUTTON":
                        case "SET_BUTTON_PAGE":
                        case "ENABLE_BUTTON":
                        case "DISABLE_BUTTON":
                        case "ACTIVATE_BUTTON":
                        // если этот тип компиляции запрещен, то добавляем ошибку
                        if (compilationType == CompilationType.MovieObject)
                        {
                            // Button, title and object jumps are reported as errors in Movie
                            // Object scripts.
                            errors.Add(new CompileError(String.Format(CompileError.ceCommandCanNotBeUsed, temp[i].Command, "Movie Objects"), linetokens[i].Command));
                        }
                        break;
                        case "RESUME_INTERACTIVE_PLAY":
                        case "RESUME_MOVIE_PLAY":
                        case "START_PLAYING":
                        // Playback-resume commands are reported as errors in ICS scripts.
                        if (compilationType == CompilationType.ICS)
                        {
                            errors.Add(new CompileError(String.Format(CompileError.ceCommandCanNotBeUsed, temp[i].Command, "ICS"), linetokens[i].Command));
                        }
                        break;
                    }
                }
            }

            // получаем список, в котором содержаться HDMV-команды в бинарном представлении
            uint[] result = null;

            // сортируем все ошибки по порядку
            errors.Sort();

            // если есть ошибки
            if (errors.Count > 0)
            {
                // создаем обьект debugTest, где храним текст ошибок
                debugTest = GetErrorText(errors, value);

                // флаг наличия критических ошибок
                bool flagCP = false;

                // перебираем все ошибки
                for (int i = 0; i < errors.Count; i++)
                {
                    // если текущая ошибка не является предупреждением, то
                    if (!errors[i].Warning)
                    {
                        // ставим флаг, что есть критические ошибки
                        flagCP = true;
                    }
                }

                // если флага нет, то переводим команды в бинарную форму
                if (flagCP == false)
                {
                    result = ConvertHDMVToRaw(temp);
                }
            }
            else // иначе получаем список, в котором содержаться HDMV-команды в бинарном представлении
            {
                result = ConvertHDMVToRaw(temp);

                // создаем обьект debugTest, где храним декомпилированное представление полченного результата
                debugTest = HDMVDecompiler.Decompile(result);
            }

            // возвращаем команды, конвертированные в бинарную форму
            return result;
        }

        /// <summary>
        /// конвертировать позицию символа в строку и колонку
        /// </summary>
        /// <param name="value">Исходный код</param>
        /// <param name="position">Позиция</param>
        /// <returns></returns>
        public static Point PosToLnCol(string value, int position)
        {
            // точка, в которой будем хранить результат
            Point result = new Point(0, 0);

            // берем исходный код
            string s = value;

            // перебираем все символы до их
            for (int i = 0; i < position; i++)
            {
                // если это символ переноса строки, то увеличиваем Х и обнуляем У
                if (s[i] == '\n')
                {
                    result.X++;
                    result.Y = 0;
                }
                else // иначе просто увеличиваем У
                {
                    result.Y++;
                }
            }

            // возвращаем результат
            return result;
        }

        /// <summary>
        /// конвертировать строку и колонку в позицию символа
        /// </summary>
        /// <param name="value">Исходный код</param>
        /// <param name="ln">Строка</param>
        /// <param name="col">Колонка</param>
        /// <returns></returns>
        public static int LnColToPos(string value, int ln, int col)
        {
            // пустую строку пропускаем сразу
            if (value == "") return -1;

            // позиция
            int pos = 0;

            // ищем до строки
            for (; ln > 0; ln--)
            {
                // находим символ перевода строки
                pos = value.IndexOf('\n', pos) + 1;

                // если они кончились, то выходим
                if (pos == 0) return -1;
            }

            // добаляем к найденной позиции к времени колонку
            pos += col;

            // если это значение позиции не выходит за предел...
            if (pos < value.Length)
            {
                // возвращаем ее
                return pos;
            }
            else
            {
                // иначе возвращаем -1, т.е. что ничего не найдено
                return -1;
            }
        }

        internal class KeyWordsTree
        {
            private struct CharIndex
            {
                public bool Exists;
                public int kInd;
            }

            private class CharTreeNode
            {
                public enum KeyWordType
                {
                    None = -1,
                    Command = 0,
                    IfCommand = 1,
                    Comparison = 2,
                    SystemRegister = 3,
                    SetOn = 4,
                    SetOff = 5,
                    SetKeyWord = 6,
                    Number = 10
                }
             
                private KeyWordType _type = KeyWordType.None;

                private bool _exists;
                private string _value;
                private CharTreeNode[] _nextNodes;
                private CharIndex[] _indexedChars;
                private int _symbolsCount;

                public KeyWordType Type
                {
                    get
                    {
                        return _type;
                    }
                }

                public bool Exists
                {
                    get { return _exists; }
                }

                public string Value
                {
                    get { return _value; }
                }

                public CharTreeNode[] NextNodes
                {
                    get { return _nextNodes; }
                }

                public CharTreeNode(CharIndex[] indexedChars, int symbolsCount)
                {
                    _indexedChars = indexedChars;
                    _symbolsCount = symbolsCount;

                    _nextNodes = new CharTreeNode[symbolsCount];
                }

                /// <summary>
                /// The word must consist only of indexed characters. A character with kInd -1 would
                /// make _nextNodes[cIndex] throw.
                /// </summary>
                public void AddWord(string word, int position, KeyWordType type)
                {
                    // если мы дошли до конца
                    if (word.Length == position)
                    {
                        // то помечаем, что этот узел существует
                        _exists = true;

                        // ставим заданное значение строки
                        _value = word;

                        // сохраняем тип
                        _type = type;

                        // и выходим
                        return;
                    }

                    // кэшируем индекс
                    int cIndex = _indexedChars[word[position]].kInd;

                    // если нужного нам следующего узла не существует, то
                    if (_nextNodes[cIndex] == null)
                    {
                        // то создаем его
                        _nextNodes[cIndex] = new CharTreeNode(_indexedChars, _symbolsCount);
                    }

                    // и спускаемся дальше
                    _nextNodes[cIndex].AddWord(word, position + 1, type);
                }

                public void AddWord(string word, KeyWordType type)
                {
                    AddWord(word, 0, type);
                }

                /// <summary>
                /// A character with no index ends the search with null. An empty word returns the
                /// root only if the root itself was marked as a word.
                /// </summary>
                public CharTreeNode SearchWord(string word, int position, int length)
                {
                    // если символов не осталось, то
                    if (length == 0)
                    {
                        // если текущий узел существует, то возвращаем ссылку на него
                        // иначе возвращаем null
                        return _exists ? this : null;
                    }

                    // кэшируем индекс
                    int cInd = _indexedChars[word[position]].kInd;

                    // если этого кэширующего обьекта не существует, то возвращаем null
                    if (cInd == -1)
                    {
                        return null;
                    }

                    // если следующего узла не существует, то его тоже возвращаем
                    if (_nextNodes[cInd] == null)
                    {
                        return null;
                    }

                    // иначе спускаемся далее
                    return _nextNodes[cInd].SearchWord(word, position + 1, length - 1);
                }

                public CharTreeNode SearchWord(string word)
                {
                    return SearchWord(word, 0, word.Length);
                }
            } // class CharTreeNode
            
            /// <summary>
            /// Each inner array's index is its KeyWordType value, which InitCharTree casts from the
            /// array position. Index 10 is skipped, so Number never comes from the tree. The
            /// seventh array repeats "PSR", so its AddWord runs after the first and leaves the PSR
            /// node typed as SetKeyWord.
            /// </summary>
            private string[][] keyWords =
                                   {
                                       // комманды
                                       new string[]
                                       {
                                           "ADD",
                                           "BACKUP_PSR",
                                           "CALL_OBJECT",
                                           "CALL_STRING",
                                           "CHECK_PSR",
                                           "CLEAR_BUTTON_DEFAULT",
                                           "CLEAR_SCREEN",
                                           "DISABLE_BUTTON",
                                           "ENABLE_BUTTON",
                                           "ENTER_BUTTON",
                                           "GOTO",
                                           "INCREMENT_PAGE",
                                           "JUMP",
                                           "JUMP_BUTTON",
                                            "JUMP_MENU",
                                           "JUMP_OBJECT",
                                           "JUMP_PLAY",
                                           "JUMP_TITLE",
                                           "POPUP_MENU_AVAILABLE",
                                           "RESET_TIMER",
                                           "RESUME_INTERACTIVE_PLAY",
                                           "RESUME_MOVIE_PLAY",
                                           "RETURN",
                                           "SET_BUTTON_PAGE",
                                           "SET_IG_PAGE",
                                           "SET_MENU_LANGUAGE",
                                           "SET_NAVIGATION_MODE",
                                           "SET_POPUP_MODE",
                                           "SET_POPUP_POSITION",
                                           "SET_SELECTED_BUTTON",
                                           "SET_SOUND_EFFECT",
                                           "SET_TIMER",
                                           "SET_TIMER",
                                           "SIMULATE_BUTTON",
                                           "SIMULATE_BUTTON",
                                           "START_PLAYING",
                                           "SUB",
                                           "SUB_PATH_PLAY",
                                           "SYNC_PTS",
                                           "SYNC_PTS_AND_DATA",
                                           "WRITE_TO_PERSISTENT_STORAGE",
                                           "STOP_PLAY"
                                       },

                                       // Условные комманды
                                       new string[]
                                       {
									        "IF"
                                       },

                                       // Условия
                                       new string[]
                                       {
                                           "==",
                                           "<>",
                                           ">=",
                                           ">",
                                           "<",
                                           "<="
                                       },

                                       // системные регистры
                                       new string[]
                                       {
									        "PSR"
                                       },

                                       // префиксы ON
                                       new string[]
                                       {
                                           "ON"
                                       }, 

                                       // префиксы OFF
                                       new string[]
                                       {
                                           "OFF"
                                       },

                                       // системные регистры
                                       new string[]
                                       {
									        "PSR",
                                            "GPR"
                                       },

                                       // добавленные пользователем слова
                                       new string[0]
                                   };

            // Массив, который помечает, существует ли символ в нашем массиве
            private CharIndex[] _indexedChars = new CharIndex[1 << 16];

            // количество символов, помеченных в _indexedChars
            private int _MAPcount = 0;

            // наше дерево команд
            private CharTreeNode _treeRoot;

            public KeyWordsTree()
            {
                // строим индексы символов и дерево ключевых слов
                InitCharIndexes();
                InitCharTree();
            }

            public void AddName(string newName)
            {
                // увеличиваем количество слов из 7 номера контейнера слов
                Array.Resize(ref keyWords[7], keyWords[7].Length + 1);
                keyWords[7][ keyWords[7].Length - 1] = newName;
            }

            public bool WordExists(string name)
            {
                // перебираем массив массивов
                for (int i = 0; i < keyWords.Length; i++)
                {
                    // перебираем все подмассив
                    for (int j = 0; j < keyWords[i].Length; j++)
                    {
                        // если у нас есть совпадение, то возвращаем true
                        if (keyWords[i][j].ToLower() == name.ToLower())
                        {
                            return true;
                        }
                    }
                }

                // возвращаем false, т.к. ничего не найдено
                return false;
            }

            public void InitCharIndexes()
            {
                // перебираем все слова
                foreach (string[] s in keyWords)
                {
                    foreach (string sw in s)
                    {
                        // A character is marked if it appears in the word in any case. So for
                        // "ADD" both 'A' and 'a' are marked, and both cases can share one
                        // index in the next pass.
                        foreach (char c in sw + sw.ToUpper() + sw.ToLower())
                        {
                            _indexedChars[c].Exists = true;
                        }
                    }
                }

                // проходим по всем символам
                char symbol = '\0';
                // The loop walks all 65536 chars and stops only when symbol wraps back to '\0'. A
                // for loop with symbol < 65536 would never end, because a char cannot reach that
                // value.
                do
                {
                    // если символ уже проверен, то узаем, он есть в нашем списке или нет
                    if (_indexedChars[symbol].Exists)
                    {
                        // берем большую букву для символа
                        char lowletter = char.Parse(symbol.ToString().ToUpper());

                        // если символ совпадает со своей большой буквой
                        if (lowletter == symbol)
                        {
                            // то назначаем ему новый индекс
                            _indexedChars[symbol].kInd = _MAPcount++;
                        }
                        else
                        {
                            // иначе назначаем также как и большой букве 
                            _indexedChars[symbol].kInd = _indexedChars[lowletter].kInd;
                        }
                    }
                    else
                    {
                        // иначе - не проверяем, говорим, что этот символ не нужен нам
                        _indexedChars[symbol].kInd = -1;
                    }

                    symbol++;
                }
                while (symbol != '\0');
            }

            public void InitCharTree()
            {
                // дерево-корень
                _treeRoot = new CharTreeNode(_indexedChars, _MAPcount);

                for (int type = 0; type < keyWords.Length; type++)
                {
                    foreach (string c in keyWords[type])
                    {
                        _treeRoot.AddWord(c, (CharTreeNode.KeyWordType)type);
                    }
                }
            }

            /// <summary>
            /// The return value is a KeyWordType as an int. It is 10 for a number and -1 when
            /// nothing matches. word is set only when a tree keyword matches, and then holds the
            /// keyword as it was stored, not as it was typed.
            /// </summary>
            public int KeyWord(string value, int position, int length, out string word)
            {
                word = null;

                // если это число, то возвращаем соответствующий тип
                if (IsNumber(value, position, length))
                {
                    return (int)CharTreeNode.KeyWordType.Number;
                }

                // ищем слово в дереве
                CharTreeNode node = _treeRoot.SearchWord(value, position, length);

                // если слово не найдено
                if (node == null)
                {
                    return -1;
                }

                word = node.Value;
                return (int)node.Type;
            }

            public int KeyWord(string value, out string word)
            {
                return KeyWord(value, 0, value.Length, out word);
            }

            /// <summary>
            /// A number is plain decimal digits, or "0b"/"0x" followed by binary or hex digits. The
            /// length must be greater than 2, so "0x" on its own is checked as decimal and fails.
            /// </summary>
            private bool IsNumber(string value, int position, int length)
            {
                // если длина меньше или равно нулю, то оно пустое => false
                if (length <= 0)
                {
                    return false;
                }

                // если первым символом является ноль и символов больше 2-х, то проверяем префикс
                if ((length > 2) && (value[position] == '0'))
                {
                    // проверяем второй символ в нашем числе
                    switch (value[position+1])
                    {
                        // Двоичное число
                        case 'B':
                        case 'b':

                            // проверяем символы 
                            for (int i = 2; i < length; i++)
                            {
                                switch (value[position + i])
                                {
                                    case '0':
                                    case '1':
                                        // корректное значение, продолжаем выполнение цикла
                                        continue;
                                    default:
                                        // иначе - строка не есть числом
                                        return false;
                                }
                            }

                            // если ничего не нашли не корректного, то значит это число
                            return true;

                        // Шестнадцатиричное число
                        case 'X':
                        case 'x':
                            
                            // проверяем символы 
                            for (int i = 2; i < length; i++)
                            {
                                switch (value[position + i])
                                {
                                    // корректные для обработки значения
                                    case '0':
                                    case '1':
                                    case '2':
                                    case '3':
                                    case '4':
                                    case '5':
                                    case '6':
                                    case '7':
                                    case '8':
                                    case '9':
                                    case 'A':
                                    case 'B':
                                    case 'C':
                                    case 'D':
                                    case 'E':
                                    case 'F':
                                    case 'a':
                                    case 'b':
                                    case 'c':
                                    case 'd':
                                    case 'e':
                                    case 'f':
                                        // корректное значение, продолжаем выполнение цикла
                                        continue;
                                    default:
                                        // иначе - строка не есть числом
                                        return false;
                                }
                            }

                            // если ничего не нашли не корректного, то значит это число
                            return true;
                    }
                    
                }

                // проверяем весь массив
                for (int i = 0; i < length; i++)
                {
                    switch (value[position + i])
                    {
                        // корректные для обработки значения
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                            // корректное значение, продолжаем выполнение цикла
                            continue;
                        default:
                            // иначе - строка не есть числом
                            return false;
                    }
                }

                // если ничего не нашли не корректного, то значит это число
                return true;
            }

            public bool IsNumber(string value)
            {
                return IsNumber(value, 0, value.Length);
            }
        }

        public class CompilerArguments
        {
            private string[] names = new string[0];
            private string[] newnames = new string[0];
            
            /// <summary>
            /// Names and values are stored in pairs at the same index. A duplicate name is still
            /// appended, but GetValue returns the first one.
            /// </summary>
            public void Add(string name, string value)
            {
                Array.Resize(ref names, names.Length + 1);
                names[names.Length - 1] = name;

                Array.Resize(ref newnames, newnames.Length + 1);
                newnames[newnames.Length - 1] = value;
            }

            /// <summary>
            /// Lookup ignores case and returns null when there is no replacement.
            /// </summary>
            public string GetValue(string name)
            {
                if(names == null)
                {
                    return null;
                }

                for (int i = 0; i < names.Length; i++)
                {
                    if(names[i].ToLower() == name.ToLower())
                    {
                        return newnames[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Ошибка компиляции
        /// </summary>
        public class CompileError : IComparable
        {
            static public readonly string ceRepeatingLabels
                = "Establish labels with other name.";
            static public readonly string ceLabelsAfterEnd
                = "Establish the label that will be shown in the end!";
            static public readonly string ceNumberAsLabel
                =  "Labels can treat the same that usual commands";
            static public readonly string ceUnknownCommand
                = "Unknown command!";
            static public readonly string ceIncorrectCountOfArguments
                = "Incorrect count of arguments";
            static public readonly string ceWrongArgument
                = "There needs {0}, but {1} is get";
            static public readonly string ceNotFoundLabel
                = "These label was not founded!";
            static public readonly string ceWrongComparationOperator
                = "The comparation operator must be following: '==', '!=', '>', '<', '>=', '<=', or 'BITWISEAND'";
            static public readonly string ceCommandCanNotBeUsed
                = "This command {0} can not be used in the \"{1}\"";
            static public readonly string ceMustBeGPR
                = "Value PSR({0}) does not supported in the {1}";
            static public readonly string ceMustBeImmediateValue
                = "The first argument must contain immediate number or text label!";
            static public readonly string ceRepeatingParameter
                = "This parameter was passed before!";
            static public readonly string ceNotContainParameter
                = "This command does not contain this parameter!";
            static public readonly string ceUnnecessaryParameter
                = "This parameter is unnecessary!";
            static public readonly string ceOnlyOnOff
               = "This command available only for parameters 'ON'|'OFF'";
            static public readonly string ceMustNotBeSPR 
               = "Strings can''t be as second argument";
            static public readonly string ceArgumentsMustBeOneType
               = "The arguments  must contain only '{0}' values";
            static public readonly string ceBigValue 
               = "This value is too big";
            static public readonly string ceSmallValue
               = "This value is too small";
            static public readonly string ceValueCanBeOnly
               = "This values can be only {0}";
            static public readonly string ceButtonOrPageMustBe 
                = "This arguments must be '{0}'";

            /// <summary>
            /// Конструктор класса ошибки
            /// </summary>
            /// <param name="Message">Сообщение</param>
            /// <param name="Position">Позиция</param>
            public CompileError(string Message, int Position)
            {
                _message = Message;
                _position = Position;
            }

            public CompileError(string Message, StringToken token) : this(Message, token.Position)
            {
            }

            #region IComparable Members

            /// <summary>
            /// Сравнение обьектов
            /// </summary>
            /// <param name="obj">Обьект</param>
            /// <returns>0, если они равны, положительное число, если левый больше, и отрицательное, если правый больше</returns>
            public int CompareTo(object obj)
            {
                if (obj is CompileError)
                {
                    // Errors are ordered by ascending position. Subtraction is safe for source
                    // offsets, which are never negative.
                    return this.Position - ((CompileError)obj).Position;
                }
                throw new ArgumentException("");
            }

            #endregion

            /// <summary>
            /// Является ли ошибка предупреждением
            /// </summary>
            public bool Warning;
            /// <summary>
            /// Сообщение об ошибке
            /// </summary>
            public string Message
            {
                get
                {
                    return _message;
                }
            }
            /// <summary>
            /// позиция символа, на котором произошла ошибка
            /// </summary>
            public int Position
            {
                get
                {
                    return _position;
                }
            }
            private string _message;
            private int _position;

            /// <summary>
            /// Вывести ошибку компиляции в виде строки
            /// </summary>
            /// <param name="value">исходный текст</param>
            /// <returns>Возвращает ошибку компиляции в виде строки</returns>
            public string ToString(string value)
            {
                // позиции в колонке и строке
                Point p = PosToLnCol(value, Position);

                // возвращаем результат
                return "On " + (p.X + 1) + ", " +
                                   "" + (p.Y + 1) + ": " + Message;
            }
        }

        public enum CompilationType
        {
            MovieObject = 0,
            ICS = 1
        };
    }
}
