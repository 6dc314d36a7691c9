/*
 * Computes a SHA-1 digest incrementally: Update feeds in pieces of data and GetHash finalizes the
 * hash and returns it. Disposal frees the CNG hasher once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace TelleRia
{
	internal class HashSHA1 : IDisposable
	{
		private SHA1Cng hash;

		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			if (disposing && hash != null)
			{
				hash.Dispose();
			}
			hash = null;
			disposed = true;
		}

		~HashSHA1()
		{
			Dispose(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal HashSHA1()
		{
			hash = new SHA1Cng();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Update(byte[] data, uint length)
		{
			// Hashes the first length bytes of data; passing data as its own output leaves it
			// unchanged.
			hash.TransformBlock(data, 0, checked((int)length), data, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal byte[] GetHash()
		{
			// An empty final block closes the hash, so Hash then holds the 20-byte digest.
			hash.TransformFinalBlock(new byte[0], 0, 0);
			return hash.Hash;
		}
	}
}
