/*
 * Holds the platform's directory separator as a one-character string, set once by the static
 * constructor.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal class Shared
	{
		internal static string DirectorySeparator;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Shared()
		{
			char separator = Path.DirectorySeparatorChar;
			DirectorySeparator = separator.ToString();
		}
	}
}
