/*
 * Keeps the editor's settings as public fields and stores them in the current user's registry
 * under FileNames.RegPath. The constructor sets startup defaults, Save writes most fields under
 * value names equal to the field names, and Load reads them back. Load first applies the default
 * colors, so colors that cannot be read keep them. Booleans go to the registry as 1 or 0 and come
 * back as "nonzero means true", so Save and Load must keep the same names and encoding.
 * GlobalOptions is a separate set of static flags that this code does not persist.
 */
using System;
using BDEditor.Constants;

namespace BDEditor.Options
{
	public class BBOptions
	{
		/// <summary>
		/// Fields are plain and unvalidated; any code holding the instance can change them between
		/// Load and Save.
		/// </summary>
		public int Top;
		public int Left;
		public int Width;
		public int Height;
		public int Splitter1;
		public int Splitter2;
		public int MuxDefaultPath;
		public string MuxedPath;
		public bool MuxAddFolder;
		public bool MuxAddProject;
		public bool MuxAddDateTime;
		public string UIStyle;
		public string IGEditorPath;
		public int PreDemuxSize;
		public bool Create2D;
		public int SubTopLeft;
		/// <summary>
		/// Color fields hold Win32 COLORREF integers as produced by ColorTranslator.ToWin32, so
		/// they fit the integer registry values that Load casts with (int).
		/// </summary>
		public int ColorVideoMPG2;
		public int ColorVideoMPG4;
		public int ColorVideoVC1;
		public int ColorVideoHEVC;
		public int ColorAudioLPCM;
		public int ColorAudioDD;
		public int ColorAudioDTS;
		public int ColorAudioDDL;
		public int ColorAudioDDP;
		public int ColorAudioDTSHD;
		public int ColorAudioDTSHDXLL;
		public int ColorAudioDDP2;
		public int ColorAudioDTSHDLBR;
		public int ColorInteractive;
		public int ColorPresentation;
		public int ColorTextSub;
		public bool ShiftDTSForBPyramidesAVC;
		public bool ShiftDTSForBPyramidesHEVC;
		public bool DebugMomMode;
		public int BDVersion2;
		public int UHDType2;
		public bool LogBufferUnderflow;
		public bool LogUnrecognizedStream;
		public bool LogUHDConstraintsHevc;
		public bool LogUHDConstraintsAvc;
		public bool LogWriteTSRate;
		public bool LHighMuxThreads;
		public string VerifierSonyPath;
		public string VerifierPanasPath;
		public bool VerifierSonyCheck;
		public bool VerifierPanasCheck;

		/// <summary>
		/// Sets defaults that apply until Load overwrites them; fields not set here start at 0,
		/// false or null, so Top, Create2D and the colors begin that way.
		/// </summary>
		public BBOptions()
		{
			this.MuxDefaultPath = 2;
			this.MuxedPath = "";
			this.UIStyle = "";
			this.IGEditorPath = "";
			this.PreDemuxSize = 6144000;
			this.SubTopLeft = 2;
			this.ShiftDTSForBPyramidesAVC = true;
			this.ShiftDTSForBPyramidesHEVC = true;
			this.BDVersion2 = 0x12c;
			this.LogBufferUnderflow = true;
			this.LogUnrecognizedStream = true;
			this.LogUHDConstraintsHevc = true;
			this.LogUHDConstraintsAvc = true;
			this.VerifierSonyPath = "";
			this.VerifierPanasPath = "";
		}

