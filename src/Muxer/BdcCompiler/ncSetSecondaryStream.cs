/*
 * Compiles and prints the command that sets the secondary video stream together with its audio and
 * PiP PG text stream. Compile reads named parameters through MultyParamsParser and requires three
 * on/off statuses. It takes optional entity, stream, audio and PiP values, checks their ranges,
 * and packs them into operationCode flags and the destination and source words. The private
 * properties read those same bit fields back, and ToString uses them to rebuild the command text.
 * Compile only ORs bits into destination and source, so any bits already in them are kept.
 */
namespace Muxer.BdcCompiler
{
    using System;
    using System.Collections.Generic;

    internal class ncSetSecondaryStream : HDMVCommand
    {
        /// <summary>
        /// In destination, bit 31 flags a stream value and bit 30 holds the stream status. Bit 23
        /// flags an entity, the entity starts at bit 16, and the stream value sits in the low 12
        /// bits.
        /// </summary>
        private bool StreamSelect { get { return (destination & 0x80000000) != 0; } }
        private bool StreamStatus { get { return (destination & 0x40000000) != 0; } } // 0 - hide, 1 - show 
        private bool ChangeEntity { get { return (destination & 0x800000) != 0; } }
        /// <summary>
        /// Only four bits are read, although Compile ORs the whole entity value in at bit 16.
        /// </summary>
        private byte StreamEntity { get { return (byte)((destination >> 16) & 0x0F); } }
        /// <summary>
        /// StreamId and StreamNumber read the same low bits. For 0x123, StreamId gives 35 (low 8
        /// bits) and StreamNumber gives 291 (low 12 bits).
        /// </summary>
        private byte StreamId { get { return (byte)(destination & 0xFF); } } // Stream id 
        private ushort StreamNumber { get { return (ushort)(destination & 0xFFF); } } // Stream number 

        /// <summary>
        /// In source, bit 31 flags an audio value and bit 30 holds the audio status. The audio
        /// value occupies bits 16 to 27.
        /// </summary>
        private bool AudioSelect { get { return (source & 0x80000000) != 0; } }
        private bool AudioStatus { get { return (source & 0x40000000) != 0; } } // 0 - hide, 1 - show 
        /// <summary>
        /// An audio value of 300 packed at bit 16 reads back as AudioId 44 (low 8 bits) and
        /// AudioNumber 300 (low 12 bits).
        /// </summary>
        private byte AudioId { get { return (byte)((source >> 16) & 0xFF); } } // Audio id 
        private ushort AudioNumber { get { return (ushort)((source >> 16) & 0xFFF); } } // Audio number 

        /// <summary>
        /// In the low half of source, bit 15 flags a PiP value and bit 14 holds its status. Bit 13
        /// marks the index form, and the value sits in bits 0 to 11.
        /// </summary>
        private bool PiP_PG_text_Select { get { return (source & 0x8000) != 0; } }
        private bool PiP_PG_text_Status { get { return (source & 0x4000) != 0; } } // 0 - off, 1 - on 
        private bool ChangeAudioAndPiP_PG_text_Status { get { return (source & 0x2000) != 0; } }
        /// <summary>
        /// PiP_PG_textST and PiP_PG_textNumber return the same 12 bits; ToString only picks between
        /// them for the wording.
        /// </summary>
        private ushort PiP_PG_textST { get { return (ushort)(source & 0xFFF); } } // PiP_PG_textST number 

        private ushort PiP_PG_textNumber { get { return (ushort)(source & 0xFFF); } } // PiP_PG_textST number 

