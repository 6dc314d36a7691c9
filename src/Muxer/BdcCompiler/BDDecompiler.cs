using System;
using System.Collections.Generic;
using System.Text;

namespace Muxer.BdcCompiler
{
    class DecompileData
    {
        DecompileOptions options;
        public DecompileOptions Options { get => options; set => options = value; }

        NCLabels labels;
        public NCLabels Labels { get => labels; set => labels = value; }

        public DecompileData()
        {
            Options = new DecompileOptions();
            Labels = new NCLabels();
        }
    }
    public static class HDMVDecompiler
    {
        public static string Decompile(uint[] Codes, DecompileOptions Options)
        {
            // Every command takes exactly three words; an empty array passes this check and yields
            // an empty string.
            if (Codes.Length % 3 != 0)
                throw new Exception("Length not 3");

            DecompileData data = new DecompileData();
            data.Options = Options;

            List<HDMVCommand> cmd = new List<HDMVCommand>();

            for (int i = 0; i < Codes.Length / 3; i++)
            {
                cmd.Add(HDMVCommand.Create(Codes[3 * i], Codes[3 * i + 1], Codes[3 * i + 2], data));
            }

            HDMVCommand[] Commands = cmd.ToArray();

            // Labels need the whole list because a jump can point forward; otherwise the empty
            // default labels give no prefixes.
            if (Options.MakeLabels)
                data.Labels = new NCLabels(Commands, Options.SortLabels);

            StringBuilder Decompiled = new StringBuilder();
            for (int i = 0; i < Commands.Length; i++)
            {
                Decompiled.Append(data.Labels.GetLabelForNavCommand((uint)i) + Commands[i] + "\r\n");
            }
            return Decompiled.ToString().TrimEnd(new char[] { '\r', '\n', ' ' });
        }

        public static string Decompile(uint[] Codes)
        {
            return Decompile(Codes, new DecompileOptions());
        }
    }

}
