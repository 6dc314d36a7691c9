/*
 * Holds INI-file support and several small helpers. A reader-state type exposes the current item's
 * name, value, comment and position. A document type pulls items from that reader into sections
 * and writes them back in the same order. An exception can report the reader's line and position,
 * and an item record stores a parsed entry. A load runs through CreateReader, which configures the
 * reader by style, and then LoadReader, which pulls items until cA5NXWlA5Va returns false.
 * Alongside these sit a table-driven Crc32 over static state that must be initialized before use,
 * a command-line parser that pairs names with values in a hashtable, and a class that keeps a byte
 * array, a flag and a lazily created key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;
namespace UvctWdoJZUtpcVp33W
{
	internal sealed partial class jhWuqa56irHX3WgVSb
	{
		internal partial class VD2J7KK1VlAXorFVHv : IDisposable
		{
			private int lineNumber;

			private int linePosition;

			private Mtn8MjQA4Cn2NSv6XY itemType;

			private TextReader textReader;

			private bool ignoreComments;

			private StringBuilder name;

			private StringBuilder value;

			private StringBuilder comment;

			private H4NAOtq8CBmgmSPZFi readState;

			private bool hasComment;

			private bool disposed;

			private bool acceptCommentAfterKey;

			private bool lineContinuation;

			private char[] commentDelimiters;

			private char[] assignDelimiters;

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Name, GetValue and GetComment build a new string from the builder on each
					// call, so a caller that keeps the result holds the text of the current item
					// at that moment, not a live view.
					return name.ToString();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string GetValue()
			{
				return value.ToString();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public Mtn8MjQA4Cn2NSv6XY GetItemType()
			{
				return itemType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string GetComment()
			{
				// When hasComment is false the result is null even if the comment builder still
				// holds text, so "no comment" stays distinct from an empty one for callers such as
				// LoadReader.
				if (!hasComment)
				{
					return null;
				}
				return comment.ToString();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public int GetLineNumber()
			{
				return lineNumber;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public int GetLinePosition()
			{
				return linePosition;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public bool GetIgnoreComments()
			{
				return ignoreComments;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetIgnoreComments(bool c)
			{
				ignoreComments = c;
			}
		}

		internal sealed partial class M9NDhEax6DmdIyx38T
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string yIYNXNbEGpP()
			{
				// Joins the Base64 form of the stored bytes, the string from GXRNFAoi8iN(127012)
				// and the XML text of the key from tNKpSNevYR. If any part throws, for example
				// when the key could not be created, the catch returns only the Base64 part.
				try
				{
					return Convert.ToBase64String(jhSNX9IsWRa) + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012) + tNKpSNevYR().ToXmlString(false);
				}
				catch
				{
					return Convert.ToBase64String(jhSNX9IsWRa);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public byte[] tmapPgbym2()
			{
				return jhSNX9IsWRa;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetData(byte[] c)
			{
				jhSNX9IsWRa = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public bool GetState()
			{
				return hDDNXKwC4wI;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetState(bool c)
			{
				hDDNXKwC4wI = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private static byte[] ReadFileBytes(string c)
			{
				// Reads the whole file into one buffer sized from the stream length, and the
				// finally closes the stream even if reading throws. Any failure, such as a missing
				// file or denied access, yields an empty array, so callers cannot tell it apart
				// from an empty file.
				try
				{
					byte[] data = null;
					FileStream fileStream = File.Open(c, FileMode.Open, FileAccess.Read, FileShare.Read);
					try
					{
						data = new byte[fileStream.Length];
						fileStream.Read(data, 0, data.Length);
					}
					finally
					{
						fileStream.Close();
					}
					return data;
				}
				catch
				{
					return new byte[0];
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public M9NDhEax6DmdIyx38T(sWfUyKWV2hJyWT8Url c)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				// The data starts as an empty array rather than null, so tmapPgbym2 and
				// yIYNXNbEGpP have an array to return or encode even if the key step below fails.
				jhSNX9IsWRa = new byte[0];
				mKdNXrEAuRn = "";
				// A null key throws here, and the empty catch swallows it. The object then keeps a
				// null key until tNKpSNevYR creates a new one.
				try
				{
					if (c == null)
					{
						throw new ArgumentNullException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127018));
					}
					SetKey(c);
					hDDNXKwC4wI = false;
				}
				catch
				{
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public sWfUyKWV2hJyWT8Url tNKpSNevYR()
			{
				// Creates the key on first request. If construction throws, the exception is
				// swallowed and null is returned, and the next call tries again.
				try
				{
					if (v9DNX1Rh9hb == null)
					{
						v9DNX1Rh9hb = new sWfUyKWV2hJyWT8Url();
					}
				}
				catch
				{
				}
				return v9DNX1Rh9hb;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetKey(sWfUyKWV2hJyWT8Url c)
			{
				v9DNX1Rh9hb = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool CQdNXugGiUJ(sWfUyKWV2hJyWT8Url c, byte[] e, byte[] h)
			{
				try
				{
					// Any exception from K2QNLhesYDN, including one from a null c, is reported as
					// false, so callers see a failed check instead of an error.
					return c.K2QNLhesYDN(e, h);
				}
				catch
				{
					return false;
				}
			}
		}

		internal sealed class Crc32
		{
			/// <summary>
			/// table, polynomial and initialized are static, so one Initialize call fixes them for
			/// every caller in the process.
			/// </summary>
			private static uint[] table;

			private static uint polynomial;

			private static bool initialized;

			[MethodImpl(MethodImplOptions.NoInlining)]
			private Crc32()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			static Crc32()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				table = new uint[256];
				// The static constructor stores a default polynomial but leaves every table entry
				// zero. Compute still refuses to run until Initialize has filled the table.
				polynomial = 3988292384u;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public static bool GetIsInitialized()
			{
				return initialized;
			}

			[CLSCompliant(false)]
			public static uint Polynomial
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return polynomial;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[CLSCompliant(false)]
			public static void Initialize(uint c)
			{
				// Runs only once. After the first call sets initialized, later calls return
				// without changing the polynomial or the table, even when given a different value.
				if (!initialized)
				{
					polynomial = c;
					uint entry = 0u;
					uint bit = 0u;
					uint crc = 0u;
					// Builds the 256 lookup entries bit by bit, low bit first. In each of 8 steps
					// a set low bit shifts right and XORs in the polynomial, and a clear one only
					// shifts. Entry 0 never has a set bit, so table[0] is 0 for any polynomial.
					for (entry = 0u; entry < 256u; entry++)
					{
						crc = entry;
						for (bit = 8u; bit > 0u; bit--)
						{
							if ((crc & 1u) != 0u)
							{
								crc = (crc >> 1 ^ polynomial);
							}
							else
							{
								crc >>= 1;
							}
						}
						table[entry] = crc;
					}
					initialized = true;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void InitializeFromInt(int c)
			{
				// Reinterprets the int's bits instead of converting its value, so -1 becomes
				// 4294967295 rather than throwing.
				byte[] bytes = BitConverter.GetBytes(c);
				uint value = BitConverter.ToUInt32(bytes, 0);
				Initialize(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void InitializeFromLong(long c)
			{
				// Keeps only the low 32 bits: 0x100000005 gives 5, and -1 gives 4294967295.
				uint value = (uint)(c & uint.MaxValue);
				Initialize(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void InitializeDefault()
			{
				// Uses the same value the static constructor stores, but this call also builds the
				// table.
				Initialize(3988292384u);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static byte[] Compute(byte[] c)
			{
				if (!initialized)
				{
					throw new InvalidOperationException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127028));
				}
				uint result = 0u;
				uint length = (uint)c.Length;
				uint index = 0u;
				// The register starts at all ones. Each byte is XORed into the low byte to pick a
				// table entry, which is XORed with the register shifted right by 8. The final XOR
				// inverts the result, so an empty array gives 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
				uint crc = uint.MaxValue;
				for (index = 0u; index < length; index++)
				{
					crc = (crc >> 8 ^ table[(crc & 255u) ^ c[index]]);
				}
				result = (crc ^ uint.MaxValue);
				// BitConverter follows the machine's byte order, so on little-endian systems the
				// least significant byte comes first of the four.
				return BitConverter.GetBytes(result);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static byte[] ComputeAscii(string c)
			{
				// Encoding.ASCII replaces characters outside 0 to 127 with '?', so strings that
				// differ only in such characters get the same checksum.
				return Compute(c, Encoding.ASCII);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static string ComputeAsciiHex(string c)
			{
				string hex = "";
				byte[] checksum = Compute(c, Encoding.ASCII);
				for (int i = 0; i < checksum.Length; i++)
				{
					// Each of the four bytes is formatted with the string from GXRNFAoi8iN(2248)
					// and appended in the byte order that Compute returned.
					hex += checksum[i].ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(2248));
				}
				return hex;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public static byte[] Compute(string c, Encoding e)
			{
				byte[] bytes = e.GetBytes(c);
				return Compute(bytes);
			}
		}

		[DefaultMember("Item")]
		internal sealed class CommandLineArguments
		{
			/// <summary>
			/// Maps names to values. The Hashtable indexer returns null for an absent name, and
			/// GetValue passes that null on.
			/// </summary>
			private Hashtable parameters;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public CommandLineArguments(string[] c)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				parameters = new Hashtable();
				Regex splitter = new Regex(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127198), RegexOptions.Compiled);
				Regex remover = new Regex(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127230), RegexOptions.Compiled);
				string parameter = null;
				string[] parts;
				// parameter holds a name still waiting for its value. Each argument is split by
				// the splitter pattern into at most three parts, and the number of parts decides
				// its role.
				foreach (string argument in c)
				{
					parts = splitter.Split(argument, 3);
					switch (parts.Length)
					{
					// One part means the argument carries no name. It becomes the value of the
					// pending name after remover.Replace, and it is dropped when no name is
					// pending.
					case 1:
						if (parameter != null)
						{
							// The first value wins: a name already in the table keeps its earlier
							// value, and the pending name is cleared either way.
							if (!parameters.Contains(parameter))
							{
								parts[0] = remover.Replace(parts[0], btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127268));
								parameters.Add(parameter, parts[0]);
							}
							parameter = null;
						}
						break;
					// Two parts means parts[1] is a new name. A previous name that never got a
					// value is first stored with the string from GXRNFAoi8iN(592), so each name in
					// a run of bare names gets that default.
					case 2:
						if (parameter != null && !parameters.Contains(parameter))
						{
							parameters.Add(parameter, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(592));
						}
						parameter = parts[1];
						break;
					// Three parts carry a name and its value in one argument, so parts[2] is
					// stored at once and nothing stays pending. For example, a two-part argument
					// followed by a three-part one gives the first name the default and the second
					// its inline value.
					case 3:
						if (parameter != null && !parameters.Contains(parameter))
						{
							parameters.Add(parameter, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(592));
						}
						parameter = parts[1];
						if (!parameters.Contains(parameter))
						{
							parts[2] = remover.Replace(parts[2], btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127268));
							parameters.Add(parameter, parts[2]);
						}
						parameter = null;
						break;
					}
				}
				// A name left pending after the last argument also gets the default.
				if (parameter != null && !parameters.Contains(parameter))
				{
					parameters.Add(parameter, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(592));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string GetValue(string c)
			{
				return (string)parameters[c];
			}
		}

		internal sealed class b3o82sI3xO4N4RHOHn
		{
			/// <summary>
			/// Sections are kept in file order. initialComment holds comment lines that appear
			/// before the first section header, so they can be written back ahead of every section.
			/// </summary>
			private ovyTO1r16eq6cEA8DA sections;

			private ArrayList initialComment;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public b3o82sI3xO4N4RHOHn(TextReader c)
				: this(c, aZGtjWvBysqdxjFmnj.Standard)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public b3o82sI3xO4N4RHOHn(TextReader c, aZGtjWvBysqdxjFmnj e)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				sections = new ovyTO1r16eq6cEA8DA();
				initialComment = new ArrayList();
				LoadReader(CreateReader(c, e));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public b3o82sI3xO4N4RHOHn(VD2J7KK1VlAXorFVHv c)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				sections = new ovyTO1r16eq6cEA8DA();
				initialComment = new ArrayList();
				LoadReader(c);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public b3o82sI3xO4N4RHOHn()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				sections = new ovyTO1r16eq6cEA8DA();
				initialComment = new ArrayList();
			}

			public b3o82sI3xO4N4RHOHn(Stream c)
				: this(new StreamReader(c))
			{
			}

			/// <summary>
			/// StreamReader treats the string as a file path, so this opens that file and loads it
			/// in the Standard style.
			/// </summary>
			public b3o82sI3xO4N4RHOHn(string c)
				: this(new StreamReader(c))
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public ovyTO1r16eq6cEA8DA FZVBOdAhQa()
			{
				return sections;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void IDqNXOmNwyo(TextWriter c)
			{
				// Writes in the order LoadReader filled the structures: leading comments first,
				// then each section header with its comment, then that section's items in stored
				// order.
				uO6feqUnFuaCeX56JC writer = new uO6feqUnFuaCeX56JC(c);
				IniItem item = null;
				sqdQKCkX48PiOv9LrC section = null;
				foreach (string line in initialComment)
				{
					writer.WtwNyLWIjrE(line);
				}
				for (int i = 0; i < sections.Count; i++)
				{
					section = sections.gx33I0bUfd(i);
					writer.if1NyWNX6fI(section.Name, section.gVy3m8KZtG());
					for (int j = 0; j < section.Fip3lZe4g2(); j++)
					{
						item = section.ywDNy2R0ZNY(j);
						// Only Key and Comment items are written; items of any other type are
						// skipped.
						switch (item.GetItemType())
						{
						case Mtn8MjQA4Cn2NSv6XY.Key:
							writer.JmYNyM6eCof(item.Name, item.GetValue(), item.GetComment());
							break;
						case Mtn8MjQA4Cn2NSv6XY.Comment:
							writer.WtwNyLWIjrE(item.GetComment());
							break;
						}
					}
				}
				writer.Aw7NyfLSDas();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void DAONX68uaBQ(string c)
			{
				// StreamWriter(string) creates the file or overwrites an existing one, and Close
				// flushes the buffered text.
				StreamWriter streamWriter = new StreamWriter(c);
				IDqNXOmNwyo(streamWriter);
				streamWriter.Close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void LoadReader(VD2J7KK1VlAXorFVHv c)
			{
				// Comments are switched on no matter how the reader arrived, because the loop
				// below stores Comment items in initialComment or in the current section.
				c.SetIgnoreComments(false);
				// sectionFound routes comments: before the first header they go to initialComment,
				// and afterwards to the section opened last.
				bool sectionFound = false;
				sqdQKCkX48PiOv9LrC section = null;
				while (c.cA5NXWlA5Va())
				{
					switch (c.GetItemType())
					{
					case Mtn8MjQA4Cn2NSv6XY.Comment:
						if (!sectionFound)
						{
							initialComment.Add(c.GetComment());
						}
						else
						{
							section.uwdNyAtVlxB(c.GetComment());
						}
						break;
					case Mtn8MjQA4Cn2NSv6XY.Section:
						sectionFound = true;
						// For a repeated header name, the entry found by wt93J26867 is passed to
						// IusNyI1LiIN before a new section object is added. The second header's
						// keys therefore go to the new object, not the first one.
						if (sections.wt93J26867(c.Name) != null)
						{
							sections.IusNyI1LiIN(c.Name);
						}
						section = new sqdQKCkX48PiOv9LrC(c.Name, c.GetComment());
						sections.s4YNyhYOf36(section);
						break;
					case Mtn8MjQA4Cn2NSv6XY.Key:
						// Keys go to the most recent section, so the input needs a section header
						// before its first key.
						section.K74NynCt1ec(c.Name, c.GetValue(), c.GetComment());
						break;
					}
				}
				c.J2cNXUGSeMp();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private VD2J7KK1VlAXorFVHv CreateReader(TextReader c, aZGtjWvBysqdxjFmnj e)
			{
				VD2J7KK1VlAXorFVHv result = new VD2J7KK1VlAXorFVHv(c);
				// Standard, and any other style not listed, leaves the reader as constructed.
				// ColonStyle passes a one-character array holding ':' to pwkNXy3QZcO.
				switch (e)
				{
				case aZGtjWvBysqdxjFmnj.ColonStyle:
					result.kBP3dw9irQ(false);
					result.pwkNXy3QZcO(new char[] { ':' });
					break;
				case aZGtjWvBysqdxjFmnj.ContinuationStyle:
					result.kBP3dw9irQ(false);
					result.N3A3Bw1awB(true);
					break;
				}
				return result;
			}
		}

		[Serializable]
		internal sealed class IniException : SystemException
		{
			/// <summary>
			/// Line and position are read from this reader each time they are asked for, so they
			/// show where the reader stands at that moment, not where it stood when the exception
			/// was created.
			/// </summary>
			private VD2J7KK1VlAXorFVHv reader;

			private string message;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public int GetLinePosition()
			{
				// Without a reader the position is 0, and GetLineNumber likewise returns 0.
				if (reader != null)
				{
					return reader.GetLinePosition();
				}
				return 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public int GetLineNumber()
			{
				if (reader != null)
				{
					return reader.GetLineNumber();
				}
				return 0;
			}

			public override string Message
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					if (reader == null)
					{
						return base.Message;
					}
					// Formats the base message with the line number and position through the
					// format string from GXRNFAoi8iN(127276). Invariant culture keeps the numbers
					// the same under every user locale.
					return string.Format(CultureInfo.InvariantCulture, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127276), base.Message, GetLineNumber(), GetLinePosition());
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IniException()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				message = "";
				message = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127342);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IniException(string c, Exception e)
				: base(c, e)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				message = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IniException(string c)
				: base(c)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				message = "";
				message = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal IniException(VD2J7KK1VlAXorFVHv c, string e)
				: this(e)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				reader = c;
				message = e;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected IniException(SerializationInfo c, StreamingContext e)
				: base(c, e)
			{
				// The reader is not restored here, so a deserialized instance reports 0 for line
				// and position and returns the plain base message from Message.
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				message = "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void GetObjectData(SerializationInfo c, StreamingContext e)
			{
				base.GetObjectData(c, e);
				if (reader != null)
				{
					// Line and position travel as plain integers under two names; the reader
					// itself is not serialized.
					c.AddValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127388), reader.GetLineNumber());
					c.AddValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127412), reader.GetLinePosition());
				}
			}
		}

		internal class TypeMarkerAttribute : Attribute
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TypeMarkerAttribute(ulong c)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
			}
		}

		[TypeMarker(9223372036854775908uL)]
		internal class IniItem
		{
			private Mtn8MjQA4Cn2NSv6XY itemType;

			private string name;

			private string value;

			private string comment;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public Mtn8MjQA4Cn2NSv6XY GetItemType()
			{
				return itemType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetItemType(Mtn8MjQA4Cn2NSv6XY c)
			{
				itemType = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string GetValue()
			{
				return value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetValue(string c)
			{
				value = c;
			}

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return name;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public string GetComment()
			{
				return comment;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void SetComment(string c)
			{
				comment = c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected internal IniItem(string c, string e, Mtn8MjQA4Cn2NSv6XY h, string i)
			{
				// The arguments map in order: c is the name, e the value, h the item type and i
				// the comment. They replace the defaults assigned just before them.
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				itemType = Mtn8MjQA4Cn2NSv6XY.Comment;
				name = "";
				value = "";
				name = c;
				value = e;
				itemType = h;
				comment = i;
			}
		}
	}
}
