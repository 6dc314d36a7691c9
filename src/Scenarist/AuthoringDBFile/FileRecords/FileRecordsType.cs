/*
 * Holds the project's file records as an array that XML serialization writes as one FileRecord
 * element per entry.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
//----------------------

namespace Scenarist.AuthoringDBFile.FileRecords
{
    public class FileRecordsType
    {
	    //-----
        [XmlElement("FileRecord")]
		public FileRecordType[] FileRecords;

        //-------------------------------------------
        // Insert().

        public void Insert(string fileName)
        {
        }
    }
}
