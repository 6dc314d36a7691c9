/*
 * Small array helpers: byte-array equality checked element by element, a linear membership test,
 * and AddToList, which uses that test to grow an int array as an ordered set without duplicates.
 */
using System;
using System.Runtime.CompilerServices;

namespace PelvoNor.Utils
{
	public static class ArrayUtils
	{
		/// <summary>
		/// Neither array may be null. Unequal lengths return false before any element is compared.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool Equals(byte[] arr1, byte[] arr2)
		{
			if(arr1.Length != arr2.Length)
				return false;
			for(int i = 0; i < arr1.Length; i++)
			{
				if(arr1[i] != arr2[i])
					return false;
			}
			return true;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsInList(int[] list, int value)
		{
			if(list == null)
				return false;
			if(list.Length == 0)
				return false;
			for(int i = 0; i < list.Length; i++)
			{
				if(list[i] == value)
					return true;
			}
			return false;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static void AddToList(ref int[] list, int value)
		{
			if(list == null)
				list = new int[0];
			if(IsInList(list, value))
				return;
			Array.Resize(ref list, list.Length + 1);
			list[list.Length - 1] = value;
		}
	}
}
