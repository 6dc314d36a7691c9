using System;
using System.IO;

namespace BDEditor.Languages
{
    public static class LanguageCodes
    {
        /// <summary>
        /// Длина языкового кода
        /// </summary>
        public const int LANG_SIZE = 3;
        /// <summary>
        /// Позиция ДВД-кода в массиве языков
        /// </summary>
        public const int LANG_CODE_DVD = 0;
        /// <summary>
        /// Позиция имени языка в массиве языков
        /// </summary>
        public const int LANG_NAME = 1;
        /// <summary>
        /// Позиция БД-кода в массиве языков
        /// </summary>
        public const int LANG_CODE_BD = 2;
        /// <summary>
        /// Массив со всеми языками: тройки ДВД-код, имя языка, БД-код
        /// </summary>
        public static string[] Languages;

        private static String[] mMapCommonNames;
        /// <summary>
        /// Карта, которая используется при определении языка файлов по именам
        /// </summary>
        private static String[] mMapSpecificNames = null;
        /// <summary>
        /// На случай неправильной работы программ
        /// </summary>
        public static String[] BadCodes;
        /// <summary>
        /// Преобразует 2-х или 3-х байтовое числовое представление языка в строковый ISO-693-2 код
        /// </summary>
        /// <param name="language">2-х или 3-х байтовое числовое представление языка</param>
        /// <returns>Строковый ISO-693-2 код</returns>
        public static String ToStr(int language)
        {
            // The lowest byte holds the last letter. For example, 0x656E67 gives "eng", and 0x656E
            // gives "en" because the top byte is zero.
            byte byte1 = (byte)(language);
            byte byte2 = (byte)(language >> 8);
            byte byte3 = (byte)(language >> 16);

            // The "SYS" value is always overwritten, so an input of 0 gives two '\0' characters
            // rather than "SYS".
            string s = "SYS";
            if (byte3 == 0) s = ((char)byte2) + ((char)byte1).ToString();
            else s = ((char)byte3) + ((char)byte2).ToString() + ((char)byte1).ToString();

            return s;
        }
        /// <summary>
        /// Преобразует языковой код в двух или трехбуквенном формате в целочисленное представление
        /// </summary>
        /// <param name="language">Двух или трехбуквенный ISO-693-2 код языка</param>
        /// <returns>2-х или 3-х байтовое представление языкового кода</returns>
        public static int ToInt(String language)
        {
            int intLangCode;
            byte langByte1 = 0;
            byte langByte2 = 0;
            //Выполняем безопасное преобразование
            if (language.Length == LANG_SIZE - 1)
            {
                // Only the low byte of each char is kept, so non-ASCII letters lose their high
                // bits.
                var langByte3 = (byte)language[1];
                langByte1 = (byte)language[0];
                intLangCode = langByte3 | langByte1 << 8;
            }
            else if (language.Length == LANG_SIZE)
            {
                var langByte3 = (byte)language[2];
                langByte1 = (byte)language[1];
                langByte2 = (byte)language[0];
                intLangCode = langByte3 | langByte1 << 8 | langByte2 << 16;
            }
            else
            {
                intLangCode = 0;
            }
            return intLangCode;
        }

