/*
 * Builds a report object from the current instance's fields, in three sections filled one after
 * another and then attached to the result in that order. Each row pairs a label, fetched from a
 * lookup by a numeric key, with the value's text (usually from ToString) and an empty third
 * argument. The two flags only change how one byte-sequence field is written. Dictionary entries
 * are joined into a single text value. There is no exception handling, so a failure in any
 * conversion ends the whole call with no result.
 */
using System.Runtime.CompilerServices;

namespace UvctWdoJZUtpcVp33W
{
    internal sealed partial class jhWuqa56irHX3WgVSb
    {
        internal sealed partial class QgeoUjG7FXPoMfGGkj
        {
            /// <summary>
            /// Tells the JIT never to inline this method, so it always runs as its own stack frame.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public b3o82sI3xO4N4RHOHn EkbNSuCwJaD(bool asHexBytes, bool asEncodedText)
            {
                b3o82sI3xO4N4RHOHn result = new b3o82sI3xO4N4RHOHn();
                // The first section's title also comes from the lookup. Each key gives a fixed
                // string, so the same key always gives the same label.
                sqdQKCkX48PiOv9LrC section = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130314));
                // Every row follows this pattern: a label from the lookup, the field's ToString
                // text, and an empty string. A null field throws NullReferenceException here and
                // stops the whole report.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130350), bvINSI9S2I0.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130412), UTRNSCJRjqM.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130468), lpBNSean2AW.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130518), BX9NSfPs7Vt.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130550), ETjNS31rfET.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130590), Gv2NSYM1WWh.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130626), C7cNSW1A2ES.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130646), duNNSFU4pGJ.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130666), k97NSMooln0.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130694), "", "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130762), "", "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130842), wfkN5rNZpHe.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130884), SvmN5KPHOnP.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130924), KpPNSdchIwi.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130968), AFTNSXGVwMU.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131006), AxCNSyAENjg.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131080), U8lNSSPC7Ke.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131130), GFJNS5M46X4.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131168), Vj9NSQCntof.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131214), Sd4NSlwVilf.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131250), KmVNSRXRRFb.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131288), KcTNSssWy9X.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131334), PXtNSgOcMHj.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131372), VuGNSB2BEy8.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131408), BKYNSqNgLMl.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131450), A0JNSGMT4ov.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131488), pGRNS090kjF.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131532), nxmNSiVaH5i.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131564), kq3NSDYucb9.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131596), AK0NSbgGETn.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131672), yWdN5VUebnR.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131736), bikNSwNoRVM.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131786), vqeNSvpri0V.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131850), qOsNS7CVDkV.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131914), AuANS4ueYNs.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131984), ySJNSco6TDI.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132042), b8gNSjBM1Rb.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132088), DgSNSz1tnND.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132156), b1GN5Jvptyp.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132236), Uw9N5NvTMNy.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132332), IuYN5x38aYU.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132418), vtaN5mHNJY2.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132470), H0qNSUo7DrG.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132522), ytaN5ZOk8Lb.ToString(), "");
                // Both label and value come from the lookup here and on the next line, so these
                // rows hold fixed text that does not depend on instance state.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132584), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132646), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132660), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132716), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132728), fNmN58FrE1f.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132820), p0XNSL6WPc2.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132890), cj8N5n1i59o.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132944), ymUN5aPNXW2.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132970), lK6N5AX8g6j.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133010), t1XN5PAXnPK.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133050), duQN5uKauEY.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133118), AQYN59KpZHr.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133168), BSkN51cXG15.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133242), uITN5teSsHa.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133302), vc3N52nqT2a.ToString(), "");
                // Declared outside the branches but only assigned and used in the hex branch.
                string hexText;
                int index;
                // The flags are checked in order, so asHexBytes wins when both are true.
                // asEncodedText matters only when asHexBytes is false, and ToString is the
                // fallback when both are false.
                if (asHexBytes)
                {
                    hexText = "";
                    // tmapPgbym2() is called again for the length check and for each element
                    // access, so for n elements it runs 2n+1 times. Each call is expected to
                    // return the same sequence.
                    for (index = 0; index < UqBN5o2kD4r.tmapPgbym2().Length; index++)
                    {
                        // Each element is formatted with the same lookup format string and
                        // appended with no separator. The result's length therefore depends on
                        // that format's width times the element count. An empty sequence leaves
                        // hexText as "".
                        hexText += UqBN5o2kD4r.tmapPgbym2()[index].ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126218));
                    }
                    // All three branches use label key 133342, so exactly one row with this label
                    // is added, whichever flags are passed.
                    section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133342), hexText.ToString(), "");
                }
                else if (asEncodedText)
                {
                    // The text here comes from yIYNXNbEGpP() on the same object whose bytes the
                    // hex branch reads.
                    section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133342), UqBN5o2kD4r.yIYNXNbEGpP(), "");
                }
                else
                {
                    // Plain ToString of the object, used when neither flag is set.
                    section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133342), UqBN5o2kD4r.ToString(), "");
                }
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133364), BtxN5p2YRNr.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133406), Di7N5k29CK0.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133434), kUyN5HRcCtI.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133468), Q13N5Ow8Iuk.ToString(), "");
                string pairs = "";
                // This is a non-generic IDictionaryEnumerator, so the order of the pairs is
                // whatever order the dictionary enumerates, not insertion or sort order.
                System.Collections.IDictionaryEnumerator entries = eVVNQmWrDLO.GetEnumerator();
                while (entries.MoveNext())
                {
                    // Five pieces per entry: the text so far, the rewritten key, the separator,
                    // the rewritten value and the separator again. Each entry therefore ends with
                    // the separator, including the last.
                    string[] parts = new string[5];
                    parts[0] = pairs;
                    parts[1] = entries.Key.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522));
                    parts[2] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012);
                    // The value is rewritten in the same two steps and the same order as the key.
                    parts[3] = entries.Value.ToString().Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522));
                    parts[4] = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012);
                    // The accumulated string is rebuilt from all five pieces on each entry, so
                    // earlier entries stay at the front in enumeration order.
                    pairs = string.Concat(parts);
                }
                // This replacement runs once over the whole joined string, so it also applies
                // across entry boundaries and to the separators added above.
                pairs = pairs.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133538), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133544));
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133550), pairs, "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133608), HJKNQ8Y7TvZ.ToString(), "");
                result.FZVBOdAhQa().s4YNyhYOf36(section);
                // Second section; it is filled from fields and a few fixed values in the same
                // label/value pattern.
                section = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133672));
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133702), p07N5E4ECjn.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133752), EoSN5hkQsfg.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133802), C6JN56Xx5Qw.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133854), z4BN5TSfg8Z.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133906), gy8N5I3DKPT.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133968), g7TN5GmT9j4.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134036), RytN50YRj7p.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134100), WslN5i6FG8w.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134166), pNMN5CEmEf3.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134252), ve4N5edGl6r.ToString(), "");
                // A literal false, so this row always reads "False" regardless of instance state.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134310), false.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134354), UDLN5WnhQMo.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134392), FmPN5FXi6xM.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134430), cdcN5MEkoWi.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134472), O7sN5UKPkyx.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510), ve4N5edGl6r.ToString(), "");
                // The year is formatted with key 126226 and the month and day with key 126234. The
                // three parts are joined with no separator, and time-of-day is dropped.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134552), DWgN5frQyLs.Year.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126226)) + DWgN5frQyLs.Month.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)) + DWgN5frQyLs.Day.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134612), xCYN5ST3Xm2.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134660), spLN5LJFkCK.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134716), oTqN5dCAVyk.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134790), mOYN55wI3rB.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134834), Xo6N5QmHYoq.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134878), Dy3N5l6Iwy3.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134920), BuAN5X2ArMN.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134972), Ig0N5yqOpu5.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135040), LvZN5Rc9q3h.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135088), K6NN5s6kkpD.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135146), DWgN5frQyLs.Year.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126226)) + DWgN5frQyLs.Month.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)) + DWgN5frQyLs.Day.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135190), JSnN5g2gVGj.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135264), xdeN53F8RPV.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135350), vRFN5zuex5p.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135412), oIXNQJrMoSu.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135484), p4NNQZfMtHu.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135564), S04NQuYMCJE.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135614), l3tNQVoRGbs.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135668), gKDNQtdWXII.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135718), k6rNQxANfHg.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135768), VRCNQrGhqSj.ToString(), "");
                // Same year/month/day concatenation, built from tnoNQK7lgc1 instead.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135832), tnoNQK7lgc1.Year.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126226)) + tnoNQK7lgc1.Month.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)) + tnoNQK7lgc1.Day.ToString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(126234)), "");
                // Attaches the second section after its last row, in the same order as the first.
                result.FZVBOdAhQa().s4YNyhYOf36(section);
                // Third and last section.
                section = new sqdQKCkX48PiOv9LrC(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135882));
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135900), rVEN5B6AXrB.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135934), NeBN5qFdq5O.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135976), UKnN5DiijEB.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136026), lpWN5bhXAWb.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136066), SW2N5w4OMpG.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136116), "", "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136188), EJRN5vSqnhG.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136240), tedN57svd1n.ToString(), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136288), To0N54OXfpS.ToString(), "");
                // These two values go through the static helper z8jNLKDlV7s instead of ToString.
                // Their text depends entirely on that helper.
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136352), hTWYV7P7VJXHUvMv3I.z8jNLKDlV7s(g6bN5cemkSm), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136412), hTWYV7P7VJXHUvMv3I.z8jNLKDlV7s(VvmN5jtP16N), "");
                section.K74NynCt1ec(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136468), tAINQ94js3W.ToString(), "");
                // Attaches the third section, so the result ends up holding the three sections in
                // build order.
                result.FZVBOdAhQa().s4YNyhYOf36(section);
                // Returned only when every conversion above succeeded. Any exception leaves the
                // caller without a partial report.
                return result;
            }
        }
    }
}
