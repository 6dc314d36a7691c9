/*
 * Turns encoded byte data, from a byte array or a file, into a parsed document and copies its
 * attributes into fields of the nested QgeoUjG7FXPoMfGGkj class. Every entry point follows the
 * same path: the bytes go through Nn9NMsbCfVN on a fresh jhWuqa56irHX3WgVSb, the result is wrapped
 * in a MemoryStream, and that stream is parsed as a b3o82sI3xO4N4RHOHn. The document is then
 * applied either through qMCNSnRCAVQ or through tkZNSaFPZV0. The signed path first checks a base64
 * payload against a base64 signature and only applies the payload if the check passes. The file
 * also declares several structs laid out for native marshaling.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UvctWdoJZUtpcVp33W;
using System.Drawing.Design;
using System.Management;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace UvctWdoJZUtpcVp33W
{
    internal sealed partial class jhWuqa56irHX3WgVSb
    {
        internal sealed partial class QgeoUjG7FXPoMfGGkj
        {
            /// <summary>
            /// Copies every setting from one child node of the document into fields, with each read
            /// in its own try block so that one bad value cannot stop the rest. Most fields get a
            /// fixed default when the attribute is absent or fails to parse. The exceptions are
            /// VRCNQrGhqSj, which is left alone when the attribute is missing or empty, and
            /// tnoNQK7lgc1, which is left alone on any failure. An exception from the base64 step
            /// for dkTNQNKi4GB is not caught here, so it reaches the caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void tkZNSaFPZV0(jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document)
            {
                // All later lookups go through this one node, fetched by a fixed key. If the
                // lookup yields null, the first attribute read throws and lands in a catch, and
                // the unguarded read before the UqBN5o2kD4r call ends the method.
                jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC node = document.FZVBOdAhQa().wt93J26867(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136512));
                try
                {
                    // Only this check also rejects an empty string, so an empty attribute leaves
                    // VRCNQrGhqSj at its previous value instead of reaching Boolean.Parse.
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510)) != null && node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510)).Length > 0)
                    {
                        // Boolean.Parse accepts "true" or "false" in any letter case, with
                        // surrounding whitespace. Text such as "yes" or "1" throws and falls into
                        // the catch.
                        VRCNQrGhqSj = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510)));
                    }
                }
                catch
                {
                    // A value that is present but unparsable forces false. A missing or empty
                    // value leaves the field unchanged.
                    VRCNQrGhqSj = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134552)) != null)
                    {
                        // The value is read as fixed positions: four year digits, then two month
                        // digits, then two day digits. A string shorter than eight characters
                        // makes Substring throw.
                        string year = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134552)).Substring(0, 4);
                        string month = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134552)).Substring(4, 2);
                        string day = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134552)).Substring(6, 2);
                        // Non-numeric parts or an impossible day or month make Convert or the
                        // DateTime constructor throw. The empty catch below then keeps whatever
                        // date was stored before.
                        tnoNQK7lgc1 = (new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day)));
                    }
                }
                catch
                {
                }
                // This read has no null check and no try block, so a missing attribute passes null
                // straight into tKGNdz06JRQ. Anything that method throws ends tkZNSaFPZV0 early,
                // and the fields after this point are not updated.
                UqBN5o2kD4r.tKGNdz06JRQ(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133342)));
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135564)) != null)
                    {
                        S04NQuYMCJE = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135564)));
                    }
                    else
                    {
                        S04NQuYMCJE = false;
                    }
                }
                catch
                {
                    S04NQuYMCJE = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134354)) != null)
                    {
                        UDLN5WnhQMo = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134354)));
                    }
                    else
                    {
                        UDLN5WnhQMo = false;
                    }
                }
                catch
                {
                    UDLN5WnhQMo = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134392)) != null)
                    {
                        FmPN5FXi6xM = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134392)));
                    }
                    else
                    {
                        // Unlike the flags above, this flag and the next two default to true when
                        // their attribute is missing or invalid.
                        FmPN5FXi6xM = true;
                    }
                }
                catch
                {
                    FmPN5FXi6xM = true;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134430)) != null)
                    {
                        cdcN5MEkoWi = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134430)));
                    }
                    else
                    {
                        cdcN5MEkoWi = true;
                    }
                }
                catch
                {
                    cdcN5MEkoWi = true;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134472)) != null)
                    {
                        O7sN5UKPkyx = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134472)));
                    }
                    else
                    {
                        O7sN5UKPkyx = true;
                    }
                }
                catch
                {
                    O7sN5UKPkyx = true;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135614)) != null)
                    {
                        l3tNQVoRGbs = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135614)));
                    }
                    else
                    {
                        l3tNQVoRGbs = false;
                    }
                }
                catch
                {
                    l3tNQVoRGbs = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135668)) != null)
                    {

                        // Enum.Parse is case-sensitive here and also accepts a numeric string. An
                        // unknown name throws, and the catch falls back to Trial_Days, as it does
                        // when the attribute is absent.
                        gKDNQtdWXII = (License.EvaluationType)Enum.Parse(typeof(License.EvaluationType), node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135668)));
                    }
                    else
                    {
                        gKDNQtdWXII = License.EvaluationType.Trial_Days;
                    }
                }
                catch
                {
                    gKDNQtdWXII = License.EvaluationType.Trial_Days;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135718)) != null)
                    {
                        // Convert.ToInt32 throws on non-digit text or values outside the int
                        // range. In both cases the catch sets the default of 1.
                        k6rNQxANfHg = Convert.ToInt32(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135718)));
                    }
                    else
                    {
                        k6rNQxANfHg = 1;
                    }
                }
                catch
                {
                    k6rNQxANfHg = 1;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135350)) != null)
                    {
                        vRFN5zuex5p = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135350)));
                    }
                    else
                    {
                        vRFN5zuex5p = false;
                    }
                }
                catch
                {
                    vRFN5zuex5p = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135412)) != null)
                    {
                        oIXNQJrMoSu = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135412)));
                    }
                    else
                    {
                        oIXNQJrMoSu = true;
                    }
                }
                catch
                {
                    oIXNQJrMoSu = true;
                }
                // The outcome of the flag parsed just above decides where dkTNQNKi4GB comes from.
                // False means the bytes are decoded from a base64 attribute of the node. True,
                // which is also the default, means they come from a new M9NDhEax6DmdIyx38T via
                // tmapPgbym2.
                if (!oIXNQJrMoSu)
                {
                    // This decode has no try block. A missing attribute or invalid base64 throws
                    // out of tkZNSaFPZV0, so the later fields, the image and the map are not
                    // updated.
                    dkTNQNKi4GB = Convert.FromBase64String(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136548)));
                }
                else
                {
                    dkTNQNKi4GB = (new jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T()).tmapPgbym2();
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135484)) != null)
                    {
                        p4NNQZfMtHu = Boolean.Parse(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135484)));
                    }
                    else
                    {
                        p4NNQZfMtHu = false;
                    }
                }
                catch
                {
                    p4NNQZfMtHu = false;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135040)) != null)
                    {
                        LvZN5Rc9q3h = Convert.ToInt32(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135040)));
                    }
                    else
                    {
                        LvZN5Rc9q3h = 1;
                    }
                }
                catch
                {
                    LvZN5Rc9q3h = 1;
                }
                try
                {
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135088)) != null)
                    {
                        K6NN5s6kkpD = Convert.ToInt32(node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135088)));
                    }
                    else
                    {
                        // Defaults to 5, unlike the other integer setting, which defaults to 1.
                        K6NN5s6kkpD = 5;
                    }
                }
                catch
                {
                    K6NN5s6kkpD = 5;
                }
                try
                {
                    // A missing attribute stores null here without throwing. The empty string is
                    // set only if the lookup itself throws.
                    tAINQ94js3W = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136468));
                }
                catch
                {
                    tAINQ94js3W = "";
                }
                try
                {
                    // The field is cleared first so that a missing or malformed value leaves it
                    // null rather than holding an earlier document.
                    a3rNQ1EHp7C = null;
                    if (node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136596)) != null)
                    {
                        string logoText = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136596));
                        // Each byte is written as exactly three decimal digits, so trailing
                        // characters beyond a multiple of three are dropped. For example, "072101"
                        // yields the bytes 72 and 101, while "0721" yields only 72.
                        byte[] logoBytes = new byte[logoText.Length / 3];
                        int index;
                        string digits;
                        for (index = 0; index < logoBytes.Length; index++)
                        {
                            digits = logoText.Substring(index * 3, 3);
                            // Convert.ToByte throws for "256" through "999" or for non-digits. The
                            // catch then leaves the field null, because the assignment below is
                            // never reached.
                            logoBytes[index] = System.Convert.ToByte(digits);
                        }
                        MemoryStream ms = new MemoryStream();
                        ms.Write(logoBytes, 0, logoBytes.Length);
                        // The position is rewound after writing so that the b3o82sI3xO4N4RHOHn
                        // constructor reads the decoded bytes from the start.
                        ms.Position = 0;
                        a3rNQ1EHp7C = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(ms);
                    }
                }
                catch
                {
                }
                try
                {
                    // The map is emptied before parsing, so on any failure it ends up empty rather
                    // than holding a partial earlier state. A missing attribute makes Split throw
                    // on null, and the empty catch keeps the map empty.
                    eVVNQmWrDLO.Clear();
                    string sMap = node.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133550));

                    string sMap1 = sMap;
                    // The value is a flat list separated by '|', read as alternating key and
                    // value. For example, "a|1|b|2" adds (a,1) and (b,2).
                    string[] sMap2 = sMap1.Split(new char[] { '|' });
                    // Integer division drops an unpaired final item. For example, "a|1|b" adds
                    // only (a,1).
                    for (int i = 0; i < sMap2.Length / 2; i++)
                    {
                        // The same two string replacements are applied to both the key and the
                        // value before they are added. The replacements run in order, so the
                        // second one sees the output of the first.
                        eVVNQmWrDLO.Add(sMap2[i * 2].Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012)), sMap2[i * 2 + 1].Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012)));
                    }
                }
                catch
                {
                }
            }
            /// <summary>
            /// Decodes a byte array into a document and hands it to qMCNSnRCAVQ. Unlike the
            /// file-based loaders, it does not rewrite the six path-dependent string fields
            /// afterwards.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AlQNSAW6wmd(byte[] data)
            {
                MemoryStream input = new MemoryStream();
                input.Write(data, 0, data.Length);
                jhWuqa56irHX3WgVSb decoder = new jhWuqa56irHX3WgVSb();
                // The input stream is passed on with its position left at the end of the written
                // data.
                byte[] decoded = decoder.Nn9NMsbCfVN(input, true);
                MemoryStream output = new MemoryStream(decoded.Length);
                output.Position = 0;
                output.Write(decoded, 0, decoded.Length);
                output.Position = 0;
                jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(output);
                // The stream is closed right after the document is built, so the constructor is
                // the only place where it can be read.
                output.Close();
                qMCNSnRCAVQ(document);
            }
            /// <summary>
            /// Loads a document from a file through the same decode pipeline, then adjusts the
            /// path-dependent fields. Errors from opening or reading the file are not caught here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void IJGNSPpiZ36(string path)
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                file.Position = 0;
                byte[] buffer = new byte[file.Length];
                file.Read(buffer, 0, buffer.Length);
                file.Close();
                byte[] content = buffer;
                MemoryStream input = new MemoryStream();
                input.Write(content, 0, content.Length);
                jhWuqa56irHX3WgVSb decoder = new jhWuqa56irHX3WgVSb();
                byte[] decoded = decoder.Nn9NMsbCfVN(input, true);
                MemoryStream output = new MemoryStream(decoded.Length);
                output.Position = 0;
                output.Write(decoded, 0, decoded.Length);
                output.Position = 0;
                jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(output);
                output.Close();
                qMCNSnRCAVQ(document);
                // After qMCNSnRCAVQ has filled the fields, each of the six non-empty strings is
                // passed through dOONSo7N0D4 together with the file path. Empty strings are
                // skipped and left as they are.
                if (lK6N5AX8g6j.Length > 0)
                {
                    lK6N5AX8g6j = dOONSo7N0D4(path, lK6N5AX8g6j);
                }
                if (Gv2NSYM1WWh.Length > 0)
                {
                    Gv2NSYM1WWh = dOONSo7N0D4(path, Gv2NSYM1WWh);
                }
                if (C7cNSW1A2ES.Length > 0)
                {
                    C7cNSW1A2ES = dOONSo7N0D4(path, C7cNSW1A2ES);
                }
                if (duNNSFU4pGJ.Length > 0)
                {
                    duNNSFU4pGJ = dOONSo7N0D4(path, duNNSFU4pGJ);
                }
                if (duQN5uKauEY.Length > 0)
                {
                    duQN5uKauEY = dOONSo7N0D4(path, duQN5uKauEY);
                }
                if (AQYN59KpZHr.Length > 0)
                {
                    AQYN59KpZHr = dOONSo7N0D4(path, AQYN59KpZHr);
                }
            }
            /// <summary>
            /// Works the same as AlQNSAW6wmd: it decodes bytes and applies them through
            /// qMCNSnRCAVQ, without any path handling.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void vWkNSk9eQH8(byte[] data)
            {
                byte[] buffer = data;
                byte[] content = buffer;
                MemoryStream input = new MemoryStream();
                input.Write(content, 0, content.Length);
                jhWuqa56irHX3WgVSb decoder = new jhWuqa56irHX3WgVSb();
                byte[] decoded = decoder.Nn9NMsbCfVN(input, true);
                MemoryStream output = new MemoryStream(decoded.Length);
                output.Position = 0;
                output.Write(decoded, 0, decoded.Length);
                output.Position = 0;
                jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(output);
                output.Close();
                qMCNSnRCAVQ(document);
            }
            /// <summary>
            /// Applies a document through tkZNSaFPZV0, optionally after a signature check. With
            /// signed true, it decodes the outer document, pulls out a base64 payload and a base64
            /// signature, and verifies them with CQdNXugGiUJ. If the check passes, it calls itself
            /// once with signed false, so the recursion never goes deeper than one level.
            /// Exceptions are not caught here. Callers that need recovery go through mIFNS6tqtqe or
            /// gK5NSTXtABp.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Gt9NSHeVhv2(byte[] data, bool signed, jhWuqa56irHX3WgVSb.QgeoUjG7FXPoMfGGkj license)
            {
                if (signed)
                {
                    MemoryStream input = new MemoryStream();
                    input.Write(data, 0, data.Length);
                    jhWuqa56irHX3WgVSb decoder = new jhWuqa56irHX3WgVSb();
                    byte[] decoded = decoder.Nn9NMsbCfVN(input, true);
                    MemoryStream output = new MemoryStream(decoded.Length);
                    output.Position = 0;
                    output.Write(decoded, 0, decoded.Length);
                    output.Position = 0;
                    jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(output);
                    output.Close();
                    // The payload and signature both sit under this one child node. A missing node
                    // or attribute throws, either inside FromBase64String or through a null
                    // reference.
                    jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC signedNode = document.FZVBOdAhQa().wt93J26867(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136636));
                    byte[] payload = Convert.FromBase64String(signedNode.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136684)));
                    byte[] signature = Convert.FromBase64String(signedNode.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136714)));
                    // The verification uses the UqBN5o2kD4r of the license argument, not of this
                    // instance, so the argument has to be set up before this call.
                    if (jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T.CQdNXugGiUJ(license.UqBN5o2kD4r.tNKpSNevYR(), payload, signature))
                    {
                        // The verified payload goes through the full unsigned path. That means it
                        // is decoded with Nn9NMsbCfVN again before its settings are read.
                        Gt9NSHeVhv2(payload, false, license);
                    }
                    else
                    {
                        // When verification fails, no settings are applied. The collection
                        // returned by tNKpSNevYR is cleared, and UqBN5o2kD4r is replaced with a
                        // new instance.
                        if (UqBN5o2kD4r != null && UqBN5o2kD4r.tNKpSNevYR() != null)
                        {
                            UqBN5o2kD4r.tNKpSNevYR().Clear();
                        }
                        UqBN5o2kD4r = new jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T();
                    }
                    // This runs after the recursive call, which set the flag to false. It
                    // overwrites that value, so a signed load ends with the flag true whether or
                    // not the check passed.
                    BX9NSfPs7Vt = signed;
                    return;
                }
                // This is the unsigned path, and it is reached either directly or through the
                // recursive call above. It decodes the bytes and reads settings with tkZNSaFPZV0,
                // not with qMCNSnRCAVQ.
                MemoryStream plainInput = new MemoryStream();
                plainInput.Write(data, 0, data.Length);
                jhWuqa56irHX3WgVSb plainDecoder = new jhWuqa56irHX3WgVSb();
                byte[] plainDecoded = plainDecoder.Nn9NMsbCfVN(plainInput, true);
                MemoryStream plainOutput = new MemoryStream(plainDecoded.Length);
                plainOutput.Position = 0;
                plainOutput.Write(plainDecoded, 0, plainDecoded.Length);
                plainOutput.Position = 0;
                jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn plainDocument = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(plainOutput);
                plainOutput.Close();
                tkZNSaFPZV0(plainDocument);
                BX9NSfPs7Vt = signed;
            }
            /// <summary>
            /// Decodes bytes into a document and returns it without applying any settings. The
            /// backing stream is left open, since the caller still holds the document.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn cFeNSOgVK9U(byte[] data)
            {
                MemoryStream input = new MemoryStream();
                input.Write(data, 0, data.Length);
                jhWuqa56irHX3WgVSb decoder = new jhWuqa56irHX3WgVSb();
                byte[] decoded = decoder.Nn9NMsbCfVN(input, true);
                MemoryStream output = new MemoryStream(decoded.Length);
                output.Position = 0;
                output.Write(decoded, 0, decoded.Length);
                output.Position = 0;
                jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn document = new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(output);
                return document;
            }
            /// <summary>
            /// Reads the whole file and passes it to Gt9NSHeVhv2. Any exception from opening the
            /// file, decoding it, checking the signature or parsing is caught and leads to the same
            /// reset of UqBN5o2kD4r that a failed signature check performs.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void mIFNS6tqtqe(string path, bool signed, jhWuqa56irHX3WgVSb.QgeoUjG7FXPoMfGGkj license)
            {
                try
                {
                    FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                    file.Position = 0;
                    byte[] buffer = new byte[file.Length];
                    file.Read(buffer, 0, buffer.Length);
                    // The buffer is sized from file.Length and filled by a single Read call.
                    file.Close();
                    Gt9NSHeVhv2(buffer, signed, license);
                }
                catch
                {
                    // The collection is cleared before the object is replaced. The null checks
                    // allow for the case where UqBN5o2kD4r was never set.
                    if (UqBN5o2kD4r != null && UqBN5o2kD4r.tNKpSNevYR() != null)
                    {
                        UqBN5o2kD4r.tNKpSNevYR().Clear();
                    }
                    UqBN5o2kD4r = new jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T();
                }
            }
            /// <summary>
            /// The byte-array counterpart of mIFNS6tqtqe. It calls Gt9NSHeVhv2 and turns any
            /// exception into a reset of UqBN5o2kD4r.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void gK5NSTXtABp(byte[] data, bool signed, jhWuqa56irHX3WgVSb.QgeoUjG7FXPoMfGGkj license)
            {
                try
                {
                    Gt9NSHeVhv2(data, signed, license);
                }
                catch
                {
                    if (UqBN5o2kD4r != null && UqBN5o2kD4r.tNKpSNevYR() != null)
                    {
                        UqBN5o2kD4r.tNKpSNevYR().Clear();
                    }
                    UqBN5o2kD4r = new jhWuqa56irHX3WgVSb.M9NDhEax6DmdIyx38T();
                }
            }
            /// <summary>
            /// Reads a file fully and returns the decoded document through cFeNSOgVK9U without
            /// applying it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn g9CNSEo62Zp(string path)
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                file.Position = 0;
                byte[] buffer = new byte[file.Length];
                file.Read(buffer, 0, buffer.Length);
                file.Close();
                return cFeNSOgVK9U(buffer);
            }
            /// <summary>
            /// Parses the file directly through the path constructor of b3o82sI3xO4N4RHOHn, without
            /// the Nn9NMsbCfVN decode step. It then rewrites the six non-empty path-dependent
            /// strings in the same way as IJGNSPpiZ36.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void P6ZNSh6Vmlo(string path)
            {
                qMCNSnRCAVQ(new jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn(path));
                if (lK6N5AX8g6j.Length > 0)
                {
                    lK6N5AX8g6j = dOONSo7N0D4(path, lK6N5AX8g6j);
                }
                if (Gv2NSYM1WWh.Length > 0)
                {
                    Gv2NSYM1WWh = dOONSo7N0D4(path, Gv2NSYM1WWh);
                }
                if (C7cNSW1A2ES.Length > 0)
                {
                    C7cNSW1A2ES = dOONSo7N0D4(path, C7cNSW1A2ES);
                }
                if (duNNSFU4pGJ.Length > 0)
                {
                    duNNSFU4pGJ = dOONSo7N0D4(path, duNNSFU4pGJ);
                }
                if (duQN5uKauEY.Length > 0)
                {
                    duQN5uKauEY = dOONSo7N0D4(path, duQN5uKauEY);
                }
                if (AQYN59KpZHr.Length > 0)
                {
                    AQYN59KpZHr = dOONSo7N0D4(path, AQYN59KpZHr);
                }
            }
        }
        /// <summary>
        /// A native layout with no StructLayout attribute, so C# gives it sequential layout. The
        /// field order therefore fixes the marshaled layout. Two of its fields embed
        /// OQgyutgIWEv1tMtAN2 inline.
        /// </summary>
        internal struct NqLwqwT2J4YqEQ3ZBV
        {
            public nint nMCNdYusnBH;
            public OQgyutgIWEv1tMtAN2 l7xNdWA8FxX;
            public OQgyutgIWEv1tMtAN2 nlGNdFnNZsj;
            public int EnZNdM6YGJv;
        }
        /// <summary>
        /// A sequential native layout with fixed inline text and byte buffers, plus five embedded
        /// NqLwqwT2J4YqEQ3ZBV values. Reordering, adding or removing fields changes the offsets
        /// seen by native code.
        /// </summary>
        internal struct NtyZLASYS3CVHEvIUW
        {
            public nint kDNNdoat7ql;
            public int q2nNdpAgCLU;
            /// <summary>
            /// ByValTStr stores the string inline at a fixed size of 260 characters, including the
            /// terminator, so longer text is cut short when marshaled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string ivkNdnKVGib;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string U6TNdarfNKv;
            public UInt32 mIhNdADxbN1;
            /// <summary>
            /// ByValArray with SizeConst 8 marshals exactly eight inline bytes. The managed array
            /// must hold at least eight elements when it is marshaled to native code.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] GkfNdPvJmZn;
            public int fpDNdkxLUMA;
            public UInt32 sSuNdHq5J0i;
            public UInt32 pLqNdOerafF;
            public nint HUiNd6b3bDQ;
            public NqLwqwT2J4YqEQ3ZBV W2DNdTartN5;
            public NqLwqwT2J4YqEQ3ZBV DUlNdEeJR4T;
            public NqLwqwT2J4YqEQ3ZBV dtWNdhNNeQm;
            /// <summary>
            /// A bool field marshals by default as a four-byte Win32 BOOL, which affects the
            /// offsets of the fields after it.
            /// </summary>
            public bool NcENdIc9o2v;
            public NqLwqwT2J4YqEQ3ZBV WrHNdCeakmq;
            public NqLwqwT2J4YqEQ3ZBV BD7NdeRIRpn;
            public int lQINdf5ckDj;
            public int KrTNd3VP3M8;
        }
        /// <summary>
        /// Wraps a single inline string fixed at 16 characters, so it can be embedded by value
        /// inside NqLwqwT2J4YqEQ3ZBV.
        /// </summary>
        internal struct OQgyutgIWEv1tMtAN2
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string LEyNdUwbcoq;
        }
        /// <summary>
        /// A native layout made of two enum-typed members and a pointer-sized integer, in this
        /// fixed order.
        /// </summary>
        struct Oymt3XlXdvNlvOTO0r
        {
            public nMSem6twQcvRQhERVb myINdDuaPMP;
            public Jepq3ZcaFtIfBmGP4w HmnNdbgs90l;
            public nint tFVNdwJym7g;
        }
        /// <summary>
        /// A sequential native layout of unsigned integers, chars, bytes, an enum-typed member and
        /// a pointer-sized integer. Its field order and types determine the offsets used in
        /// marshaling.
        /// </summary>
        struct WDk2T1LkZf052oxHwi
        {
            public uint LJ7NdyrQcaR;
            public uint nqQNdSXgBot;
            public char qYjNd5gBNir;
            public char RgBNdQZLQaf;
            public byte RmxNdlAa96X;
            public byte HsdNdRIDx5x;
            public uint iEpNdshNQJD;
            public uint kyrNdgPonm4;
            public uint pAtNdB5SVmJ;
            public uint sOPNdqOeCsq;
            public acytlPe9MRinHcsEf1 gNFNdGGI2cx;
            public uint MqlNd0cnJ3Y;
            public nint axRNdiX8UFr;
        }
    }
}
