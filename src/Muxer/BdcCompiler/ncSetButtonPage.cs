/*
 * Encodes and decodes a command that can set a button id, a page id, or both. Compile reads the
 * named keys wbid, wapgid and stm and range-checks each value. It then packs the button into
 * destination and the page into source, with bit 31 of each marking presence. Opcode bit 23 or 22
 * is set when the parser's is_p flag is false for that item. ToString reads the same bits back
 * through the three private flag tests to rebuild a text form.
 */
namespace Muxer.BdcCompiler
{
    using System.Collections.Generic;

    internal class ncSetButtonPage : HDMVCommand
    {
        /// <summary>
        /// Bit 31 of destination is the presence flag Compile sets when wbid is given.
        /// </summary>
        private bool IsButtonSet()
        {
            if ((GetDestination() & 0x80000000) == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Bit 31 of source marks a page value; Compile sets it for either wapgid or stm.
        /// </summary>
        private bool IsPageSet()
        {
            if ((GetSource() & 0x80000000) == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Bit 30 of source is set by Compile only when the page value came from the stm key.
        /// </summary>
        private bool IsStmFlagSet()
        {
            if ((GetSource() & 0x40000000) == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Each operand is masked to the width Compile allows: 0xFFFF or 0x0FFF for the button,
        /// 0x00FF or 0x0FFF for the page, chosen by the code-info flags.
        /// </summary>
        public override string ToString()
        {
            string result = "SetButtonPage" + "";
            if (IsButtonSet())
            {
                result += "wbid=" + this.FormatOperand((uint)GetDestination() & (GetCodeInfo().IfCommand ? (uint)0xFFFF : (uint)0x0FFF), GetCodeInfo().IfCommand);
            }
            if (IsPageSet())
            {
                result += " wapgid=";
                result += (IsStmFlagSet() ? "" : "_flags.SG") + this.FormatOperand((uint)GetSource() & (GetCodeInfo().GotoLabel ? (uint)0x00FF : (uint)0x0FFF), GetCodeInfo().GotoLabel);
            }

            return result;
        }

        public override bool Compile(StringToken Cmnd, List<StringToken> args, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> labels)
        {
            Dictionary<string, MultyParamsParser.Value> vars_rvals;
            // ParseParams accepts only the three named keys; an empty result adds an error, but
            // Compile does not stop here and the later steps still run.
            if (MultyParamsParser.ParseParams(
                args,
                Errors,
    out vars_rvals,
                "wbid",
                "wapgid",
                "stm"
                ).Count == 0
                      )
                Errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceButtonOrPageMustBe, Cmnd));

            bool wbid = vars_rvals.ContainsKey("wbid");
            bool wbid_is_p = false;
            uint wbid_p = 0;


            // stm counts as a page value too, so giving stm alone still sets the page bits; when
            // both keys appear, the stm value is the one parsed.
            bool wapgid = vars_rvals.ContainsKey("wapgid") ||
                vars_rvals.ContainsKey("stm");
            bool stm = vars_rvals.ContainsKey("stm");
            bool wapgid_is_p = false;
            uint wapgid_p = 0;

            // ParseRegisterOrValue turns each given key into a number plus an is_p flag; any
            // failure there ends Compile with false.
            if (wbid)
            {
                if (!MultyParamsParser.ParseRegisterOrValue(
                    "wbid",
                    "10 - PiP, 0 - Primary",
                    out wbid_is_p,
                    out wbid_p,
                    vars_rvals,
                    Errors))
                    return false;
            }
            if (wapgid)
            {
                if (!stm)
                {
                    if (!MultyParamsParser.ParseRegisterOrValue(
                        "wapgid",
                        "10 - PiP, 0 - Primary",
                        out wapgid_is_p,
                        out wapgid_p,
                        vars_rvals,
                        Errors))
                        return false;
                }
                else
                {
                    if (!MultyParamsParser.ParseRegisterOrValue(
                       "stm",
                       "10 - PiP, 0 - Primary",
                       out wapgid_is_p,
                       out wapgid_p,
                       vars_rvals,
                       Errors))
                        return false;
                }

            }


            // operationCode is reset here, but destination and source below are only OR-ed into,
            // so they keep any bits they already hold.
            this.operationCode = GetCommandCode();

            if (wbid)
            {
                // Example: wbid=5 with is_p false gives destination 0x80000005 and adds 0x00800000
                // to operationCode; with is_p true the limit drops to 4095 and no opcode bit is
                // set.
                this.destination |= 0x80000000;
                if (wbid_is_p)
                {
                    if (wbid_p > 4095)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 4095),
                            vars_rvals["wbid"].Position)
                        );
                        return false;
                    }
                    this.destination |= wbid_p;
                }
                else
                {
                    if (wbid_p > 0xffff)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 0xffff),
                            vars_rvals["wbid"].Position)
                        );
                        return false;
                    }
                    this.operationCode |= 1 << 23;
                    this.destination |= wbid_p;
                }

            }
            if (wapgid)
            {
                // Bit 30 records that stm supplied the page, which ToString reads back through
                // IsStmFlagSet.
                this.source |= 0x80000000;
                if (stm)
                    this.source |= 0x40000000;

                if (wapgid_is_p)
                {
                    if (wapgid_p > 4095)
                    {
                        // The error points at whichever key actually supplied the value, stm or
                        // wapgid.
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 4095),
                            vars_rvals[stm ? "stm" : "wapgid"].Position)
                        );
                        return false;
                    }
                    this.source |= wapgid_p;
                }
                else
                {
                    // Without is_p the page must fit one byte (0-255) and opcode bit 22 is set,
                    // matching ToString's 0x00FF mask.
                    if (wapgid_p > 255)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 255),
                            vars_rvals[stm ? "stm" : "wapgid"].Position)
                        );
                        return false;
                    }
                    this.operationCode |= 1 << 22;
                    this.source |= wapgid_p;
                }


            }

            return true;
        }

    }
}