		/// <summary>
		/// Saves this instance.
		/// </summary>
		public void Save()
		{
			// CreateSubKey opens the key or creates it if absent, so the first Save on a machine
			// works without setup.
			var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(FileNames.RegPath);
			key.SetValue("Top", this.Top);
			key.SetValue("Left", this.Left);
			key.SetValue("Width", this.Width);
			key.SetValue("Height", this.Height);
			key.SetValue("Splitter1", this.Splitter1);
			key.SetValue("Splitter2", this.Splitter2);
			key.SetValue("MuxDefaultPath", this.MuxDefaultPath);
			key.SetValue("MuxedPath", this.MuxedPath);
            // Booleans are written as 1 or 0 so they are stored as integer values; Load unboxes
            // each with (int), which would throw if a bool had been stored directly as text.
            key.SetValue("MuxAddFolder", (this.MuxAddFolder ? 1 : 0));
            key.SetValue("MuxAddProject", (this.MuxAddProject ? 1 : 0));
            key.SetValue("MuxAddDateTime", (this.MuxAddDateTime ? 1 : 0));
            key.SetValue("UIStyle", this.UIStyle);
			key.SetValue("IGEditorPath", this.IGEditorPath);
			key.SetValue("PreDemuxSize", this.PreDemuxSize);
			key.SetValue("SubTopLeft", this.SubTopLeft);
			key.SetValue("ColorVideoMPG2", this.ColorVideoMPG2);
			key.SetValue("ColorVideoMPG4", this.ColorVideoMPG4);
			key.SetValue("ColorVideoVC1", this.ColorVideoVC1);
			key.SetValue("ColorAudioDD", this.ColorAudioDD);
			key.SetValue("ColorAudioDDL", this.ColorAudioDDL);
			key.SetValue("ColorAudioDDP", this.ColorAudioDDP);
			key.SetValue("ColorAudioDDP2", this.ColorAudioDDP2);
            key.SetValue("ColorAudioDTS", this.ColorAudioDTS);
			key.SetValue("ColorAudioDTSHD", this.ColorAudioDTSHD);
			key.SetValue("ColorAudioDTSHDLBR", this.ColorAudioDTSHDLBR);
			key.SetValue("ColorAudioDTSHDXLL", this.ColorAudioDTSHDXLL);
			key.SetValue("ColorAudioLPCM", this.ColorAudioLPCM);
			key.SetValue("ColorInteractive", this.ColorInteractive);
			key.SetValue("ColorPresentation", this.ColorPresentation);
            key.SetValue("ColorTextSub", this.ColorTextSub);
			key.SetValue("ShiftDTSForBPyramidesAVC", (this.ShiftDTSForBPyramidesAVC ? 1 : 0));
			key.SetValue("ShiftDTSForBPyramidesHEVC", (this.ShiftDTSForBPyramidesHEVC ? 1 : 0));
            key.SetValue("DebugMomMode", (this.DebugMomMode ? 1 : 0));
			key.SetValue("ColorVideoHEVC", this.ColorVideoHEVC);
			key.SetValue("LogBufferUnderflow", (this.LogBufferUnderflow ? 1 : 0));
			key.SetValue("LogUnrecognizedStream", (this.LogUnrecognizedStream ? 1 : 0));
			key.SetValue("LogUHDConstraintsHevc", (this.LogUHDConstraintsHevc ? 1 : 0));
			key.SetValue("LogUHDConstraintsAvc", (this.LogUHDConstraintsAvc ? 1 : 0));
			key.SetValue("LogWriteTSRate", (this.LogWriteTSRate ? 1 : 0));
			key.SetValue("LHighMuxThreads", (this.LHighMuxThreads ? 1 : 0));
			key.SetValue("VerifierSonyPath", this.VerifierSonyPath);
			key.SetValue("VerifierPanasPath", this.VerifierPanasPath);
			key.SetValue("VerifierSonyCheck", (this.VerifierSonyCheck ? 1 : 0));
			key.SetValue("VerifierPanasCheck", (this.VerifierPanasCheck ? 1 : 0));
			key.SetValue("Create2D", (this.Create2D ? 1 : 0));
			// Closing flushes and releases the handle; the key is opened anew on each call.
			key.Close();
		}

