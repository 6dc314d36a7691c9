/*
 * Collects string and string-array helpers: digit grouping, substring counting, array growth,
 * splitting, inserting, hex formatting, and line-based file writing and reading. The file routines
 * store each character as a single byte, so text round-trips only when every character fits in 0
 * to 255. Arrays grow one element at a time through Array.Resize, which builds a new array on each
 * append.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;

namespace BDEditor.Utils
{
    public static class StringUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SepareteStr(string inp_str)
        {
            string output = "";
            int count = 0;
            // Walks from the last character so the groups of three form from the right: "1234567"
            // becomes "1 234 567", and the i != 0 test keeps "123456" from gaining a leading
            // space.
            for (int i = inp_str.Length - 1; i >= 0; i--)
            {
                output = inp_str[i].ToString() + output;
                count++;
                if (count == 3 && i != 0)
                {
                    output = " " + output;
                    count = 0;
                }
            }
            return output;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCount(string original, string symbol, int length)
        {
            int cnt = 0;
            try
            {
                for (int i = 0; i < length; i++)
                {
                    // Because the search length equals symbol.Length, IndexOf finds only a match
                    // starting exactly at i, so overlapping matches are each counted. If a window
                    // runs past the end of original, the exception makes the whole result 0 rather
                    // than a partial count.
                    if (original.IndexOf(symbol, i, symbol.Length) > 0)
                        cnt++;
                }
            }
            catch
            {
                return 0;
            }
            return cnt;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] AddStr(string[] List, string Str)
        {
            if (List == null)
            {
                List = new string[0];
            }

            // Array.Resize replaces the local reference, so callers must use the returned array.
            Array.Resize(ref List, List.Length + 1);
            List[List.Length - 1] = Str;

            return List;
        }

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
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToFile(string[] Lines, string FileName)
        {
            // FileMode.CreateNew throws when the file exists, so an existing file is deleted
            // first.
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }

            FileStream F = new FileStream(FileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);

            for (int i = 0; i < Lines.Length; i++)
            {
                // Lines end with "\r\n", so ReadString, which splits on '\n', loads them back
                // one by one.
                byte[] barr = StringUtils.StringToBytes(Lines[i] + "\r\n");
                F.Write(barr, 0, barr.Length);
            }

            F.Close();
            F = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] LoadFromFile(string FileName)
        {
            // A missing file yields null, while an empty file yields an empty array.
            if (!File.Exists(FileName))
            {
                return null;
            }

            FileStream F = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.None);
            string Str = "";
            string[] Lines = new string[0];

            // ReadString returns -1 only at end of file with nothing read, and a positive value
            // for every line, empty ones included, so the loop ends at end of file.
            while (ReadString(F, ref Str) > 0)
            {
                if (Str == null)
                    break;
                Array.Resize(ref Lines, Lines.Length + 1);
                Lines[Lines.Length - 1] = Str;
            }

            F.Close();
            F = null;

            return Lines;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static int ReadString(FileStream F, ref string Value)
        {
            // attr starts at -1 for nothing read, becomes 1 for a bare line feed, and otherwise
            // counts the bytes before the line feed; for example, "ab\r\n" returns 3 with Value
            // "ab".
            int attr = -1;
            char ch;
            Value = "";
            byte[] b = new byte[1];
            do
            {
                ch = ' ';
                int r = F.Read(b, 0, 1);
                ch = (char)b[0];
                if (r == 0)
                    break;

                if (ch == '\n')
                {
                    if (attr == -1)
                        attr = 1;
                    if ((Value.Length > 0))
                    {
                        if (Value[Value.Length - 1] == '\r')//is our enf of line for text and binary data
                        {
                            Value = Value.Substring(0, Value.Length - 1);
                        }
                    }
                    return attr;
                }
                else
                {
                    if (attr == -1)
                        attr = 0;
                    attr++;
                    Value += ch;
                }
            } while (ch != '\n');


            // Reached only when the file ends without a line feed; a trailing carriage return is
            // still removed.
            if ((Value.Length > 0))
            {
                if (Value[Value.Length - 1] == '\r')//is our enf of line for text data
                {
                    string Str;
                    SetLength(Value, out Str, Value.Length - 1);
                    Value = Str;
                }
            }

            return attr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] StringToBytes(string Str)
        {
            // Each char is cast to one byte, which keeps only its low 8 bits, so characters above
            // 255 do not survive.
            byte[] Result = new byte[Str.Length];
            for (int i = 0; i < Str.Length; i++)
                Result[i] = (byte)Str[i];

            return Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FileNameToInt(string fileName)
        {
            string name = Path.GetFileName(fileName);
            string ext = Path.GetExtension(fileName);
            int number;
            // Example: "00001.mpls" keeps its first five characters and returns 1. Short names and
            // unparsable stems also return 0, so 0 does not tell a failure from a real zero.
            if (name.Length <= 4)
                return 0;

            try
            {
                string str;
                SetLength(name, out str, name.Length - ext.Length);//PathRemoveFileNameExt
                number = Int32.Parse(str);
            }
            catch
            {
                return 0;
            }
            return number;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLength(string Str, out string Str1, int Length)
        {
            string Result = "";
            // Keeps the first Length characters, or the whole string when it is shorter.
            for (int i = 1; i <= Str.Length; i++)
            {
                Result += Str[i - 1];
                if (i >= Length)
                    break;
            }
            Str1 = Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string IntToHex(int Value, int Digits)
        {
            string Str = "";
            // Formats in lower-case hex and pads on the left with zeros, never cutting longer
            // output. A negative Value prints its 32-bit two's complement, so -1 gives "ffffffff".
            Str = string.Format("{0:x}", Value);
            while (Str.Length < Digits)
                Str = "0" + Str;
            return Str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] Divide(string text, string divider)
        {
            string[] results = new string[0];
            string tempStr = "";
            for (int i = 0; i < text.Length; i++)
            {
                // Each character is compared as a string with divider, so only a one-character
                // divider can match. Empty pieces are dropped: "a,,b," split on "," gives ["a",
                // "b"].
                if (text[i].ToString() != divider)
                {
                    tempStr += text[i];
                }
                else
                {
                    if (tempStr != "")
                        StringUtils.AddStr(ref results, tempStr);
                    tempStr = "";
                }
            }
            if (tempStr != "")
                StringUtils.AddStr(ref results, tempStr);
            return results;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Insert(ref string[] Dst, string[] Src, int StartIdx)
        {
            // Example: Dst [A, B, C], Src [x, y] and StartIdx 1 move the tail B, C to indices 3
            // and 4, then x, y fill 1 and 2, giving [A, x, y, B, C]. StartIdx must lie between 0
            // and Dst.Length.
            int l0 = Dst.Length - StartIdx;

            Array.Resize(ref Dst, Dst.Length + Src.Length);
            Array.Copy(Dst, StartIdx, Dst, StartIdx + Src.Length, l0);

            //push out source array to destination text in to reserving position
            Array.Copy(Src, 0, Dst, StartIdx, Src.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CharsToString(char[] Buffer)
        {
            if (null == Buffer)
                return "";

            string Result = "";
            for (int i = 0; i < Buffer.Length; i++)
                Result += Buffer[i].ToString();

            return Result;
        }
    }
}
