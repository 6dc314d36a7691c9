/*
 * Maps command codes to command names and back, and finds classes in the Muxer.BdcCompiler
 * namespace by reflection. The table of code and name pairs is loaded once, in the static
 * constructor, into a sorted code-to-name dictionary and a name-to-code dictionary, and every
 * lookup reads those two. Code lookups first clear the two flag bits, so the flagged and plain
 * forms of a command share one name. Unknown codes fall back to the HDMVCommand class.
 */
using System;
using System.Collections.Generic;

namespace Muxer.BdcCompiler
{
    static class HDMVCommandsAndCodes
    {
        /// <summary>
        /// One row of the table. The constructor takes the code before the name.
        /// </summary>
        struct CommandCode
        {
            internal string commandId;
            internal UInt32 codeValue;

            internal CommandCode(UInt32 codeValue, string commandId)
            {
                this.commandId = commandId;
                this.codeValue = codeValue;
            }
        }

        // Commands===================================================================
        static CommandCode[] commands = {
            new CommandCode(0x00000000, "Nop"),           
            new CommandCode(0x20010000, "GoToVM"),
            new CommandCode(0x00020000, "Jump"),
            new CommandCode(0x21000000, "JumpTitle"),
            new CommandCode(0x21010000, "JumpPlaylist"),
            new CommandCode(0x21020000, "JumpClip"),
            new CommandCode(0x21030000, "JumpMark"),
            new CommandCode(0x01040000, "SetButtonPageCommand"),
            new CommandCode(0x22000000, "EnableButton"),
            new CommandCode(0x42010000, "DisableButton"),
            new CommandCode(0x42020000, "SetStreamRegCommand"),
            new CommandCode(0x02030000, "SetAudioRegCommand"),
            new CommandCode(0x22040000, "SetSubtitleRegCommand"),
            new CommandCode(0x22050000, "SetAngleRegCommand"),
            new CommandCode(0x48000000, "SetEvilRegCommand"),
            new CommandCode(0x48000100, "SetTimerCommand"),
            new CommandCode(0x48000200, "SetSecondaryVideoRegCommand"),
            new CommandCode(0x48000300, "SetSecondaryAudioRegCommand"),
            new CommandCode(0x48000400, "SetSecondaryPGRegCommand"),
            new CommandCode(0x48000500, "SetPlayerStatusRegCommand"),
            new CommandCode(0x48000600, "SetPlayerCapabilityRegCommand"),
            new CommandCode(0x50000001, "SetGPRegCommand"),
            new CommandCode(0x50000002, "SetPresentationEngineStatusRegCommand"),
            new CommandCode(0x50000003, "SetStereopsisStatusRegCommand"),
            new CommandCode(0x50000004, "SetCountryCommand"),
            new CommandCode(0x50000005, "SetSinglePlaneStereopsisRegCommand"),
            new CommandCode(0x50000006, "SetOutputRegCommand"),
            new CommandCode(0x50000007, "SetToneMapRegCommand"),
            new CommandCode(0x50000008, "SetPSRRegCommand"),
            new CommandCode(0x50000009, "SetMenuOptionRegCommand"),
            new CommandCode(0x5000000A, "SetCountryListPSR1415Command"),
            new CommandCode(0x5000000B, "SetPresentationEngineStatusPSR1415Command"),
            new CommandCode(0x5000000C, "SetSystemRegCommand"),
            new CommandCode(0x5000000D, "RebootSystemRegCommand"),
            new CommandCode(0x5000000E, "IfSYEQ0xxCommand"),
            new CommandCode(0x5000000F, "IfSYEQii0xCommand"),
            new CommandCode(0x51000001, "IfSYEQ00iiCommand"),
            new CommandCode(0x51000002, "IfSYEQxx0yCommand"),
            new CommandCode(0x51000003, "IfSYEQ0x0yCommand"),
            new CommandCode(0x31000004, "IfSYEQxxxxCommand"),
            new CommandCode(0x31000005, "IfSYNE0xxCommand"),
            new CommandCode(0x51000006, "IfSYNEii0xCommand"),
            new CommandCode(0x11000007, "IfSYNE00iiCommand"),
            new CommandCode(0x11000008, "IfSYNExx0yCommand"),
            new CommandCode(0x11000009, "IfSYNE0x0yCommand"),
            new CommandCode(0x3100000A, "IfSYNExxxxCommand"),
            new CommandCode(0x5100000B, "IfSYLT0xxCommand")};

