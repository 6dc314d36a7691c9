/*
 * Keeps string arrays and line-based text files in which each character is stored as one byte.
 * SaveToFile turns each line into bytes with StringToBytes and ends it with CR LF. LoadFromFile
 * reads the lines back by calling ReadString until it reports no bytes, and ReadString calls
 * SetLength to drop a trailing CR from a last line that has no LF. Arrays grow one slot at a time
 * with Array.Resize, as in AddStr, which Divide uses to collect its pieces. The methods are all
 * static and share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace PelvoNor.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Appends Str by growing the array by one element. A null List first becomes an empty
        /// array, so the result then has length 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddStr(ref string[] List, string Str)
        {
            try
            {
                if (List == null)
                {
                    List = new string[0];
                }
                Array.Resize(ref List, List.Length + 1);
                List[List.Length - 1] = Str;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps only the low 8 bits of each UTF-16 char, so 'A' (0x41) gives 0x41 and U+0141 also
        /// gives 0x41. The byte count always equals Str.Length, and a null Str throws
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] StringToBytes(string Str)
        {
            byte[] array = new byte[Str.Length];
            for (int i = 0; i < Str.Length; i++)
            {
                array[i] = (byte)Str[i];
            }
            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToFile(string[] Lines, string FileName)
        {
            // Deleting first lets the CreateNew mode below succeed, because CreateNew throws
            // IOException when the file already exists.
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
            FileStream fileStream = new FileStream(FileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
            for (int i = 0; i < Lines.Length; i++)
            {
                // Each line gets CR LF, so {"a","b"} is written as 'a', CR, LF, 'b', CR, LF;
                // ReadString strips these endings again.
                byte[] array = StringToBytes(Lines[i] + "\r\n");
                fileStream.Write(array, 0, array.Length);
            }
            fileStream.Close();
            fileStream = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] LoadFromFile(string FileName)
        {
            string[] array;
            // A missing file yields null rather than an empty array, while an existing empty file
            // yields an empty array.
            if (!File.Exists(FileName))
            {
                array = null;
                return array;
            }
            FileStream stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.None);
            string Value = "";
            string[] array2 = new string[0];
            // ReadString returns -1 only when it reaches end of file before reading any byte, so
            // an empty line (a lone LF) still returns 1 and is kept as an empty string.
            while (ReadString(stream, ref Value) > 0)
            {
                if (Value == null)
                {
                    break;
                }

                Array.Resize(ref array2, array2.Length + 1);
                array2[array2.Length - 1] = Value;
            }
            stream.Close();
            stream = null;
            array = array2;
            return array;
        }

        /// <summary>
        /// Reads bytes one at a time up to and including LF, turning each byte into the char with
        /// the same code. It returns -1 when no byte was read and 1 for a bare LF. Otherwise it
        /// returns the number of bytes before LF, counting a CR that is then removed: "ab\r\n" sets
        /// Value to "ab" and returns 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadString(FileStream F, ref string Value)
        {
            int num = -1;
            Value = "";

            byte[] buffer = new byte[1];

            char c;
            do
            {
                c = '\0';
                int num2 = F.Read(buffer, 0, 1);
                c = (char)buffer[0];
                // At end of file the loop stops, and Value keeps whatever was read so far; if
                // nothing was read it stays empty and -1 is returned.
                if (num2 < 1)
                {
                    break;
                }
                if (c == '\n')
                {
                    if (num == -1)
                    {
                        num = 1;
                    }
                    if (Value.Length > 0 && Value[Value.Length - 1] == '\r')
                    {
                        Value = Value.Substring(0, Value.Length - 1);
                    }
                    return num;
                }
                if (num == -1)
                {
                    num = 0;
                }
                num++;
                Value += c;
            }
            while (c != '\n');
            // Reached only at end of file, for a last line without LF, whose trailing CR is
            // trimmed as in the LF case above.
            if (Value.Length > 0 && Value[Value.Length - 1] == '\r')
            {
                SetLength(Value, out Value, Value.Length - 1);
            }
            return num;
        }

        /// <summary>
        /// Builds Str1 from Str's characters in order and stops once Length characters are copied
        /// or Str ends. For example, "ab\r" with Length 2 gives "ab", and a Length beyond
        /// Str.Length gives a copy of Str.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLength(string Str, out string Str1, int Length)
        {
            string text = "";
            for (int i = 1; i <= Str.Length; i++)
            {
                text += Str[i - 1];
                if (i >= Length)
                {
                    break;
                }
            }
            Str1 = text;
        }

        /// <summary>
        /// Splits text on a one-character divider by comparing each character, as a one-character
        /// string, with divider; a divider of two or more characters never matches, so non-empty
        /// text comes back as one piece. Empty pieces are dropped: "a,,b," with "," gives
        /// {"a","b"}, and empty text gives an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] Divide(string text, string divider)
        {
            string[] array = new string[0];
            string str = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i].ToString() != divider)
                {
                    str += text[i];
                }
                else
                {
                    if (str != "")
                    {
                        AddStr(ref array, str);
                    }
                    str = "";
                }
            }
            if (str != "")
            {
                AddStr(ref array, str);
            }
            return array;
        }

        /// <summary>
        /// Inserts all of Src into Dst before position StartIdx, which must lie between 0 and
        /// Dst.Length. For example, Dst {a,b,c}, Src {x,y} and StartIdx 1 resize Dst to 5, move b
        /// and c to slots 3 and 4, then write x and y to slots 1 and 2, giving {a,x,y,b,c}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Insert(ref string[] Dst, string[] Src, int StartIdx)
        {
            int num = Dst.Length - StartIdx;
            Array.Resize(ref Dst, Dst.Length + Src.Length);
            // The shift must come before the copy of Src, since Src is written over the slots the
            // tail vacates. Array.Copy treats an overlapping source and destination in the same
            // array as if the source were copied first.
            Array.Copy(Dst, StartIdx, Dst, StartIdx + Src.Length, num);
            Array.Copy(Src, 0, Dst, StartIdx, Src.Length);
        }

        /// <summary>
        /// A null buffer gives an empty string instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CharsToString(char[] Buffer)
        {
            if (Buffer == null)
            {
                return "";
            }
            string text = "";
            for (int i = 0; i < Buffer.Length; i++)
            {
                text += Buffer[i];
            }
            return text;
        }

        /// <summary>
        /// Parses the characters as a decimal integer. int.Parse throws FormatException for
        /// non-numeric text, including the empty string a null array produces, and
        /// OverflowException outside the int range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FileNameToInt(char[] fileName)
        {
            return int.Parse(CharsToString(fileName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FileNameToInt(string fileName)
        {
            return int.Parse(fileName);
        }
    }
}
