/*
 * Keeps a table of names given to registers, either PSR or GPR and identified by ID, each marked
 * global or not, and stores it as XML with XmlSerializer. AddRegister appends entries, Exists
 * looks one up by name without regard to case, and MergeGlobal copies the global entries of
 * another table into this one. SaveToFile and LoadFromFile both change a ".bbnames" path to ".bbn"
 * before touching the file.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace BDEditor.Project.Registers
{
    [Serializable()]
    public class BBNames
    {
        /// <summary>
        /// Null until the first add, merge or load; the members here treat null as empty.
        /// </summary>
        public BBName[] Names;

        /// <summary>
        /// Appends without checking for an existing name, and removes any "DATA_" from the name, so
        /// "DATA_Score" is stored as "Score".
        /// </summary>
        public void AddRegister(bool isPSR, int ID, string Name, bool isGlobal)
        {
            BBName reg = new BBName();
            reg.NameType = BBNameType.Register;
            reg.IsPSR = isPSR;
            reg.ID = ID;
            reg.Name = Name.Replace("DATA_", "");
            reg.Global = isGlobal;
            if (Names == null)
                Names = new BBName[0];
            Array.Resize(ref Names, Names.Length + 1);
            Names[Names.Length - 1] = reg;
        }

        public void SaveToFile(string fileName)
        {
            // For example, "movie.bbnames" becomes "movie.bbn"; other paths are kept as given.
            fileName = fileName.Replace(".bbnames", ".bbn");
            // The table is serialized to a temporary file first; the old file is replaced only
            // after that succeeds, and any failure is passed on to the caller.
            string tempName = fileName + ".tmp";
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps the default xsi and xsd
                // declarations off the root element.
                ns.Add(string.Empty, string.Empty);
                XmlSerializer ser = new XmlSerializer(typeof(BBNames));
                using (TextWriter writer = new StreamWriter(tempName))
                    ser.Serialize(writer, this, ns);
                // File.Move throws when the target already exists, so the old file is deleted
                // first.
                if(File.Exists(fileName))
                    File.Delete(fileName);
                File.Move(tempName, fileName);
            }
            catch (Exception ex)
            {
                if (File.Exists(tempName))
                    File.Delete(tempName);
                // A bare throw passes the original exception on with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// As in SaveToFile, errors here propagate: a missing or malformed file throws and leaves
        /// Names unchanged.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            fileName = fileName.Replace(".bbnames", ".bbn");
            XmlSerializer ser = new XmlSerializer(typeof(BBNames));
            TextReader reader = new StreamReader(fileName);
            BBNames obj = (BBNames)ser.Deserialize(reader);
            reader.Close();

            // Only Names is copied from the loaded object into this instance.
            this.Names = obj.Names;
        }

        /// <summary>
        /// Returns the first entry whose name matches when both are lowercased, or null.
        /// </summary>
        public BBName Exists(string name)
        {
            if (this.Names == null)
                return null;
            for (int i = 0; i < this.Names.Length; i++)
                if (this.Names[i].Name.ToLower() == name.ToLower())
                    return this.Names[i];
            return null;
        }

        /// <summary>
        /// Handles each global entry of the other table. If no entry has that name, a copy marked
        /// global is appended. If one does and it has the same type, ID and PSR flag, it is marked
        /// global. A same-named entry that differs in any of these is left as it is.
        /// </summary>
        public void MergeGlobal(BBNames names)
        {
            if (names == null)
                return;
            if (names.Names == null)
                return;
            if (this.Names == null)
                this.Names = new BBName[0];
            for (int i = 0; i < names.Names.Length; i++)
                if (names.Names[i].Global)
                {
                    BBName name = Exists(names.Names[i].Name);
                    if (name == null)
                    {
                        Array.Resize(ref this.Names, this.Names.Length + 1);
                        this.Names[this.Names.Length - 1] = new BBName();
                        this.Names[this.Names.Length - 1].NameType = names.Names[i].NameType;
                        this.Names[this.Names.Length - 1].Name = names.Names[i].Name;
                        this.Names[this.Names.Length - 1].ID = names.Names[i].ID;
                        this.Names[this.Names.Length - 1].IsPSR = names.Names[i].IsPSR;
                        this.Names[this.Names.Length - 1].Global = true;
                    }
                    else if (name.NameType == names.Names[i].NameType && name.ID == names.Names[i].ID && name.IsPSR == names.Names[i].IsPSR)
                        name.Global = true;
                }
        }
    }

    [Serializable()]
    public class BBName
    {
        [XmlAttributeAttribute()]
        public BBNameType NameType;
        [XmlAttributeAttribute()]
        public bool IsPSR;
        [XmlAttributeAttribute()]
        public int ID;
        [XmlAttributeAttribute()]
        public string Name;
        [XmlAttributeAttribute()]
        public bool Global;

        /// <summary>
        /// A register shows its kind, number and a trailing colon, so a PSR with ID 3 gives "PSR3:
        /// "; any other type shows its name.
        /// </summary>
        public override string ToString()
        {
            if (NameType == BBNameType.Register)
            {
                if(IsPSR)
                    return "PSR" + ID.ToString() + ": ";
                else
                    return "GPR" + ID.ToString() + ": "; ;
            }
            else
                return Name;
        }
        /// <summary>
        /// Name starts as an empty string rather than null, so Exists can call ToLower on it.
        /// </summary>
        public BBName()
        {
            Name = "";
        }
    }
}
