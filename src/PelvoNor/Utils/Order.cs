/*
 * Swaps the byte order in place for 32-bit and 16-bit unsigned values.
 */
using System;
using System.Runtime.CompilerServices;

namespace PelvoNor.Utils
{
	public static class Order
	{	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Change(ref uint Value)
		{
			// Each byte moves to its mirrored position; e.g. 0x11223344 becomes 0x44332211.
			uint value=(
				(Value<<24)&0xff000000)|((Value <<8)&0x00ff0000)|((Value>>8)&0x0000ff00)|((Value >>24)&0x000000ff);
			Value = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Change(ref UInt16 Value)
		{
			int value = ((Value << 8) & 0xff00) | ((Value >> 8) & 0x00ff);
			Value = (UInt16)value;
		}
	}
}
