/*
 * Reads an XUI text index one unit at a time, within a chosen range of units. The constructor
 * opens the file, takes the format number from the first line, and skips ahead to the start line
 * of unit startUnit, which it keeps in readAheadString. GetNextXuiItem hands that line out first,
 * then parses one line per call until it reaches the start line after endUnit, where it returns an
 * eof item. Lines are parsed with a pattern that depends on muiType, so muiType must be set before
 * any parsing happens.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Muxer.Utils;

namespace Muxer.TransportStream
{
    public class XuiReader
    {
        private StreamReader reader;
        private int muiType;
        private string fileName;
        /// <summary>
        /// Counts only the lines read after the first start-unit line, and supplies the line number
        /// in parse errors.
        /// </summary>
        int recordCount;
        int unitsToRead;
        /// <summary>
        /// Holds one pushed-back line that GetNextXuiItem returns before it reads the file again.
        /// An empty string means there is none.
        /// </summary>
        string readAheadString;
        XuiItem xuiItem;
        public int MuiType { get => muiType; }
        public XuiItem XuiItem { get => xuiItem; set => xuiItem = value; }

        public XuiReader(string fileName, int startUnit, int endUnit)
        {
            // 2: Check for MUI
            this.readAheadString = "";
            this.fileName = fileName;
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BufferedStream bs = new BufferedStream(fs, 65536);
            this.reader = new StreamReader(bs);
            string line;
            line = reader.ReadLine();
            if (line == null)
                throw new MuiException(string.Format(@"Error no line in MUI file, <{0}>, at line {1}.", fileName, 1));
            try // get the MUI number
            {
                Regex re = new Regex(@"(\d{3}).*");
                string muiTypeStr = re.Match(line).Result("$1");
                // The format is the last digit of the first run of three digits on the line. A
                // first line holding 103 gives 3, and a line without three digits is reported as a
                // MUI error.
                muiType = Convert.ToInt32(muiTypeStr.Substring(muiTypeStr.Length-1, 1));
            }
            catch { 
                throw new MuiException(string.Format(@"Error no MUI, <{0}>, at line {1}.", fileName, 1));
            }
            Regex regex = new Regex(StartOfUnitItem());
            do
            {
                line = reader.ReadLine();
            }
            while (!regex.IsMatch(line));
            xuiItem = ParseXuiLine(line);
            // startUnit counts down once per start-unit line, and the loop below stops once it
            // falls below zero. With startUnit 0 the first start line already ends the skipping.
            // Computed before the first decrement, so the range is endUnit - startUnit + 1 with
            // the original values.
            unitsToRead = endUnit - startUnit + 1;
            if (xuiItem.IsStartUnit) startUnit--;
            readAheadString = line;
            recordCount = 0;
            // With startUnit 2 and endUnit 4, unitsToRead is 3, and the first start line drops
            // startUnit to 1. Two more start lines take it to -1, so readAheadString holds the
            // start of unit 2. GetNextXuiItem then returns units 2, 3 and 4.
            while (startUnit >= 0)
            {
                line = reader.ReadLine();
                recordCount++;
                if (line == null)
                    throw new MuiException("Error no more lines.");
                xuiItem = ParseXuiLine(line);
                if (xuiItem.IsStartUnit) startUnit--;
                readAheadString = line; // the last one kept is a start unit line
            }
        }

        string StartOfUnitItem()
        {
            if (muiType == 3) // muiType == 3 new format====================================
                return @"(\d{2,3} \{ *\d+\} *\d+ +(f|v|a).*)";
            return @"(\d{3}  +\d+ +(f|v|a))";
        }

        XuiItem ParseXuiLine(string line)
        {
            XuiItem xuiItem = new XuiItem();
            // Fields are read from this pattern by group number, so changing StartOfUnitItem means
            // changing these indexes as well.
            Regex regex = new Regex(StartOfUnitItem());
            Match match = regex.Match(line);
            xuiItem.type = (XuiItemType)Convert.ToInt16(match.Result("$1"));
            xuiItem.size = Convert.ToUInt32(match.Result("$3"));
            xuiItem.DTS = Convert.ToInt64(match.Result("$4"));
            xuiItem.PTS = Convert.ToInt64(match.Result("$5"));
            xuiItem.offset = Convert.ToInt64(match.Result("$6"));
            if (muiType == 3)
            {
                // Each flag is set when its field is anything other than the text 0.
                xuiItem.end =       match.Result("$7") != "0";
                xuiItem.closedGOP = match.Result("$8") != "0";
                xuiItem.beginGOP =  match.Result("$9") != "0";
            }
            return xuiItem;
        }

        public XuiItem GetNextXuiItem()
        {
            XuiItem xuiItem = new XuiItem();
            xuiItem.type = XuiItemType.eof;
            if (unitsToRead < 0)
            {
                this.xuiItem = xuiItem;
                return xuiItem;
            }
            string line;
            if (readAheadString != "")
            {
                line = readAheadString;
                readAheadString = "";
            }
            else
            {
                line = reader.ReadLine();
                recordCount++;
            }
            // Null marks the end of the file. Unlike the eof case, this leaves this.xuiItem
            // holding the previous item.
            if (line == null) return null;
            try
            {
                xuiItem = ParseXuiLine(line);
                if (xuiItem.IsStartUnit)
                {
                    unitsToRead--;
                    // The start line of the first unit past the range is consumed and reported as
                    // eof, and every later call returns eof at once.
                    if (unitsToRead < 0)
                    {
                        xuiItem.type = XuiItemType.eof;
                        return xuiItem;
                    }
                }
            }
            catch
            {
                throw new XuiException(string.Format(@"Invalid XUI field, <{0}>, at line {1}.", fileName, recordCount + 1));
            }
            this.xuiItem = xuiItem;
            return xuiItem;
        }
    }

}
