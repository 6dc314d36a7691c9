/*
 * Writes sectioned key/value text through a TextWriter, keeps key/value pairs in insertion order,
 * and holds a block of option fields. The writer class tracks its state in FH4NyglR7ao. Blank or
 * comment lines move it from Start to InCSS, and a section header moves it to InBlock. Key/value
 * entries are refused until a header has been written, so a header must come first. Every output
 * line passes through WriteLine and WriteRaw, and the dictionary class pairs a Hashtable for
 * lookup with an ArrayList that its enumerator walks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UvctWdoJZUtpcVp33W
{
	internal sealed partial class jhWuqa56irHX3WgVSb
	{
		internal partial class uO6feqUnFuaCeX56JC : IDisposable
		{
			#region Constructors

			/// <summary>
			/// The separators start as ';' for comments and '=' between key and value, and the
			/// prefix builder starts empty. The base stream is kept only when the writer is a
			/// StreamWriter, so that Dispose can close it too. For any other TextWriter it stays
			/// null, and Dispose skips it.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public uO6feqUnFuaCeX56JC(TextWriter writer)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				volNyB8WTeV = ';';
				m7GNyqfKeFj = '=';
				nVFNy0uGu5g = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(106);
				Wd8NyiDu1S6 = new StringBuilder();
				gxvNyGtrIcZ = writer;
				if (writer is StreamWriter streamWriter)
				{
					dDcNyDJCQQg = streamWriter.BaseStream;
				}
			}

			#endregion
			#region Methods

			/// <summary>
			/// Closes the writer and sets the state to Closed, after which every write method
			/// throws InvalidOperationException through EnsureNotClosed. It does not set the
			/// disposed flag, so a later Dispose still runs its own close calls.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Aw7NyfLSDas()
			{
				gxvNyGtrIcZ.Close();
				FH4NyglR7ao = biFTLKMsITwEsQcGQ8.Closed;
			}

			/// <summary>
			/// Pushes buffered text to the target without changing the state, so writing may
			/// continue afterwards.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void j5FNy3M7ZYa()
			{
				gxvNyGtrIcZ.Flush();
			}

			/// <summary>
			/// Returns the writer's own ToString, so for a StringWriter this is the text written so
			/// far.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override string ToString()
			{
				return gxvNyGtrIcZ.ToString();
			}

			/// <summary>
			/// Writes a header line with the section name between two fixed strings. Moving to
			/// InBlock is what lets bLtNyFvSLtm and JmYNyM6eCof write entries afterwards. The name
			/// is written as given, without SanitizeValue.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void j5jNyY5bky3(string section)
			{
				EnsureNotClosed();
				FH4NyglR7ao = biFTLKMsITwEsQcGQ8.InBlock;
				WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8208) + section + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8220));
			}

			/// <summary>
			/// Same as j5jNyY5bky3, with the comment appended through FormatComment. A null comment
			/// gives a plain header line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void if1NyWNX6fI(string section, string comment)
			{
				EnsureNotClosed();
				FH4NyglR7ao = biFTLKMsITwEsQcGQ8.InBlock;
				WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8208) + section + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8220) + FormatComment(comment));
			}

			/// <summary>
			/// Writes the key, a separator string, the '=' character, the separator again and the
			/// formatted value, followed by the terminator. For example, key "a" and value "b" with
			/// eHSNyskjlFS false give a, separator, =, separator, b. It throws before writing
			/// anything if no header has been written yet.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void bLtNyFvSLtm(string key, string value)
			{
				EnsureCanWriteEntry();
				WriteLine(key + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + m7GNyqfKeFj + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + FormatValue(value));
			}

			/// <summary>
			/// Like bLtNyFvSLtm with the formatted comment added at the end. A null comment makes
			/// both methods write the same line.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void JmYNyM6eCof(string key, string value, string comment)
			{
				EnsureCanWriteEntry();
				WriteLine(key + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + m7GNyqfKeFj + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + FormatValue(value) + FormatComment(comment));
			}

			/// <summary>
			/// Writes a line holding only the string from lookup 8. Start becomes InCSS, which
			/// still blocks entries, and InBlock is left unchanged.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void eYtNyUZ3Hnd()
			{
				EnsureNotClosed();
				if (FH4NyglR7ao == biFTLKMsITwEsQcGQ8.Start)
				{
					FH4NyglR7ao = biFTLKMsITwEsQcGQ8.InCSS;
				}
				WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8));
			}

			/// <summary>
			/// Writes ';', the separator string and the text, with no SanitizeValue applied. A null
			/// comment writes the same line as eYtNyUZ3Hnd, and as there, only Start changes, to
			/// InCSS.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WtwNyLWIjrE(string comment)
			{
				EnsureNotClosed();
				if (FH4NyglR7ao == biFTLKMsITwEsQcGQ8.Start)
				{
					FH4NyglR7ao = biFTLKMsITwEsQcGQ8.InCSS;
				}
				if (comment == null)
				{
					WriteLine(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(8));
				}
				else
				{
					WriteLine(volNyB8WTeV + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + comment);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				Dispose(true);
			}

			/// <summary>
			/// Closes the writer and then any kept base stream. Yw0NybA0X34 makes every later call
			/// a no-op. The finalizer passes false, so only the explicit Dispose suppresses
			/// finalization.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void Dispose(bool disposing)
			{
				if (!Yw0NybA0X34)
				{
					gxvNyGtrIcZ.Close();
					dDcNyDJCQQg?.Close();
					Yw0NybA0X34 = true;
					if (disposing)
					{
						GC.SuppressFinalize(this);
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			~uO6feqUnFuaCeX56JC()
			{
				Dispose(false);
			}

			/// <summary>
			/// When eHSNyskjlFS is set, the value is wrapped in double quotes first, and
			/// SanitizeValue then runs over the quoted text. An unquoted null value throws
			/// NullReferenceException in SanitizeValue. A quoted null becomes an empty pair of
			/// quotes, because concatenation treats null as empty.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatValue(string value)
			{
				string result;
				if (eHSNyskjlFS)
				{
					result = SanitizeValue('"' + value + '"');
				}
				else
				{
					result = SanitizeValue(value);
				}
				return result;
			}

			/// <summary>
			/// Entries are refused in Start and InCSS, which mean no section header has been
			/// written yet.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void EnsureCanWriteEntry()
			{
				EnsureNotClosed();
				switch (FH4NyglR7ao)
				{
					case biFTLKMsITwEsQcGQ8.Start:
					case biFTLKMsITwEsQcGQ8.InCSS:
						throw new InvalidOperationException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127824));
					case biFTLKMsITwEsQcGQ8.Closed:
						throw new InvalidOperationException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127886));
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void EnsureNotClosed()
			{
				if (FH4NyglR7ao == biFTLKMsITwEsQcGQ8.Closed)
				{
					throw new InvalidOperationException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127886));
				}
			}

			/// <summary>
			/// Builds the trailing part from the separator, ';', the separator and the text. Null
			/// yields an empty string, so callers can always concatenate the result.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private string FormatComment(string comment)
			{
				if (comment != null)
				{
					return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + volNyB8WTeV + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(3008) + comment;
				}
				return "";
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteRaw(string text)
			{
				// The prefix builder's current text is written in front of every output.
				gxvNyGtrIcZ.Write(Wd8NyiDu1S6.ToString() + text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void WriteLine(string text)
			{
				// The terminator string chosen in the constructor follows every line.
				WriteRaw(text + nVFNy0uGu5g);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string SanitizeValue(string value)
			{
				// Removes every occurrence of the string from lookup 468; nothing else in the
				// value is altered.
				return value.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(468), "");
			}

			#endregion
		}

		/// <summary>
		/// An ordered dictionary: a Hashtable answers key lookups, and an ArrayList of
		/// DictionaryEntry keeps insertion order for position access and enumeration. Every
		/// mutating member updates both stores, so they hold the same pairs.
		/// </summary>
		internal sealed class wF8dORY3RgL5XdooIB : IDictionary, ICollection, IEnumerable
		{
			#region Fields

			private Hashtable table;

			/// <summary>
			/// Count, positional access, Keys, Values and enumeration all read this list rather
			/// than the table.
			/// </summary>
			private ArrayList entries;

			#endregion
			#region Properties

			public int Count
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return entries.Count;
				}
			}

			public bool IsFixedSize
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsReadOnly
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			public bool IsSynchronized
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return false;
				}
			}

			#endregion
			#region Indexers

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public object jur2mjuGfa(int index)
			{
				// An out-of-range index throws from the ArrayList indexer itself.
				return ((DictionaryEntry)entries[index]).Value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public void GKc2LFyFEm(int index, object value)
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(114368));
				}
				// DictionaryEntry is a struct, so a new entry replaces the old one at the same
				// place with the same key, and the table gets the same value.
				object key = ((DictionaryEntry)entries[index]).Key;
				entries[index] = new DictionaryEntry(key, value);
				table[key] = value;
			}

			public object this[object key]
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// A missing key returns null from the Hashtable instead of throwing.
					return table[key];
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// For an existing key, the value is replaced in both stores, and the entry
					// keeps its position, found by the linear scan in IndexOfKey. A new key is
					// appended at the end through Add.
					if (table.Contains(key))
					{
						table[key] = value;
						entries[IndexOfKey(key)] = new DictionaryEntry(key, value);
					}
					else
					{
						Add(key, value);
					}
				}
			}

			#endregion
			#region Constructors

			[MethodImpl(MethodImplOptions.NoInlining)]
			public wF8dORY3RgL5XdooIB()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				table = new Hashtable();
				entries = new ArrayList();
			}

			#endregion
			#region Methods

			public ICollection Keys
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Builds a new list on each call, in insertion order, so later changes to the
					// dictionary do not show in it.
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < entries.Count; i++)
					{
						arrayList.Add(((DictionaryEntry)entries[i]).Key);
					}
					return arrayList;
				}
			}

			public ICollection Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					ArrayList arrayList = new ArrayList();
					for (int i = 0; i < entries.Count; i++)
					{
						arrayList.Add(((DictionaryEntry)entries[i]).Value);
					}
					return arrayList;
				}
			}

			public object SyncRoot
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Add(object key, object value)
			{
				// The table is filled first, so a duplicate or null key throws before the list is
				// touched and both stores stay unchanged.
				table.Add(key, value);
				entries.Add(new DictionaryEntry(key, value));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Clear()
			{
				table.Clear();
				entries.Clear();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool Contains(object key)
			{
				return table.Contains(key);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void CopyTo(Array array, int index)
			{
				// Copies from the hash table, so the order in the array follows the table, not
				// insertion order; cuANywl2cww does the same.
				table.CopyTo(array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void cuANywl2cww(DictionaryEntry[] array, int index)
			{
				table.CopyTo(array, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void oFeNyvrmatg(int index, object key, object value)
			{
				// An index equal to Count appends. For example, with entries a and b, index 1
				// gives the order a, new, b.
				if (index > Count)
				{
					throw new ArgumentOutOfRangeException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(114368));
				}
				table.Add(key, value);
				entries.Insert(index, new DictionaryEntry(key, value));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Remove(object key)
			{
				// An absent key leaves both stores unchanged and does not throw, because
				// IndexOfKey then returns -1.
				table.Remove(key);
				int index = IndexOfKey(key);
				if (index >= 0)
				{
					entries.RemoveAt(index);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void hP2Ny7tr9l5(int index)
			{
				if (index >= Count)
				{
					throw new ArgumentOutOfRangeException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(114368));
				}
				// The key is read from the list before the list entry goes, so the table can drop
				// the same key.
				table.Remove(((DictionaryEntry)entries[index]).Key);
				entries.RemoveAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IEnumerator k6ZNy4SEvcs()
			{
				// All three enumerators walk the dictionary's own list, not a copy, and yield
				// DictionaryEntry items in insertion order.
				return new DGRuilsS3RZ0PQwTe6(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			IDictionaryEnumerator IDictionary.GetEnumerator()
			{
				return new DGRuilsS3RZ0PQwTe6(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return new DGRuilsS3RZ0PQwTe6(entries);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private int IndexOfKey(object key)
			{
				// Compares each stored key with Equals and returns the first match or -1, so keyed
				// set and Remove take time in proportion to Count.
				for (int i = 0; i < entries.Count; i++)
				{
					if (((DictionaryEntry)entries[i]).Key.Equals(key))
					{
						return i;
					}
				}
				return -1;
			}

			#endregion
		}

		/// <summary>
		/// Enumerates DictionaryEntry items by position. position starts at -1, before the first
		/// item, and Current, Entry, Key and Value throw InvalidOperationException unless it points
		/// at an item. The list is held by reference, so changes made to it during enumeration show
		/// up here.
		/// </summary>
		internal sealed class DGRuilsS3RZ0PQwTe6 : IDictionaryEnumerator, IEnumerator
		{
			#region Fields

			private int position;

			private ArrayList items;

			#endregion
			#region Properties

			object IEnumerator.Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					if (position < 0 || position >= items.Count)
					{
						throw new InvalidOperationException();
					}
					return items[position];
				}
			}

			#endregion
			#region Constructors

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DGRuilsS3RZ0PQwTe6(ArrayList entries)
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
				position = -1;
				items = entries;
			}

			#endregion
			#region Methods

			public DictionaryEntry Entry
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return ycf2ePJy25();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[SpecialName]
			public DictionaryEntry ycf2ePJy25()
			{
				// Entry, Key and Value all go through this bounds check before the stored object
				// is cast to DictionaryEntry.
				if (position < 0 || position >= items.Count)
				{
					throw new InvalidOperationException();
				}
				return (DictionaryEntry)items[position];
			}

			public object Key
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Entry.Key;
				}
			}

			public object Value
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return Entry.Value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool MoveNext()
			{
				// With two items, successive calls return true at 0, true at 1 and false at 2.
				// Each further call still increments the position and returns false.
				position++;
				if (position >= items.Count)
				{
					return false;
				}
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset()
			{
				// Puts the position back before the first item, so the next MoveNext lands on item
				// 0.
				position = -1;
			}

			#endregion
		}

		internal sealed partial class QgeoUjG7FXPoMfGGkj
		{
			#region Fields

			public bool bvINSI9S2I0;

			public bool UTRNSCJRjqM = true;

			public bool lpBNSean2AW;

			public bool BX9NSfPs7Vt = true;

			public bool ETjNS31rfET;

			public string Gv2NSYM1WWh = "";

			public string C7cNSW1A2ES = "";

			public string duNNSFU4pGJ = "";

			public string k97NSMooln0 = "";

			public bool H0qNSUo7DrG = true;

			public string p0XNSL6WPc2 = "";

			public bool KpPNSdchIwi;

			public bool AFTNSXGVwMU;

			public bool AxCNSyAENjg;

			public bool U8lNSSPC7Ke = true;

			public bool GFJNS5M46X4;

			public bool Vj9NSQCntof = true;

			public bool Sd4NSlwVilf;

			public bool KmVNSRXRRFb = true;

			public bool KcTNSssWy9X;

			public bool PXtNSgOcMHj;

			public bool VuGNSB2BEy8;

			public bool BKYNSqNgLMl;

			public bool A0JNSGMT4ov;

			public bool pGRNS090kjF;

			public bool nxmNSiVaH5i;

			public bool kq3NSDYucb9 = true;

			public bool AK0NSbgGETn = true;

			public bool bikNSwNoRVM;

			public bool vqeNSvpri0V;

			public bool qOsNS7CVDkV;

			public bool AuANS4ueYNs;

			public bool ySJNSco6TDI;

			public bool b8gNSjBM1Rb = true;

			public bool DgSNSz1tnND;

			public int b1GN5Jvptyp = 9;

			public bool Uw9N5NvTMNy;

			public bool ytaN5ZOk8Lb = true;

			public string duQN5uKauEY = "";

			public string BSkN51cXG15 = "";

			public string AQYN59KpZHr = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127930);

			public bool wfkN5rNZpHe;

			public bool SvmN5KPHOnP;

			public bool yWdN5VUebnR;

			public bool uITN5teSsHa;

			public bool IuYN5x38aYU;

			public bool vtaN5mHNJY2 = true;

			public bool fNmN58FrE1f = true;

			public bool vc3N52nqT2a = true;

			/// <summary>
			/// Created with each instance, so h8aNSZrOKo3 finds it non-null unless it is later set
			/// to null.
			/// </summary>
			internal M9NDhEax6DmdIyx38T UqBN5o2kD4r = new M9NDhEax6DmdIyx38T();

			public string BtxN5p2YRNr = "";

			public string cj8N5n1i59o = "";

			public string ymUN5aPNXW2 = "";

			public string lK6N5AX8g6j = "";

			public string t1XN5PAXnPK = "";

			public string Di7N5k29CK0 = "";

			public string kUyN5HRcCtI = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128052);

			public string Q13N5Ow8Iuk = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128156);

			public bool C6JN56Xx5Qw = true;

			public bool z4BN5TSfg8Z = true;

			public bool p07N5E4ECjn;

			public bool EoSN5hkQsfg = true;

			public bool gy8N5I3DKPT = true;

			public bool pNMN5CEmEf3 = true;

			public bool ve4N5edGl6r;

			/// <summary>
			/// Takes the local time when the instance is created; tnoNQK7lgc1 takes its own reading
			/// in the same way.
			/// </summary>
			public DateTime DWgN5frQyLs = DateTime.Now;

			public string xdeN53F8RPV = "";

			public bool wqFN5YNDGm8;

			public bool UDLN5WnhQMo;

			public bool FmPN5FXi6xM = true;

			public bool cdcN5MEkoWi = true;

			public bool O7sN5UKPkyx = true;

			public bool spLN5LJFkCK;

			public bool oTqN5dCAVyk;

			public int BuAN5X2ArMN = 5;

			public int Ig0N5yqOpu5 = -1;

			public bool xCYN5ST3Xm2;

			public License.EvaluationType mOYN55wI3rB;

			public int Xo6N5QmHYoq = 14;

			public int Dy3N5l6Iwy3 = 10;

			public int LvZN5Rc9q3h = 10;

			public int K6NN5s6kkpD = 5;

			public bool JSnN5g2gVGj = true;

			public string rVEN5B6AXrB = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128226);

			public string NeBN5qFdq5O = "";

			public bool g7TN5GmT9j4 = true;

			public bool RytN50YRj7p = true;

			public bool WslN5i6FG8w = true;

			public string UKnN5DiijEB = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128252);

			public string lpWN5bhXAWb = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128436);

			public string SW2N5w4OMpG = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(129080);

			public string EJRN5vSqnhG = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(129350);

			public string tedN57svd1n = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(129694);

			public string To0N54OXfpS = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130088);

			public Color g6bN5cemkSm = Color.White;

			/// <summary>
			/// A light blue from red 157, green 211 and blue 252, at full opacity.
			/// </summary>
			public Color VvmN5jtP16N = Color.FromArgb(157, 211, 252);

			public bool vRFN5zuex5p;

			public bool oIXNQJrMoSu = true;

			/// <summary>
			/// Starts as an empty array rather than null, as mcWNQ2buZD2 does.
			/// </summary>
			public byte[] dkTNQNKi4GB = new byte[0];

			public bool p4NNQZfMtHu;

			public bool S04NQuYMCJE;

			public b3o82sI3xO4N4RHOHn a3rNQ1EHp7C = new b3o82sI3xO4N4RHOHn();

			public string tAINQ94js3W = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130262);

			public bool VRCNQrGhqSj;

			public DateTime tnoNQK7lgc1 = DateTime.Now;

			public bool l3tNQVoRGbs;

			public License.EvaluationType gKDNQtdWXII;

			public int k6rNQxANfHg = 1;

			/// <summary>
			/// Each instance gets its own empty Hashtable.
			/// </summary>
			public Hashtable eVVNQmWrDLO = new Hashtable();

			public bool HJKNQ8Y7TvZ;

			internal byte[] mcWNQ2buZD2 = new byte[0];

			#endregion
			#region Constructors

			[MethodImpl(MethodImplOptions.NoInlining)]
			public QgeoUjG7FXPoMfGGkj()
			{
				cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
			}

			#endregion
			#region Methods

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void h8aNSZrOKo3()
			{
				// Clears the collection from tNKpSNevYR only when both the field and that result
				// are non-null. The method is called twice, once for the check and once for Clear.
				if (UqBN5o2kD4r != null && UqBN5o2kD4r.tNKpSNevYR() != null)
				{
					UqBN5o2kD4r.tNKpSNevYR().Clear();
				}
			}

			#endregion
		}
	}
}
