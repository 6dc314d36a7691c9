/*
 * Static entry point that turns an imported source, either a folder or an image file, into output
 * on disk. Each public export first calls ReadFilesCore. That call validates the arguments, loads
 * the source, stores a new Model in the shared vm field and refreshes the error list. ExportCore
 * or WriteFilesCore then build a virtual volume from that same vm, refresh the errors again, stop
 * if any has Error severity, and write the result while feeding a shared ReportableProgress. The
 * busy flags make a call started during another one fail, failures in the try blocks are rethrown
 * as ReportableException, and partial output is deleted.
 */
using BlbObjects;
using TelleRia;
using ObmeLio;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace BriveVel
{
    /// <summary>
    /// This class is the entry point
    /// </summary>
    public sealed class Bdcmf
    {
        /// <summary>
        /// Returns a new read-only wrapper over ErrorsDisplayList rather than a copy, so a
        /// collection held by a caller changes whenever a later call refreshes the errors.
        /// </summary>
        public static ReadOnlyCollection<ReportableError> ReportableErrors
        {
            get
            {
                return new ReadOnlyCollection<ReportableError>(ErrorsDisplayList);
            }
        }

        /// <summary>
        /// Represents a callback that checks the progress.
        /// </summary>
        /// <returns>Returns false if the operation should be canceled.</returns>
        public delegate bool ExportProgress(double currentProgress);

        /// <summary>
        /// Progress of the write in flight; it is set only while ExportCore or WriteFilesCore is
        /// writing and reset to null in their finally blocks.
        /// </summary>
        static ReportableProgress currentProgress = null;

        /// <summary>
        /// Busy flags read by IsBusy; each is cleared in the finally block of the method that sets
        /// it, so an exception cannot leave the class marked busy.
        /// </summary>
        static bool fIsReadingFiles = false;
        static bool fIsExporting = false;

        /// <summary>
        /// Backing list for ReportableErrors; it is refilled in place by
        /// RefreshReportableErrorsList and never replaced, which keeps existing wrappers current.
        /// </summary>
        static Collection<ReportableError> ErrorsDisplayList = new Collection<ReportableError>();

        /// <summary>
        /// Model from the latest successful ReadFilesCore, used by both write methods; with no
        /// successful read it is null and a write fails with the unknown-error ReportableException.
        /// </summary>
        static Model vm = null;

        /// <summary>
        /// The class has only static members and cannot be instantiated from outside.
        /// </summary>
        private Bdcmf() { }

        /// <summary>
        /// Copies model errors, then disc errors, into ErrorsDisplayList, keeping at most 99 in
        /// all. The counter is incremented before the test, so the 100th item stops copying. For
        /// example, with 150 model errors 99 are copied, the first loop breaks with the counter at
        /// 100, and the disc loop returns on its first item.
        /// </summary>
        static void RefreshReportableErrorsList()
        {
            // Cleared first so that a null vm leaves the list empty.
            ErrorsDisplayList.Clear();

            if (vm == null)
            {
                return;
            }

            int shownWarningCount = 0;

            foreach (var e in vm.ModelErrors)
            {
                if ((++shownWarningCount) >= 100)
                    break;
                ErrorsDisplayList.Add(e);
            }
            foreach (var e in vm.DiscErrors)
            {
                if ((++shownWarningCount) >= 100)
                    return;
                ErrorsDisplayList.Add(e);
            }
        }

        /// <summary>
        /// Represents whether the object is currently working.
        /// <para>If this property returns true, calling methods will fail.</para>
        /// </summary>
        public static bool IsBusy
        {
            get
            {
                return fIsReadingFiles || fIsExporting;
            }
        }

        /// <summary>
        /// Export operation method.
        /// </summary>
        /// <param name="progress">The callback that sends current process.</param>
        /// <param name="importPath">The path of image to import.</param>
        /// <param name="importIsDirectory">Specifies whether the imported image is a directory or not.</param>
        /// <param name="exportPath">The path of destination.</param>
        /// <param name="exportIsBurner">specifies whether the exporting destination of files is a block device or not.</param>
        /// <param name="volumeIdentifier">The identifier of volume. This parameter is in general also the title of writing medium.</param>
        public static void ExportIso(ExportProgress progress, string importPath, bool importIsDirectory, string exportPath, bool exportIsBurner, int layerCount, string volumeIdentifier)
        {
            // Plain image export. The model is built with empty ISAN, URI, studio and author
            // strings, the default version and all regions, which pass the null checks in
            // ReadFilesCore. If reading throws, ExportCore is never reached.
            bool fakeMuxedMode = false;
            Bdcmf.ReadFilesCore(importPath, importIsDirectory, exportPath, exportIsBurner, layerCount, fakeMuxedMode, volumeIdentifier, "", "", BdcmfVersion.Default, BDRegions.All, "", "");
            Bdcmf.ExportCore(progress, exportPath);
        }

        /// <summary>
        /// Export operation method.
        /// </summary>
        /// <param name="progress">The callback that sends current process.</param>
        /// <param name="importPath">The path of image to import.</param>
        /// <param name="importIsDirectory">Specifies whether the imported image is a directory or not.</param>
        /// <param name="exportPath">The path of destination.</param>
        /// <param name="exportIsBurner">specifies whether the exporting destination of files is a block device or not.</param>
        /// <param name="volumeIdentifier">The identifier of volume. This parameter is in general also the title of writing medium.</param>
        /// <param name="isan">mandatory parameter for both BDC and BDvX.</param>
        /// <param name="managedCopyURI">mandatory parameter for both BDC and BDvX.</param>
        /// <param name="authoringStudio">mandatory parameter for both BDC and BDvX.</param>
        /// <param name="author">mandatory parameter for both BDC and BDvX.</param>
        public static void ExportBdcmf(ExportProgress progress, string importPath, bool importIsDirectory, string exportPath, bool exportIsBurner, int layerCount, string volumeIdentifier, string isan, string managedCopyURI, BdcmfVersion bdcmfVersion, BDRegions regions, string authoringStudio, string author)
        {
            bool fakeMuxedMode = false;
            // Same reading step with caller-supplied metadata, followed by the folder writer
            // instead of the single-image writer.
            Bdcmf.ReadFilesCore(importPath, importIsDirectory, exportPath, exportIsBurner, layerCount, fakeMuxedMode, volumeIdentifier, isan, managedCopyURI, bdcmfVersion, regions, authoringStudio, author);
            Bdcmf.WriteFilesCore(progress, exportPath);
        }

        /// <summary>
        /// Prepares BDC from specified parameters.
        /// </summary>
        internal static void ReadFilesCore(string importPath, bool importIsDirectory, string exportPath, bool exportIsBurner, int layerCount, bool fakeMuxedMode, string volumeIdentifier, string isan, string managedCopyURI, BdcmfVersion bdcmfVersion, BDRegions regions, string authoringStudio, string author)
        {
            // Every check below throws inside this try. Apart from the busy check, each failure,
            // the ArgumentNullException ones included, reaches the caller through the general
            // catch as a ReportableException naming the import file.
            try
            {
                if (importPath == null)
                {
                    throw new ArgumentNullException(Resources.ImportPath);
                }
                if (exportPath == null)
                {
                    throw new ArgumentNullException(Resources.ExportPath);
                }
                if (volumeIdentifier == null)
                {
                    throw new ArgumentNullException(Resources.VolumeIdentifier);
                }
                if (isan == null)
                {
                    throw new ArgumentNullException(Resources.ISANNonNull);
                }
                if (managedCopyURI == null)
                {
                    throw new ArgumentNullException(Resources.ManagedCopyURINonNull);
                }
                if (authoringStudio == null)
                {
                    throw new ArgumentNullException(Resources.AuthoringStudioNonNull);
                }
                if (author == null)
                {
                    throw new ArgumentNullException(Resources.AuthorNonNull);
                }
                // Range checks: layerCount 0 to 2, the version value 0 to 4 and the regions value
                // 0 to 7, each reported through ArgumentNullException with a resource message.
                if (!(0 <= layerCount && layerCount <= 2))
                {
                    throw new ArgumentNullException(Resources.LayerCount);
                }
                if (!(0 <= (int)bdcmfVersion && (int)bdcmfVersion < 5))
                {
                    throw new ArgumentNullException(Resources.BdcmfVersion);
                }
                if (!(0 <= (int)regions && (int)regions < 8))
                {
                    throw new ArgumentNullException(Resources.RegionAlias);
                }

                // Writing to a burner is rejected before any work starts.
                if (exportIsBurner)
                {
                    throw new ArgumentNullException(Resources.NotYetImplemented);
                }

                // Checked after argument validation, so bad arguments are reported even while
                // another operation runs.
                if (IsBusy)
                {
                    throw new ReportableException(Resources.UnableToDoConcurrentWork);
                }
                fIsReadingFiles = true;

                SourceVolume importedAuthoringVolume = null;

                // A relative import path is resolved against the current directory before loading.
                string importPathFullPath = Path.GetFullPath(importPath);
                if (importIsDirectory)
                {
                    importedAuthoringVolume = SourceVolumeFS.FromFolder(importPathFullPath);
                }
                else
                {
                    // A file path with no extension gets Resources.IsoExtension appended before
                    // the image is opened; a path that already has any extension is used as given.
                    if (!System.IO.Path.HasExtension(importPathFullPath))
                    {
                        importPathFullPath += Resources.IsoExtension;
                    }
                    importedAuthoringVolume = SourceVolumeUDF.CreateFromPath(importPathFullPath);
                }

                // The shared model is replaced only when Create returns; on an exception vm keeps
                // its previous value.
                vm = Model.Create(importedAuthoringVolume, layerCount, fakeMuxedMode, volumeIdentifier, isan, managedCopyURI, bdcmfVersion, regions, authoringStudio, author);

                // Refreshed now so ReportableErrors shows the problems found while reading, before
                // anything is written.
                RefreshReportableErrorsList();

                fIsReadingFiles = false;
            }
            catch (ReportableException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with a message chosen by the import kind, together
                // with the file name taken from the raw importPath.
                ReportableException re = new ReportableException(importIsDirectory ? Resources.CompilePathStructureFailed : Resources.CompileImageStructureFailed, ex, Path.GetFileName(importPath));
                throw re;
            }
            finally
            {
                // Repeated here because the assignment in the try block is skipped when an
                // exception is thrown.
                fIsReadingFiles = false;
            }
        }

        /// <summary>
        /// Generates archive
        /// </summary>
        internal static void ExportCore(ExportProgress progress, string exportPath)
        {
            // Holds the target from the moment it is obtained until a successful finish. The
            // finally block deletes it while it is still set, so a failed or cancelled export
            // leaves no partial image.
            StorageFile sFile = null;
            try
            {
                if (IsBusy)
                {
                    throw new ReportableException(Resources.UnableToDoConcurrentWork);
                }

                // Building the volume can add disc errors, so the list is refreshed afterwards and
                // the export stops on any error of Error severity.
                VirtualVolume volumeInstance = vm.BuildDiscVolume();

                RefreshReportableErrorsList();

                if (vm.ErrorFound(ReportableError.Severity.Error))
                {
                    throw new ReportableException(Resources.GenerationOperationFailedDueToErrors);
                }

                // Set only after the model checks pass; from here IsBusy is true until the finally
                // block runs.
                fIsExporting = true;

                //NOTE instance is created before the stream instance.
                //     this is because we need progress information about the stream as its Length.
                currentProgress = new ReportableProgress(VirtualVolume.UdfByteFromSector(volumeInstance.VolumeBreak.GetDisplayStart()), progress);

                // The progress total set above is the volume break's start sector converted to
                // bytes. The target is then checked for read-only before it is opened with Create
                // access.
                sFile = StorageFile.FromPath(exportPath);
                if (sFile.IsReadOnly())
                {
                    throw new ReportableException(Resources.ExportFileIsReadOnly, sFile.Path);
                }
                IByteStream fs = sFile.Open(TelleRia.FileAccessMode.Create);

                // Writes the whole volume into the new stream and advances currentProgress as it
                // goes.
                volumeInstance.WriteImage(fs, false, currentProgress);

                fs.CloseStream();

                // Cancellation is tested after writing returns and the stream is closed; a
                // cancelled export still throws, so finally deletes the file.
                if (currentProgress.Cancelled())
                {
                    throw new ReportableException(Resources.OperationCanceled);
                }
                else
                {
                    // Clearing sFile marks success so finally keeps the file, and progress is set
                    // to its total so it reads as complete.
                    sFile = null;
                    currentProgress.Current = currentProgress.Total;
                }
            }
            catch (ReportableException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unexpected failures are wrapped, while ReportableExceptions thrown above pass
                // through unchanged.
                throw new ReportableException(Resources.ExportOperationUnknownError, ex);
            }
            finally
            {
                fIsExporting = false;
                currentProgress = null;

                // Streams are closed before deletion is tried; the target stream is still open
                // when writing threw before CloseStream.
                StorageFile.CloseAllStreams();

                // A read-only file was refused before it was opened, and stays as it was.
                if (sFile != null && !sFile.IsReadOnly())
                {
                    try
                    {
                        // Deletion errors are swallowed so they cannot replace the exception
                        // already propagating.
                        sFile.Delete();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Generates archive
        /// </summary>
        internal static void WriteFilesCore(ExportProgress progressCallback, string exportPath)
        {
            // The output folder for this export. It is cleared only on success, so on failure or
            // cancellation finally removes it with everything written so far.
            StorageFolder sFolder = null;
            try
            {
                if (IsBusy)
                {
                    throw new ReportableException(Resources.UnableToDoConcurrentWork);
                }

                // Same gate as ExportCore, but on the volume from BuildCmfVolume, whose
                // descendants describe the files to write.
                VirtualVolume volumeInstance = vm.BuildCmfVolume();

                RefreshReportableErrorsList();

                if (vm.ErrorFound(ReportableError.Severity.Error))
                {
                    throw new ReportableException(Resources.GenerationOperationFailedDueToErrors);
                }

                fIsExporting = true;

                StorageFolder rootFolder = StorageFolder.FromPath(exportPath);

                // The folder name is vm.OutputFolderPrefix followed by one of two fixed names
                // chosen by UsesMyDocumentsLayout; it is created under exportPath after a
                // read-only check.
                string defaultDirectoryPath = vm.OutputFolderPrefix + (vm.UsesMyDocumentsLayout ? global::BriveVel.BriveVel.Strings.FileNameMyDocumentsBDROM : global::BriveVel.BriveVel.Strings.FileNameDocumentsBDROM);
                if (rootFolder.IsReadOnly(defaultDirectoryPath))
                {
                    throw new ReportableException(Resources.ExportFileIsReadOnly, defaultDirectoryPath);
                }
                sFolder = rootFolder.CreateFolder(defaultDirectoryPath);


                //NOTE instance is created before the stream instance.
                //     this is because we need progress information about the stream as its Length.
                ulong maxProgress = 0;
                // The first pass only validates and sums. Every descendant must be a
                // VirtualPromiseFile whose target is a BdcmfPromiser, otherwise an
                // ArgumentException becomes the unknown-error exception. The summed lengths become
                // the progress total before any file is opened.
                foreach (var f in volumeInstance.RootDirectory.EnumerateDescendants())
                {
                    //conformity check to prototype
                    if (!(f is VirtualPromiseFile))
                    {
                        throw new ArgumentException();
                    }
                    VirtualPromiseFile fileVPP = f as VirtualPromiseFile;
                    if (!(fileVPP.target is Model.BdcmfPromiser))
                    {
                        throw new ArgumentException();
                    }
                    Model.BdcmfPromiser bdcPromiser = fileVPP.target as Model.BdcmfPromiser;

                    //summarize
                    maxProgress += bdcPromiser.GetLength();
                }
                currentProgress = new ReportableProgress(maxProgress, progressCallback);

                // These values carry state between files in enumeration order. The hex string from
                // the Ud file feeds later Bdcmf or Uhdcmf files, and the limit each of those
                // returns feeds the next Sha file. The Ud file must therefore come first, and each
                // Sha file must come after its Bdcmf or Uhdcmf file, or an ArgumentException stops
                // the export.
                string ud_discriminator = null;
                string shaCalculationLimit = null;
                foreach (var f in volumeInstance.RootDirectory.EnumerateDescendants())
                {
                    VirtualPromiseFile fileVPP = f as VirtualPromiseFile;
                    Model.BdcmfPromiser bdcPromiser = fileVPP.target as Model.BdcmfPromiser;

                    // Each promise file is created at its own path inside the output folder.
                    var fileStream = sFolder.CreateFile(fileVPP.Path);

                    if (bdcPromiser is Model.BdcmfUdPromiser)
                    {
                        // The Ud file is written by its volume's WriteImage, which advances
                        // currentProgress itself; the returned bytes become a hex string with the
                        // Resources.DelimiterHex separator removed.
                        ud_discriminator = BitConverter.ToString((bdcPromiser as Model.BdcmfUdPromiser).volume.WriteImage(fileStream, true, currentProgress)).Replace(Resources.DelimiterHex, "");
                    }
                    else
                    {
                        if (bdcPromiser is Model.BdcmfBdcmfPromiser)
                        {
                            Model.BdcmfBdcmfPromiser bdcmfPromiser = bdcPromiser as Model.BdcmfBdcmfPromiser;
                            // The discriminator is set before GetShaCalculationLimit and GetData
                            // below, which read from the same promiser afterwards.
                            if (ud_discriminator == null)
                            {
                                throw new ArgumentException();
                            }
                            bdcmfPromiser.SetUdDiscriminator(ud_discriminator);

                            shaCalculationLimit = bdcmfPromiser.GetShaCalculationLimit();
                        }
                        else if (bdcPromiser is Model.BdcmfUhdcmfPromiser)
                        {
                            Model.BdcmfUhdcmfPromiser uhdcmfPromiser = bdcPromiser as Model.BdcmfUhdcmfPromiser;
                            if (ud_discriminator == null)
                            {
                                throw new ArgumentException();
                            }
                            uhdcmfPromiser.SetUdDiscriminator(ud_discriminator);

                            shaCalculationLimit = uhdcmfPromiser.GetShaCalculationLimit();
                        }
                        else if (bdcPromiser is Model.BdcmfShaPromiser)
                        {
                            Model.BdcmfShaPromiser bdcmfShaPromiser = bdcPromiser as Model.BdcmfShaPromiser;
                            if (shaCalculationLimit == null)
                            {
                                throw new ArgumentException();
                            }
                            bdcmfShaPromiser.SetHash(shaCalculationLimit);

                            // Cleared so each limit is used by one Sha file only; a second Sha
                            // file with no new Bdcmf or Uhdcmf file before it fails.
                            shaCalculationLimit = null;
                        }

                        //note here is the only place it should truncate long to int.
                        ulong length64 = bdcPromiser.GetLength();
                        // Lengths above int.MaxValue are refused. Anything else is written in one
                        // call at offset 0, and progress is advanced by that length here, unlike
                        // the Ud branch.
                        if (length64 > int.MaxValue)
                        {
                            throw new InvalidOperationException();
                        }

                        fileStream.Write(0, bdcPromiser.GetData(), 0u, (uint)length64);
                        currentProgress.Current = currentProgress.Current + length64;
                    }

                    fileStream.CloseStream();

                    // Tested after each file is closed, so the current file is finished before the
                    // loop stops; the test after the loop then throws, and finally deletes the
                    // folder.
                    if (currentProgress.Cancelled())
                    {
                        break;
                    }
                }

                if (currentProgress.Cancelled())
                {
                    throw new ReportableException(Resources.OperationCanceled);
                }
                else
                {
                    // Success: clearing sFolder keeps the output, and progress is set to its
                    // total.
                    sFolder = null;
                    currentProgress.Current = currentProgress.Total;
                }
            }
            catch (ReportableException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ReportableException(Resources.ExportOperationUnknownError, ex);
            }
            finally
            {
                fIsExporting = false;
                currentProgress = null;

                StorageFile.CloseAllStreams();

                // Deletion failures are ignored so the original exception still reaches the
                // caller.
                if (sFolder != null)
                {
                    try
                    {
                        sFolder.Delete();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
