using System.Runtime.CompilerServices;
using btFy13pd5uf4WC4h18;

namespace Muxer.Mom
{
        /// <summary>
        /// Base for media inputs. Each subclass reports its progress range through MaxProgress and
        /// builds its maps in CreateMaps.
        /// </summary>
        public abstract class MediaFile
        {
                protected string FileName;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public MediaFile(string FileName)
                {
                        this.FileName = FileName;
                }

                public delegate void OnProgressDelegate(int value, out bool abort, ErrorWarningList ewl);

                /// <summary>
                /// Optional callback. Setting abort to true asks the caller to stop work.
                /// </summary>
                public OnProgressDelegate progress;

                public abstract int MaxProgress();

                public abstract void CreateMaps(Options options, bool UseMESManager, string MESManagerDir);

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string VideoFormatText(int value)
                {
                        // Codes without a case fall through to their decimal text, so unknown
                        // values still show.
                        switch (value)
                        {
                                case 1: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89426);
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89446);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89466);
                                case 4: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89486);
                                case 5: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89508);
                                case 6: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89528);
                                case 7: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89550);
                                case 8: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89570);
                        }
                        return value.ToString();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string FrameRateText(int value)
                {
                        // There is no case for 5, so code 5 is shown as the number "5".
                        switch (value)
                        {
                                case 1: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89592);
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89656);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89678);
                                case 4: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89700);
                                case 6: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89762);
                                case 7: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89784);
                                case 8: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89846);
                        }
                        return value.ToString();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public static string AspectRatioText(int value)
                {
                        // Only codes 2 and 3 have names. Every other value, including 0 and 1,
                        // prints as its number.
                        switch (value)
                        {
                                case 2: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89864);
                                case 3: return kgbOBx7BanbFa22Hp9.GXRNFAoi8iN(89882);
                        }
                        return value.ToString();
                }

        }
}
