namespace BlbObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using BriveVel;
    using TelleRia;
    using ObmeLio;

    /// <summary>
    /// This is the main class for a decoded BD-ROM content tree.
    /// </summary>
    internal class BlbContent
    {
        /// <summary>
        /// Both editable dictionaries are wrapped once here; the read-only views stay live, so
        /// entries added during Decode show through ClipInfoFiles and PlaylistFiles without
        /// rebuilding them.
        /// </summary>
        private BlbContent()
        {
            this.ClipInfoFilesEditable = new Dictionary<int, BlbClipInfoFile>();
            this.ClipInfoFiles = new ReadOnlyDictionary<int, BlbClipInfoFile>(this.ClipInfoFilesEditable);
            this.PlaylistFilesEditable = new Dictionary<int, BlbPlaylistFile>();
            this.PlaylistFiles = new ReadOnlyDictionary<int, BlbPlaylistFile>(this.PlaylistFilesEditable);
        }

        /// <summary>
        /// Gets the object for the "index.bdmv" file in this instance.
        /// </summary>
        internal BlbIndexFile IndexFile
        {
            get; private set;
        }

        /// <summary>
        /// Gets the object for the "MovieObject.bdmv" file in this instance.
        /// </summary>
        internal BlbMovieObjectFile MovieObjectFile
        {
            get; private set;
        }

        private Dictionary<int, BlbClipInfoFile> ClipInfoFilesEditable
        {
            get; set;
        }

        /// <summary>
        /// Gets the collection of decoded clip information files indexed by the clip ID.
        /// </summary>
        internal ReadOnlyDictionary<int, BlbClipInfoFile> ClipInfoFiles
        {
            get; private set;
        }

        private Dictionary<int, BlbPlaylistFile> PlaylistFilesEditable
        {
            get; set;
        }

        /// <summary>
        /// Gets the collection of decoded playlist files indexed by the playlist ID.
        /// </summary>
        internal ReadOnlyDictionary<int, BlbPlaylistFile> PlaylistFiles
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether any decoded file within this class has a '.libd1d3' message
        /// file that was not decoded.
        /// </summary>
        internal bool LibD1D3MessageFileNotDecoded
        {
            // Stops at the first clip information or playlist file that reports an undecoded
            // '.libd1d3' message file; false when both collections are empty.
            get
            {
                // check clip information and playlist files
                foreach (KeyValuePair<int, BlbClipInfoFile> kvp in this.ClipInfoFiles)
                {
                    if (kvp.Value.LibD1D3MessageFileNotDecoded_Get())
                    {
                        return true;
                    }
                }

                foreach (KeyValuePair<int, BlbPlaylistFile> kvp in this.PlaylistFiles)
                {
                    if (kvp.Value.LibD1D3MessageFileNotDecoded_Get())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any decoded file within this class has a UHD message file that
        /// was not decoded.
        /// </summary>
        internal bool UhdMessageFileNotDecoded
        {
            // Same scan as the '.libd1d3' check, but for UHD message files; false when no clip
            // information or playlist files were decoded.
            get
            {
                // check clip information and playlist files
                foreach (KeyValuePair<int, BlbClipInfoFile> kvp in this.ClipInfoFiles)
                {
                    if (kvp.Value.UhdMessageFileNotDecoded_Get())
                    {
                        return true;
                    }
                }

                foreach (KeyValuePair<int, BlbPlaylistFile> kvp in this.PlaylistFiles)
                {
                    if (kvp.Value.UhdMessageFileNotDecoded_Get())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Decode this instance using the specified source root directory.
        /// </summary>
        /// <param name="sourceRootDirectory">
        /// The source root directory of the content.
        /// </param>
        /// <param name="anyHashSha1">
        /// The hash to calculate for all input directory files.
        /// </param>
        /// <returns>
        /// An instance of this class with all possible values decoded from source files.
        /// </returns>
        internal static BlbContent Decode(SourceVolume sourceRootDirectory, HashSHA1 anyHashSha1)
        {
            // The order of the hash updates below is part of the fingerprint: index, movie
            // objects, then playlists, then each clip information file followed by its stream
            // file. Reordering them changes the resulting hash.
            BlbContent ret = new BlbContent();

            // decode the BDMV root files
            SourceFile indexSourceFile = GetRequiredMandatoryBdmvDirectoryFileSingle(
                "index.bdmv", "BDMV", sourceRootDirectory);
            // The file is hashed before it is decoded, so the hash holds its bytes even if
            // decoding then throws.
            HashAddSourceFile(indexSourceFile, anyHashSha1);

            BlbIndexFile indexFile = BlbIndexFile.Read(indexSourceFile);
            ret.IndexFile = indexFile;
            SourceFile movieObjectSourceFile = GetRequiredMandatoryBdmvDirectoryFileSingle(
                "MovieObject.bdmv", "BDMV", sourceRootDirectory);
            HashAddSourceFile(movieObjectSourceFile, anyHashSha1);

            BlbMovieObjectFile movieObjectFile = BlbMovieObjectFile.Read(movieObjectSourceFile);
            IReadOnlyCollection<BlbMovieObject> movieObjectCollection =
                movieObjectFile.GetObjects();
            ret.MovieObjectFile = movieObjectFile;

            // fill in title information
            #region FillInTitleInformation
            BlbTitle firstPlayback = indexFile.GetFirstPlay();

            // A null-object title has no movie object to link and is left unchanged.
            if (!firstPlayback.IsMovieObject())
            {
                int movieObjectId = firstPlayback.GetPlaylist();

                // A negative ID means the title carries no movie object reference, so nothing is
                // linked.
                if (movieObjectId >= 0)
                {
                    // IDs are zero-based positions in the movie object collection; with 3 movie
                    // objects, ID 3 or higher is out of range and rejected.
                    if (movieObjectId >= movieObjectCollection.Count)
                    {
                        throw new ReportableException(
                            StringObfuscator.SFL("cdNjd6H3\\pWWWVXXgbb]SRgfXebOOmX[YY]jf[ZYC`Hcdd]Tcdfk[aaZOdiidT[fU[V"), movieObjectId.ToString(), null, null);
                    }

                    BlbMovieObject movieObjectFound = movieObjectCollection.ElementAt(movieObjectId);
                    firstPlayback.SetMovieObject(movieObjectFound);
                }
            }

            BlbTitle topMenu = indexFile.GetTopMenu();

            if (!topMenu.IsMovieObject())
            {
                int movieObjectId = topMenu.GetPlaylist();

                if (movieObjectId >= 0)
                {
                    if (movieObjectId >= movieObjectCollection.Count)
                    {
                        throw new ReportableException(
                            StringObfuscator.SFL("cdNjd6H3\\pWWWVXXgbb]SRgfXebOOmX[YY]jf[ZYC`Hcdd]Tcdfk[aaZOdiidT[fU[V"), movieObjectId.ToString(), null, null);
                    }

                    BlbMovieObject movieObjectFound = movieObjectCollection.ElementAt(movieObjectId);
                    topMenu.SetMovieObject(movieObjectFound);
                }
            }

            // Regular titles follow the same linking rules as first playback and top menu.
            foreach (BlbTitle title in indexFile.GetTitles())
            {
                if (!title.IsMovieObject())
                {
                    int movieObjectId = title.GetPlaylist();

                    if (movieObjectId >= 0)
                    {
                        if (movieObjectId >= movieObjectCollection.Count)
                        {
                            throw new ReportableException(
                                StringObfuscator.SFL("cdNjd6H3\\pWWWVXXgbb]SRgfXebOOmX[YY]jf[ZYC`Hcdd]Tcdfk[aaZOdiidT[fU[V"), movieObjectId.ToString(), null, null);
                        }

                        BlbMovieObject movieObjectFound = movieObjectCollection.ElementAt(movieObjectId);
                        title.SetMovieObject(movieObjectFound);
                    }
                }
            }
            #endregion

            // decode all playlist files
            SourceDirectory playlistDirectory = sourceRootDirectory.BdmDirectory_Obtain("PLAYLIST"); // required

            // Every child node must be a numbered '.mpls' file; any other entry stops decoding
            // with an exception.
            foreach (SourceNode node in playlistDirectory.UDFChildren)
            {
                KeyValuePair<int, SourceFile> kvpIdFile = GetBdmvDirectoryIdentifiedFile(node, "MPLS");
                HashAddSourceFile(kvpIdFile.Value, anyHashSha1);

                BlbPlaylistFile playlistFile =
                    BlbPlaylistFile.Instance(kvpIdFile.Value, kvpIdFile.Key);
                // The indexer overwrites, so two files that parse to the same number leave only
                // the later one in the dictionary, though both were hashed.
                ret.PlaylistFilesEditable[kvpIdFile.Key] = playlistFile;
            }

            // decode all clip information files
            SourceDirectory clipInfoDirectory = sourceRootDirectory.BdmDirectory_Obtain("CLIPINF"); // required

            // Each clip information file must be paired with a stream file of the same number in
            // STREAM; a missing stream file throws.
            foreach (SourceNode node in clipInfoDirectory.UDFChildren)
            {
                KeyValuePair<int, SourceFile> kvpIdFile = GetBdmvDirectoryIdentifiedFile(node, "CLPI");
                HashAddSourceFile(kvpIdFile.Value, anyHashSha1);

                BlbClipInfoFile clipInfoFile =
                    BlbClipInfoFile.Parse(kvpIdFile.Value, kvpIdFile.Key);
                ret.ClipInfoFilesEditable[kvpIdFile.Key] = clipInfoFile;

                // add information from the clip associated '.m2ts' file
                SourceFile clipStreamSourceFile =
                    GetClipStreamFile(kvpIdFile.Key, "m2ts", "STREAM", sourceRootDirectory);
                // Stream files are only partly hashed, since hashing the whole stream would mean
                // reading all of it.
                HashAddSourceFileEvenThoughIncomplete(clipStreamSourceFile, anyHashSha1);
            }

            return ret;
        }

        /// <summary>
        /// Throws if the named file is missing or if the node found is not a file, such as a
        /// directory of that name.
        /// </summary>
        private static SourceFile GetRequiredMandatoryBdmvDirectoryFileSingle(
            string singleFileNameOnly, string parentDirectoryName, SourceVolume sourceRootDirectory)
        {
            SourceFile node =
                sourceRootDirectory.QuerySubDirectoryFirstSingleNodeByName(
                    parentDirectoryName, singleFileNameOnly) as SourceFile;

            // file could not be located
            if (node == null)
            {
                throw new ReportableException(
                    StringObfuscator.SFL("dNYhY@qXUNvZVR^RHfURdXZ"), singleFileNameOnly, null, null);
            }

            return node;
        }

        private static SourceFile GetClipStreamFile(int clipNumber, string fileExtension, string directoryName, SourceVolume sourceRootDirectory)
        {
            return GetRequiredMandatoryBdmvDirectoryFileSingle(
                Blb.ToPrefix(clipNumber, fileExtension), directoryName, sourceRootDirectory);
        }

        /// <summary>
        /// Accepts only file nodes whose name yields a number and whose extension matches, ignoring
        /// case; the number becomes the dictionary key.
        /// </summary>
        private static KeyValuePair<int, SourceFile> GetBdmvDirectoryIdentifiedFile(SourceNode node, string fileExtension)
        {
            // node was of wrong type, file number undetectable, or file was of wrong type
            int fileNumber = Blb.ParsePrefix(node.Name, out string parsedFileExtension);

            if ((!(node is SourceFile)) || fileNumber == -1 || !string.Equals(parsedFileExtension, fileExtension, StringComparison.OrdinalIgnoreCase))
            {
                throw new ReportableException(
                    StringObfuscator.SFL("CNSNI NBrhL@pL_X_]^dbb_RSPcLZU"), node.Name, fileExtension, null);
            }

            return new KeyValuePair<int, SourceFile>(fileNumber, (SourceFile)node);
        }

        /// <summary>
        /// Reads in 20 KiB blocks so a large file never needs one buffer of its full size. For a
        /// 50,000 byte file: two full blocks of 20,480 bytes, then a last block of 9,040 bytes. An
        /// empty file adds nothing to the hash.
        /// </summary>
        private static void HashAddSourceFile(SourceFile sourceFile, HashSHA1 anyHashSha1)
        {
            IByteStream hds = sourceFile.GetByteStream(0);
            ulong expectedSizeBytes = sourceFile.Length;
            ulong sizeRemainingBytes = expectedSizeBytes;
            ulong currentOffset = 0;
            uint grabbedCount = 20 * 1024;

            // read the file in blocks of the grabbed count
            while (sizeRemainingBytes > (ulong)grabbedCount)
            {
                // The loop uses a strict greater-than, so a file of exactly 20,480 bytes is hashed
                // by the remainder step as a single block.
                anyHashSha1.Update(
                    hds.Read(
                    currentOffset, new byte[grabbedCount], 0, (uint)grabbedCount),
                    grabbedCount);
                sizeRemainingBytes -= (ulong)grabbedCount;
                currentOffset += (ulong)grabbedCount;
            }

            // read any remaining data
            if (sizeRemainingBytes > 0)
            {
                anyHashSha1.Update(
                    hds.Read(
                    currentOffset, new byte[sizeRemainingBytes],
                    0, (uint)sizeRemainingBytes),
                    (uint)sizeRemainingBytes);
            }
        }

        /// <summary>
        /// Despite its name, this throws when the file is missing instead of skipping it.
        /// </summary>
        private static void HashAddFileIfExists(
            string fileNameOnly, string directoryName, SourceVolume sourceRootDirectory, HashSHA1 anyHashSha1)
        {
            SourceFile fileChosen =
                sourceRootDirectory.QuerySubDirectoryFirstSingleNodeByName(
                    directoryName, fileNameOnly) as SourceFile;

            if (null == fileChosen)
            {
                throw new ReportableException(
                    StringObfuscator.SFL("dNYhY@qXUNvZVR^RHfURdXZ"), fileNameOnly, null, null);
            }

            HashAddSourceFile(fileChosen, anyHashSha1);
        }

        /// <summary>
        /// Only the 8-byte length and at most the first 6 KiB go into the hash, so two stream files
        /// with the same length and the same first 6,144 bytes give the same fingerprint.
        /// </summary>
        private static void HashAddSourceFileEvenThoughIncomplete(
            SourceFile sourceFile, HashSHA1 anyHashSha1)
        {
            ulong actualSizeBytes = sourceFile.Length;

            // add the actual size of the file
            anyHashSha1.Update(BigWriter.GetUInt64Bytes(actualSizeBytes), 8);

            // calculate how much to hash of the first source file
            ulong hashSize = (actualSizeBytes <= (6 * 1024)) ? actualSizeBytes : (6 * 1024);

            IByteStream hds = sourceFile.GetByteStream(0);
            anyHashSha1.Update(
                    hds.Read(0, new byte[hashSize], 0, (uint)hashSize),
                    (uint)hashSize);
        }

        /// <summary>
        /// Hash certain input files at the top level directory
        /// </summary>
        /// <param name="sourceRootDirectory">
        /// The source root directory of the content.
        /// </param>
        /// <param name="anyHashSha1">
        /// The hash to calculate for all of those input directory files.
        /// </param>
        internal static void HashTopLevelFilesOnly(SourceVolume sourceRootDirectory, HashSHA1 anyHashSha1)
        {
            #region HashTopLevelFilesOnly
            // hash root files
            HashAddFileIfExists(
                "index.bdmv", "BDMV", sourceRootDirectory, anyHashSha1);

            HashAddFileIfExists(
                "MovieObject.bdmv", "BDMV", sourceRootDirectory, anyHashSha1);

            // hash all playlist files
            SourceDirectory playlistDirectory =
                sourceRootDirectory.BdmDirectory_Obtain("PLAYLIST"); // required

            foreach (SourceNode node in playlistDirectory.UDFChildren)
            {
                KeyValuePair<int, SourceFile> kvpIdFile = GetBdmvDirectoryIdentifiedFile(node, "MPLS");
                HashAddSourceFile(kvpIdFile.Value, anyHashSha1);
            }

            // hash all clip information files
            SourceDirectory clipInfoDirectory =
                sourceRootDirectory.BdmDirectory_Obtain("CLIPINF"); // required

            foreach (SourceNode node in clipInfoDirectory.UDFChildren)
            {
                KeyValuePair<int, SourceFile> kvpIdFile = GetBdmvDirectoryIdentifiedFile(node, "CLPI");
                HashAddSourceFile(kvpIdFile.Value, anyHashSha1);

                // add information from the clip associated '.m2ts' file
                SourceFile clipStreamSourceFile =
                    GetClipStreamFile(kvpIdFile.Key, "m2ts", "STREAM", sourceRootDirectory);
                HashAddSourceFileEvenThoughIncomplete(clipStreamSourceFile, anyHashSha1);
            }
            #endregion
        }
    }
}
