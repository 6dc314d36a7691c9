/*
 * Text helpers for a program that reads line files, pulls name=value and quoted attribute values
 * out of strings, and writes XML-like text. LoadFromFile reads a file byte by byte through
 * FileUtils handles, calling ReadString until it reports no more data. TabXMLStrings turns
 * CRLF-separated name=value lines into indented elements, using GetValueName, GetValue,
 * DeleteSpaces and DeleteSpacesForCMD for each line. Most string building concatenates one
 * character at a time, and string lists grow by one element per append.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace STM.Utils
{
	public static class StringUtils
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong GetPTSFromTimeString(string mesTimeString)
		{
			// Fixed offsets expect two-digit fields at 0, 3 and 6, plus an optional six-digit
			// field at 9. The result is in 90000-per-second ticks, so the six-digit field is
			// scaled by 0.09: "00:00:01.500000" gives 90000 + 45000 = 135000.
			int num = int.Parse(mesTimeString.Substring(0, 2));
			int num2 = int.Parse(mesTimeString.Substring(3, 2));
			int num3 = int.Parse(mesTimeString.Substring(6, 2));
			int num4 = 0;
			if (mesTimeString.Length >= 15)
			{
				num4 = int.Parse(mesTimeString.Substring(9, 6));
			}
			// Hours above 19 and minutes or seconds above 59 are clamped rather than rejected.
			if (num > 19)
			{
				num = 19;
			}
			if (num2 > 59)
			{
				num2 = 59;
			}
			if (num3 > 59)
			{
				num3 = 59;
			}
			return (ulong)((long)num * 90000L * 60L * 60L) + (ulong)((long)(num2 * 90000 * 60)) + (ulong)((long)(num3 * 90000)) + (ulong)Math.Round((float)num4 * 0.09);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public unsafe static int ReadString(int F, ref string Value)
		{
			char c;
			// The return value starts at -1 and stays there only if end of data comes before any
			// byte. Each consumed character adds one, and an empty line returns 1, so callers can
			// tell a blank line from end of file.
			int num = -1;
			Value = "";
			byte[] array = new byte[1];
			do
			{
				c = (char)0;
				int num2 = 0;
				FileUtils.ReadFile(F, array, 1, &num2, 0);
				// Each byte maps directly to one char, with no text decoding.
				c = (char)array[0];
				if (num2 < 1)
				{
					break;
				}
				if (c == '\n' || num2 == 0)
				{
					if (num == -1)
					{
						num = 1;
					}
					// A trailing CR is removed from the text, so CRLF and LF lines read alike, but
					// the count still includes it.
					if (Value.Length > 0 && Value[Value.Length - 1] == '\r')
					{
						StringUtils.SetLength(Value, out Value, Value.Length - 1);
					}
					return num;
				}
				if (num == -1)
				{
					num = 0;
				}
				num++;
				Value = string.Concat(Value, c.ToString());
			}
			while (c != '\n');
			if (Value.Length > 0 && Value[Value.Length - 1] == '\r')
			{
				StringUtils.SetLength(Value, out Value, Value.Length - 1);
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] LoadFromFile(string FileName)
		{
			if (!File.Exists(FileName))
			{
				return null;
			}
			int num = FileUtils.CreateFile(FileName, 2147483648u, 0u, 0u, 3u, 0u, 0);
			string text = "";
			string[] array = new string[0];
			// The loop stops when ReadString returns -1; the last line is kept even if it has no
			// newline.
			while (StringUtils.ReadString(num, ref text) > 0)
			{
				if (text == null)
				{
					break;
				}
				Array.Resize<string>(ref array, array.Length + 1);
				array[array.Length - 1] = text;
			}
			FileUtils.CloseHandle(num);
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetValueStr(string Str, string Name)
		{
			int num = Str.IndexOf(Name);
			int num2 = 0;
			string text = "";
			// Scanning starts just after the first occurrence of Name and drops quotes and '='
			// until the second quote, so with Name "id", `id="42" x` gives "42".
			for (int i = num + Name.Length; i < Str.Length; i++)
			{
				if (Str[i] == '"')
				{
					num2++;
				}
				if (Str[i] != '"' && Str[i] != '=')
				{
					text += Str[i].ToString();
				}
				if (num2 >= 2)
				{
					break;
				}
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetValue(string Str, string Name)
		{
			// Name must be followed by a space; otherwise -1 is returned. Spaces are also dropped,
			// so `id = "7"` gives 7, and int.Parse throws if anything other than a number remains.
			int num = Str.IndexOf(Name + " ");
			if (num == -1)
			{
				return -1;
			}
			int num2 = 0;
			string text = "";
			for (int i = num + Name.Length; i < Str.Length; i++)
			{
				if (Str[i] == '"')
				{
					num2++;
				}
				if (Str[i] != '"' && Str[i] != '=' && Str[i] != ' ')
				{
					text += Str[i].ToString();
				}
				if (num2 >= 2)
				{
					break;
				}
			}
			return int.Parse(text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetNumberOf(string[] list, string text)
		{
			int num = 0;
			for (int i = 0; i < list.Length; i++)
			{
				// Both counting and IsInList compare case-insensitively by lowering both sides.
				if (list[i].ToLower() == text.ToLower())
				{
					num++;
				}
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CharsToString(char[] Buffer)
		{
			string text = "";
			for (int i = 0; i < Buffer.Length; i++)
			{
				text += Buffer[i].ToString();
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Insert(ref string[] Dst, string[] Src, int StartIdx)
		{
			int num = Dst.Length - StartIdx;
			Array.Resize<string>(ref Dst, Dst.Length + Src.Length);
			// StartIdx must lie between 0 and the original length. Array.Copy handles the
			// overlapping shift within Dst, so inserting [x] at 1 into [a,b,c] gives [a,x,b,c].
			Array.Copy(Dst, StartIdx, Dst, StartIdx + Src.Length, num);
			Array.Copy(Src, 0, Dst, StartIdx, Src.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] Divide(string text, string divider)
		{
			string[] array = new string[0];
			string text2 = "";
			for (int i = 0; i < text.Length; i++)
			{
				// Each character is compared as a one-character string, so only a single-character
				// divider can match. Empty pieces are dropped: "a,,b" with "," gives [a,b].
				if (text[i].ToString() != divider)
				{
					text2 += text[i].ToString();
				}
				else
				{
					if (!(text2 == ""))
					{
						StringUtils.AddStr(ref array, text2);
					}
					text2 = "";
				}
			}
			if (text2 != "")
			{
				StringUtils.AddStr(ref array, text2);
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddStr(ref string[] List, string Str)
		{
			if (List == null)
			{
				List = new string[0];
			}
			Array.Resize<string>(ref List, List.Length + 1);
			List[List.Length - 1] = Str;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInList(string[] list, string text)
		{
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].ToLower() == text.ToLower())
				{
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string IntToStr(int Value, int SymbolsNumber)
		{
			string text = Value.ToString();
			while (text.Length < SymbolsNumber)
			{
				text = "0" + text;
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveToFile(string[] lines, string fileName)
		{
			// Any existing file is deleted first, so null lines leave no file at all.
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}
			if (lines == null)
			{
				return;
			}
			StreamWriter streamWriter = new StreamWriter(fileName);
			for (int i = 0; i < lines.Length; i++)
			{
				// Every line, including the last, is written with a trailing CRLF, as
				// StringsToString also does.
				string text = lines[i] + "\r\n";
				streamWriter.Write(text);
			}
			streamWriter.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] StringToBytes(string Str)
		{
			byte[] array = new byte[Str.Length];
			for (int i = 0; i < Str.Length; i++)
			{
				// Only the low 8 bits of each char are kept.
				array[i] = (byte)Str[i];
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string StringsToString(string[] text)
		{
			if (text == null)
			{
				return null;
			}
			if (text.Length == 0)
			{
				return "";
			}
			string text2 = "";
			for (int i = 0; i < text.Length; i++)
			{
				text2 = text2 + text[i] + "\r\n";
			}
			return text2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLength(string Str, out string Str1, int Length)
		{
			string text = "";
			for (int i = 0; i < Str.Length; i++)
			{
				// Asking for more characters than the string holds returns it whole; zero or a
				// negative length returns an empty string.
				if (i >= Length)
				{
					break;
				}
				text += Str[i].ToString();
			}
			Str1 = text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string TabXMLLevel(int Level)
		{
			string text = "";
			for (int i = 1; i <= Level; i++)
			{
				text += "\t";
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetValue(string ValueString)
		{
			bool flag = false;
			string text = "";
			for (int i = 0; i < ValueString.Length; i++)
			{
				// Everything after the first '=' is returned, including any later '=', and a
				// string without '=' gives "".
				if (flag)
				{
					text += ValueString[i].ToString();
				}
				if (ValueString[i] == '=')
				{
					flag = true;
				}
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DeleteSpaces(string Value)
		{
			string text = "";
			// When the input contains "edl_url", output stops at the first '#'; otherwise '#'
			// becomes "&#35;". Both ',' and ':' become "&#44;", '<' and '>' become entities, and
			// spaces, brackets, '-' and '.' are removed.
			bool flag = Value.IndexOf("edl_url") >= 0;
			for (int i = 0; i < Value.Length; i++)
			{
				if (Value[i] != ' ' && Value[i] != '(' && Value[i] != ')' && Value[i] != '-' && Value[i] != '#' && Value[i] != ',' && Value[i] != ':' && Value[i] != '.' && Value[i] != '<' && Value[i] != '>')
				{
					text += Value[i].ToString();
				}
				if (Value[i] == ',')
				{
					text += "&#44;";
				}
				if (Value[i] == ':')
				{
					text += "&#44;";
				}
				if (flag && Value[i] == '#')
				{
					break;
				}
				if (Value[i] == '#')
				{
					text += "&#35;";
				}
				if (Value[i] == '<')
				{
					text += "&lt;";
				}
				if (Value[i] == '>')
				{
					text += "&gt;";
				}
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DeleteSpacesForCMD(string Value)
		{
			string text = "";
			for (int i = 0; i < Value.Length; i++)
			{
				// Only '<', '>' and '&' are escaped; all other characters pass through unchanged.
				if (Value[i] != '<' && Value[i] != '>' && Value[i] != '&')
				{
					text += Value[i].ToString();
				}
				if (Value[i] == '<')
				{
					text += "&lt;";
				}
				if (Value[i] == '>')
				{
					text += "&gt;";
				}
				if (Value[i] == '&')
				{
					text += "&amp;";
				}
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetValueName(string ValueString)
		{
			string text = "";
			for (int i = 0; i < ValueString.Length; i++)
			{
				if (ValueString[i] == '=')
				{
					break;
				}
				text += ValueString[i].ToString();
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TabXMLStrings(ref string Str, int Level)
		{
			if (Str == "")
			{
				return;
			}
			string[] array = new string[0];
			string valueName = "";
			string value = "";
			string[] array2 = new string[]
			{
				'\r'.ToString() + '\n'.ToString()
			};
			array = Str.Split(array2, StringSplitOptions.None);
			Str = "";
			for (int i = 0; i < array.Length; i++)
			{
				// Each line yields an element name cleaned by DeleteSpaces; only a value that is
				// exactly one typographic quote or a lone '&' is swapped for an entity.
				valueName = StringUtils.DeleteSpaces(StringUtils.GetValueName(array[i]));
				value = StringUtils.GetValue(array[i]);
				if (value == "‘")
				{
					value = "&lsquo;";
				}
				if (value == "’")
				{
					value = "&rsquo;";
				}
				if (value == "“")
				{
					value = "&lsquo;";
				}
				if (value == "”")
				{
					value = "&rsquo;";
				}
				if (value == "&")
				{
					value = "&amp;";
				}
				// Only values whose element name is "value" get '<', '>' and '&' escaped.
				if (valueName == "value")
				{
					value = StringUtils.DeleteSpacesForCMD(value);
				}
				if (value != "")
				{
					// With Level 2, the line "id=5" becomes two tabs then "<id>5</id>", and "id="
					// becomes "<id/>".
					Str = string.Concat(new string[]
					{
						Str,
						StringUtils.TabXMLLevel(Level),
						"<",
						valueName,
						">",
						value,
						"</",
						valueName,
						">\r\n"
					});
				}
				else
				{
					Str = Str + StringUtils.TabXMLLevel(Level) + "<" + valueName + "/>\r\n";
				}
			}
			// The final CRLF is cut so the result does not end in a line break.
			if (Str != "")
			{
				StringUtils.SetLength(Str, out Str, Str.Length - 2);
			}
			Array.Resize<string>(ref array, 0);
			array = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string IntToHex(int Value, int Digits)
		{
			string text = "";
			// The X format gives uppercase hex, and zeros pad it to Digits, so 255 with 4 gives
			// "00FF"; negative values come out as eight two's-complement digits.
			text = string.Format("{0:X}", Value);
			while (text.Length < Digits)
			{
				text = "0" + text;
			}
			return text;
		}
	}
}
