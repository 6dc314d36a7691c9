using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UvctWdoJZUtpcVp33W
{
    internal sealed partial class jhWuqa56irHX3WgVSb
    {
        /// <summary>Kind of one line of an INI document.</summary>
        internal enum Mtn8MjQA4Cn2NSv6XY
        {
            Section,
            Key,
            Comment
        }

        /// <summary>Syntax a reader accepts: "key = value", "key : value", or lines joined by a trailing backslash.</summary>
        internal enum aZGtjWvBysqdxjFmnj
        {
            Standard,
            ColonStyle,
            ContinuationStyle
        }

        /// <summary>Reader state.</summary>
        internal enum H4NAOtq8CBmgmSPZFi
        {
            Start,
            End,
            Closed
        }

        /// <summary>Writer state: nothing written, inside a section, comments before the first section, closed.</summary>
        internal enum biFTLKMsITwEsQcGQ8
        {
            Start,
            InBlock,
            InCSS,
            Closed
        }

        /// <summary>Field types of the interop structs; no member is used.</summary>
        internal enum nMSem6twQcvRQhERVb
        {
        }

        internal enum Jepq3ZcaFtIfBmGP4w
        {
        }

        internal enum acytlPe9MRinHcsEf1
        {
        }

        /// <summary>Reads an INI text one item (section, key or comment) at a time; blank lines are skipped.</summary>
        internal partial class VD2J7KK1VlAXorFVHv
        {
            public VD2J7KK1VlAXorFVHv(TextReader c)
            {
                textReader = c;
                name = new StringBuilder();
                value = new StringBuilder();
                comment = new StringBuilder();
                commentDelimiters = new char[] { ';' };
                assignDelimiters = new char[] { '=' };
                acceptCommentAfterKey = true;
                readState = H4NAOtq8CBmgmSPZFi.Start;
            }

            public void kBP3dw9irQ(bool c)
            {
                acceptCommentAfterKey = c;
            }

            public void pwkNXy3QZcO(char[] c)
            {
                assignDelimiters = c;
            }

            public void N3A3Bw1awB(bool c)
            {
                lineContinuation = c;
            }

            public void J2cNXUGSeMp()
            {
                Dispose();
            }

            public void Dispose()
            {
                if (!disposed)
                {
                    textReader.Close();
                    disposed = true;
                    readState = H4NAOtq8CBmgmSPZFi.Closed;
                }
            }

            /// <summary>Moves to the next item; false at the end of the text.</summary>
            public bool cA5NXWlA5Va()
            {
                while (readState == H4NAOtq8CBmgmSPZFi.Start)
                {
                    string line = textReader.ReadLine();
                    if (line == null)
                    {
                        readState = H4NAOtq8CBmgmSPZFi.End;
                        return false;
                    }
                    lineNumber++;
                    while (lineContinuation && line.EndsWith("\\"))
                    {
                        string next = textReader.ReadLine();
                        if (next == null)
                            break;
                        lineNumber++;
                        line = line.Substring(0, line.Length - 1) + next;
                    }
                    name.Length = 0;
                    value.Length = 0;
                    comment.Length = 0;
                    hasComment = false;
                    string text = line.Trim();
                    if (text.Length == 0)
                        continue;
                    if (Array.IndexOf(commentDelimiters, text[0]) >= 0)
                    {
                        if (ignoreComments)
                            continue;
                        itemType = Mtn8MjQA4Cn2NSv6XY.Comment;
                        SetComment(text.Substring(1));
                        return true;
                    }
                    string rest;
                    if (text[0] == '[')
                    {
                        int end = text.IndexOf(']');
                        if (end < 0)
                            throw new IniException(this, "Section without a closing bracket");
                        itemType = Mtn8MjQA4Cn2NSv6XY.Section;
                        name.Append(text.Substring(1, end - 1).Trim());
                        rest = text.Substring(end + 1);
                    }
                    else
                    {
                        int assign = text.IndexOfAny(assignDelimiters);
                        if (assign < 0)
                            throw new IniException(this, "Key without a value");
                        itemType = Mtn8MjQA4Cn2NSv6XY.Key;
                        name.Append(text.Substring(0, assign).Trim());
                        rest = text.Substring(assign + 1).Trim();
                        int valueEnd = rest.Length;
                        if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
                        {
                            valueEnd = rest.IndexOf('"', 1) + 1;
                        }
                        else if (acceptCommentAfterKey && rest.IndexOfAny(commentDelimiters) >= 0)
                        {
                            valueEnd = rest.IndexOfAny(commentDelimiters);
                        }
                        value.Append(rest.Substring(0, valueEnd).Trim().Trim('"'));
                        rest = rest.Substring(valueEnd);
                        if (!acceptCommentAfterKey)
                            return true;
                    }
                    rest = rest.Trim();
                    if (rest.Length > 0 && Array.IndexOf(commentDelimiters, rest[0]) >= 0)
                        SetComment(rest.Substring(1));
                    return true;
                }
                return false;
            }

            private void SetComment(string text)
            {
                hasComment = true;
                comment.Append(text.Trim());
            }
        }

        /// <summary>Fields of the INI writer.</summary>
        internal partial class uO6feqUnFuaCeX56JC
        {
            private char volNyB8WTeV;

            private char m7GNyqfKeFj;

            private string nVFNy0uGu5g;

            private StringBuilder Wd8NyiDu1S6;

            private TextWriter gxvNyGtrIcZ;

            private Stream dDcNyDJCQQg;

            private biFTLKMsITwEsQcGQ8 FH4NyglR7ao;

            private bool Yw0NybA0X34;

            private bool eHSNyskjlFS;
        }

        /// <summary>The sections of an INI document, in order and by name.</summary>
        internal sealed class ovyTO1r16eq6cEA8DA
        {
            private wF8dORY3RgL5XdooIB sections = new wF8dORY3RgL5XdooIB();

            public int Count
            {
                get
                {
                    return sections.Count;
                }
            }

            public sqdQKCkX48PiOv9LrC gx33I0bUfd(int c)
            {
                return (sqdQKCkX48PiOv9LrC)sections.jur2mjuGfa(c);
            }

            /// <summary>The section of that name, or null.</summary>
            public sqdQKCkX48PiOv9LrC wt93J26867(string c)
            {
                return (sqdQKCkX48PiOv9LrC)sections[c];
            }

            public void s4YNyhYOf36(sqdQKCkX48PiOv9LrC c)
            {
                sections.Add(c.Name, c);
            }

            public void IusNyI1LiIN(string c)
            {
                sections.Remove(c);
            }
        }

        /// <summary>One section of an INI document: its keys and comments, in order.</summary>
        internal sealed class sqdQKCkX48PiOv9LrC
        {
            private wF8dORY3RgL5XdooIB items = new wF8dORY3RgL5XdooIB();

            private string name;

            private string comment;

            public sqdQKCkX48PiOv9LrC(string c)
                : this(c, null)
            {
            }

            public sqdQKCkX48PiOv9LrC(string c, string e)
            {
                name = c;
                comment = e;
            }

            public string Name
            {
                get
                {
                    return name;
                }
            }

            public string gVy3m8KZtG()
            {
                return comment;
            }

            public int Fip3lZe4g2()
            {
                return items.Count;
            }

            public IniItem ywDNy2R0ZNY(int c)
            {
                return (IniItem)items.jur2mjuGfa(c);
            }

            /// <summary>The value of the key, or null when the section lacks it.</summary>
            public string VtuNy8tDU4h(string c)
            {
                IniItem item = (IniItem)items[c];
                return item == null ? null : item.GetValue();
            }

            /// <summary>Sets the key, adding it at the end when the section lacks it.</summary>
            public void K74NynCt1ec(string c, string e, string h)
            {
                IniItem item = (IniItem)items[c];
                if (item == null)
                {
                    items.Add(c, new IniItem(c, e, Mtn8MjQA4Cn2NSv6XY.Key, h));
                    return;
                }
                item.SetValue(e);
                item.SetComment(h);
            }

            /// <summary>Adds a comment line; each has a key of its own that no name can equal.</summary>
            public void uwdNyAtVlxB(string c)
            {
                items.Add(new object(), new IniItem("", "", Mtn8MjQA4Cn2NSv6XY.Comment, c));
            }
        }

        /// <summary>Colours as settings values: the 32-bit ARGB number.</summary>
        internal static class hTWYV7P7VJXHUvMv3I
        {
            public static string z8jNLKDlV7s(Color c)
            {
                return c.ToArgb().ToString();
            }

            public static Color x8JNLV6OoSd(string c)
            {
                return Color.FromArgb(int.Parse(c));
            }
        }

        /// <summary>A public key that checks signatures; it signs nothing.</summary>
        internal sealed class sWfUyKWV2hJyWT8Url
        {
            private RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

            public string ToXmlString(bool c)
            {
                return rsa.ToXmlString(c);
            }

            public void Clear()
            {
                rsa.Clear();
            }

            /// <summary>True only when h is this key's signature of e.</summary>
            public bool K2QNLhesYDN(byte[] e, byte[] h)
            {
                return rsa.VerifyData(e, new SHA256CryptoServiceProvider(), h);
            }
        }

        internal sealed partial class M9NDhEax6DmdIyx38T
        {
            private byte[] jhSNX9IsWRa;

            private string mKdNXrEAuRn;

            private bool hDDNXKwC4wI;

            private sWfUyKWV2hJyWT8Url v9DNX1Rh9hb;

            public M9NDhEax6DmdIyx38T()
                : this(new sWfUyKWV2hJyWT8Url())
            {
            }

            /// <summary>
            /// Takes back the data from the text the settings store: hex digits, or the export
            /// form (Base64, then the separator and the key, which is not taken over). Null or
            /// empty text leaves no data.
            /// </summary>
            public void tKGNdz06JRQ(string c)
            {
                jhSNX9IsWRa = new byte[0];
                if (string.IsNullOrEmpty(c))
                    return;
                string data = c.Split(new string[] { btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012) }, StringSplitOptions.None)[0];
                bool hex = data.Length % 2 == 0;
                foreach (char digit in data)
                    hex &= Uri.IsHexDigit(digit);
                if (!hex)
                {
                    jhSNX9IsWRa = Convert.FromBase64String(data);
                    return;
                }
                jhSNX9IsWRa = new byte[data.Length / 2];
                for (int i = 0; i < jhSNX9IsWRa.Length; i++)
                    jhSNX9IsWRa[i] = Convert.ToByte(data.Substring(2 * i, 2), 16);
            }
        }

        /// <summary>Hex digits of a hash.</summary>
        internal static string o9FNUT8FWYY(byte[] c)
        {
            return BitConverter.ToString(c).Replace("-", "");
        }

        /// <summary>The machine description QmANM0dXONZ writes, as a document.</summary>
        internal static b3o82sI3xO4N4RHOHn eLUNUPo87Xh()
        {
            return new b3o82sI3xO4N4RHOHn(new MemoryStream(new jhWuqa56irHX3WgVSb().QmANM0dXONZ()));
        }
    }
}