        /// <summary>
        /// Возвращает DVD код языка по BD языку
        /// </summary>
        /// <param name="BDLanguage">BD код языка</param>
        /// <returns>DVD код языка</returns>
        public static int ToDVD(Int32 BDLanguage)
        {
            var s  = ToStr(BDLanguage);
            // Languages is a flat array of triples, so its length must be a multiple of LANG_SIZE.
            // Any leftover trailing entries are ignored.
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                if (s != Languages[i * LANG_SIZE + LANG_CODE_BD])
                    continue;
                return ToInt(Languages[i * LANG_SIZE + LANG_CODE_DVD]);
            }
            // Returns 0 when the code is not found. ToStr turns that back into two '\0'
            // characters, not into a code.
            return 0;
        }
        /// <summary>
        /// Возвращает BD код языка по DVD коду
        /// </summary>
        /// <param name="DVDLanguage">DVD код языка</param>
        /// <returns>BD код языка</returns>
        public static int ToBD(Int32 DVDLanguage)
        {
            var s = ToStr(DVDLanguage);
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                if (s != Languages[i * LANG_SIZE + LANG_CODE_DVD])
                    continue;
                return ToInt(Languages[i * LANG_SIZE + LANG_CODE_BD]);
            }
            return 0;
        }
        /// <summary>
        /// Возвращает BD код языка по имени языка в текстовом формате
        /// </summary>
        /// <param name="LanguageName">Имя языка</param>
        /// <returns>BD код языка</returns>
        public static String ToBD(String LanguageName)
        {
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                // Compares names without regard to case. Returns "SYS" when no name matches.
                if (LanguageName.ToLower() != Languages[i * LANG_SIZE + LANG_NAME].ToLower())
                    continue;
                return Languages[i * LANG_SIZE + LANG_CODE_BD];
            }
            return "SYS";
        }
        /// <summary>
        /// Возвращает имя языка по BD коду языка в текстовом формате
        /// </summary>
        /// <param name="BDLanguageCode">BD код языка</param>
        /// <returns>Имя языка</returns>
        public static String ToString(String BDLanguageCode)
        {
            // BadCodes is a flat array of pairs: a wrong code, then the code to use instead. Only
            // the first matching pair is applied before the name lookup.
            for (var j = 0; j < BadCodes.Length / 2; j++)
            {
                if (BDLanguageCode == BadCodes[j * 2])
                {
                    BDLanguageCode = BadCodes[j * 2 + 1];
                    break;
                }
            }
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                if (BDLanguageCode != Languages[i * LANG_SIZE + LANG_CODE_BD])
                    continue;
                return Languages[i * LANG_SIZE + LANG_NAME];
            }
            // An empty string means the code is unknown, even after the substitution above.
            return "";
        }

        /// <summary>
        /// Проверяет, действителен ли код языка
        /// </summary>
        /// <param name="value">BD код языка</param>
        /// <returns>true - действителен</returns>
        public static bool IsValid(String value)
        {
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                if (value != Languages[i * LANG_SIZE + LANG_CODE_BD])
                    continue;
                return true;
            }
            //На всякий случай, проверка не нашла языка
            return false;
        }
        /// <summary>
        /// Инициализирует карту языков, которая используется при определении языка файлов по именам
        /// </summary>
        static void InitMaps()
        {
            // Starts with 1100 slots, grows by 100 whenever it runs out, and is trimmed to the
            // used length at the end. Entries are kept in pairs of name part and BD code.
            mMapSpecificNames = new string[1100];
            var j = 0;
            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                var source = Languages[i * LANG_SIZE + LANG_NAME].ToLower();
                var target = Languages[i * LANG_SIZE + LANG_CODE_BD];
                //Попытка в части имен вычленить ведущий текст будущего предикта
                var ipos = source.IndexOf("sign language", StringComparison.Ordinal);
                if (ipos > -1)
                {
                    source = source.Substring(0, ipos).Trim();
                }
                ipos = source.IndexOf("berber", StringComparison.Ordinal);
                if (ipos > -1)
                {
                    source = source.Substring(0, ipos).Trim();
                }
                // A name with several comma-separated variants produces one pair per variant, each
                // pointing to the same BD code. A name with no comma produces exactly one pair.
                do
                {
                    ipos = source.IndexOf(',');
                    String srctmp;
                    if (ipos > -1)
                    {
                        srctmp = source.Substring(0, ipos).Trim();
                        source = source.Substring(ipos + 1).Trim();
                    }
                    else
                    {
                        srctmp = source;
                        source = "";
                    }
                    // Only the first of the two writes is checked. This works only while the
                    // length stays even, and 1100 plus multiples of 100 always does.
                    if (j >= mMapSpecificNames.Length)
                    {
                        Array.Resize(ref mMapSpecificNames, mMapSpecificNames.Length + 100);
                    }
                    mMapSpecificNames[j] = srctmp;
                    j++;
                    mMapSpecificNames[j] = target;
                    j++;
                } while (source != "");
            }
            if (j != mMapSpecificNames.Length)
            {
                Array.Resize(ref mMapSpecificNames, j);
            }
        }

        /// <summary>
        /// Выделяет первый языковой код
        /// </summary>
        /// <param name="text">Код языка в текстовом формате, напр. eng,en.jpn,ja или eng eng,eng</param>
        /// <returns>Первый языковой код в текстовом формате</returns>
        public static string GetFirstLangName(string text)
        {
            // Returns the text up to the first comma, trimmed. Text without a comma is returned
            // unchanged and untrimmed.
            var ipos = text.IndexOf(',');
            if (ipos > -1)
            {
                text = text.Substring(0, ipos).Trim();
            }
            return text;
        }

        /// <summary>
        /// Определяет код языка по имени
        /// </summary>
        /// <param name="name">Имя языка</param>
        /// <returns>Код языка в формате кода BD</returns>
        public static string DetectLanguage(string name)
        {
            var partialResult = "SYS";
            name = Path.GetFileNameWithoutExtension(name).ToLower();

            // Digits, punctuation and the ASCII symbol ranges up to 0xA0 become spaces, so a name
            // such as "movie_eng.2" splits into separate words.
            for (var i = 0x21; i <= 0x40; i++) name = name.Replace((char)i, ' ');
            for (var i = 0x5B; i <= 0x60; i++) name = name.Replace((char)i, ' ');
            for (var i = 0X7B; i <= 0XA0; i++) name = name.Replace((char)i, ' ');
            // Collapses the separators into single spaces and pads both ends, so every later
            // search for " key " matches whole words only, including a word at the very start or
            // end of the name.
            name = " " + name.Trim().Replace(" ", " ") + " ";

            // The map is built lazily on the first detection. Languages must already be filled by
            // then, or the loop below it throws.
            if (mMapSpecificNames == null) InitMaps();

            for (var i = 0; i < mMapSpecificNames.Length / 2; i++)
            {
                // Map keys shorter than four characters are weak matches. They are kept as a
                // fallback result while the search keeps looking for a longer key, and the first
                // longer key that matches wins at once.
                if (name.IndexOf(" " + mMapSpecificNames[i * 2] + " ") > -1)
                {
                    if (mMapSpecificNames[i * 2].Length < 4)
                        partialResult = mMapSpecificNames[i * 2 + 1];
                    else
                        return mMapSpecificNames[i * 2 + 1];
                }
            }

            // This step is reached only when no key of four or more characters matched. Common
            // names then take priority over a short-key fallback.
            for (var i = 0; i < mMapCommonNames.Length / 2; i++)
            {
                if (name.IndexOf(" " + mMapCommonNames[i * 2] + " ") > -1)
                {
                    return mMapCommonNames[i * 2 + 1];
                }
            }

            // Next, BD codes themselves are matched as words, then wrong codes from BadCodes, then
            // DVD codes. Empty DVD codes are skipped, because " " + "" + " " would match any name
            // that contains a double space.
            for (var i = 0; i < mMapSpecificNames.Length / 2; i++)
            {
                if (name.IndexOf(" " + mMapSpecificNames[i * 2 + 1] + " ") > -1)
                {
                    return mMapSpecificNames[i * 2 + 1];
                }
            }

            for (var i = 0; i < BadCodes.Length / 2; i++)
            {
                if (name.IndexOf(" " + BadCodes[i * 2] + " ") > -1)
                {
                    return BadCodes[i * 2 + 1];
                }
            }

            for (var i = 0; i < Languages.Length / LANG_SIZE; i++)
            {
                if (Languages[i * LANG_SIZE] != "" && name.IndexOf(" " + Languages[i * LANG_SIZE] + " ") > -1)
                {
                    return Languages[i * LANG_SIZE + LANG_CODE_BD];
                }
            }
            return partialResult;
        }
    }
}
