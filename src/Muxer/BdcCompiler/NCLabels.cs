using System;
using System.Collections.Generic;

namespace Muxer.BdcCompiler
{
    class NCLabels
    {
        SortedDictionary<uint, string> LocationIndexToLabelDictionary;
        Dictionary<string, uint> LabelToLocationIndex;

        public NCLabels()
        {
            LocationIndexToLabelDictionary = new SortedDictionary<uint, string>();
            LabelToLocationIndex = new Dictionary<string, uint>();
        }

        /// <summary>
        /// Collects every distinct branch destination of commands whose operation code is
        /// 0x20810000; each gets one label, numbered in first-seen order unless sortLabels reorders
        /// them first.
        /// </summary>
        public NCLabels(HDMVCommand[] c, bool sortLabels)
        {
            LocationIndexToLabelDictionary = new SortedDictionary<uint, string>();
            LabelToLocationIndex = new Dictionary<string, uint>();
            List<uint> jumptargets = new List<uint>();
            foreach (var item in c)
                if (item.GetOperationCode() == 0x20810000 && !jumptargets.Contains(item.GetDestination()))
                    jumptargets.Add(item.GetDestination());
            if (sortLabels) jumptargets.Sort();
            for (int i = 0; i < jumptargets.Count; i++)
            {
                // Example: destinations 7, 3, 7 give [7, 3]; unsorted, index 7 gets BDCompLabel0
                // and 3 gets BDCompLabel1; sorted, the reverse.
                string lbl = "BDCompLabel" + i;
                LocationIndexToLabelDictionary.Add(jumptargets[i], lbl);
                LabelToLocationIndex.Add(lbl, jumptargets[i]);
            }
        }

        public bool TryGetLabel(uint locationIndex, out string label)
        {
            return LocationIndexToLabelDictionary.TryGetValue(locationIndex, out label);
        }

        public bool TryGetLocationIndex(string label, out uint locationIndex)
        {
            return LabelToLocationIndex.TryGetValue(label, out locationIndex);
        }

        public string GetLabelForNavCommand(uint locationIndex)
        {
            // An index with no label yields an empty string, so callers can prepend the result
            // unconditionally.
            string retVal = "";
            if (TryGetLabel(locationIndex, out string label))
                retVal += label + ':';
            return retVal;
        }
    }
}
