/*
 * Holds the copy-protection layout of a project: a set of CPS unit settings and a structure that
 * assigns CPS unit numbers to titles, movie objects and clips. The whole layout is saved to and
 * loaded from XML. BDCPSStruct keeps three arrays: titles and movie objects each own their own
 * clip entries, and loose clips sit in an array of their own. Its query methods walk all three to
 * find clips, to collect the units that a clip or owner uses, or to test whether a unit number is
 * referenced. Titles and movie objects push their unit down to the clips they hold whenever their
 * CPSUnit is assigned, and CPSLayout pairs the unit settings with the structure as the root type
 * handed to XmlSerializer.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using BDEditor.Project.Clips;
using BDEditor.Utils;
namespace BDEditor.Project.CPS
{
    /// <summary>
    /// Container of unit settings; the default constructor seeds exactly one unit, so a new layout
    /// starts with a single entry at index 0.
    /// </summary>
    [Serializable]
    public class CPSUnits
    {
        public CPSUnit[] Units;

        public CPSUnits()
        {
            Units = new CPSUnit[1];
            Units[0] = new CPSUnit();
        }
    }

    public class CPSUnit
    {
        public bool Encrypted;
        public bool EPN;
        public int CCI;
        public int ImageConstraint;
        public int DigitalOutput;
        public int APS;
        /// <summary>
        /// Defaults for a new unit are encryption and EPN on, CCI 3 and ImageConstraint 1, while
        /// DigitalOutput and APS keep the int default of 0.
        /// </summary>
        public CPSUnit()
        {
            Encrypted = true;
            EPN = true;
            CCI = 3;
            ImageConstraint = 1;
        }
    }

    /// <summary>
    /// Assignment of CPS unit numbers; the three arrays start empty rather than null so every
    /// search loop below can read Length without a check.
    /// </summary>
    public class BDCPSStruct
    {
        public BDCPSTitle[] Titles;
        public BDCPSMovieObject[] MovieObjects;
        public BDCPSClip[] Clips;

        public BDCPSStruct()
        {
            Titles = new BDCPSTitle[0];
            MovieObjects = new BDCPSMovieObject[0];
            Clips = new BDCPSClip[0];
        }

        /// <summary>
        /// Checks, in order, the clips inside each title, the clips inside each movie object and
        /// the loose Clips array, returning true at the first entry whose BDID matches.
        /// </summary>
        public bool ClipPresent(int clipBDID)
        {
            //Search titles
            for (int t = 0; t < Titles.Length; t++)
            {
                for (int c = 0; c < Titles[t].Clips.Length; c++)
                {
                    if (Titles[t].Clips[c].BDID == clipBDID)
                    {
                        return true;
                    }
                }
            }
            //Search Movie Objects
            for (int mo = 0; mo < MovieObjects.Length; mo++)
            {
                for (int c = 0; c < MovieObjects[mo].Clips.Length; c++)
                {
                    if (MovieObjects[mo].Clips[c].BDID == clipBDID)
                    {
                        return true;
                    }
                }
            }
            //Search Clips
            for (int c = 0; c < Clips.Length; c++)
            {
                if (Clips[c].BDID == clipBDID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every CPS unit assigned to the clip with this BDID across the same three
        /// places, skipping units IsInList already finds in the result, so a clip used twice on
        /// unit 2 yields unit 2 once; an unknown BDID gives an empty array, not null.
        /// </summary>
        public int[] GetClipCPS(int clipBDID)
        {
            int[] cps = new int[0];
            //Search titles
            for (int t = 0; t < Titles.Length; t++)
            {
                for (int c = 0; c < Titles[t].Clips.Length; c++)
                {
                    if ((Titles[t].Clips[c].BDID == clipBDID) && (!ArrayUtils.IsInList(Titles[t].Clips[c].CPSUnit, cps)))
                    {
                        ArrayUtils.AddToList(ref cps, Titles[t].Clips[c].CPSUnit);
                    }
                }
            }
            //Search Movie Objects
            for (int mo = 0; mo < MovieObjects.Length; mo++)
            {
                for (int c = 0; c < MovieObjects[mo].Clips.Length; c++)
                {
                    if ((MovieObjects[mo].Clips[c].BDID == clipBDID) && (!ArrayUtils.IsInList(MovieObjects[mo].Clips[c].CPSUnit, cps)))
                    {
                        ArrayUtils.AddToList(ref cps, MovieObjects[mo].Clips[c].CPSUnit);
                    }
                }
            }
            //Search Clips
            for (int c = 0; c < Clips.Length; c++)
            {
                if ((Clips[c].BDID == clipBDID) && (!ArrayUtils.IsInList(Clips[c].CPSUnit, cps)))
                {
                    ArrayUtils.AddToList(ref cps, Clips[c].CPSUnit);
                }
            }
            return cps;
        }

        /// <summary>
        /// Matches titles by BDID against the title number and returns their distinct CPS units;
        /// with unique title numbers this is at most one entry.
        /// </summary>
        public int[] GetTitleCPS(int titleNumber)
        {
            int[] cps = new int[0];
            //Search titles
            for (int t = 0; t < Titles.Length; t++)
            {
                if ((Titles[t].BDID == titleNumber) && (!ArrayUtils.IsInList(Titles[t].CPSUnit, cps)))
                {
                    ArrayUtils.AddToList(ref cps, Titles[t].CPSUnit);
                }
            }
            return cps;
        }

        /// <summary>
        /// Same search as GetTitleCPS, but over movie objects matched by BDID.
        /// </summary>
        public int[] GetMovieObjectCPS(int moBDID)
        {
            int[] cps = new int[0];
            //Search Movie Objects
            for (int mo = 0; mo < MovieObjects.Length; mo++)
            {
                if ((MovieObjects[mo].BDID == moBDID) && (!ArrayUtils.IsInList(MovieObjects[mo].CPSUnit, cps)))
                {
                    ArrayUtils.AddToList(ref cps, MovieObjects[mo].CPSUnit);
                }
            }
            return cps;
        }

        /// <summary>
        /// Builds the list of distinct clip BDIDs referenced anywhere in the structure, scanning
        /// titles, movie objects and loose clips in that order.
        /// </summary>
        public int[] GetClips()
        {
            int[] clipList = new int[0];
            //Search titles
            for (int t = 0; t < Titles.Length; t++)
            {
                for (int c = 0; c < Titles[t].Clips.Length; c++)
                {
                    if (!ArrayUtils.IsInList(Titles[t].Clips[c].BDID, clipList))
                    {
                        ArrayUtils.AddToList(ref clipList, Titles[t].Clips[c].BDID);
                    }
                }
            }
            //Search Movie Objects
            for (int mo = 0; mo < MovieObjects.Length; mo++)
            {
                for (int c = 0; c < MovieObjects[mo].Clips.Length; c++)
                {
                    if (!ArrayUtils.IsInList(MovieObjects[mo].Clips[c].BDID, clipList))
                    {
                        ArrayUtils.AddToList(ref clipList, MovieObjects[mo].Clips[c].BDID);
                    }
                }
            }
            //Search Clips
            for (int c = 0; c < Clips.Length; c++)
            {
                if (!ArrayUtils.IsInList(Clips[c].BDID, clipList))
                {
                    ArrayUtils.AddToList(ref clipList, Clips[c].BDID);
                }
            }
            return clipList;
        }

        /// <summary>
        /// Only the CPSUnit of each title, each movie object and each entry of the loose Clips
        /// array is compared; clips held inside titles or movie objects are not examined on their
        /// own.
        /// </summary>
        public bool CPSInUse(int cpsUnit)
        {
            //Search titles
            for (int t = 0; t < Titles.Length; t++)
            {
                if (Titles[t].CPSUnit == cpsUnit)
                {
                    return true;
                }
            }
            //Search Movie Objects
            for (int mo = 0; mo < MovieObjects.Length; mo++)
            {
                if (MovieObjects[mo].CPSUnit == cpsUnit)
                {
                    return true;
                }
            }
            //Search Clips
            for (int c = 0; c < Clips.Length; c++)
            {
                if (Clips[c].CPSUnit == cpsUnit)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A title with its clip entries; Clips grows by one slot per AddClip call.
    /// </summary>
    public class BDCPSTitle
    {
        public BDCPSClip[] Clips;
        private int fieldcpsUnit;
        public int CPSUnit
        {
            get { return fieldcpsUnit; }
            // Setting the unit overwrites the unit of every clip already held, so clips added
            // later keep whatever unit AddClip gave them until the next assignment.
            set
            {
                fieldcpsUnit = value;
                // The parameterized constructor assigns CPSUnit before Clips is created, while the
                // field is still null; this check keeps that first assignment from throwing.
                if (Clips != null)
                {
                    for (int c = 0; c < Clips.Length; c++)
                    {
                        Clips[c].CPSUnit = value;
                    }
                }
            }
        }
        public int BDID;
        public BDCPSTitle()
        {
            Clips = new BDCPSClip[0];
        }
        public BDCPSTitle(int titleNumber, int cpsUnit)
        {
            BDID = titleNumber;
            // Unit 0 is replaced by 1, e.g. new BDCPSTitle(4, 0) gets CPSUnit 1.
            if (cpsUnit != 0)
            {
                CPSUnit = cpsUnit;
            }
            else
            {
                CPSUnit = 1;
            }
            Clips = new BDCPSClip[0];
        }

        //Adds an clip to the title
        public void AddClip(int clipBDID, int cpsUnit)
        {
            // Array.Resize copies into a new array one element longer, so each add costs a full
            // copy and the new clip lands at the last index.
            Array.Resize(ref Clips, Clips.Length + 1);
            Clips[Clips.Length - 1] = new BDCPSClip(clipBDID, cpsUnit);
        }
    }

    /// <summary>
    /// Mirrors BDCPSTitle for movie objects, with the same push-down of CPSUnit to the clips it
    /// holds.
    /// </summary>
    public class BDCPSMovieObject
    {
        public BDCPSClip[] Clips;
        private int fieldcpsUnit;
        public int CPSUnit
        {
            get { return fieldcpsUnit; }
            set
            {
                fieldcpsUnit = value;
                if (Clips != null)
                {
                    for (int c = 0; c < Clips.Length; c++)
                    {
                        Clips[c].CPSUnit = value;
                    }
                }
            }
        }
        public int BDID;
        public BDCPSMovieObject()
        {
            Clips = new BDCPSClip[0];
        }

        public BDCPSMovieObject(int moBDID, int cpsUnit)
        {
            BDID = moBDID;
            // As with titles, a unit of 0 falls back to unit 1.
            if (cpsUnit != 0)
            {
                CPSUnit = cpsUnit;
            }
            else
            {
                CPSUnit = 1;
            }
            Clips = new BDCPSClip[0];
        }

        //Adds an clip to the movie object
        public void AddClip(int clipBDID, int cpsUnit)
        {
            Array.Resize(ref Clips, Clips.Length + 1);
            Clips[Clips.Length - 1] = new BDCPSClip(clipBDID, cpsUnit);
        }
    }

    /// <summary>
    /// Leaf entry pairing a clip BDID with a unit; a unit of 0 passed to the constructor becomes 1,
    /// but the parameterless constructor leaves it at 0.
    /// </summary>
    public class BDCPSClip
    {
        public int BDID;
        public int CPSUnit;
        public BDCPSClip()
        {
            //Parameterless constructor for Serialization
        }
        public BDCPSClip(int clipBDID, int cpsUnit)
        {
            BDID = clipBDID;
            if (cpsUnit != 0)
            {
                CPSUnit = cpsUnit;
            }
            else
            {
                CPSUnit = 1;
            }
        }
    }

    /// <summary>
    /// Root object written to XML; both public fields are serialized, and the parameterless
    /// constructor is the one XmlSerializer uses when loading.
    /// </summary>
    public class CPSLayout
    {
        public CPSUnits CPS;
        public BDCPSStruct Titles;
        //Constructor for Serialization
        public CPSLayout()
        {
        }

        public CPSLayout(CPSUnits cps, BDCPSStruct titles)
        {
            CPS = cps;
            Titles = titles;
        }

        public void SaveToFile(string fileName)
        {
            try
            {
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // the default xsi and xsd namespace declarations to the root element.
                XmlSerializerNamespaces xmlNamespaces = new XmlSerializerNamespaces();
                xmlNamespaces.Add(string.Empty, string.Empty);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CPSLayout));
                // StreamWriter creates the file at fileName or overwrites it.
                TextWriter textWriter = new StreamWriter(fileName);
                xmlSerializer.Serialize(textWriter, this, xmlNamespaces);
                textWriter.Close();
            }
            catch (Exception caught)
            {
                // Failures are reported to the user and swallowed; the caller gets no return value
                // or exception telling it that saving failed.
                MessageBox.Show("Failed to save Project to file :" + fileName + "\r\n" + caught.Message);
            }
        }

        /// <summary>
        /// Reads a new CPSLayout from the file and returns it, leaving the instance it is called on
        /// unchanged; after the error box is shown, the result is null when reading or parsing
        /// fails.
        /// </summary>
        public CPSLayout LoadFromFile(string fileName)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CPSLayout));
                TextReader textReader = new StreamReader(fileName);
                CPSLayout cpsLayout = (CPSLayout)xmlSerializer.Deserialize(textReader);
                textReader.Close();
                return cpsLayout;
            }
            catch (Exception caught)
            {
                MessageBox.Show("Failed to load Project from file :" + fileName + "\r\n" + caught.Message);
                return null;
            }
        }
    }
}
