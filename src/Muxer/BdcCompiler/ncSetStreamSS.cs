/*
 * Compiles and prints one HDMV command that sets stream selections. It packs an on/off switch and
 * up to five optional operands into two 32-bit words, destination and source. Compile parses named
 * parameters and checks that operands sharing a word are of one kind, register or literal. It
 * records each word's kind in a bit of operationCode, then ORs each value and its presence flag
 * into fixed bit ranges. ToString reads the same words back through the private bit-field
 * properties and picks plain numbers or the register form from the kind flags GetCodeInfo reports.
 */
using System;
using System.Collections.Generic;

namespace Muxer.BdcCompiler
{
	internal class ncSetStreamSS : HDMVCommand
	{
		/// <summary>
		/// The destination layout: bit 31 and bits 16-27 for the first operand, bit 15, bits 12-13 and bits
		/// 0-11 for the second; source uses bit 31, bits 16-27, bit 15 and bits 0-11 the same way.
		/// </summary>
		private bool HasPG
		{
			get
			{
				return (destination & 2147483648u) > 0u;
			}
		}
		private byte PrimaryAudio
		{
			get
			{
				// Literal form of the first operand: only the low 8 bits of the 16-27 field,
				// matching the 255 cap Compile puts on literals.
				return (byte)((destination >> 16) & 255u);
			}
		}
		private ushort PrimaryAudioPID
		{
			get
			{
				// Register form reads the full 12 bits, so a field of 0xFFF gives 4095.
				return (ushort)((destination >> 16) & 4095u);
			}
		}
		private bool HasTextST
		{
			get
			{
				return (destination & 32768u) > 0u;
			}
		}
		private byte PG_textST_Alignment
		{
			get
			{
				// Two bits, so values 0-3; Compile writes the style value here.
				return (byte)((destination & 12288u) >> 12);
			}
		}
		private ushort StyleID
		{
			get
			{
				return (ushort)(destination & 4095u);
			}
		}
		private ushort TextST_PID
		{
			get
			{
				// Reads the same bits as StyleID; which one ToString prints depends on IfCommand.
				return (ushort)(destination & 4095u);
			}
		}
		private bool IsEnabled
		{
			get
			{
				return (destination & 16384u) > 0u;
			}
		}
		private bool HasIG
		{
			get
			{
				return (source & 2147483648u) > 0u;
			}
		}
		private byte IG
		{
			get
			{
				return (byte)((source >> 16) & 255u);
			}
		}
		private ushort IG_Pid
		{
			get
			{
				return (ushort)((source >> 16) & 4095u);
			}
		}
		private bool HasAngle
		{
			get
			{
				return (source & 32768u) > 0u;
			}
		}
		private byte Angle
		{
			get
			{
				// Low 8 bits only, paired with the 255 cap on literal values in Compile.
				return (byte)(source & 255u);
			}
		}
		private ushort AngleNum
		{
			get
			{
				return (ushort)(source & 4095u);
			}
		}

