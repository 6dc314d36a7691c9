/*
 * Random-access byte stream contract with positioned reads and writes, sub-streams, size and
 * close.
 */
using System;
namespace TelleRia {
  internal interface IByteStream {
    /// <summary>
    /// The defaults give a read-only view from offset 0 with no set length.
    /// </summary>
    IByteStream CreateSubStream(ulong offset = 0UL, System.Nullable<ulong> length = default, bool writable = false);
    ulong Position { get; set; }
    bool CanWrite { get; }
    byte[] Read(ulong position, byte[] buffer, uint offset, uint count);
    void Write(ulong position, byte[] buffer, uint offset, uint count);
    void Flush();
    ulong Size();
    void CloseStream();
  }
}
