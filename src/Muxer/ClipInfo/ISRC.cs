/*
 * Holds a four-part recording code and writes it as one twelve-position field. Mux writes the four
 * strings one after another, or twelve zero bytes when any part is blank. The setters check only
 * length, so each part is either empty or exactly 2, 3, 2 or 5 characters long. A full record is
 * therefore 2+3+2+5 = 12 characters, the same count as the zero fill.
 */
using Muxer.ObjectEditorAttributes;
using Muxer.Utils;
using System;
using System.ComponentModel;

namespace Muxer.ClipInfo
{
    [TypeConverter(typeof(PropertySorter))]
    public class ISRC : FilterablePropertyBase, IMuxer
    {
        string _country_code = "";
        string _copyright_holder = "";
        string _recording_year = "";
        string _recording_number = "";

        /// <summary>
        /// True when any one of the four parts is empty, not only when all are. For example, a code
        /// with only country_code set still counts as empty and is written as zeros.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return country_code == "" || copyright_holder == ""
                    || recording_year == "" || recording_number == "";
            }
        }

        [PropertyOrder(10)]
        public string country_code
        {
            get
            {
                return _country_code;
            }

            set
            {
                // Only the length in characters is checked, not the content, so any two characters
                // pass.
                if (value.Length != 0 && value.Length != 2)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(country_code), @"string must be empty or in ""XX"" format");
                };
                _country_code = value;
            }
        }

        [PropertyOrder(20)]
        public string copyright_holder
        {
            get
            {
                return _copyright_holder;
            }

            set
            {
                if (value.Length != 0 && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(copyright_holder), @"string must be empty or in ""ZZZ"" format");
                };
                _copyright_holder = value;
            }
        }

        [PropertyOrder(30)]
        public string recording_year
        {
            get
            {
                return _recording_year;
            }

            set
            {
                if (value.Length != 0 && value.Length != 2)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(recording_year), @"string must be empty or in ""XX"" format");
                };
                _recording_year = value;
            }
        }

        [PropertyOrder(40)]
        public string recording_number
        {
            get
            {
                return _recording_number;
            }

            set
            {
                if (value.Length != 0 && value.Length != 5)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(recording_number), @"string must be empty or in ""XXXXX"" format");
                };
                _recording_number = value;
            }
        }

        /// <summary>
        /// Because IsEmpty rejects any blank part, the else branch runs only with all four parts at
        /// full length. That gives 12 characters, matching the 12-byte zero fill in the first
        /// branch.
        /// </summary>
        public void Mux(MyBitWriter bw)
        {
            if (IsEmpty)
            {
                bw.FillByByte(0, 12);
            }
            else
            {
                bw.WriteASCIIString(country_code);
                bw.WriteASCIIString(copyright_holder);
                bw.WriteASCIIString(recording_year);
                bw.WriteASCIIString(recording_number);
            }
        }
    }
}
