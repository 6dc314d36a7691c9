/*
 * Extends IBaseWriter with writes of bool and of signed and unsigned 16-, 32- and 64-bit integers,
 * one method each.
 */
namespace TelleRia {
  internal interface ILittleWriter : IBaseWriter {
    void WriteBoolean(bool value);
    void WriteInt16(short value);
    void WriteInt32(int value);
    void WriteInt64(long value);
    void WriteUInt16(ushort value);
    void WriteUInt32(uint value);
    void WriteUInt64(ulong value);
  }
}
