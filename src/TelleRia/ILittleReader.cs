/*
 * Extends IBaseReader with reads of bool and of signed and unsigned 16-, 32- and 64-bit integers.
 */
namespace TelleRia {
  internal interface ILittleReader : IBaseReader {
    bool ReadBoolean();
    short ReadInt16();
    int ReadInt32();
    long ReadInt64();
    ushort ReadUInt16();
    uint ReadUInt32();
    ulong ReadUInt64();
  }
}
