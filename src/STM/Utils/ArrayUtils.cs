/*
 * Converts integers to big-endian byte arrays and keeps small int arrays as lists that grow by one
 * slot at a time. The list helpers build on IsInList, which lets AddToList skip values already
 * present. Null and empty inputs get fixed results rather than exceptions.
 */
using System;
using System.Runtime.CompilerServices;

namespace STM.Utils
{
	public static class ArrayUtils
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ToBytes(uint[] value)
		{
			if (value == null)
			{
				return null;
			}
			if (value.Length == 0)
			{
				return new byte[0];
			}
			// Each uint takes four bytes, most significant first, so 0x01020304 becomes 01 02 03
			// 04.
			byte[] array = new byte[value.Length * 4];
			for (int i = 0; i < value.Length; i++)
			{
				array[i * 4] = (byte)(value[i] >> 24 & 255u);
				array[i * 4 + 1] = (byte)(value[i] >> 16 & 255u);
				array[i * 4 + 2] = (byte)(value[i] >> 8 & 255u);
				array[i * 4 + 3] = (byte)(value[i] & 255u);
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInList(int[] list, int value)
		{
			if (list == null)
			{
				return false;
			}
			if (list.Length == 0)
			{
				return false;
			}
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i] == value)
				{
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddToList(ref int[] list, int value)
		{
			if (list == null)
			{
				list = new int[0];
			}
			// Together with the null guard above, repeated calls keep the list free of duplicates;
			// Array.Resize replaces the caller's array through the ref parameter.
			if (ArrayUtils.IsInList(list, value))
			{
				return;
			}
			Array.Resize<int>(ref list, list.Length + 1);
			list[list.Length - 1] = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddToList(ref int[] list, int value, bool addAnyWay)
		{
			if (list == null)
			{
				list = new int[0];
			}
			// With addAnyWay true, the duplicate check is skipped and the value is always
			// appended.
			if (!addAnyWay && ArrayUtils.IsInList(list, value))
			{
				return;
			}
			Array.Resize<int>(ref list, list.Length + 1);
			list[list.Length - 1] = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsZeroArray(int[] array)
		{
			if (array == null)
			{
				// Null and empty arrays both count as all zero.
				return true;
			}
			if (array.Length == 0)
			{
				return true;
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] != 0)
				{
					return false;
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] LongToArray(long value)
		{
			// Only the low 40 bits survive, big-endian in five bytes: 0x0102030405 gives 01 02 03
			// 04 05, and higher bits are dropped.
			byte[] array = new byte[] { 0, 0, 0, 0, (byte)(value & 255L) };
			array[3] = (byte)(value >> 8 & 255L);
			array[2] = (byte)(value >> 16 & 255L);
			array[1] = (byte)(value >> 24 & 255L);
			array[0] = (byte)(value >> 32 & 255L);
			return array;
		}
	}
}
