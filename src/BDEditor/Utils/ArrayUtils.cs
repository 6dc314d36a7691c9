/*
 * Adds, inserts, deletes and finds elements in plain arrays passed by ref. Every change goes
 * through Array.Resize, which allocates a new array, copies the elements and points the caller's
 * variable at it, so other references to the old array do not see the change. The add and insert
 * methods treat a null array as empty, while Equals and Contains read Length directly and throw on
 * null.
 */
using System;
using System.Runtime.CompilerServices;
namespace BDEditor.Utils
{
	public static class ArrayUtils
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddToList(ref long[] array, long element)
		{
			if (array == null)
			{
				array = new long[0];
			}
			// Resizing copies the whole array each time, so appending n items one by one costs
			// about n²/2 element copies.
			Array.Resize<long>(ref array, array.Length + 1);
			array[array.Length - 1] = element;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsInList(int value, int[] list)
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
			// This int overload keeps values unique, so adding 5 to [3, 5] leaves the array
			// unchanged; the long overload appends without checking.
			if (ArrayUtils.IsInList(list, value))
			{
				return;
			}
			Array.Resize<int>(ref list, list.Length + 1);
			list[list.Length - 1] = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Equals(int[] arr1, int[] arr2)
		{
			if (arr1.Length != arr2.Length)
			{
				return false;
			}
			for (int i = 0; i < arr1.Length; i++)
			{
				if (arr1[i] != arr2[i])
				{
					return false;
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Equals(byte[] arr1, byte[] arr2)
		{
			if (arr1.Length != arr2.Length)
			{
				return false;
			}
			for (int i = 0; i < arr1.Length; i++)
			{
				if (arr1[i] != arr2[i])
				{
					return false;
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Insert<T>(ref T[] array, int index, T value)
		{
			if (array == null)
			{
				array = new T[0];
			}
			try
			{
				Array.Resize<T>(ref array, array.Length + 1);
				// Shifts the tail right one slot before writing: inserting x at 1 in [a, b, c]
				// goes [a, b, c, default] to [a, b, b, c] to [a, x, b, c]. An index equal to the
				// old length appends.
				Array.Copy(array, index, array, index + 1, array.Length - index - 1);
				array[index] = value;
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Delete<T>(ref T[] array, int index)
		{
			if (array == null)
			{
				return;
			}
			// An index at or past the end, or a negative one, leaves the array unchanged; the
			// negative case throws inside the try and the exception is swallowed.
			if (index >= array.Length)
			{
				return;
			}
			try
			{
				if (index < array.Length - 1)
				{
					Array.Copy(array, index + 1, array, index, array.Length - index - 1);
				}
				Array.Resize<T>(ref array, array.Length - 1);
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Add<T>(ref T[] array, T value)
		{
			if (array == null)
			{
				array = new T[0];
			}
			try
			{
				Array.Resize<T>(ref array, array.Length + 1);
				array[array.Length - 1] = value;
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Contains(byte[] basicArray, byte[] arrayToFind)
		{
			int num = arrayToFind.Length;
			int num2 = basicArray.Length - num;
			// Returns the first match position, for example 1 when finding [2, 3] in [1, 2, 3, 2,
			// 3]. An empty pattern returns 0, and a longer pattern makes num2 negative, so the
			// loop never runs and -1 is returned.
			for (int i = 0; i <= num2; i++)
			{
				int num3;
				for (num3 = 0; num3 < num; num3++)
				{
					if (arrayToFind[num3] != basicArray[i + num3])
					{
						break;
					}
				}
				if (num3 == num)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
