/*
 * Sets up the CPCMF record with fixed defaults: the update flag turned on, version and identifier
 * strings, and a region code.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
//-----------------------

namespace Scenarist.AuthoringDBFile.CPCMFBlock
{
	public class CPCMFBlockType
	{
        public CPCMFType CPCMF;

        //-------------------------------------------
        // CPCMFBlockType().

        public CPCMFBlockType()
        {
            CPCMF.UpdateFlag = true;
            CPCMF.CptblVer = "0401";
            CPCMF.UniqueID = "0401";
            CPCMF.RegionCode = 0x80;
        }
	}
}
