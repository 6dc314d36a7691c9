/*
 * Gives file-level access on disk, with all open handles funnelled through the nested wrapper
 * class. That class keeps two static slots, one reading handle and one writing handle, shared by
 * every StorageFile. Putting a new wrapper into a slot disposes the one it replaces. A read-mode
 * open reuses the cached read handle when the path string matches. StorageFileStream adapts a
 * wrapper to BaseStream, and its sub-streams share the same wrapper. A stream whose wrapper has
 * since been replaced throws InvalidOperationException on its next use.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace TelleRia
{
	internal partial class StorageFile : StorageItem
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseAllStreams()
		{
		    // Setting each slot to null disposes whatever wrapper it held, so every handle this
		    // class opened is closed.
		    FileStreamWrapper.SetReadStream(null);
		    FileStreamWrapper.SetWriteStream(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static StorageFile FromPath(string path)
		{
			return new StorageFile(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private StorageFile(string path) : base(path)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IByteStream Open(FileAccessMode mode)
		{
			// Writability comes from the wrapper, so a stream opened in Read mode is read-only.
			return new StorageFileStream(FileStreamWrapper.Open(base.Path, mode), 0uL, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal BasicProperties GetBasicProperties()
		{
			return new BasicProperties(base.Path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool Exists()
		{
			return new FileInfo(base.Path).Exists;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool IsReadOnly()
		{
			FileInfo info = new FileInfo(base.Path);
			// A file that does not exist reports false, not read-only.
			return info.Exists && info.IsReadOnly;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Delete()
		{
			// Any cached wrapper on this path is disposed first, so this class holds no handle on
			// the file when it is deleted.
			FileStreamWrapper.ReleasePath(base.Path);
			new FileInfo(base.Path).Delete();
		}

		private sealed class FileStreamWrapper : IDisposable
		{
			/// <summary>
			/// Static, so one cached reader and one cached writer exist across all StorageFile
			/// instances.
			/// </summary>
			private static FileStreamWrapper readStream;

			private static FileStreamWrapper writeStream;

			private FileStream stream;

			private bool disposed;

			private readonly bool canWrite;

			private readonly string path;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ReleasePath(string filePath)
			{
			    // Full paths are compared so that relative and absolute spellings of the same file
			    // match. The write slot is checked first, and only one slot is cleared per call.
			    String path = System.IO.Path.GetFullPath(filePath);
			    if (writeStream != null && path == System.IO.Path.GetFullPath(writeStream.Path))
			    {
			        FileStreamWrapper.SetWriteStream(null);
			    }
			    else if (readStream != null && path == System.IO.Path.GetFullPath(readStream.Path))
			    {
			        FileStreamWrapper.SetReadStream(null);
			    }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetReadStream(FileStreamWrapper wrapper)
			{
				// Disposing the previous wrapper invalidates every StorageFileStream still holding
				// it.
				if (readStream != null)
				{
					readStream.Dispose();
				}
				readStream = wrapper;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetWriteStream(FileStreamWrapper wrapper)
			{
				if (writeStream != null)
				{
					writeStream.Dispose();
				}
				writeStream = wrapper;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Dispose(bool disposing)
			{
				// Repeated calls do nothing, so both the explicit Dispose and the finalizer can
				// run without error.
				if (this.disposed)
				{
					return;
				}
				// From the finalizer (disposing false) the FileStream is left alone, because it
				// may already have been finalized itself.
				if (disposing)
				{
					this.stream.Close();
					this.stream.Dispose();
				}
				this.stream = null;
				this.disposed = true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			~FileStreamWrapper()
			{
				this.Dispose(false);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool CanWrite()
			{
				return this.canWrite;
			}

			internal string Path
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.path;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ulong GetLength()
			{
				if (this.disposed)
				{
					throw new InvalidOperationException();
				}
				return (ulong)this.stream.Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal uint Read(ulong position, byte[] buffer, uint offset, uint count)
			{
				if (this.disposed)
				{
					throw new InvalidOperationException();
				}
				// Every call seeks to an absolute position, so streams sharing this wrapper never
				// depend on each other's position. The returned count can be less than count near
				// the end of the file.
				this.stream.Seek((long)position, SeekOrigin.Begin);
				Task<int> task = this.stream.ReadAsync(buffer, (int)offset, (int)count);
				task.Wait();
				return (uint)task.Result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Write(ulong position, byte[] buffer, uint offset, uint count)
			{
				if (this.disposed)
				{
					throw new InvalidOperationException();
				}
				this.stream.Seek((long)position, SeekOrigin.Begin);
				this.stream.WriteAsync(buffer, (int)offset, (int)count).Wait();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Flush()
			{
				if (this.disposed)
				{
					throw new InvalidOperationException();
				}
				this.stream.FlushAsync().Wait();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static FileStreamWrapper Open(string path, FileAccessMode mode)
			{
				// Unlike ReleasePath, this compares raw path strings. For example, "a\b.dat" and
				// "C:\x\a\b.dat" for the same file open a second handle, and the first one is
				// disposed.
				if (mode == FileAccessMode.Read && readStream != null && path == readStream.Path)
				{
					return readStream;
				}
				// The Read-Write and Create modes always get a fresh wrapper, which disposes the
				// previous writer even when it is on the same path.
				return new FileStreamWrapper(path, mode);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private FileStreamWrapper(string path, FileAccessMode mode)
			{
				this.path = path;
				switch (mode)
				{
				    case FileAccessMode.Read:
				        this.canWrite = false;
				        this.stream = File.OpenRead(path);
				        // Registering here disposes the reader previously cached.
				        FileStreamWrapper.SetReadStream(this);
				        break;
				    case FileAccessMode.ReadWrite:
				        this.canWrite = true;
				        // FileMode.OpenOrCreate keeps the existing bytes and does not truncate, so
				        // writing 10 bytes over a 100-byte file leaves it 100 bytes long.
				        this.stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				        FileStreamWrapper.SetWriteStream(this);
				        break;
				    case FileAccessMode.Create:
				        this.canWrite = true;
				        // File.Create truncates an existing file to zero length.
				        this.stream = File.Create(path);
				        FileStreamWrapper.SetWriteStream(this);
				        break;
				}
			}
		}

		private partial class StorageFileStream : BaseStream
		{
			/// <summary>
			/// Shared with every sub-stream created from this one.
			/// </summary>
			private FileStreamWrapper wrapper;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal StorageFileStream(FileStreamWrapper wrapper, ulong offset, ulong? length)
				: this(wrapper, offset, length, wrapper.CanWrite())
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private StorageFileStream(FileStreamWrapper wrapper, ulong offset, ulong? length, bool writable)
				: base(offset, length, writable, long.MaxValue)
			{
				this.wrapper = wrapper;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override IByteStream CreateSubStreamCore(ulong offset, ulong? length, bool writable)
			{
				// The sub-stream reads and writes through the same handle, so disposing the
				// wrapper affects both.
				return new StorageFileStream(this.wrapper, offset, length, writable);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void SetLengthCore(ulong length)
			{
				// Files grow by writing past their end; the wrapper keeps no other way to resize.
				throw new NotSupportedException();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override ulong GetLengthCore()
			{
				return this.wrapper.GetLength();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override byte[] ReadCore(ulong position, byte[] buffer, uint offset, uint count)
			{
				// The byte count from the wrapper is dropped. On a short read near the end of the
				// file, the rest of the requested range keeps its earlier contents.
				this.wrapper.Read(position, buffer, offset, count);
				return buffer;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void WriteCore(ulong position, byte[] buffer, uint offset, uint count)
			{
				this.wrapper.Write(position, buffer, offset, count);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void FlushCore()
			{
				this.wrapper.Flush();
			}
		}
	}
}