		/// <summary>
		/// Loads this instance.
		/// </summary>
		public void Load()
		{
			//Default Colors
			LoadDefaultColors();

			//init
			Microsoft.Win32.RegistryKey key = null;
			//load save settings
			try
			{
				// OpenSubKey returns null when the key does not exist, so the first GetValue below
				// throws NullReferenceException and control jumps to the fallback defaults.
				key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(FileNames.RegPath);
				// GetValue returns null for a missing value, and unboxing null to int throws
				// NullReferenceException; a missing Top, Left, Width, Height, Splitter or color
				// value therefore also leads to the fallback, with fields read before it kept.
				this.Top = (int)key.GetValue("Top");
				this.Left = (int)key.GetValue("Left");
				this.Width = (int)key.GetValue("Width");
				this.Height = (int)key.GetValue("Height");
				this.Splitter1 = (int)key.GetValue("Splitter1");

                this.Splitter2 = (int)key.GetValue("Splitter2");
                this.MuxDefaultPath = (int)key.GetValue("MuxDefaultPath");
                // Casting a missing value to string gives null without throwing, so MuxedPath,
                // UIStyle and IGEditorPath can become null here.
                this.MuxedPath = (string)key.GetValue("MuxedPath");
                this.UIStyle = (string)key.GetValue("UIStyle");
                this.IGEditorPath = (string)key.GetValue("IGEditorPath");
                this.PreDemuxSize = (int)key.GetValue("PreDemuxSize");
                // Each try/catch on one line guards a value that may be absent; any exception sets
                // its fallback and reading continues. A missing SubTopLeft becomes 0, not the
                // constructor's 2.
                try { this.SubTopLeft = (int)key.GetValue("SubTopLeft"); } catch { this.SubTopLeft = 0; }
				this.ColorVideoMPG2 = (int)key.GetValue("ColorVideoMPG2");
				this.ColorVideoMPG4 = (int)key.GetValue("ColorVideoMPG4");
				this.ColorVideoVC1 = (int)key.GetValue("ColorVideoVC1");
				this.ColorAudioDD = (int)key.GetValue("ColorAudioDD");
				this.ColorAudioDDL = (int)key.GetValue("ColorAudioDDL");
				this.ColorAudioDDP = (int)key.GetValue("ColorAudioDDP");
				this.ColorAudioDDP2 = (int)key.GetValue("ColorAudioDDP2");
				this.ColorAudioDTS = (int)key.GetValue("ColorAudioDTS");
				this.ColorAudioDTSHD = (int)key.GetValue("ColorAudioDTSHD");
				this.ColorAudioDTSHDLBR = (int)key.GetValue("ColorAudioDTSHDLBR");
				this.ColorAudioDTSHDXLL = (int)key.GetValue("ColorAudioDTSHDXLL");
				this.ColorAudioLPCM = (int)key.GetValue("ColorAudioLPCM");
				this.ColorTextSub = (int)key.GetValue("ColorTextSub");
				this.ColorInteractive = (int)key.GetValue("ColorInteractive");
				this.ColorPresentation = (int)key.GetValue("ColorPresentation");
				try { this.ShiftDTSForBPyramidesAVC = ((int)key.GetValue("ShiftDTSForBPyramidesAVC") != 0); } catch { this.ShiftDTSForBPyramidesAVC = true; }
                try { this.ShiftDTSForBPyramidesHEVC = ((int)key.GetValue("ShiftDTSForBPyramidesHEVC") != 0); } catch { this.ShiftDTSForBPyramidesHEVC = true; }
                try { this.DebugMomMode = ((int)key.GetValue("DebugMomMode") != 0); } catch { this.DebugMomMode = false; }
                // The empty catch keeps the blue set by LoadDefaultColors at the start of Load.
                try { this.ColorVideoHEVC = (int)key.GetValue("ColorVideoHEVC"); } catch {  }
				// A missing value sets these logging flags to false, unlike the constructor, which
				// starts them at true.
				try { this.LogBufferUnderflow = ((int)key.GetValue("LogBufferUnderflow") != 0); } catch { this.LogBufferUnderflow = false; }
				try { this.LogUnrecognizedStream = ((int)key.GetValue("LogUnrecognizedStream") != 0); } catch { this.LogUnrecognizedStream = false; }
				try { this.LogUHDConstraintsHevc = ((int)key.GetValue("LogUHDConstraintsHevc") != 0); } catch { this.LogUHDConstraintsHevc = false; }
				try { this.LogUHDConstraintsAvc = ((int)key.GetValue("LogUHDConstraintsAvc") != 0); } catch { this.LogUHDConstraintsAvc = false; }
				try { this.LogWriteTSRate = ((int)key.GetValue("LogWriteTSRate") != 0); } catch { this.LogWriteTSRate = false; }
				try { this.LHighMuxThreads = ((int)key.GetValue("LHighMuxThreads") != 0); } catch { this.LHighMuxThreads = false; }
				// The four verifier values share one guard: if any of them fails, all four are
				// reset to empty paths and unchecked.
				try
				{
					this.VerifierSonyPath = (string)key.GetValue("VerifierSonyPath");
					this.VerifierPanasPath = (string)key.GetValue("VerifierPanasPath");
					this.VerifierSonyCheck = ((int)key.GetValue("VerifierSonyCheck") != 0);
					this.VerifierPanasCheck = ((int)key.GetValue("VerifierPanasCheck") != 0);
				}
				catch { this.VerifierSonyPath = ""; this.VerifierPanasPath = ""; this.VerifierSonyCheck = false; this.VerifierPanasCheck = false; }
                try { this.Create2D = ((int)key.GetValue("Create2D") != 0); } catch { this.Create2D = false; }
                try { this.MuxAddFolder = ((int)key.GetValue("MuxAddFolder") != 0); } catch { this.MuxAddFolder = false; }
                try { this.MuxAddProject = ((int)key.GetValue("MuxAddProject") != 0); } catch { this.MuxAddProject = false; }
                try { this.MuxAddDateTime = ((int)key.GetValue("MuxAddDateTime") != 0); } catch { this.MuxAddDateTime = false; }
                
                // Reached only when no earlier read escaped to the outer catches.
                key.Close();
			}
			catch (InvalidCastException) { }
			catch (NullReferenceException)
			{
				// The NullReferenceException path resets only layout, mux and style fields; the
				// rest keep constructor values or values read before the failure.
				this.Top = 0;
				this.Left= 0;
				this.Width = 840;
				this.Height = 630;
				this.Splitter1 = -1;
				this.Splitter2 = -1;
				this.MuxDefaultPath = 2;
				this.MuxedPath = "";
				this.MuxAddFolder = false;
				this.MuxAddProject = false;
				this.MuxAddDateTime = false;
    			this.UIStyle = "";
				// Repeats the color defaults because colors read before the failure would
				// otherwise stay.
				LoadDefaultColors();
			}
		}