        /// <summary>
        /// Always prints the three show/hide words in stream, audio, PiP order. It then appends the
        /// entity, stream, audio and PiP parts, each only when its flag bit is set. The
        /// CompilerOptions switches choose between a bare number and a number wrapped as PSR…rop.
        /// </summary>
        public override string ToString()
        {
            string outString = "SecondaryStream.";
            outString += (StreamStatus ? "show" : "hide");
            outString += ".with.";
            outString += (AudioStatus ? "show" : "hide");
            outString += ".and.";
            outString += (PiP_PG_text_Status ? "show" : "hide");

            if (ChangeEntity)
            {
                // Entity 15 prints as .entity.0F.
                outString += ".entity." + StreamEntity.ToString("X2");
            }

            if (StreamSelect)
            {
                outString += ".stream_number.";
                // The bare form uses the 8-bit StreamId and the PSR form uses the 12-bit
                // StreamNumber, so values above 255 print differently in the two modes.
                if (CompilerOptions.ShowStreamValue)
                {
                    outString += StreamId;
                }
                else
                {
                    outString += "PSR" + StreamNumber + "rop";
                }
            }

            if (AudioSelect)
            {
                outString += ".audio_number.";
                // Audio follows ShowSecondaryValue, the same switch as the PiP part, not
                // ShowStreamValue.
                if (CompilerOptions.ShowSecondaryValue)
                {
                    outString += AudioId;
                }
                else
                {
                    outString += "PSR" + AudioNumber + "rop";
                }
            }

            if (PiP_PG_text_Select)
            {
                // The show/hide word here comes from bit 13, which Compile sets only when
                // pip_pg_text_index was the name used.
                outString += ".pip_pg_text_index." + (ChangeAudioAndPiP_PG_text_Status ? "show" : "hide") + ".pip_number.";
                if (CompilerOptions.ShowSecondaryValue)
                {
                    outString += PiP_PG_textST;
                }
                else
                {
                    outString += "PSR" + PiP_PG_textNumber + "rop";
                }
            }

            return outString;
        }