		public override string ToString()
		{
			// The on/off text always comes first, and each section below is appended only when its
			// presence bit is set. A command with no optional operands prints just this prefix.
			string str = StringTable.Get(9618) + (this.IsEnabled ? StringTable.Get(9680) : StringTable.Get(9670));
			if(this.HasPG)
			{
				str += StringTable.Get(9688);
			    // IfCommand follows bit 23 of operationCode, which Compile sets when operand 1 is
			    // literal. For example, destination 0x801F0000 prints 31 with that bit set;
			    // without it, register 31 is printed wrapped in the 8208 and 8220 strings.
			    if (GetCodeInfo().IfCommand)
			        str = str + this.PrimaryAudio;
			    else
			        str = str + StringTable.Get(8208) + this.PrimaryAudioPID + StringTable.Get(8220);
			}
			if(this.HasTextST)
			{
				// The two-bit field from bits 12-13 is printed before the low-bit value whenever
				// this section appears.
				str += StringTable.Get(10870) + (object)this.PG_textST_Alignment;
				str += StringTable.Get(9706);
			    if (GetCodeInfo().IfCommand)
			        str = str + this.StyleID;
			    else
			        str = str + StringTable.Get(8208) + this.TextST_PID + StringTable.Get(8220);
			}
			if(this.HasIG)
			{
				str += StringTable.Get(9732);
			    // GotoLabel plays the same role for the source word and is tied to bit 22.
			    if (GetCodeInfo().GotoLabel)
			        str = str + this.IG;
			    else
			        str = str + StringTable.Get(8208) + this.IG_Pid + StringTable.Get(8220);
			}
			if(this.HasAngle)
			{
				str += StringTable.Get(9744);
			    if (GetCodeInfo().GotoLabel)
			        str = str + this.Angle;
			    else
			        str = str + StringTable.Get(8208) + this.AngleNum + StringTable.Get(8220);
			}
			return str;
		}
		public override bool Compile(StringToken token, List<StringToken> parameters, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> Labels)
		{
			Dictionary<string, MultyParamsParser.Value> res = null;
		    // Only the six listed names are accepted; res maps each supplied name to its text and
		    // position.
		    MultyParamsParser.ParseParams(parameters, errors, out res, new string[] { StringTable.Get(9762), StringTable.Get(9794), StringTable.Get(10916), StringTable.Get(9810), StringTable.Get(9834), StringTable.Get(9844) });
			// The on/off parameter is mandatory; every other parameter may be left out.
			if(!res.ContainsKey(StringTable.Get(9762)))
			{
				errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotContainParameter, (object)StringTable.Get(9860)), token));
				return false;
			}
			bool enable;
			// Upper-casing makes the keyword match case-insensitive.
			string ss = res[StringTable.Get(9762)].Text.ToUpper();
			if(ss == StringTable.Get(9890))
			{
				enable = true;
			}
			else if (ss == StringTable.Get(9898))
			{
				enable = false;
			}
			else
			{
				errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceOnlyOnOff, res[StringTable.Get(9762)].Position));
			    return false;
			}
			// Each optional operand yields three facts: whether it was given, whether it names a
			// register, and its number. Absent operands stay false and 0.
			var existsPID = res.ContainsKey(StringTable.Get(9794));
			var pidRef = false;
			uint pid = 0u;
			if(existsPID && !MultyParamsParser.ParseRegisterOrValue(StringTable.Get(9794), StringTable.Get(9908), out pidRef, out pid, res, errors))
			    return false;
			var existsStyle = res.ContainsKey(StringTable.Get(10916));
			var styleRef = false;
			uint style = 0u;
			if(existsStyle && !MultyParamsParser.ParseRegisterOrValue(StringTable.Get(10916), StringTable.Get(10960), out styleRef, out style, res, errors))
			    return false;
			var existsIGPid = res.ContainsKey(StringTable.Get(9810));
			var igpidRef = false;
			uint igpid = 0u;
			if(existsIGPid && !MultyParamsParser.ParseRegisterOrValue(StringTable.Get(9810), StringTable.Get(9922), out igpidRef, out igpid, res, errors))
			    return false;
			var existsAngle = res.ContainsKey(StringTable.Get(9834));
			var angleRef = false;
			uint angle = 0u;
			if(existsAngle && !MultyParamsParser.ParseRegisterOrValue(StringTable.Get(9834), StringTable.Get(9944), out angleRef, out angle, res, errors))
			    return false;
			var existsEnablePG = res.ContainsKey(StringTable.Get(9844));
			var enablePGRef = false;
			uint enablePG = 0u;
			if(existsEnablePG && !MultyParamsParser.ParseRegisterOrValue(StringTable.Get(9844), StringTable.Get(5830), out enablePGRef, out enablePG, res, errors))
			    return false;
			// Style goes into the two-bit field and has no register form, so a register here is
			// rejected.
			if(styleRef)
			{
				errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceMustBeImmediateValue, (object)StringTable.Get(10960), (object)this.Command), res[StringTable.Get(10916)].Position));
			    return false;
			}
			// PID and IG share the destination word and so one type flag. The error points at
			// whichever of the two appears later.
			if(existsPID && existsIGPid && pidRef != igpidRef)
			{
				errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceArgumentsMustBeOneType, (object)StringTable.Get(9908), (object)StringTable.Get(9922)), System.Math.Max(res[StringTable.Get(9794)].Position, res[StringTable.Get(9810)].Position)));
			    return false;
			}
			// Angle and enablePG likewise share the source word; the check applies only when both
			// are given.
			var angleEnable = existsAngle && existsEnablePG;
			if(angleEnable && angleRef != enablePGRef)
			{
				errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceArgumentsMustBeOneType, (object)StringTable.Get(9944), (object)StringTable.Get(5830)), System.Math.Max(res[StringTable.Get(9834)].Position, res[StringTable.Get(9844)].Position)));
			    return false;
			}
			// operationCode starts from the command code so the operand-type flags OR into the same word.
			operationCode = GetCommandCode();
			// Bit 14 of destination holds the on/off choice and is set only for the on keyword.
			if(enable) this.destination |= 16384u;
			// Operand 1 is immediate when a PID or IG value is literal; these bits drive
			// GetCodeInfo().IfCommand/GotoLabel used by ToString, so both operands in a word share one
			// type.
			if(existsPID && !pidRef || (existsIGPid && !igpidRef)) operationCode |= 8388608u;
			// Example: an angle given as a register with enablePG omitted leaves bit 22 clear, so
			// ToString shows the register form.
			if(existsAngle && !angleRef || (existsEnablePG && !enablePGRef)) operationCode |= 4194304u;
			if (existsPID)
			{
				// Values are only ORed in, so the encoding assumes destination and source start at
				// zero. An error return after this point leaves whatever bits were already set.
				this.destination |= 2147483648u;
				if(pidRef)
				{
					// Registers get 12 bits (0-4095) and literals 8 bits (0-255), matching the
					// masks of PrimaryAudioPID and PrimaryAudio.
					if (pid > 4095) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), res[StringTable.Get(9794)].Position));
					    return false;
					}
					// The value lands in bits 16 and up of destination, below the presence flag at bit
					// 31; for example 0x1F gives 0x001F0000.
					this.destination |= pid << 16;
				}
				else
				{
					if (pid > 255) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 255), res[StringTable.Get(9794)].Position));
					    return false;
					}
					this.destination |= pid << 16;
				}
			}
			if(existsIGPid)
			{
				// Bit 15 of destination marks that the IG value is present; ToString reads that bit back
				// as HasTextST.
				this.destination |= 32768u;
				// This limit is 4095 whether the value is a register or a literal.
				if (igpid > 4095) {
					errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), res[StringTable.Get(9810)].Position));
				    return false;
				}
				// The value occupies bits 0-11, below the style field at bits 12-13.
				this.destination |= igpid;
			}
			if(existsStyle)
			{
				if (style > 3) {
					errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 3), res[StringTable.Get(10916)].Position));
				    return false;
				}
				// Style 2, for example, adds 0x2000, which ToString reads back as
				// PG_textST_Alignment.
				this.destination |= style << 12;
			}
			if (existsAngle)
			{
				// Bit 31 of source marks that the angle is present; ToString reads it back as
				// HasIG with the value from bits 16-27.
				this.source |= 2147483648u;
				if(angleRef)
				{
					if (angle > 4095) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), res[StringTable.Get(9834)].Position));
					    return false;
					}
					// Places a 12-bit value in bits 16-27; for example, 100 adds 0x00640000.
					this.source |= angle << 16;
				}
				else
				{
					if (angle > 255) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 255), res[StringTable.Get(9834)].Position));
					    return false;
					}
					this.source |= angle << 16;
				}
			}
			if(existsEnablePG)
			{
				// Bit 15 of source with the value in the low bits; ToString reads this pair back
				// as HasAngle.
				this.source |= 32768u;
				if(enablePGRef)
				{
					if (enablePG > 4095) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), res[StringTable.Get(9844)].Position));
					    return false;
					}
					// The value takes bits 0-11, read back as AngleNum for a register or through
					// Angle's low 8 bits for a literal.
					this.source |= enablePG;
				}
				else
				{
					if (enablePG > 255) {
						errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 255), res[StringTable.Get(9844)].Position));
					    return false;
					}
					this.source |= enablePG;
				}
			}
			// On success, operationCode, destination and source hold the full encoding of this
			// command.
			return true;
		}
	}
}
