/*
 * Holds the coding attributes of one stream: language, video format and frame rate, audio
 * presentation and sampling rate, offset sequence count, dynamic range and colour space. A new
 * instance defaults to "eng", 32 offset sequences and zero elsewhere. Clone copies all nine fields
 * into a new object.
 */
namespace BDEditor.Project.STNTable
{
    public class STNStreamAttr
    {
        /// <summary>
        /// An int kept apart from STNStream's enum StreamCodingType; nothing shown keeps the two in
        /// step.
        /// </summary>
        public int StreamCodingType = 0;
        public string Language = "eng";
        public int VideoFormat = 0;
        public int FrameRate = 0;
        public int number_of_offset_sequences = 32;
        public int dynamic_range_type = 0;
        public int color_space = 0;

        public int AudioPresentationType = 0;
        public int SamplingFrequency = 0;

        public STNStreamAttr Clone()
        {
            return new STNStreamAttr 
            {
                StreamCodingType = this.StreamCodingType,
                Language = this.Language,
                VideoFormat = this.VideoFormat,
                FrameRate = this.FrameRate,

                AudioPresentationType = this.AudioPresentationType,
                SamplingFrequency = this.SamplingFrequency,
                number_of_offset_sequences = this.number_of_offset_sequences,
                dynamic_range_type = this.dynamic_range_type,
                color_space = this.color_space
            };
        }
    }
}
