/*
 * Compiles and prints a stream-selection command with four optional keys, pas, sas, pag and aag,
 * plus a required sg switch, packed into two 32-bit words. destination carries pas in its high
 * half and sas in its low bits. source carries pag and aag the same way. Each item has a presence
 * bit, and sg sets bit 14 of destination. Compile validates and packs these fields, and the
 * private accessors unpack the same positions for ToString.
 */
namespace Muxer.BdcCompiler
{
    using System;
    using System.Collections.Generic;

    internal class ncSetStream : HDMVCommand
    {
        /// <summary>
        /// Bit 31 of destination marks a pas value, set by Compile when the key is given.
        /// </summary>
        private bool IsPrimaryAudioSet()
        {
            if ((GetDestination() & 0x80000000) == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Reads bits 16-23, the byte form of pas; anything wider than 8 bits is cut to its low
        /// byte.
        /// </summary>
        private byte PrimaryAudio
        {
            get
            {
                return (byte)((GetDestination() >> 16) & 0xff);
            }
        }


        /// <summary>
        /// Reads bits 16-27, the 12-bit form Compile allows when is_p is true (up to 4095).
        /// </summary>
        private UInt16 PrimaryAudioRegister()
        {

            return (UInt16)((GetDestination() >> 16) & 0x00000FFF);
        }
        /// <summary>
        /// Bit 15 of destination marks a sas value.
        /// </summary>
        private bool IsSecondaryAudioSet()
        {
            if ((GetDestination() & 0x00008000) == 0)
                return false;
            
            return true;
        }

        /// <summary>
        /// Reads the low 12 bits of destination, where Compile places sas; presence bit 15 and sg
        /// bit 14 lie above this mask.
        /// </summary>
        private UInt16 SecondaryAudio()
        {
            return (UInt16)((GetDestination() >> 0) & 0x00000FFF);
        }

        /// <summary>
        /// Reads the same low 12 bits as SecondaryAudio.
        /// </summary>
        private UInt16 SecondaryAudioRegister()
        {
            return (UInt16)((GetDestination() >> 0) & 0x00000FFF);
        }

        /// <summary>
        /// Bit 14 of destination holds the sg switch; Compile sets it only for sg=ON.
        /// </summary>
        private bool IsSgFlagSet()
        {
            if ((GetDestination() & 0x00004000) == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Bit 31 of source marks a pag value.
        /// </summary>
        private bool IsIGSet()
        {
            if ((GetSource() & 0x80000000) == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Byte form of pag, taken from bits 16-23 of source.
        /// </summary>
        private byte IG
        {
            get
            {
                return (byte)((GetSource() >> 16) & 0xff);
            }
        }

        /// <summary>
        /// 12-bit form of pag, taken from bits 16-27 of source.
        /// </summary>
        private UInt16 IGRegister()
        {
            return (UInt16)((GetSource() >> 16) & 0x00000FFF);
        }
        /// <summary>
        /// Bit 15 of source marks an aag value.
        /// </summary>
        private bool IsAngleSet()
        {
            if ((GetSource() & 0x00008000) == 0)
                return false;

            return true;
        }



        /// <summary>
        /// Byte form of aag, taken from the low 8 bits of source.
        /// </summary>
        private byte Angle
        {
            get
            {
                return (byte)((GetSource() & 0x000000ff));
            }
        }

        /// <summary>
        /// 12-bit form of aag from the low 12 bits, clear of presence bit 15.
        /// </summary>
        private UInt16 AngleRegister()
        {
            return (UInt16)((GetSource() >> 0) & 0x00000FFF);
        }


        /// <summary>
        /// For each item whose presence bit is set, a code-info flag chooses between the byte
        /// accessor and the 12-bit register accessor. IfCommand governs the destination items and
        /// GotoLabel the source items.
        /// </summary>
        public override string ToString()
        {
            var result = "SetStream" + (IsSgFlagSet() ? "_flags.SG" : "");

            if (IsPrimaryAudioSet())
            {
                result += " pas=";
                if (GetCodeInfo().IfCommand)
                    result += this.PrimaryAudio;
                else
                    result += " v:" + PrimaryAudioRegister() + " ]";
            }
            if (IsSecondaryAudioSet())
            {
                result += " sas=";
                if (GetCodeInfo().IfCommand)
                    result += this.SecondaryAudio();
                else
                    result += " v:" + SecondaryAudioRegister() + " ]";
            }
            if (IsIGSet())
            {
                result += " pag=";
                if (GetCodeInfo().GotoLabel)
                    result += this.IG;
                else
                    result += " v:" + IGRegister() + " ]";
            }
            if (IsAngleSet())
            {
                result += " aag=";
                if (GetCodeInfo().GotoLabel)
                    result += this.Angle;
                else
                    result += " v:" + this.AngleRegister() + " ]";
            }
            return result;
        }

        public override bool Compile(StringToken Cmnd, List<StringToken> args, List<HDMVCompiler.CompileError> Errors, Dictionary<string, int> labels)
        {
            Dictionary<string, MultyParamsParser.Value> vars_rvals;
            // Only the keys found in vars_rvals drive the rest of Compile.
            MultyParamsParser.ParseParams(args, Errors, out vars_rvals, "sg", "pas", "sas", "pag", "aag");

            // sg is the one required key; without it nothing else is parsed.
            if (!vars_rvals.ContainsKey("sg"))
            {
                Errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotContainParameter, "sg"), Cmnd));
                return false;
            }

            bool sgs = false;
            bool pas_is_v = vars_rvals.ContainsKey("pas");
            bool pas_is_p = false;
            uint pas = 0;


            bool sas_is_v = vars_rvals.ContainsKey("sas");
            bool sas_is_p = false;
            uint sas = 0;


            bool pag_is_v = vars_rvals.ContainsKey("pag");
            bool pag_is_p = false;
            uint pag = 0;


            bool aag_is_v = vars_rvals.ContainsKey("aag");
            bool aag_is_p = false;
            uint aag = 0;


            // ToUpper makes the switch case-insensitive, so on, Off and ON all match; anything
            // else is an error at the sg value's position.
            switch (vars_rvals["sg"].Text.ToUpper())
            {
                case "ON":
                    sgs = true;
                    break;
                case "OFF":
                    sgs = false;
                    break;
                default:
                    Errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceOnlyOnOff, vars_rvals["sg"].Position));
                    return false;
            }


            if (pas_is_v)
            {
                if (!MultyParamsParser.ParseRegisterOrValue(
                        "pas",
                        "pas",
                out pas_is_p,
                out pas,
                        vars_rvals,
                        Errors)
                    )
                    return false;

            }
            if (sas_is_v)
            {
                if (!MultyParamsParser.ParseRegisterOrValue(
                        "sas",
                        "sas",
                out sas_is_p,
                out sas,
                        vars_rvals,
                        Errors)
                    )
                    return false;

            }
            if (pag_is_v)
            {
                if (!MultyParamsParser.ParseRegisterOrValue(
                        "pag",
                        "pag",
                out pag_is_p,
                out pag,
                        vars_rvals,
                        Errors)
                    )
                    return false;

            }
            if (aag_is_v)
            {
                if (!MultyParamsParser.ParseRegisterOrValue(
                        "aag",
                        "aag",
                out aag_is_p,
                out aag,
                        vars_rvals,
                        Errors)
                    )
                    return false;

            }


            // pas and sas share opcode bit 23, so both must be of the same kind. Mixing an is_p
            // value with a non-is_p one is refused, and the error points at the larger of the two
            // positions.
            if ((pas_is_v && sas_is_v) &&
                ((pas_is_p && !sas_is_p) ||
                 (!pas_is_p && sas_is_p)))
            {
                Errors.Add(new HDMVCompiler.CompileError(
                    string.Format(
                        HDMVCompiler.CompileError.ceArgumentsMustBeOneType,
                        "pas",
                        "sas"
                    ),
                    Math.Max(vars_rvals["pas"].Position, vars_rvals["sas"].Position))
                );
                return false;
            }

            // pag and aag likewise share opcode bit 22 and must agree in kind.
            if ((pag_is_v && aag_is_v) &&
                ((pag_is_p && !aag_is_p) ||
                 (!pag_is_p && aag_is_p)))
            {
                Errors.Add(new HDMVCompiler.CompileError(
                    string.Format(
                        HDMVCompiler.CompileError.ceArgumentsMustBeOneType,
                        "pag",
                        "aag"
                    ),
                    Math.Max(vars_rvals["pag"].Position, vars_rvals["aag"].Position))
                );

                return false;
            }

            // operationCode is reset to the bare command code, while destination and source are
            // only OR-ed into below.
            this.operationCode = GetCommandCode();

            if (sgs)
                this.destination |= (1 << 14);
            // Bit 23 is set when either destination item uses the non-is_p form, and bit 22
            // likewise for the source items; the checks above guarantee both items of a pair
            // agree.
            if ((pas_is_v && !pas_is_p) ||
                (sas_is_v && !sas_is_p))
                this.operationCode |= (1 << 23);
            if ((pag_is_v && !pag_is_p) ||
                (aag_is_v && !aag_is_p))
                this.operationCode |= (1 << 22);



            // pas goes into bits 16 and up, limited to 4095 when is_p is true and 255 otherwise.
            // Example: sg=ON with pas=2 and is_p false gives destination 0x80000000 | 0x4000 |
            // 0x20000 = 0x80024000.
            if (pas_is_v)
            {
                this.destination |= 0x80000000;
                if (pas_is_p)
                {
                    if (pas > 4095)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 4095),
                            vars_rvals["pas"].Position)
                   );
                        return false;
                    }
                    this.destination |= pas << 16;
                }
                else
                {
                    if (pas > 255)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 255),
                            vars_rvals["pas"].Position)
                   );
                        return false;
                    }
                    this.destination |= pas << 16;
                }
            }
            if (sas_is_v)
            {
                // sas has a single limit of 4095 in either form, so its 12 bits stay below
                // presence bit 15 and sg bit 14.
                this.destination |= 0x00008000;

                if (sas > 4095)
                {
                    Errors.Add(new HDMVCompiler.CompileError(
                        string.Format(
                            HDMVCompiler.CompileError.ceBigValue, 4095),
                        vars_rvals["sas"].Position)
                    );
                    return false;
                }

                this.destination |= sas;
            }
            // pag mirrors pas in source: presence bit 31, value from bit 16, and a limit of 4095
            // or 255.
            if (pag_is_v)
            {
                this.source |= 0x80000000;

                if (pag_is_p)
                {
                    if (pag > 4095)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 4095),
                            vars_rvals["pag"].Position)
                   );
                        return false;
                    }
                    this.source |= pag << 16;
                }
                else
                {
                    if (pag > 255)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 255),
                            vars_rvals["pag"].Position)
                   );
                        return false;
                    }
                    this.source |= pag << 16;
                }

            }
            // aag fills the low bits of source under presence bit 15. Example: aag=1 with is_p
            // false gives source 0x00008001, with bit 22 set in operationCode.
            if (aag_is_v)
            {
                this.source |= 0x00008000;

                if (aag_is_p)
                {
                    if (aag > 4095)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 4095),
                            vars_rvals["aag"].Position)
                        );
                        return false;
                    }
                    this.source |= aag;
                }
                else
                {
                    if (aag > 255)
                    {
                        Errors.Add(new HDMVCompiler.CompileError(
                            string.Format(
                                HDMVCompiler.CompileError.ceBigValue, 255),
                            vars_rvals["aag"].Position)
                        );
                        return false;
                    }
                    this.source |= aag;
                }
            }

            return true;
        }
    }
}
