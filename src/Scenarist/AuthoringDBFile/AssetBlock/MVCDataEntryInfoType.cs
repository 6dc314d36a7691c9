/*
 * Adds an MVCDepViewInfo field to the inherited parameter fields and preset.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class MVCDataEntryInfoType : MPEG4AVCInfoType
	{
		public MVCDepViewInfoType1 MVCDepViewInfo;
	}
}
