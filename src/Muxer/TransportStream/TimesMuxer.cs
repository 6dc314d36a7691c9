using System.Windows.Forms;

namespace Muxer.TransportStream
{
    /// <summary>
    /// Содержит стандартные значения временных констант.
    /// </summary>
    public static class TimesMuxer
    {
        /// <summary>
        /// Получает количество кадров в секунду.
        /// </summary>
        /// <param name="frameRate"> Код количества кадров в секунду. 
        /// Возможные значения:
        /// <br> 0 - неопределено. </br>
        /// <br> 1 - 23.976 кадра/c. </br>
        /// <br> 2 - 24 кадра/c. </br>
        /// <br> 3 - 25 кадра/c. </br>
        /// <br> 4 - 29.97 кадра/c. </br>
        /// <br> 6 - 50 кадра/c. </br>
        /// <br> 7 - 59.94 кадра/c. </br>
        /// <br> 8 - 60 кадра/c. </br>
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetFps(int frameRate)
        {
            // Only codes 1-4 and 6-8 are mapped.
            if (frameRate == 1)
                return 23.976;
            if (frameRate == 2)
                return 24;
            if (frameRate == 3)
                return 25;
            if (frameRate == 4)
                return 29.97;
            if (frameRate == 6)
                return 50;
            if (frameRate == 7)
                return 59.94;
            if (frameRate == 8)
                return 60;

            // Unknown codes, including 0 and 5, fall back to 23.976 instead of failing.
            return 23.976;
        }
    }
}
