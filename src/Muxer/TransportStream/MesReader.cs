using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Muxer.TransportStream
{
	/// <summary>Класс, описывающий файл .mes.</summary>
	public class MesReader
	{
		private string							fileName;
		private SortedDictionary<string, string>	data = new SortedDictionary<string, string>();

		/// <summary>Имя файла.</summary>
		public string FileName { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return fileName; } }

		/// <summary>Открывает файл для чтения.</summary>
		/// <param name="fileName">Полное имя открываемого файла.</param>
		/// <exception cref="Utils.Illegal_meta_file_format">Неверный формат файла.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MesReader(string fileName)
		{
			this.fileName = fileName;
			// Each line must be one name=value pair, optionally followed by a # comment. Names and
			// values may not contain whitespace or '='.
			Regex regex = new Regex(@"^\s*(#.*)?\s*(?<name>[^\s=]+)\s*=\s*(?<value>[^\s=]+)\s*(#.*)?\s*$");
			string[] lines = System.IO.File.ReadAllLines(fileName);
			for (int i = 0; i < lines.Length; i++)
			{
				// Only strictly empty lines are skipped, so a line holding only spaces fails the
				// match and is reported as illegal.
				if (lines[i] == "")
					continue;
				try
				{
					Match match = regex.Match(lines[i]);
					// Result throws on a failed match, and Add throws on a duplicate name. Both
					// cases are reported as an illegal line with a 1-based number.
					data.Add(match.Result("${name}"), match.Result("${value}"));
				}
				catch
				{
					throw new Utils.Illegal_meta_file_format(String.Format("Illegal line in \"{0}\" in line {1}.", fileName, i + 1));
				}
			}
		}

		/// <summary>Получает строку в текстовом виде.</summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <exception cref="Utils.Value_does_not_exist">Параметр с указанным имененм не был найден в файле .mes.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public string GetValue(string name)
		{
			try
			{
				// A missing name is reported as Value_does_not_exist rather than as the
				// dictionary's exception.
				return data[name];
			}
			catch
			{
				throw new Utils.Value_does_not_exist(fileName, name);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private long Parse(string s)
        {
            // A value with a 0x or 0X prefix and at least one digit is parsed as hex. A bare "0x"
            // falls through to the decimal parse and fails.
            if ( s.Length > 2 && s[0] == '0')
                if ( s[1] == 'x' || s[1] == 'X' )
                    return Int64.Parse(s.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);

            return Int64.Parse(s);
        }

		/// <summary>Возвращает <c>True</c>, если в .mes-файле есть параметр с указанным именем.</summary>
		/// <param name="name">Имя искомого параметра.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Exists(string name)
		{
			return data.ContainsKey(name);
		}

		/// <summary>Получает параметр в формате 1-байтового целого числа без знака.</summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <exception cref="Utils.Value_does_not_exist">Параметр с указанным имененм не был найден в файле .mes.</exception>
		/// <exception cref="Utils.Illegal_value">Параметр с указанным именем не является 1-байтовым целым числом без знака.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte GetByte(string name)
		{
			string v = GetValue(name);
			try
			{
				long l = this.Parse(v);
				// The range is checked on the 64-bit value before the cast, so out-of-range
				// numbers are reported instead of wrapping.
				if (l >= byte.MinValue && l <= byte.MaxValue)
					return (byte) l;
				throw new System.Exception();
			}
			catch
			{
				throw new Utils.Illegal_value(v, name, v);
			}
		}

		/// <summary>Получает параметр в формате 4-байтового целого числа со знаком.</summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <exception cref="Utils.Value_does_not_exist">Параметр с указанным имененм не был найден в файле .mes.</exception>
		/// <exception cref="Utils.Illegal_value">Параметр с указанным именем не является 4-байтовым целым числом со знаком.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetInt(string name)
		{
			string v = GetValue(name);
			try
			{
				long l = this.Parse(v);
				// The same range check is done for 32 bits. For example, 0x80000000 is rejected.
				if (l >= Int32.MinValue && l <= Int32.MaxValue)
					return (int) l;
				throw new System.Exception();
			}
			catch
			{
				throw new Utils.Illegal_value(v, name, v);
			}
		}

		/// <summary>Получает параметр в формате 8-байтового целого числа со знаком.</summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <exception cref="Utils.Value_does_not_exist">Параметр с указанным имененм не был найден в файле .mes.</exception>
		/// <exception cref="Utils.Illegal_value">Параметр с указанным именем не является 8-байтовым целым числом со знаком.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Int64 GetInt64(string name)
		{
			string v = GetValue(name);
			try
			{
				return Parse(v);
			}
			catch
			{
				throw new Utils.Illegal_value(v, name, v);
			}
		}

		/// <summary>Получает параметр в формате типа bool.<br/>
		/// Если <c>True</c> - в файле .mes должно быть написано "<c>ON</c>".<br/>
		/// Если <c>False</c> - в файле .mes должно быть написано "<c>OFF</c>".<br/>
		/// </summary>
		/// <param name="name">Имя получаемого параметра.</param>
		/// <exception cref="Utils.Value_does_not_exist">Параметр с указанным имененм не был найден в файле .mes.</exception>
		/// <exception cref="Utils.Illegal_value">Формат параметра не соответствует формату типа bool.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetBool(string name)
		{
			string v = GetValue(name);
			try
			{
				// Only the exact uppercase "ON" and "OFF" are accepted.
				if (v != "OFF" && v != "ON")
					throw new System.Exception();
				return v != "OFF";
			}
			catch
			{
				throw new Utils.Illegal_value(v, name, v);
			}
		}

		/// <summary>Keys given by number are hidden strings: they are looked up under the name the
		/// hidden-string runtime gives that number.</summary>
		public byte GetByte(int name)
		{
			return GetByte(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(name));
		}

		public int GetInt(int name)
		{
			return GetInt(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(name));
		}
	}
}
