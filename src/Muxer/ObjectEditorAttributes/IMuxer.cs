/*
 * Single-method contract: Mux receives a MyBitWriter to write the object's output into.
 */
using Muxer.Utils;
namespace Muxer.ObjectEditorAttributes
{
    internal interface IMuxer
    {
        void Mux(MyBitWriter writer);
    }
}