		/// <summary>
		/// ToWin32 packs a color as 0x00BBGGRR, so Blue (R 0, G 0, B 255) gives 0x00FF0000 =
		/// 16711680 and Green (0, 128, 0) gives 0x008000 = 32768; ColorTranslator.FromWin32 turns
		/// these back into colors.
		/// </summary>
		public void LoadDefaultColors()
		{
			//Default Colors
			ColorVideoMPG2 = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Blue);
			ColorVideoMPG4 = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Blue);
			ColorVideoVC1  = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Blue);
            ColorVideoHEVC = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Blue);

			ColorAudioDD     = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDDL    = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDDP    = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDDP2   = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDTS    = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDTSHD    = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDTSHDLBR = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioDTSHDXLL = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			ColorAudioLPCM   = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Green);
			// Video codecs share blue, audio codecs share green, and interactive, presentation and
			// text subtitle streams get purple, brown and brown.
			ColorInteractive = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Purple);
			ColorPresentation = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Brown);
			ColorTextSub     = System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.Brown);
		}
	}

	/// <summary>
	/// Global options
	/// </summary>
	public static class GlobalOptions
	{
		/// <summary>
		/// Static fields hold one value for the whole process, shared by every caller, and reset to
		/// these initializers on each start since BBOptions.Save does not write them.
		/// </summary>
		public static bool AlignToKeyFrame = false;
		public static bool ExtractChaptersImagesFromMovie = false;
		public static bool SetChapterImageToEveryTimeMarkAsIs = true;
	}
}
