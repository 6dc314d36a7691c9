/*
 * Answers bit questions about 32-bit command codes: whether bit 23 or bit 22 is set, and which
 * group the top three bits give. CommandInfo works on a raw value, while CommandCodeInfo wraps
 * either a raw value or an HDMVCommand and asks HDMVCommandsAndCodes for the group and operand
 * count.
 */
using System;

namespace Muxer.BdcCompiler
{
    static class CommandInfo
    {
        internal static bool IfCommand(UInt32 commandCode)
        {
            return ((commandCode & 0x00800000) != 0);
        }

        internal static bool GotoLabel(UInt32 commandCode)
        {
            return ((commandCode & 0x00400000) != 0);
        }

        internal static byte GetCodeGroup(UInt32 commandCode)
        {
            // Shifting out the low 29 bits leaves 0 to 7, so 0x50000001 gives 2.
            return ((byte)(commandCode >> 29));
        }
    }

    class CommandCodeInfo
    {
        UInt32 value;
        HDMVCommand hdmvCommand;

        public UInt32 CommandCode
        {
            // A wrapped command takes priority over the raw value, so only one of the two fields
            // is ever read per instance.
            get { if (hdmvCommand != null) return hdmvCommand.GetOperationCode(); return value; }
        }

        internal CommandCodeInfo(UInt32 value)
        {
            this.value = value;
        }

        internal CommandCodeInfo(HDMVCommand hdmvCommand)
        {
            this.hdmvCommand = hdmvCommand;
        }

        internal bool IfCommand
        {
            get { return ((CommandCode & 0x00800000) != 0); }
        }

        internal bool GotoLabel
        {
            get { return ((CommandCode & 0x00400000) != 0); }
        }

        internal byte CodeGroup
        {
            get { return HDMVCommandsAndCodes.GetCodeGroup(CommandCode); }
        }

        internal int GetArgumentCount()
        {
            return HDMVCommandsAndCodes.GetArgumentCount(CommandCode);
        }
    }
}
