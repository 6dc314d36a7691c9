/*
 * Derives a content-based key for a source file and uses it to store and find cached ".MOM" and
 * ".MESTR1" files under a cache root. GetHashFileName hashes the file (sampled when large) plus
 * any companions beside ".ext" sources. GetFileName maps the key to
 * root\first-two-chars\key+extension and returns that path only if the file is present, and
 * AssignMOM copies files to those same paths. A lookup finds what an assignment stored only while
 * the hashed content is unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;


namespace MESManager
{
    public static class MESManager
    {
        private static string tempDir = DefaultTempDir();

        /// <summary>
        /// Default cache root: a fixed subfolder of the roaming application data folder, created if
        /// it is missing.
        /// </summary>
        private static string DefaultTempDir()
        {
            string d = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\EvvoNix";
            if (!Directory.Exists(d)) Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>
        /// Assigning null restores the default root rather than storing null.
        /// </summary>
        public static string TempDir { get { return tempDir; } set { if (value == null) tempDir = DefaultTempDir(); else tempDir = value; } }

        /// <summary>
        /// Hashes the whole array, then appends the type tag and the decimal length, e.g. digest +
        /// ".MOM" + "3200000", so equal hashed buffers with different lengths still give different
        /// keys.
        /// </summary>
        private static string ComputeMD5Checksum(byte[] fileData, long Len, bool bMES)
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] checksum = md5.ComputeHash(fileData);

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < checksum.Length; i++)
                builder.Append(checksum[i].ToString("X2"));
            return builder.ToString() + (bMES ? ".MES" : ".MOM") + Len.ToString();
        }

        public static string GetHashFileName(string File)
        {
            FileStream fileStream = new FileStream(File, FileMode.Open, FileAccess.Read, FileShare.Read);
            bool bMESExists = false;
            bool bAuxExists = false;
            bool bMOMExists = false;
            // The .MES, .aux and .MOM companions only feed the hash for ".ext" sources. Beside a
            // stream, FILE.mes is the map pair's own output, which exists when the pair is assigned
            // and may be gone when it is looked up, so it must not change the name.
            if (Path.GetExtension(File).ToLower() == ".ext")
            {
                bMESExists = System.IO.File.Exists(File + ".MES");
                bAuxExists = System.IO.File.Exists(File + ".aux");
                bMOMExists = System.IO.File.Exists(File + ".MOM");
            }
            try
            {
               
                // Files up to 1 MB are read into this buffer and its zero-filled rest is hashed
                // too; the length suffix keeps such files apart.
                byte[] b = new byte[1024 * 1024];

                //1 MB (2^20 bytov)
                long Len = fileStream.Length;
                if (Len <= 1024 * 1024) fileStream.Read(b, 0, (int)Len);
                else
                {
                    // Large ".wav" files are hashed whole; the flags are only set for ".ext"
                    // sources, so this path always gets the ".MOM" tag.
                    if (Path.GetExtension(File).ToLower() == ".wav")
                    {
                        b = new byte[Len];
                        fileStream.Read(b, 0, (int)Len);
                        return ComputeMD5Checksum(b, Len, bMESExists);
                    }
                    // Samples 31 evenly spaced 32 KB blocks. With Len = 3,200,000, block i starts
                    // at 100,000 × i in the file and lands at 32,768 × i in the buffer, filling
                    // offsets 0 to 1,015,807, and the tail block fills the rest.
                    for (int i = 0; i < 31; i++)
                    {
                        fileStream.Seek(Len / 32 * i, SeekOrigin.Begin);
                        fileStream.Read(b, i * 32 * 1024, 32768);
                    }
                    fileStream.Seek(-32768, SeekOrigin.End);
                    fileStream.Read(b, 1015808, 32768);
                }

                // Present companions are appended whole in the order .MES, .aux, .MOM, so changing
                // any one of them changes the key.
                if (bMESExists)
                {
                    byte[] mes = System.IO.File.ReadAllBytes(File + ".MES");
                    //vytvori prazdne pole o dlzke b + dlzka mes
                    Array.Resize(ref b, b.Length + mes.Length);
                    //prekopiruj mes do b
                    Array.Copy(mes, 0, b, b.Length - mes.Length, mes.Length);
                }

                if (bAuxExists)
                {
                    byte[] aux = System.IO.File.ReadAllBytes(File + ".aux");
                    Array.Resize(ref b, b.Length + aux.Length);
                    Array.Copy(aux, 0, b, b.Length - aux.Length, aux.Length);
                }

                if (bMOMExists)
                {
                    byte[] mom = System.IO.File.ReadAllBytes(File + ".MOM");
                    Array.Resize(ref b, b.Length + mom.Length);
                    Array.Copy(mom, 0, b, b.Length - mom.Length, mom.Length);
                }

                string S = ComputeMD5Checksum(b, Len, bMESExists);
                b = null;
                return S;

            }
            finally
            {
                fileStream.Close();
            }
        }

        /// <summary>
        /// Returns null for a blank path, a missing source, or a cache entry not yet stored.
        /// </summary>
        public static string GetFileName(string File, string ext)
        {
            if (File == null || File.Trim() == "") return null;
            if (!System.IO.File.Exists(File)) return null;

            string Name = GetHashFileName(File);
            string F = TempDir + "\\" + Name.Substring(0, 2) + "\\" + Name + ext;
            if (System.IO.File.Exists(F)) return F;
            else return null;
        }

        public static string GetMESFileName(string File) { return GetFileName(File, ".MESTR1"); }
        public static string GetMOMFileName(string File) { return GetFileName(File, ".MOM"); }

        /// <summary>
        /// Keys by the current hash of file, so its companions must already be in their final
        /// state; existing cache entries are overwritten.
        /// </summary>
        public static void AssignMOM(string mom, string mes, string file)
        {
            string Name = GetHashFileName(file);
            //vytvori docasny adresar, ak este neexistuje, pre temp subory
            Directory.CreateDirectory(TempDir + "\\" + Name.Substring(0, 2));
            //kopirovanie mom a mes suborov z docasneho adresara do docasneho adresara MESManagera - skratka
            File.Copy(mom, TempDir + "\\" + Name.Substring(0, 2) + "\\" + Name + ".MOM", true);
            File.Copy(mes, TempDir + "\\" + Name.Substring(0, 2) + "\\" + Name + ".MESTR1", true);
        }

    }

}