        /// <summary>
        /// Builds operationCode, destination and source from named parameters. It returns
        /// false at the first error; a warning still lets it return true.
        /// </summary>
        public override bool Compile(StringToken command, List<StringToken> arguments, List<HDMVCompiler.CompileError> errors, Dictionary<string, int> labels)
        {
            Dictionary<string, MultyParamsParser.Value> outParams;
            // Only the listed parameter names are accepted. outParams maps each name found to its
            // text and position.
            MultyParamsParser.ParseParams(arguments, errors, out outParams, new string[]{ncSetSecondaryStreamParameters.StreamStatus, ncSetSecondaryStreamParameters.AudioStatus, ncSetSecondaryStreamParameters.PipPgTextStatus, ncSetSecondaryStreamParameters.StreamEntity, ncSetSecondaryStreamParameters.StreamId, ncSetSecondaryStreamParameters.AudioId, ncSetSecondaryStreamParameters.PipPgTextIndex, ncSetSecondaryStreamParameters.PipNumber});
            // The three status parameters are mandatory and are checked in this order. The first
            // missing one is reported at the command token and stops compilation.
            if (!outParams.ContainsKey(ncSetSecondaryStreamParameters.StreamStatus))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotContainParameter, ncSetSecondaryStreamParameters.StreamStatusName), command)));
                return false;
            }
            if (!outParams.ContainsKey(ncSetSecondaryStreamParameters.AudioStatus))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotContainParameter, ncSetSecondaryStreamParameters.AudioStatusName), command)));
                return false;
            }
            if (!outParams.ContainsKey(ncSetSecondaryStreamParameters.PipPgTextStatus))
            {
                errors.Add((new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceNotContainParameter, ncSetSecondaryStreamParameters.PipPgTextStatusName), command)));
                return false;
            }
            bool _stream_status;
            // Each status must match On or Off after upper-casing. Anything else is reported at
            // that parameter's own position.
            switch (outParams[ncSetSecondaryStreamParameters.StreamStatus].Text.ToUpper())
            {
                case ncSetSecondaryStreamParameters.On:
                    _stream_status = true;
                    break;
                case ncSetSecondaryStreamParameters.Off:
                    _stream_status = false;
                    break;
                default:
                    errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceOnlyOnOff, outParams[ncSetSecondaryStreamParameters.StreamStatus].Position));
                    return false;
            }
            bool _audio_status;
            switch (outParams[ncSetSecondaryStreamParameters.AudioStatus].Text.ToUpper())
            {
                case ncSetSecondaryStreamParameters.On:
                    _audio_status = true;
                    break;
                case ncSetSecondaryStreamParameters.Off:
                    _audio_status = false;
                    break;
                default:
                    errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceOnlyOnOff, outParams[ncSetSecondaryStreamParameters.AudioStatus].Position));
                    return false;
            }
            bool _pg_text_status;
            switch (outParams[ncSetSecondaryStreamParameters.PipPgTextStatus].Text.ToUpper())
            {
                case ncSetSecondaryStreamParameters.On:
                    _pg_text_status = true;
                    break;
                case ncSetSecondaryStreamParameters.Off:
                    _pg_text_status = false;
                    break;
                default:
                    errors.Add(new HDMVCompiler.CompileError(HDMVCompiler.CompileError.ceOnlyOnOff, outParams[ncSetSecondaryStreamParameters.PipPgTextStatus].Position));
                    return false;
            }
            // The remaining parameters are optional and each Given flag records presence. The out
            // flag from ParseRegisterOrValue later decides the operationCode bit and which range
            // limit applies.
            bool streamEntityGiven = outParams.ContainsKey(ncSetSecondaryStreamParameters.StreamEntity);
            bool _change_entity = false;
            UInt32 _entity = 0;
            bool streamIdGiven = outParams.ContainsKey(ncSetSecondaryStreamParameters.StreamId);
            bool _stream_select = false;
            UInt32 _stream = 0;
            bool audioIdGiven = outParams.ContainsKey(ncSetSecondaryStreamParameters.AudioId);
            bool _audio_select = false;
            UInt32 _audio = 0;
            // Either PiP name counts as given. When both are present, the pip_pg_text_index value
            // wins and pip_number is never parsed.
            bool pipGiven = (outParams.ContainsKey(ncSetSecondaryStreamParameters.PipPgTextIndex) || outParams.ContainsKey(ncSetSecondaryStreamParameters.PipNumber));
            bool pipIndexGiven = outParams.ContainsKey(ncSetSecondaryStreamParameters.PipPgTextIndex);
            bool _pg_text_select = false;
            UInt32 _pg_text_st = 0;
            if (streamEntityGiven && !MultyParamsParser.ParseRegisterOrValue(ncSetSecondaryStreamParameters.StreamEntity, ncSetSecondaryStreamParameters.StreamEntityName, out _change_entity, out _entity, outParams, errors))
            {
                return false;
            }
            if (streamIdGiven && !MultyParamsParser.ParseRegisterOrValue(ncSetSecondaryStreamParameters.StreamId, ncSetSecondaryStreamParameters.StreamIdName, out _stream_select, out _stream, outParams, errors))
            {
                return false;
            }
            if (audioIdGiven && !MultyParamsParser.ParseRegisterOrValue(ncSetSecondaryStreamParameters.AudioId, ncSetSecondaryStreamParameters.AudioIdName, out _audio_select, out _audio, outParams, errors))
            {
                return false;
            }
            if (pipGiven)
            {
                if (pipIndexGiven)
                {
                    if (!MultyParamsParser.ParseRegisterOrValue(ncSetSecondaryStreamParameters.PipPgTextIndex, ncSetSecondaryStreamParameters.PipName, out _pg_text_select, out _pg_text_st, outParams, errors))
                    {
                        return false;
                    }
                }
                else if (!MultyParamsParser.ParseRegisterOrValue(ncSetSecondaryStreamParameters.PipNumber, ncSetSecondaryStreamParameters.PipName, out _pg_text_select, out _pg_text_st, outParams, errors))
                {
                    return false;
                }
            }
            // Audio and PiP share one operationCode flag, bit 22, so when both are given their out
            // flags must match. The error is placed at whichever of the two parameters comes
            // later.
            if (audioIdGiven && pipGiven && _audio_select ^ _pg_text_select)
            {
                if (pipIndexGiven)
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceArgumentsMustBeOneType, ncSetSecondaryStreamParameters.AudioIdName, ncSetSecondaryStreamParameters.PipName), Math.Max(outParams[ncSetSecondaryStreamParameters.AudioId].Position, outParams[ncSetSecondaryStreamParameters.PipPgTextIndex].Position)));
                }
                else
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceArgumentsMustBeOneType, ncSetSecondaryStreamParameters.AudioIdName, ncSetSecondaryStreamParameters.PipName), Math.Max(outParams[ncSetSecondaryStreamParameters.AudioId].Position, outParams[ncSetSecondaryStreamParameters.PipNumber].Position)));
                }
                return false;
            }
            operationCode = GetCommandCode();
            // Bit 23 marks a stream value whose out flag is false, the same bit ncSetOutputMode
            // sets for a literal number.
            if (streamIdGiven && !_stream_select)
            {
                operationCode |= 0x800000;
            }
            // Bit 22 is set when either the audio or the PiP value has a false out flag; the check
            // above keeps them in agreement when both are present.
            if ((audioIdGiven && !_audio_select) || (pipGiven && !_pg_text_select))
            {
                operationCode |= 0x400000;
            }
            // Entity 15, for example, sets destination bit 23 and bits 16 to 19, giving
            // 0x008F0000.
            if (streamEntityGiven)
            {
                destination |= 0x800000;
                // Only a literal 0 or 15 passes silently. A set flag or any other value adds a
                // warning, but the value is still packed and Compile can still return true.
                if (_change_entity || (_entity != 0 && _entity != 15))
                {
                    HDMVCompiler.CompileError warning = new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceValueCanBeOnly, ncSetSecondaryStreamParameters.StreamEntityValues), outParams[ncSetSecondaryStreamParameters.StreamEntity].Position);
                    warning.Warning = true;
                    errors.Add(warning);
                }
                destination |= _entity << 16;
            }
            // The stream status bit is set whether or not a stream value is given.
            if (_stream_status)
            {
                destination |= 0x40000000;
            }
            if (streamIdGiven)
            {
                if (_stream_status)
                {
                    destination |= 0x40000000;
                }
                destination |= 0x80000000;
                // With a set out flag the stream value may reach 4095, otherwise the limit is 255.
                // Either way it lands in the low bits of destination.
                if (_stream_select)
                {
                    if (_stream > 4095)
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), outParams[ncSetSecondaryStreamParameters.StreamId].Position));
                        return false;
                    }
                    destination |= _stream;
                }
                else
                {
                    if (_stream > 255)
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 255), outParams[ncSetSecondaryStreamParameters.StreamId].Position));
                        return false;
                    }
                    destination |= _stream;
                }
            }
            // The audio status goes to bit 30 of source, independent of any audio value.
            if (_audio_status)
            {
                source |= 0x40000000;
            }
            if (audioIdGiven)
            {
                source |= 0x80000000;
                // Audio values have the same limits as the stream value but are shifted to bits 16
                // to 27; for example, 4095 becomes 0x0FFF0000.
                if (_audio_select)
                {
                    if (_audio > 4095)
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), outParams[ncSetSecondaryStreamParameters.AudioId].Position));
                        return false;
                    }
                    source |= _audio << 16;
                }
                else
                {
                    if (_audio > 255)
                    {
                        errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 255), outParams[ncSetSecondaryStreamParameters.AudioId].Position));
                        return false;
                    }
                    source |= _audio << 16;
                }
            }
            // The PiP status is bit 14 of source and is set even without a PiP value.
            if (_pg_text_status)
            {
                source |= 0x4000;
            }
            if (pipGiven)
            {
                if (pipIndexGiven)
                {
                    // Bit 13 is set before the range check. That check reads it back through
                    // ChangeAudioAndPiP_PG_text_Status to point the error at the parameter name
                    // actually used.
                    source |= 0x2000;
                }
                source |= 0x8000;
                // PiP values have one 4095 limit whether the out flag is set or not.
                if (_pg_text_st > 4095)
                {
                    errors.Add(new HDMVCompiler.CompileError(string.Format(HDMVCompiler.CompileError.ceBigValue, 4095), (ChangeAudioAndPiP_PG_text_Status ? outParams[ncSetSecondaryStreamParameters.PipPgTextIndex].Position : outParams[ncSetSecondaryStreamParameters.PipNumber].Position)));
                    return false;
                }
                source |= _pg_text_st;
            }
            return true;
        }
    }
}
