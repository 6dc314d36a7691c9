/*
 * Holds a single MVCDepViewID integer; MVCDataEntryInfoType refers to it.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class MVCDepViewInfoType1
	{
		public int MVCDepViewID;
	}
}
