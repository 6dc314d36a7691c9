/*
 * Checks the disc information the user entered, lays the volume out on one or two layers, and
 * builds either the disc image volume or a volume of promised CMF files. Validate clears
 * ModelErrors, then runs ValidateDiscInfo and LayoutVolume in that order. Both builders call
 * Validate first and return null when an error-severity entry is found. BdmvBitrate holds the
 * chosen layer count: LayoutVolume may rewrite it, and BuildCmfVolume reads it back to decide
 * whether a second-layer file is added. AddAacsFile keeps each promised copy-protection file
 * paired with a mirror under AacsDuplicateDirectory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VirtualChild = global::ObmeLio.VirtualChild;
using VirtualDirectory = global::ObmeLio.VirtualDirectory;
using VirtualFile = global::ObmeLio.VirtualFile;
using VirtualGroup = global::ObmeLio.VirtualGroup;
using VirtualGroupChildren = global::ObmeLio.VirtualGroupChildren;
using VirtualMirrorFile = global::ObmeLio.VirtualMirrorFile;
using VirtualNode = global::ObmeLio.VirtualNode;
using VirtualPromiseFile = global::ObmeLio.VirtualPromiseFile;
using VirtualVolume = global::ObmeLio.VirtualVolume;
using ISourcePromiser = global::ObmeLio.ISourcePromiser;

namespace BriveVel
{
    internal partial class Model
    {
        private BlbObjects.BlbContent content;
        /// <summary>
        /// Each of these sixteen fields backs one DirectoryNN property, and the setters are
        /// private, so only Model code can replace them.
        /// </summary>
        private VirtualDirectory nD0NAqbYd0I;
        private VirtualDirectory vMnNAGWIyTq;
        private VirtualDirectory QlBNA0aKEFO;
        private VirtualDirectory dqmNAinfE8j;
        private VirtualDirectory RyENADsvVdH;
        private VirtualDirectory QB4NAblGbH3;
        private VirtualDirectory fbUNAwwCWtn;
        private VirtualDirectory uAKNAvO4ywE;
        private VirtualDirectory WuHNA74fBV2;
        private VirtualDirectory sxJNA40jIFG;
        private VirtualDirectory eeXNAcvABVP;
        private VirtualDirectory EdFNAj7DIVj;
        private VirtualDirectory AdDNAzyJfgh;
        private VirtualDirectory c7hNPJVJWg6;
        private VirtualDirectory pQxNPNWu8L6;
        private VirtualDirectory j5fNPZNiqJq;
        private VirtualDirectory aacsDirectory;
        private VirtualDirectory aacsDuplicateDirectory;

        internal BlbObjects.BlbContent Content
        {
            get { return content; }
            private set { content = value; }
        }

        internal VirtualDirectory Directory01
        {
            get { return nD0NAqbYd0I; }
            private set { nD0NAqbYd0I = value; }
        }

        internal VirtualDirectory Directory02
        {
            get { return vMnNAGWIyTq; }
            private set { vMnNAGWIyTq = value; }
        }

        internal VirtualDirectory Directory03
        {
            get { return QlBNA0aKEFO; }
            private set { QlBNA0aKEFO = value; }
        }

        internal VirtualDirectory Directory04
        {
            get { return dqmNAinfE8j; }
            private set { dqmNAinfE8j = value; }
        }

        internal VirtualDirectory Directory05
        {
            get { return RyENADsvVdH; }
            private set { RyENADsvVdH = value; }
        }

        internal VirtualDirectory Directory06
        {
            get { return QB4NAblGbH3; }
            private set { QB4NAblGbH3 = value; }
        }

        internal VirtualDirectory Directory07
        {
            get { return fbUNAwwCWtn; }
            private set { fbUNAwwCWtn = value; }
        }

        internal VirtualDirectory Directory08
        {
            get { return uAKNAvO4ywE; }
            private set { uAKNAvO4ywE = value; }
        }

        internal VirtualDirectory Directory09
        {
            get { return WuHNA74fBV2; }
            private set { WuHNA74fBV2 = value; }
        }

        internal VirtualDirectory Directory10
        {
            get { return sxJNA40jIFG; }
            private set { sxJNA40jIFG = value; }
        }

        internal VirtualDirectory Directory11
        {
            get { return eeXNAcvABVP; }
            private set { eeXNAcvABVP = value; }
        }

        internal VirtualDirectory Directory12
        {
            get { return EdFNAj7DIVj; }
            private set { EdFNAj7DIVj = value; }
        }

        internal VirtualDirectory Directory13
        {
            get { return AdDNAzyJfgh; }
            private set { AdDNAzyJfgh = value; }
        }

        internal VirtualDirectory Directory14
        {
            get { return c7hNPJVJWg6; }
            private set { c7hNPJVJWg6 = value; }
        }

        internal VirtualDirectory Directory15
        {
            get { return pQxNPNWu8L6; }
            private set { pQxNPNWu8L6 = value; }
        }

        internal VirtualDirectory Directory16
        {
            get { return j5fNPZNiqJq; }
            private set { j5fNPZNiqJq = value; }
        }

        /** Directory that holds the promised copy-protection files.
        */
        internal VirtualDirectory AacsDirectory
        {
            get { return aacsDirectory; }
            private set { aacsDirectory = value; }
        }

        /** Directory that holds the mirrors of the copy-protection files.
        */
        internal VirtualDirectory AacsDuplicateDirectory
        {
            get { return aacsDuplicateDirectory; }
            private set { aacsDuplicateDirectory = value; }
        }

        private void ValidateDiscInfo()
        {
            string label = LabelText.Trim();
            if (string.IsNullOrEmpty(label))
            {
                // An empty or all-blank label is reported here, and the character check below is
                // skipped.
                ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113132), null, null, null));
            }
            else if (label.Trim(StringTable.Get(113166).ToCharArray()) != "")
            {
                // Trimming every character of the allowed set from both ends leaves an empty
                // string only when the label is made solely of those characters, so anything left
                // over means the label holds a character outside the set.
                ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113298), null, null, null));
            }
            // The trimmed label is written to the volume name even when it was just reported as
            // invalid.
            if (label != Vv.Name)
            {
                Vv.Name = label;
            }

            string title = DiscMasterNumber.Trim();
            string provider = DiscSerialNumber.Trim();
            // Each text field is trimmed and written back only when trimming changed it, so
            // unchanged values are not reassigned.
            if (provider != DiscSerialNumber)
            {
                DiscSerialNumber = provider;
            }
            if (title != DiscMasterNumber)
            {
                DiscMasterNumber = title;
            }

            string isan = FocusVideoSourceSha1.Trim();
            // CheckIsan treats an empty value as valid, so an ISAN is optional unless a URL is
            // given below.
            switch (CheckIsan(isan))
            {
                case ISANResult.InvalidCharacter:
                    ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113332), null, null, null));
                    break;
                case ISANResult.InvalidCheckDigit:
                    ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113366), null, null, null));
                    break;
            }
            if (isan != FocusVideoSourceSha1)
            {
                FocusVideoSourceSha1 = isan;
            }

            // A URL is optional; when present it must parse as an absolute URI and an ISAN must
            // also be set, and each failure is reported separately.
            string url = VideoSourceDescriptionText.Trim();
            if (url != "")
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113400), null, null, null));
                }
                if (isan == "")
                {
                    ModelErrors.Add(new ReportableError(ReportableError.Severity.Error, StringTable.Get(113434), null, null, null));
                }
            }
            if (url != VideoSourceDescriptionText)
            {
                VideoSourceDescriptionText = url;
            }

            // Any region restriction other than All is reported as a warning rather than an error.
            if (AllowedRegions != BDRegions.All)
            {
                ModelErrors.Add(new ReportableError(ReportableError.Severity.Warning, StringTable.Get(113468), null, null, null));
            }
        }

        /// <summary>
        /// Keeps the first occurrence and its position; later duplicates are ignored.
        /// </summary>
        // A disc with a stream that only a UHD player decodes is packaged as UHD.
        internal bool IsUhd
        {
            // Read from Content on each access; BuildCmfVolume uses it to choose the folder name
            // and the final descriptor promiser.
            get { return Content.LibD1D3MessageFileNotDecoded; }
        }

        // The package folder is named after the volume.
        internal string OutputFolderPrefix
        {
            // Uses LabelText as typed, not the trimmed label, so "MYDISC" gives "MYDISC_".
            get { return LabelText + "_"; }
        }

        // Packages are laid out as for a documents folder, not the user's own.
        internal bool UsesMyDocumentsLayout
        {
            get { return false; }
        }

        // A source without an AACS folder gets no copy-protection files.
        internal bool NoAacs
        {
            // Only direct children of the source root are checked, the name match ignores case,
            // and the child must be a SourceDirectory, so a file named AACS does not count; the
            // value is recomputed on every access.
            get { return !Source.GetRoot().UDFChildren.Any(node => node is global::ObmeLio.SourceDirectory && string.Equals(node.Name, "AACS", StringComparison.OrdinalIgnoreCase)); }
        }

        /**
         * Checks the disc information and lays the volume out; what either finds goes to the
         * model's error lists.
         */
        private void Validate()
        {
            // Clearing first stops errors from an earlier run from being counted again by
            // ErrorFound.
            ModelErrors.Clear();
            ValidateDiscInfo();
            LayoutVolume();
        }

        /// <summary>
        /// Contains scans the collection linearly, so insertion order is kept and a node already
        /// present is not added again.
        /// </summary>
        private void AddUnique(VirtualNode node, Collection<VirtualNode> nodes)
        {
            if (nodes.Contains(node))
            {
                return;
            }
            nodes.Add(node);
        }

        private void AddFiles(VirtualDirectory directory, Collection<VirtualNode> nodes)
        {
            IEnumerable<VirtualChild> children = directory.Children;
            // Children are visited in name order using the default string comparison; only
            // VirtualFile entries are added and subdirectories are not searched.
            foreach (VirtualChild child in children.OrderBy(item => item.Name))
            {
                if (child is VirtualFile)
                {
                    AddUnique(child, nodes);
                }
            }
        }

        /**
         * Lays the volume out on a single layer.
         */
        private void LayoutSingleLayer()
        {
            DiscErrors.Clear();
            // The file system volume is set up and its tree verified before any layout pass, and
            // errors are taken from Vv only after Prepare has run.
            setupFilesystemUDFROVirtualVolume();
            verifyTree(Vv.RootDirectory);
            buildTitleVolume(Strategy.Exact);
            Vv.Prepare();
            AddClientErrors(Vv.ReportableErrors);
        }

        /**
         * Lays the volume out on two layers.
         */
        private void LayoutDualLayer()
        {
            DiscErrors.Clear();
            setupFilesystemUDFROVirtualVolume();
            verifyTree(Vv.RootDirectory);
            // Three build passes run, each followed by Prepare: Minimal, then Maximal, then Exact.
            // The reportable errors are read once, after the last pass.
            buildTitleVolume(Strategy.Minimal);
            Vv.Prepare();
            buildTitleVolume(Strategy.Maximal);
            Vv.Prepare();
            buildTitleVolume(Strategy.Exact);
            Vv.Prepare();
            AddClientErrors(Vv.ReportableErrors);
        }

        /**
         * Chooses the layer count; without a fixed count a second layer is used only when one layer overflows.
         */
        private void LayoutVolume()
        {
            // A value above 1 forces two layers and exactly 1 forces one layer. For 0, one layer
            // is tried first; for example, if that layout reports LayerCapacityExceeded, the value
            // becomes 2 and the dual-layer layout runs instead.
            if (BdmvBitrate > 1u)
            {
                Vv.LayerCount = 2u;
                LayoutDualLayer();
                return;
            }
            if (BdmvBitrate == 1u)
            {
                Vv.LayerCount = 1u;
                LayoutSingleLayer();
                return;
            }
            // The chosen count is stored back, so later layouts and BuildCmfVolume see 1 or 2
            // rather than 0.
            BdmvBitrate = 1u;
            Vv.LayerCount = 1u;
            LayoutSingleLayer();
            if (Vv.ReportableErrors.Any(error => error.Message == global::ObmeLio.IxterenSR.LayerCapacityExceeded))
            {
                BdmvBitrate = 2u;
                Vv.LayerCount = 2u;
                LayoutDualLayer();
            }
        }

        internal VirtualVolume BuildDiscVolume()
        {
            Validate();
            if (ErrorFound(ReportableError.Severity.Error))
            {
                return null;
            }
            // The opaque flags below are set on the volume returned by Clone, not on Vv.
            VirtualVolume volume = Vv.Clone();
            if (!NoAacs)
            {
                // The copy-protection directories are looked up by path in the returned volume
                // instead of using AacsDirectory and AacsDuplicateDirectory directly.
                VirtualDirectory aacs = volume.GetDirectoryByPath(AacsDirectory.Path);
                VirtualDirectory aacsDuplicate = volume.GetDirectoryByPath(AacsDuplicateDirectory.Path);
                if (aacs == null || aacsDuplicate == null)
                {
                    // When the source has an AACS folder, both directories must exist in the
                    // returned volume, or building stops with an exception.
                    throw new Exception(StringTable.Get(113502));
                }
                aacs.Opaque = true;
                aacsDuplicate.Opaque = true;
            }
            return volume;
        }

        internal VirtualVolume BuildCmfVolume()
        {
            Validate();
            if (ErrorFound(ReportableError.Severity.Error))
            {
                return null;
            }
            VirtualVolume discVolume = Vv.Clone();
            // The promised files go into a fresh ISO volume, while the cloned disc volume is
            // passed only to the UD promiser.
            VirtualVolume cmfVolume = VirtualVolume.FromIso(true);
            string folderName = IsUhd ? StringTable.Get(113596) : StringTable.Get(2994);
            // The volume name joins the disc volume name, a separator text and the folder name
            // chosen by IsUhd.
            cmfVolume.Name = (discVolume.Name + StringTable.Get(3008) + folderName);
            VirtualDirectory folder = VirtualDirectory.CreateChild(folderName, cmfVolume.RootDirectory);
            VirtualGroupChildren files = cmfVolume.RootGroup.Children;
            files.Add((VirtualNode)BdcmfPicPromiser.Create(this, folder));
            files.Add((VirtualNode)BdcmfPacL0Promiser.Create(this, folder));
            // The second-layer file is added only when LayoutVolume settled on two layers.
            if (BdmvBitrate > 1u)
            {
                files.Add((VirtualNode)BdcmfPacL1Promiser.Create(this, folder));
            }
            files.Add((VirtualNode)BdcmfUcdPromiser.Create(this, folder));
            files.Add((VirtualNode)BdcmfUdPromiser.Create(this, folder, discVolume));
            if (!NoAacs)
            {
                // The FAI file depends on the source having an AACS folder, matching NoAacs.
                files.Add((VirtualNode)BdcmfFaiPromiser.Create(this, folder));
            }
            if (IsUhd)
            {
                // The descriptor promiser is added after the files above and receives the same
                // files collection.
                files.Add((VirtualNode)BdcmfUhdcmfPromiser.Create(this, folder, files));
            }
            else
            {
                files.Add((VirtualNode)BdcmfBdcmfPromiser.Create(this, folder, files));
            }
            // Every version except V102 gets a SHA entry, and it is added last.
            if (Version != BdcmfVersion.V102)
            {
                files.Add((VirtualNode)BdcmfShaPromiser.Create(this, folder));
            }
            cmfVolume.Prepare();
            return cmfVolume;
        }

        /**
         * Computes the ISAN check character over the first count characters.
         */
        private string ComputeCheckCharacter(string digits, int count)
        {
            // This follows the ISO/IEC 7064 MOD 37,36 hybrid scheme. The running value stays in
            // 1..36 between characters: one hex value (at most 15) is added, one subtraction of 36
            // brings it back into range, 0 becomes 36, then the value is doubled and reduced
            // modulo 37.
            int sum = 36;
            for (int index = 0; index < count; index++)
            {
                char digit = digits[index];
                if (digit >= 'A' && digit <= 'F')
                {
                    sum += digit - 'A' + 10;
                }
                else if (digit >= 'a' && digit <= 'f')
                {
                    sum += digit - 'a' + 10;
                }
                else
                {
                    // Callers pass only validated hex blocks, so this branch sees '0' to '9' and
                    // adds 0 to 9.
                    sum += digit - '0';
                }
                if (sum >= 36)
                {
                    sum -= 36;
                }
                if (sum == 0)
                {
                    sum = 36;
                }
                sum *= 2;
                if (sum >= 37)
                {
                    sum -= 37;
                }
            }
            // The running value is in 1..36, so the index is 0 for 1 and 37 - sum otherwise, which
            // gives 0..35. For example, digits "1" with count 1 give 36+1=37, which reduces to 1,
            // doubles to 2, and yields index 35.
            if (sum == 1)
            {
                sum = 0;
            }
            else
            {
                sum = 37 - sum;
            }
            return StringTable.Get(113612).Substring(sum, 1);
        }

        private bool IsHexCharacter(string text)
        {
            if (text.Length != 1)
            {
                return false;
            }
            // Despite the hex test, any single ASCII letter or digit is accepted, because a check
            // character may be any of 36 symbols.
            return IsHexDigit(text[0])
                || (text[0] >= 'G' && text[0] <= 'Z')
                || (text[0] >= 'g' && text[0] <= 'z');
        }

        private bool IsHexBlock(string text)
        {
            // A block must be exactly four hex digits, and upper and lower case are both allowed.
            if (text.Length != 4)
            {
                return false;
            }
            foreach (char digit in text)
            {
                if (!IsHexDigit(digit))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsHexDigit(char digit)
        {
            return (digit >= 'a' && digit <= 'f')
                || (digit >= 'A' && digit <= 'F')
                || (digit >= '0' && digit <= '9');
        }

        private ISANResult CheckIsan(string isan)
        {
            if (string.IsNullOrEmpty(isan))
            {
                return ISANResult.Valid;
            }
            // Split keeps empty entries, so doubled or trailing dashes give empty parts that fail
            // the block checks. Five parts form the root (four blocks and a check); eight parts
            // add two version blocks and a second check.
            string[] parts = isan.Split(new char[] { '-' });
            if (parts.Length != 5 && parts.Length != 8)
            {
                return ISANResult.InvalidCharacter;
            }
            for (int index = 0; index < 4; index++)
            {
                if (!IsHexBlock(parts[index]))
                {
                    return ISANResult.InvalidCharacter;
                }
            }
            if (!IsHexCharacter(parts[4]))
            {
                return ISANResult.InvalidCharacter;
            }
            // The root check covers the 16 root digits. With a version, the second check covers
            // all 24 digits, root included.
            string digits = parts[0] + parts[1] + parts[2] + parts[3];
            string rootCheck = parts[4];
            string versionCheck = "";
            if (parts.Length == 8)
            {
                if (!IsHexBlock(parts[5]))
                {
                    return ISANResult.InvalidCharacter;
                }
                if (!IsHexBlock(parts[6]))
                {
                    return ISANResult.InvalidCharacter;
                }
                if (!IsHexCharacter(parts[7]))
                {
                    return ISANResult.InvalidCharacter;
                }
                digits = digits + parts[5] + parts[6];
                versionCheck = parts[7];
            }
            string expectedRootCheck = ComputeCheckCharacter(digits, 16);
            string expectedVersionCheck = parts.Length == 8 ? ComputeCheckCharacter(digits, 24) : "";
            // Check characters are compared as strings, so their case must match the computed
            // character. Lowercase hex digits in the blocks still validate, because
            // ComputeCheckCharacter maps them to the same values.
            if (expectedRootCheck != rootCheck || expectedVersionCheck != versionCheck)
            {
                return ISANResult.InvalidCheckDigit;
            }
            return ISANResult.Valid;
        }

        /**
         * Places a promised file in the copy-protection directory and its mirror in the duplicate directory.
         */
        private void AddAacsFile(string name, ISourcePromiser promiser, AacsPromiser.Group promiseGroup, AacsPromiser.Group mirrorGroup)
        {
            VirtualDirectory aacsDirectory = AacsDirectory;
            VirtualDirectory duplicateDirectory = AacsDuplicateDirectory;
            // The parent groups that receive new promise and mirror nodes are resolved from Vv for
            // the given group kinds.
            VirtualGroup promiseFiles = AacsPromiser.GetAacsParentGroup(promiseGroup, Vv);
            VirtualGroup mirrorFiles = AacsPromiser.GetAacsParentGroup(mirrorGroup, Vv);

            VirtualChild existing = aacsDirectory.FindChild(name);
            VirtualPromiseFile promiseFile = existing as VirtualPromiseFile;
            // A child with this name that is not a promise file cannot be replaced, so the call
            // fails with an ArgumentException.
            if (existing != null && promiseFile == null)
            {
                throw new ArgumentException(StringTable.Get(113688));
            }
            if (promiseFile != null)
            {
                // An existing promise file is retargeted rather than recreated, so repeating the
                // call for the same name adds no second node.
                promiseFile.target = promiser;
            }
            else
            {
                promiseFile = VirtualPromiseFile.CreateIn(name, aacsDirectory, promiser);
                promiseFiles.Children.Add((VirtualNode)promiseFile);
            }

            VirtualChild existingMirror = duplicateDirectory.FindChild(name);
            VirtualMirrorFile mirrorFile = existingMirror as VirtualMirrorFile;
            if (existingMirror != null && mirrorFile == null)
            {
                // As with the promise side, a same-named child that is not a mirror causes an
                // ArgumentException.
                throw new ArgumentException(StringTable.Get(113756));
            }
            if (mirrorFile != null)
            {
                // An existing mirror is pointed at the current promise file, which may be newly
                // created or retargeted.
                mirrorFile.target = promiseFile;
                return;
            }
            // A new mirror takes its name from the promise file and is placed in the duplicate
            // directory.
            mirrorFile = VirtualMirrorFile.CreateIn(promiseFile, promiseFile.Name, duplicateDirectory);
            mirrorFiles.Children.Add((VirtualNode)mirrorFile);
        }

        private string GetDescription()
        {
            return StringTable.Get(113822);
        }
    }
}