        /// <summary>
        /// Keyed by code with the flag bits cleared. A SortedDictionary enumerates the codes in
        /// ascending order.
        /// </summary>
        static SortedDictionary<uint, string> commandDictionary;
        static Dictionary<string, uint> codeDictionary;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every code and every name in the table must
        /// be unique. Otherwise the type fails to initialize and none of its members can be used.
        /// </summary>
        static HDMVCommandsAndCodes()
        {
            // Dictionary for commands
            commandDictionary = new SortedDictionary<uint, string>();
            foreach (CommandCode cc in commands)
            {
                commandDictionary.Add(cc.codeValue, cc.commandId);
            }
            // Dictionary for code
            codeDictionary = new Dictionary<string, uint>();
            foreach (CommandCode cc in commands)
            {
                codeDictionary.Add(cc.commandId, cc.codeValue);
            }
        }

        internal static string GetCommandID(uint value)
        {
            string ret = "";
            // 0xFF3FFFFF clears bits 22 and 23, so 0x00820000 and 0x00020000 both find "Jump". An
            // unknown code gives the empty string, which callers test for.
            if (!commandDictionary.TryGetValue(value & 0xFF3FFFFF, out ret)) return "";
            return ret;
        }

        static string CommandClassName(uint value)
        {
            string commandID;
            // An empty id means the code is not in the table, so the generic command class is
            // used.
            if ((commandID = GetCommandID(value)) == "") return "Muxer.BdcCompiler.HDMVCommand";
            return "Muxer.BdcCompiler." + commandID;
        }

        internal static Type GetCommandType(uint value)
        {
            Type type;
            // Type.GetType with a namespace-qualified name searches only the calling assembly and
            // the core library, and returns null when no class there has the command's name. A
            // listed command that lacks its own class therefore also ends up as HDMVCommand.
            if ((type = Type.GetType(CommandClassName(value))) == null) return Type.GetType("Muxer.BdcCompiler.HDMVCommand");
            return type;
        }

        // Codes======================================================================

        internal static uint GetCommandCode(string codeID)
        {
            uint value;
            // A name that is not in the table yields 0, the same value as Nop, so the result alone
            // cannot tell the two apart.
            if (!codeDictionary.TryGetValue(codeID, out value)) return 0x00000000;
            return value;
        }

        internal static Type GetCodeType(string codeID)
        {
            // Returns null when no class with that exact, case-sensitive name exists.
            return Type.GetType("Muxer.BdcCompiler." + codeID);
        }

        internal static byte GetCodeGroup(UInt32 value)
        {
            // Uses the same top-three-bit shift as CommandInfo.GetCodeGroup, so the result is 0 to
            // 7.
            return ((byte)(value >> 29));
        }

        /// <summary>
        /// Operands a command takes, from its name: none for Nop and the reboot, one for jumps and
        /// button switches, two for the set and compare commands.
        /// </summary>
        internal static int GetArgumentCount(uint code)
        {
            string id = GetCommandID(code);
            // An unknown code also counts as taking no operands.
            if (id == "" || id == "Nop" || id == "RebootSystemRegCommand") return 0;
            if (id.StartsWith("Jump") || id.StartsWith("GoTo") || id == "EnableButton" || id == "DisableButton") return 1;
            return 2;
        }

        /// <summary>
        /// The class of a command keyword (JUMP_TITLE is ncJumpTitle), or null when none exists.
        /// </summary>
        internal static Type GetKeyWordType(string keyWord)
        {
            // Underscores are removed and the lookup ignores case, so JUMP_TITLE becomes
            // ncJUMPTITLE and still finds ncJumpTitle. Because throwOnError is false, a missing
            // class returns null.
            return Type.GetType("Muxer.BdcCompiler.nc" + keyWord.Replace("_", ""), false, true);
        }

    }
}
