/*
 * Declares no members; it keeps the inherited fields and ProfileIdc preset.
 */
using System.Runtime.CompilerServices;

namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class MVCDepViewInfoType : MPEG4AVCInfoType
	{
	}
}
