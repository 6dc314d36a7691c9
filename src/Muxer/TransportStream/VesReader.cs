/*
 * Loads a text file of key = value lines into a sorted dictionary once, in the constructor, and
 * answers lookups by key after that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class VesReader
    {
        private string fileName;
        private SortedDictionary<string, string> keyValues;

        public string FileName { get => fileName; }

        public VesReader(string fileName)
        {
            keyValues = new SortedDictionary<string, string>();
            this.fileName = fileName;
            Regex sortRegex = new Regex(@"(\w+)\s*=\s*(.*)");
            string[] lines = File.ReadAllLines(fileName);
            // Starting at index 1 skips the first line. Blank lines are skipped too.
            for (int lineIndex = 1; lineIndex < lines.Length; lineIndex++)
            {
                if (lines[lineIndex] == "") continue;
                try
                {
                    Match match = sortRegex.Match(lines[lineIndex]);
                    // A line the pattern cannot match, or a key already seen, throws here and is
                    // reported with its 1-based line number. The line "Width = 1920" stores the
                    // key Width with the value 1920.
                    keyValues.Add(match.Result("$1"), match.Result("$2"));
                }
                catch
                {
                    throw new MuiException(string.Format(@"Error on, <{0}>, at line {1}.", fileName, lineIndex + 1));
                }
            }
        }

        public string GetValue(string name)
        {
            try
            {
                return keyValues[name];
            }
            catch
            {
                // A missing name surfaces as an Exception that carries neither a message nor the
                // name.
                throw new Exception();
            }
        }
    }
}
