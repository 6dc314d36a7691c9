/*
 * An empty class with no members, used as the type of the ISRC fields on assets.
 */
namespace Scenarist.AuthoringDBFile.AssetBlock
{
	public class ISRCType
	{
	}
}
