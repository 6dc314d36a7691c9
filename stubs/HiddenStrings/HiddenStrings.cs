// Plain stand-in for the hidden-string and protection runtime that the first commit calls but does not
// hold. The first commit holds none of the hidden strings' data: nothing here decodes anything or holds
// their plain text. Every lookup answers a token, "<s" + id + ">" (for a string key "<s" + key + ">", for a
// named member "<s" + member name + ">"), so that a writer and a reader of the same id still agree. The
// start-up calls do nothing, and LrmNF8l3adp hands out a standard cipher that its callers key themselves.
using System.Security.Cryptography;

internal static class HiddenString
{
    internal static string Token(object id)
    {
        return "<s" + id + ">";
    }
}

internal static class StringTable
{
    public static string Get(int id) { return HiddenString.Token(id); }

    public static string GetString(int id) { return HiddenString.Token(id); }
}

internal static class StringDecoder
{
    public static string Get(int id) { return HiddenString.Token(id); }
}

internal static class ProtectedStrings
{
    public static string Get(int id) { return HiddenString.Token(id); }
}

internal static class StringDecrypt
{
    public static string GetString(string key) { return HiddenString.Token(key); }
}

internal static class StringObfuscator
{
    public static string SFL(string key) { return HiddenString.Token(key); }
}

internal static class RuntimeInitializer
{
    /// <summary>Start-up call of the protection runtime: does nothing here.</summary>
    public static void Initialize() { }
}

namespace btFy13pd5uf4WC4h18
{
    internal static class kgbOBx7BanbFa22Hp9
    {
        public static string GXRNFAoi8iN(int id) { return HiddenString.Token(id); }

        /// <summary>The cipher the callers key themselves (key and IV are theirs).</summary>
        public static SymmetricAlgorithm LrmNF8l3adp() { return Rijndael.Create(); }
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    internal static class VGBw0HDkD6ecRxNgrT
    {
        /// <summary>Start-up call of the protection runtime: does nothing here.</summary>
        public static void gY39O2qzTSjjY() { }
    }
}

namespace MuxerResources
{
    internal static class Resources
    {
        public static string GetString(string key) { return HiddenString.Token(key); }
    }
}

namespace NtspScenarist.Properties
{
    internal static class Resources
    {
        public static string STR_789 => HiddenString.Token(nameof(STR_789));
        public static string STR_12021 => HiddenString.Token(nameof(STR_12021));
        public static string STR_12022 => HiddenString.Token(nameof(STR_12022));
    }
}

namespace Muxer.Helper
{
    internal static class Lang
    {
        public static string Get(string key) { return HiddenString.Token(key); }
    }
}

namespace Muxer.Utils
{
    internal sealed class BytesFlow
    {
        public static readonly BytesFlow Instance = new BytesFlow();

        public string GetBytesFromFlow(int id) { return HiddenString.Token(id); }
    }

    internal static class Muxer_strings
    {
        public static string s291 => HiddenString.Token(nameof(s291));
        public static string FieldValue => HiddenString.Token(nameof(FieldValue));
        public static string Mlp_SyncWordIsNotDetected => HiddenString.Token(nameof(Mlp_SyncWordIsNotDetected));
        public static string Mlp_UnknownSyncframePattern => HiddenString.Token(nameof(Mlp_UnknownSyncframePattern));
        public static string MLPOnly_AudioMaps_AudioSamplingFrequency => HiddenString.Token(nameof(MLPOnly_AudioMaps_AudioSamplingFrequency));
        public static string MLPOnly_AudioMaps_AudioSamplingFrequencyNotRealValueParserDefault48kHz => HiddenString.Token(nameof(MLPOnly_AudioMaps_AudioSamplingFrequencyNotRealValueParserDefault48kHz));
        public static string MLPOnly_AudioMaps_StreamIsConstantbitrate => HiddenString.Token(nameof(MLPOnly_AudioMaps_StreamIsConstantbitrate));
        public static string MLPOnly_AudioMaps_Substreams => HiddenString.Token(nameof(MLPOnly_AudioMaps_Substreams));
        public static string MLPOnly_AudioMaps_SubstreamInfoText => HiddenString.Token(nameof(MLPOnly_AudioMaps_SubstreamInfoText));
    }
}
