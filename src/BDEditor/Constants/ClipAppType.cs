/*
 * Maps a clip application type number from 1 to 9 onto one of nine static strings. The static
 * constructor fills Type1 through Type9 before the class is first used: it first calls
 * cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY, then takes each string from
 * btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN with its own numeric key.
 */
using System.Runtime.CompilerServices;
namespace BDEditor.Constants
{
	public static class ClipAppType
	{
		/// <summary>
		/// These fields are public and writable, so reassigning one changes what ToString returns
		/// for its number.
		/// </summary>
		public static string Type1;

		public static string Type2;

		public static string Type3;

		public static string Type4;

		public static string Type5;

		public static string Type6;

		public static string Type7;

		public static string Type8;

		public static string Type9;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToString(int appType)
		{
			if (appType == 1)
			{
				return ClipAppType.Type1;
			}
			if (appType == 2)
			{
				return ClipAppType.Type2;
			}
			if (appType == 3)
			{
				return ClipAppType.Type3;
			}
			if (appType == 4)
			{
				return ClipAppType.Type4;
			}
			if (appType == 5)
			{
				return ClipAppType.Type5;
			}
			if (appType == 6)
			{
				return ClipAppType.Type6;
			}
			if (appType == 7)
			{
				return ClipAppType.Type7;
			}
			if (appType == 8)
			{
				return ClipAppType.Type8;
			}
			if (appType == 9)
			{
				return ClipAppType.Type9;
			}
			// Any number outside 1 to 9, such as 0, 10 or a negative value, yields an empty string
			// rather than null.
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ClipAppType()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.gY39O2qzTSjjY();
			// Each field takes a distinct key, and the keys rise from 62358 for Type1 to 63314 for
			// Type9.
			ClipAppType.Type1 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62358);
			ClipAppType.Type2 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62426);
			ClipAppType.Type3 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62526);
			ClipAppType.Type4 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62624);
			ClipAppType.Type5 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62736);
			ClipAppType.Type6 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62840);
			ClipAppType.Type7 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(62920);
			ClipAppType.Type8 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63136);
			ClipAppType.Type9 = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(63314);
		}
	}
}
