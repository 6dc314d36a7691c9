/*
 * Loads settings into fields of QgeoUjG7FXPoMfGGkj from three sections that c supplies through
 * c.FZVBOdAhQa().wt93J26867. Each named value is read as a string, or null when absent, with
 * VtuNy8tDU4h, and every key name is resolved through GXRNFAoi8iN. Most values become booleans via
 * bool.Parse; the rest are integers, raw strings, License.EvaluationType values, two dates in a
 * fixed eight-character layout, and string pairs added to eVVNQmWrDLO. Each optional value falls
 * back to a constant, to another field, or to the field's earlier value, depending on how its
 * block treats absence and failure. Reads without a guard can throw out of the method, leaving
 * later fields untouched while earlier ones keep their new values.
 */
using System;
using UvctWdoJZUtpcVp33W;

namespace UvctWdoJZUtpcVp33W
{
    internal sealed partial class jhWuqa56irHX3WgVSb
    {
        internal sealed partial class QgeoUjG7FXPoMfGGkj
        {

            /// <summary>
            /// NoInlining makes the JIT compile this as its own method rather than folding it into
            /// callers, so it always shows as a separate frame in stack traces, including those of
            /// exceptions that escape from the unguarded reads below.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void qMCNSnRCAVQ(jhWuqa56irHX3WgVSb.b3o82sI3xO4N4RHOHn c)
            {
                // Fetches the first of three sections; the same local is reassigned at the second
                // and third fetches, so every read between two fetches goes to the section fetched
                // last. Nothing checks c, the object FZVBOdAhQa returns, or the section for null,
                // so a null anywhere in this chain throws NullReferenceException before any field
                // is written.
                jhWuqa56irHX3WgVSb.sqdQKCkX48PiOv9LrC sqdQKCkX48PiOv9LrC = c.FZVBOdAhQa().wt93J26867(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130314));
                // Required flag: bool.Parse accepts only true or false, in any letter case and
                // with surrounding white space. It throws ArgumentNullException when the lookup
                // returns null and FormatException for any other text. Nothing here catches
                // either, so a missing or malformed value aborts the whole load at its first step.
                this.bvINSI9S2I0 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130350)));
                try
                {
                    // Pattern for most optional flags below: present text is parsed, an absent key
                    // (null) gets the constant in the else branch, and text bool.Parse rejects
                    // lands in the catch, which writes the same constant. For example, True stores
                    // true, a missing key stores false, and yes also stores false. The lookup runs
                    // twice, once for the test and once for the parse, so both calls must return
                    // the same value.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130518)) != null)
                    {
                        this.BX9NSfPs7Vt = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130518)));
                    }
                    else
                    {
                        this.BX9NSfPs7Vt = false;
                    }
                }
                catch
                {
                    this.BX9NSfPs7Vt = false;
                }
                try
                {
                    // Same rule as the previous flag: ETjNS31rfET ends up false unless its key
                    // holds text that parses as true.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130550)) != null)
                    {
                        this.ETjNS31rfET = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130550)));
                    }
                    else
                    {
                        this.ETjNS31rfET = false;
                    }
                }
                catch
                {
                    this.ETjNS31rfET = false;
                }
                try
                {
                    // UTRNSCJRjqM is the first flag here to default to true, both when its key is
                    // absent and when its text cannot be parsed; only an explicit false turns it
                    // off.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130412)) != null)
                    {
                        this.UTRNSCJRjqM = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130412)));
                    }
                    else
                    {
                        this.UTRNSCJRjqM = true;
                    }
                }
                catch
                {
                    this.UTRNSCJRjqM = true;
                }
                try
                {
                    // lpBNSean2AW follows the false-default pattern: a missing key, an empty value
                    // or unparsable text all store false.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130468)) != null)
                    {
                        this.lpBNSean2AW = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130468)));
                    }
                    else
                    {
                        this.lpBNSean2AW = false;
                    }
                }
                catch
                {
                    this.lpBNSean2AW = false;
                }
                // Cleared on every call; this method never reads a value for Gv2NSYM1WWh from the
                // section, so whatever it held before is discarded.
                this.Gv2NSYM1WWh = "";
                try
                {
                    // String values need no parsing, so this catch only runs if the lookup itself
                    // throws. An absent value becomes an empty string, so C7cNSW1A2ES is non-null
                    // after this block; duNNSFU4pGJ and k97NSMooln0 below get the same treatment.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130626)) != null)
                    {
                        this.C7cNSW1A2ES = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130626));
                    }
                    else
                    {
                        this.C7cNSW1A2ES = "";
                    }
                }
                catch
                {
                    this.C7cNSW1A2ES = "";
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130646)) != null)
                    {
                        this.duNNSFU4pGJ = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130646));
                    }
                    else
                    {
                        this.duNNSFU4pGJ = "";
                    }
                }
                catch
                {
                    this.duNNSFU4pGJ = "";
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130666)) != null)
                    {
                        this.k97NSMooln0 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130666));
                    }
                    else
                    {
                        this.k97NSMooln0 = "";
                    }
                }
                catch
                {
                    this.k97NSMooln0 = "";
                }
                // No try block: an absent key gives false, but text bool.Parse rejects throws out
                // of the method, so this flag and every field after it keep the values they held
                // before the call. SvmN5KPHOnP below behaves the same way.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130842)) != null)
                {
                    this.wfkN5rNZpHe = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130842)));
                }
                else
                {
                    this.wfkN5rNZpHe = false;
                }
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130884)) != null)
                {
                    this.SvmN5KPHOnP = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130884)));
                }
                else
                {
                    this.SvmN5KPHOnP = false;
                }
                // The catch is empty, so malformed text leaves KpPNSdchIwi with its value from
                // before the call, while an absent key stores true. The difference between absent
                // and malformed matters only when the field was already set, for example by an
                // earlier call.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130924)) != null)
                    {
                        this.KpPNSdchIwi = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130924)));
                    }
                    else
                    {
                        this.KpPNSdchIwi = true;
                    }
                }
                catch
                {
                }
                // Empty catch again: an absent key stores false, while malformed text keeps
                // AFTNSXGVwMU's previous value.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130968)) != null)
                    {
                        this.AFTNSXGVwMU = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130968)));
                    }
                    else
                    {
                        this.AFTNSXGVwMU = false;
                    }
                }
                catch
                {
                }
                // Back to the full pattern: AxCNSyAENjg is false for an absent key and for
                // unparsable text alike.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131006)) != null)
                    {
                        this.AxCNSyAENjg = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131006)));
                    }
                    else
                    {
                        this.AxCNSyAENjg = false;
                    }
                }
                catch
                {
                    this.AxCNSyAENjg = false;
                }
                // U8lNSSPC7Ke defaults to true when its key is absent, and its empty catch keeps
                // the earlier value when the text is malformed, as with KpPNSdchIwi above.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131080)) != null)
                    {
                        this.U8lNSSPC7Ke = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131080)));
                    }
                    else
                    {
                        this.U8lNSSPC7Ke = true;
                    }
                }
                catch
                {
                }
                // GFJNS5M46X4 uses the false default for both the absent and the failed case.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131130)) != null)
                    {
                        this.GFJNS5M46X4 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131130)));
                    }
                    else
                    {
                        this.GFJNS5M46X4 = false;
                    }
                }
                catch
                {
                    this.GFJNS5M46X4 = false;
                }
                // Vj9NSQCntof defaults to true in both fallback paths, so an explicit false is the
                // only way to clear it.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131168)) != null)
                    {
                        this.Vj9NSQCntof = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131168)));
                    }
                    else
                    {
                        this.Vj9NSQCntof = true;
                    }
                }
                catch
                {
                    this.Vj9NSQCntof = true;
                }
                // This block and the run of flags after it, through nxmNSiVaH5i, all use the false
                // default in both fallback paths; each reads its own key and does not depend on
                // any earlier flag.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131214)) != null)
                    {
                        this.Sd4NSlwVilf = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131214)));
                    }
                    else
                    {
                        this.Sd4NSlwVilf = false;
                    }
                }
                catch
                {
                    this.Sd4NSlwVilf = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131250)) != null)
                    {
                        this.KmVNSRXRRFb = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131250)));
                    }
                    else
                    {
                        this.KmVNSRXRRFb = false;
                    }
                }
                catch
                {
                    this.KmVNSRXRRFb = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131288)) != null)
                    {
                        this.KcTNSssWy9X = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131288)));
                    }
                    else
                    {
                        this.KcTNSssWy9X = false;
                    }
                }
                catch
                {
                    this.KcTNSssWy9X = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131334)) != null)
                    {
                        this.PXtNSgOcMHj = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131334)));
                    }
                    else
                    {
                        this.PXtNSgOcMHj = false;
                    }
                }
                catch
                {
                    this.PXtNSgOcMHj = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131372)) != null)
                    {
                        this.VuGNSB2BEy8 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131372)));
                    }
                    else
                    {
                        this.VuGNSB2BEy8 = false;
                    }
                }
                catch
                {
                    this.VuGNSB2BEy8 = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131408)) != null)
                    {
                        this.BKYNSqNgLMl = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131408)));
                    }
                    else
                    {
                        this.BKYNSqNgLMl = false;
                    }
                }
                catch
                {
                    this.BKYNSqNgLMl = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131450)) != null)
                    {
                        this.A0JNSGMT4ov = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131450)));
                    }
                    else
                    {
                        this.A0JNSGMT4ov = false;
                    }
                }
                catch
                {
                    this.A0JNSGMT4ov = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131488)) != null)
                    {
                        this.pGRNS090kjF = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131488)));
                    }
                    else
                    {
                        this.pGRNS090kjF = false;
                    }
                }
                catch
                {
                    this.pGRNS090kjF = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131532)) != null)
                    {
                        this.nxmNSiVaH5i = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131532)));
                    }
                    else
                    {
                        this.nxmNSiVaH5i = false;
                    }
                }
                catch
                {
                    this.nxmNSiVaH5i = false;
                }
                // kq3NSDYucb9 and AK0NSbgGETn after it default to true whether the key is absent
                // or its text cannot be parsed.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131564)) != null)
                    {
                        this.kq3NSDYucb9 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131564)));
                    }
                    else
                    {
                        this.kq3NSDYucb9 = true;
                    }
                }
                catch
                {
                    this.kq3NSDYucb9 = true;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131596)) != null)
                    {
                        this.AK0NSbgGETn = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131596)));
                    }
                    else
                    {
                        this.AK0NSbgGETn = true;
                    }
                }
                catch
                {
                    this.AK0NSbgGETn = true;
                }
                // yWdN5VUebnR starts another run of false-default flags that continues through
                // DgSNSz1tnND, except b8gNSjBM1Rb, which defaults to true.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131672)) != null)
                    {
                        this.yWdN5VUebnR = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131672)));
                    }
                    else
                    {
                        this.yWdN5VUebnR = false;
                    }
                }
                catch
                {
                    this.yWdN5VUebnR = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131736)) != null)
                    {
                        this.bikNSwNoRVM = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131736)));
                    }
                    else
                    {
                        this.bikNSwNoRVM = false;
                    }
                }
                catch
                {
                    this.bikNSwNoRVM = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131786)) != null)
                    {
                        this.vqeNSvpri0V = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131786)));
                    }
                    else
                    {
                        this.vqeNSvpri0V = false;
                    }
                }
                catch
                {
                    this.vqeNSvpri0V = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131850)) != null)
                    {
                        this.qOsNS7CVDkV = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131850)));
                    }
                    else
                    {
                        this.qOsNS7CVDkV = false;
                    }
                }
                catch
                {
                    this.qOsNS7CVDkV = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131914)) != null)
                    {
                        this.AuANS4ueYNs = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131914)));
                    }
                    else
                    {
                        this.AuANS4ueYNs = false;
                    }
                }
                catch
                {
                    this.AuANS4ueYNs = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131984)) != null)
                    {
                        this.ySJNSco6TDI = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(131984)));
                    }
                    else
                    {
                        this.ySJNSco6TDI = false;
                    }
                }
                catch
                {
                    this.ySJNSco6TDI = false;
                }
                // b8gNSjBM1Rb breaks the surrounding run: both its absent and its failed cases
                // store true.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132042)) != null)
                    {
                        this.b8gNSjBM1Rb = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132042)));
                    }
                    else
                    {
                        this.b8gNSjBM1Rb = true;
                    }
                }
                catch
                {
                    this.b8gNSjBM1Rb = true;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132088)) != null)
                    {
                        this.DgSNSz1tnND = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132088)));
                    }
                    else
                    {
                        this.DgSNSz1tnND = false;
                    }
                }
                catch
                {
                    this.DgSNSz1tnND = false;
                }
                // Integer setting: Convert.ToInt32 parses with the current culture and allows
                // surrounding white space and a sign, so 12 gives 12. Text such as 12.5 or abc
                // throws FormatException, a number beyond the Int32 range throws
                // OverflowException, and the catch turns either into 9, the same value an absent
                // key yields.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132156)) != null)
                    {
                        this.b1GN5Jvptyp = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132156)));
                    }
                    else
                    {
                        this.b1GN5Jvptyp = 9;
                    }
                }
                catch
                {
                    this.b1GN5Jvptyp = 9;
                }
                // Uw9N5NvTMNy and IuYN5x38aYU after it use the false default for both fallback
                // paths.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132236)) != null)
                    {
                        this.Uw9N5NvTMNy = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132236)));
                    }
                    else
                    {
                        this.Uw9N5NvTMNy = false;
                    }
                }
                catch
                {
                    this.Uw9N5NvTMNy = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132332)) != null)
                    {
                        this.IuYN5x38aYU = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132332)));
                    }
                    else
                    {
                        this.IuYN5x38aYU = false;
                    }
                }
                catch
                {
                    this.IuYN5x38aYU = false;
                }
                // vtaN5mHNJY2 defaults to true for both absence and unparsable text.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132418)) != null)
                    {
                        this.vtaN5mHNJY2 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132418)));
                    }
                    else
                    {
                        this.vtaN5mHNJY2 = true;
                    }
                }
                catch
                {
                    this.vtaN5mHNJY2 = true;
                }
                // Empty catch with a true default: an absent key stores true, while malformed text
                // keeps H0qNSUo7DrG's previous value. ytaN5ZOk8Lb below follows the same rule.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132470)) != null)
                    {
                        this.H0qNSUo7DrG = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132470)));
                    }
                    else
                    {
                        this.H0qNSUo7DrG = true;
                    }
                }
                catch
                {
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132522)) != null)
                    {
                        this.ytaN5ZOk8Lb = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132522)));
                    }
                    else
                    {
                        this.ytaN5ZOk8Lb = true;
                    }
                }
                catch
                {
                }
                // Unguarded flag defaulting to true: absence stores true, but unparsable text
                // throws out of the method.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132728)) != null)
                {
                    this.fNmN58FrE1f = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132728)));
                }
                else
                {
                    this.fNmN58FrE1f = true;
                }
                // These three are copied raw with no null check or default, so each is null
                // afterwards if its key is missing; code that reads them has to allow for that.
                this.p0XNSL6WPc2 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132820));
                this.cj8N5n1i59o = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132890));
                this.lK6N5AX8g6j = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132970));
                // Guarded string with an empty-string fallback; the catch only fires if the lookup
                // itself throws.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133010)) != null)
                    {
                        this.t1XN5PAXnPK = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133010));
                    }
                    else
                    {
                        this.t1XN5PAXnPK = "";
                    }
                }
                catch
                {
                    this.t1XN5PAXnPK = "";
                }
                // This variant assigns first and replaces null afterwards. The result matches the
                // if/else form: the stored text, or an empty string when the key is absent.
                try
                {
                    this.ymUN5aPNXW2 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(132944));
                    if (this.ymUN5aPNXW2 == null)
                    {
                        this.ymUN5aPNXW2 = "";
                    }
                }
                catch
                {
                    this.ymUN5aPNXW2 = "";
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133406)) != null)
                    {
                        this.Di7N5k29CK0 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133406));
                    }
                    else
                    {
                        this.Di7N5k29CK0 = "";
                    }
                }
                catch
                {
                    this.Di7N5k29CK0 = "";
                }
                // The fallback for an absent value is itself a string resolved through GXRNFAoi8iN
                // rather than an empty string, and the catch uses the same fallback.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133434)) != null)
                    {
                        this.kUyN5HRcCtI = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133434));
                    }
                    else
                    {
                        this.kUyN5HRcCtI = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128052);
                    }
                }
                catch
                {
                    this.kUyN5HRcCtI = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128052);
                }
                // Same shape as the previous block, but Q13N5Ow8Iuk falls back to a different
                // resolved string.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133468)) != null)
                    {
                        this.Q13N5Ow8Iuk = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133468));
                    }
                    else
                    {
                        this.Q13N5Ow8Iuk = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128156);
                    }
                }
                catch
                {
                    this.Q13N5Ow8Iuk = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(128156);
                }
                // Raw copy with no guard or default; duQN5uKauEY is null when the key is missing.
                this.duQN5uKauEY = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133050));
                // AQYN59KpZHr and BSkN51cXG15 below use the assign-then-replace-null form, so both
                // end as non-null strings.
                try
                {
                    this.AQYN59KpZHr = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133118));
                    if (this.AQYN59KpZHr == null)
                    {
                        this.AQYN59KpZHr = "";
                    }
                }
                catch
                {
                    this.AQYN59KpZHr = "";
                }
                try
                {
                    this.BSkN51cXG15 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133168));
                    if (this.BSkN51cXG15 == null)
                    {
                        this.BSkN51cXG15 = "";
                    }
                }
                catch
                {
                    this.BSkN51cXG15 = "";
                }
                // Required flag with no guard: an absent or unparsable value throws out of the
                // method and stops the load here.
                this.uITN5teSsHa = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133242)));
                // The value is checked for both null and empty text, and there is no else branch,
                // so vc3N52nqT2a keeps what it held before the call when the value is absent or
                // empty. Non-empty text that bool.Parse rejects still throws out of the method.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133302)) != null && sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133302)).Length > 0)
                {
                    this.vc3N52nqT2a = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133302)));
                }
                // The raw value, possibly null, is passed to tKGNdz06JRQ on the UqBN5o2kD4r
                // member, which must already exist when this method runs; if that member is null,
                // this line throws NullReferenceException.
                this.UqBN5o2kD4r.tKGNdz06JRQ(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133342)));
                this.BtxN5p2YRNr = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133364));
                // h holds pipe-separated tokens that are read in pairs. h is not checked, so an
                // absent value makes Split throw NullReferenceException out of the method.
                string h = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133550));
                string[] array = h.Split(new char[]
                {
                    '|'
                });
                // Integer division of the token count by two pairs token 0 with 1, token 2 with 3,
                // and so on, and drops an odd trailing token. For example, a|b|c gives three
                // tokens, 3 / 2 = 1 iteration and one pair (a, b), and c is ignored. An empty h
                // splits into one empty token, so no pairs are added.
                for (int i = 0; i < array.Length / 2; i++)
                {
                    // Both members of each pair pass through the same two substitutions in the
                    // same order, so text produced by the first Replace can be rewritten again by
                    // the second. The method does not clear eVVNQmWrDLO beforehand, so a repeated
                    // call adds to whatever the earlier call left.
                    this.eVVNQmWrDLO.Add(array[i * 2].Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012)), array[i * 2 + 1].Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133506), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(782)).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133522), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(127012)));
                }
                // Required flag, unguarded like the one at the start of the method; it is the last
                // read from the first section.
                this.HJKNQ8Y7TvZ = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133608)));
                // Switches to the second section. If it is null, the guarded blocks that follow
                // absorb the NullReferenceException and take their fallbacks, and the first
                // unguarded read, p07N5E4ECjn, then throws.
                sqdQKCkX48PiOv9LrC = c.FZVBOdAhQa().wt93J26867(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133672));
                try
                {
                    // JSnN5g2gVGj defaults to true for both an absent key and unparsable text.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135190)) != null)
                    {
                        this.JSnN5g2gVGj = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135190)));
                    }
                    else
                    {
                        this.JSnN5g2gVGj = true;
                    }
                }
                catch
                {
                    this.JSnN5g2gVGj = true;
                }
                try
                {
                    // There is no else branch, so an absent key leaves xdeN53F8RPV unchanged. The
                    // catch, which stores an empty string, only runs if the lookup itself throws.
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135264)) != null)
                    {
                        this.xdeN53F8RPV = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135264));
                    }
                }
                catch
                {
                    this.xdeN53F8RPV = "";
                }
                // Required flag; any value bool.Parse cannot read ends the load here.
                this.p07N5E4ECjn = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133702)));
                // gy8N5I3DKPT is required and seeds RytN50YRj7p, WslN5i6FG8w and g7TN5GmT9j4,
                // which inherit it unless their own keys say otherwise. It must be assigned before
                // the three copies below, or they would take a stale value.
                this.gy8N5I3DKPT = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133906)));
                this.RytN50YRj7p = this.gy8N5I3DKPT;
                this.WslN5i6FG8w = this.gy8N5I3DKPT;
                this.g7TN5GmT9j4 = this.gy8N5I3DKPT;
                // Override for RytN50YRj7p: the absent and malformed cases both fall back to
                // gy8N5I3DKPT rather than a constant. With gy8N5I3DKPT true, a missing key leaves
                // true, false stores false, and unparsable text restores true.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134036)) != null)
                    {
                        this.RytN50YRj7p = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134036)));
                    }
                    else
                    {
                        this.RytN50YRj7p = this.gy8N5I3DKPT;
                    }
                }
                catch
                {
                    this.RytN50YRj7p = this.gy8N5I3DKPT;
                }
                // EoSN5hkQsfg sits among the overrides but does not derive from gy8N5I3DKPT; it
                // has a fixed true default in both fallback paths.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133752)) != null)
                    {
                        this.EoSN5hkQsfg = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133752)));
                    }
                    else
                    {
                        this.EoSN5hkQsfg = true;
                    }
                }
                catch
                {
                    this.EoSN5hkQsfg = true;
                }
                // Override for WslN5i6FG8w with the same fallback to gy8N5I3DKPT as RytN50YRj7p.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134100)) != null)
                    {
                        this.WslN5i6FG8w = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134100)));
                    }
                    else
                    {
                        this.WslN5i6FG8w = this.gy8N5I3DKPT;
                    }
                }
                catch
                {
                    this.WslN5i6FG8w = this.gy8N5I3DKPT;
                }
                // Override for g7TN5GmT9j4, again falling back to gy8N5I3DKPT, which makes it the
                // third field tied to that value.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133968)) != null)
                    {
                        this.g7TN5GmT9j4 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133968)));
                    }
                    else
                    {
                        this.g7TN5GmT9j4 = this.gy8N5I3DKPT;
                    }
                }
                catch
                {
                    this.g7TN5GmT9j4 = this.gy8N5I3DKPT;
                }
                // pNMN5CEmEf3 defaults to true for both absent and unparsable values.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134166)) != null)
                    {
                        this.pNMN5CEmEf3 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134166)));
                    }
                    else
                    {
                        this.pNMN5CEmEf3 = true;
                    }
                }
                catch
                {
                    this.pNMN5CEmEf3 = true;
                }
                // Unguarded flag with a true default: absence stores true, while unparsable text
                // throws out of the method.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133802)) != null)
                {
                    this.C6JN56Xx5Qw = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133802)));
                }
                else
                {
                    this.C6JN56Xx5Qw = true;
                }
                // z4BN5TSfg8Z is guarded and defaults to true in both fallback paths.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133854)) != null)
                    {
                        this.z4BN5TSfg8Z = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(133854)));
                    }
                    else
                    {
                        this.z4BN5TSfg8Z = true;
                    }
                }
                catch
                {
                    this.z4BN5TSfg8Z = true;
                }
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510)) != null)
                {
                    this.ve4N5edGl6r = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134510)));
                }
                else
                {
                    this.ve4N5edGl6r = false;
                }
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134252)) != null)
                {
                    this.ve4N5edGl6r = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134252)));
                }
                else
                {
                    this.ve4N5edGl6r = false;
                }
                // Reset on every call; no value from the section is read for wqFN5YNDGm8.
                this.wqFN5YNDGm8 = false;
                // This flag and the two after it are unguarded: an absent key stores false, and
                // unparsable text throws out of the method.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135564)) != null)
                {
                    this.S04NQuYMCJE = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135564)));
                }
                else
                {
                    this.S04NQuYMCJE = false;
                }
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135768)) != null)
                {
                    this.VRCNQrGhqSj = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135768)));
                }
                else
                {
                    this.VRCNQrGhqSj = false;
                }
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135614)) != null)
                {
                    this.l3tNQVoRGbs = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135614)));
                }
                else
                {
                    this.l3tNQVoRGbs = false;
                }
                // Enum.Parse matches member names case-sensitively and also accepts numeric text.
                // An absent key or any parse failure leaves gKDNQtdWXII as it was, because there
                // is neither an else branch nor a catch body.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135668)) != null)
                    {
                        this.gKDNQtdWXII = (License.EvaluationType)System.Enum.Parse(typeof(License.EvaluationType), sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135668)));
                    }
                }
                catch
                {
                }
                // Required flag with no guard or default.
                this.xCYN5ST3Xm2 = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134612)));
                // UDLN5WnhQMo uses the false default in both fallback paths; the three flags after
                // it, FmPN5FXi6xM, cdcN5MEkoWi and O7sN5UKPkyx, use true instead.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134354)) != null)
                    {
                        this.UDLN5WnhQMo = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134354)));
                    }
                    else
                    {
                        this.UDLN5WnhQMo = false;
                    }
                }
                catch
                {
                    this.UDLN5WnhQMo = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134392)) != null)
                    {
                        this.FmPN5FXi6xM = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134392)));
                    }
                    else
                    {
                        this.FmPN5FXi6xM = true;
                    }
                }
                catch
                {
                    this.FmPN5FXi6xM = true;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134430)) != null)
                    {
                        this.cdcN5MEkoWi = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134430)));
                    }
                    else
                    {
                        this.cdcN5MEkoWi = true;
                    }
                }
                catch
                {
                    this.cdcN5MEkoWi = true;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134472)) != null)
                    {
                        this.O7sN5UKPkyx = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134472)));
                    }
                    else
                    {
                        this.O7sN5UKPkyx = true;
                    }
                }
                catch
                {
                    this.O7sN5UKPkyx = true;
                }
                // spLN5LJFkCK, oTqN5dCAVyk and vRFN5zuex5p use the false default for absent and
                // unparsable values alike.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134660)) != null)
                    {
                        this.spLN5LJFkCK = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134660)));
                    }
                    else
                    {
                        this.spLN5LJFkCK = false;
                    }
                }
                catch
                {
                    this.spLN5LJFkCK = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134716)) != null)
                    {
                        this.oTqN5dCAVyk = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134716)));
                    }
                    else
                    {
                        this.oTqN5dCAVyk = false;
                    }
                }
                catch
                {
                    this.oTqN5dCAVyk = false;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135350)) != null)
                    {
                        this.vRFN5zuex5p = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135350)));
                    }
                    else
                    {
                        this.vRFN5zuex5p = false;
                    }
                }
                catch
                {
                    this.vRFN5zuex5p = false;
                }
                // oIXNQJrMoSu defaults to true in both fallback paths; p4NNQZfMtHu after it
                // defaults to false.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135412)) != null)
                    {
                        this.oIXNQJrMoSu = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135412)));
                    }
                    else
                    {
                        this.oIXNQJrMoSu = true;
                    }
                }
                catch
                {
                    this.oIXNQJrMoSu = true;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135484)) != null)
                    {
                        this.p4NNQZfMtHu = bool.Parse(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135484)));
                    }
                    else
                    {
                        this.p4NNQZfMtHu = false;
                    }
                }
                catch
                {
                    this.p4NNQZfMtHu = false;
                }
                // String == compares contents, so only text equal to the resolved string selects
                // Trial_Days. Any other text, and an absent key (null), selects Runtime_Minutes,
                // which makes that the default.
                if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134790)) == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136752))
                {
                    this.mOYN55wI3rB = License.EvaluationType.Trial_Days;
                }
                else
                {
                    this.mOYN55wI3rB = License.EvaluationType.Runtime_Minutes;
                }
                // Unguarded integer: Convert.ToInt32 returns 0 for a null string, so an absent key
                // gives 0 rather than failing. Non-numeric or out-of-range text throws out of the
                // method.
                this.Xo6N5QmHYoq = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134834)));
                // This integer read has no else branch and an empty catch, so an absent or invalid
                // value leaves k6rNQxANfHg as it was. Dy3N5l6Iwy3, BuAN5X2ArMN, LvZN5Rc9q3h and
                // K6NN5s6kkpD below follow the same rule.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135718)) != null)
                    {
                        this.k6rNQxANfHg = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135718)));
                    }
                }
                catch
                {
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134878)) != null)
                    {
                        this.Dy3N5l6Iwy3 = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134878)));
                    }
                }
                catch
                {
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134920)) != null)
                    {
                        this.BuAN5X2ArMN = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134920)));
                    }
                }
                catch
                {
                }
                // Ig0N5yqOpu5 is the only integer in this section with an explicit fallback: -1
                // for both an absent key and unparsable text.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134972)) != null)
                    {
                        this.Ig0N5yqOpu5 = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(134972)));
                    }
                    else
                    {
                        this.Ig0N5yqOpu5 = -1;
                    }
                }
                catch
                {
                    this.Ig0N5yqOpu5 = -1;
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135040)) != null)
                    {
                        this.LvZN5Rc9q3h = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135040)));
                    }
                }
                catch
                {
                }
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135088)) != null)
                    {
                        this.K6NN5s6kkpD = System.Convert.ToInt32(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135088)));
                    }
                }
                catch
                {
                }
                // Reads an eight-character date: characters 0–3 are the year, 4–5 the month and
                // 6–7 the day, and anything after the eighth character is ignored. The lookup runs
                // four times and must return the same text each time. Text shorter than eight
                // characters makes Substring throw, and the empty catch then leaves DWgN5frQyLs
                // unchanged.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135146)) != null)
                    {
                        string text = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135146)).Substring(0, 4);
                        string text2 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135146)).Substring(4, 2);
                        string text3 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135146)).Substring(6, 2);
                        // A non-numeric part makes Convert.ToInt32 throw, and a month outside 1–12
                        // or a day past the month's end makes the DateTime constructor throw
                        // ArgumentOutOfRangeException. The empty catch absorbs either case.
                        this.DWgN5frQyLs = new System.DateTime(System.Convert.ToInt32(text), System.Convert.ToInt32(text2), System.Convert.ToInt32(text3));
                    }
                }
                catch
                {
                }
                // Same eight-character layout as the block above, stored in tnoNQK7lgc1. The local
                // names repeat without conflict because each if block scopes its own locals.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135832)) != null)
                    {
                        string text = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135832)).Substring(0, 4);
                        string text2 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135832)).Substring(4, 2);
                        string text3 = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135832)).Substring(6, 2);
                        this.tnoNQK7lgc1 = new System.DateTime(System.Convert.ToInt32(text), System.Convert.ToInt32(text2), System.Convert.ToInt32(text3));
                    }
                }
                catch
                {
                }
                // Switches to the third section. Its first read, rVEN5B6AXrB, is unguarded and
                // stores the raw value, so it is null when the key is missing.
                sqdQKCkX48PiOv9LrC = c.FZVBOdAhQa().wt93J26867(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135882));
                this.rVEN5B6AXrB = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135900));
                // An absent value falls back to a resolved string rather than an empty one, and
                // the catch uses the same fallback.
                try
                {
                    this.tAINQ94js3W = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136468));
                    if (this.tAINQ94js3W == null)
                    {
                        this.tAINQ94js3W = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130262);
                    }
                }
                catch
                {
                    this.tAINQ94js3W = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(130262);
                }
                // Assign-then-replace-null form, so NeBN5qFdq5O is always a non-null string
                // afterwards.
                try
                {
                    this.NeBN5qFdq5O = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135934));
                    if (this.NeBN5qFdq5O == null)
                    {
                        this.NeBN5qFdq5O = "";
                    }
                }
                catch
                {
                    this.NeBN5qFdq5O = "";
                }
                // UKnN5DiijEB and lpWN5bhXAWb are copied raw and may be null.
                this.UKnN5DiijEB = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(135976));
                this.lpWN5bhXAWb = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136026));
                // Calling ToString on a null lookup result throws NullReferenceException, which
                // the empty catch absorbs. An absent key and an empty value therefore both leave
                // SW2N5w4OMpG unchanged, and only non-empty text replaces it.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136066)).ToString().Length > 0)
                    {
                        this.SW2N5w4OMpG = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136066));
                    }
                }
                catch
                {
                }
                // EJRN5vSqnhG must be read before the next block, whose catch copies it.
                this.EJRN5vSqnhG = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136188));
                // Same test as for SW2N5w4OMpG, but the catch copies EJRN5vSqnhG, so an absent key
                // (null, throwing in ToString) makes tedN57svd1n fall back to it. An empty value
                // throws nothing and leaves tedN57svd1n as it was.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136240)).ToString().Length > 0)
                    {
                        this.tedN57svd1n = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136240));
                    }
                }
                catch
                {
                    this.tedN57svd1n = this.EJRN5vSqnhG;
                }
                // Same rule as SW2N5w4OMpG: only non-empty text replaces To0N54OXfpS, and an
                // absent or empty value keeps the earlier one.
                try
                {
                    if (sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136288)).ToString().Length > 0)
                    {
                        this.To0N54OXfpS = sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136288));
                    }
                }
                catch
                {
                }
                // Both raw values, possibly null, go through hTWYV7P7VJXHUvMv3I.x8JNLV6OoSd before
                // being stored. These are the last reads, so a throw here leaves every field above
                // already assigned.
                this.g6bN5cemkSm = jhWuqa56irHX3WgVSb.hTWYV7P7VJXHUvMv3I.x8JNLV6OoSd(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136352)));
                this.VvmN5jtP16N = jhWuqa56irHX3WgVSb.hTWYV7P7VJXHUvMv3I.x8JNLV6OoSd(sqdQKCkX48PiOv9LrC.VtuNy8tDU4h(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(136412)));
            }
        }
    }
}
