/*
 * Describes a VC-1 video stream: one registration descriptor carrying profile and level, and a
 * GetRxMb value chosen from video format, frame rate and the maximum fields per GOP. Level does
 * not enter the rate choice, and nothing is cached, so the table is walked on every call.
 * Combinations the table does not list fall back to the base VideoStreamInfo value.
 */
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class Vc1StreamInfo : VideoStreamInfo
    {
        public Vc1StreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        /// <summary>
        /// Unlike AVC, this does not start from the base descriptors; the array always holds
        /// exactly one entry.
        /// </summary>
        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            return new HDMV_descriptor[]
            {
                new VC_1_registration_descriptor(this.GetProfile(), this.GetLevel())
            };
        }

        public override int GetRxMb()
        {
            // Each listed frame rate has a field limit; within it the higher value applies, above
            // it 1800. Unlisted frame rates break out of the inner switch to the base value.
            switch (this.VideoFormat)
            {
                // 480i only at 29.97: 2400 up to 60 fields, 1800 beyond, e.g. 61 fields gives
                // 1800.
                case VideoFormat.vf480i:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr29_97:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                            {
                                return 2400;
                            }

                            return 1800;
                    }
                    break;

                // 576i only at 25, with a 50-field limit.
                case VideoFormat.vf576i:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr25:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                            {
                                return 2400;
                            }

                            return 1800;
                    }
                    break;

                // 1080i allows 4800 within 50 fields at 25 or 60 at 29.97.
                case VideoFormat.vf1080i:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr25:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                            {
                                return 4800;
                            }

                            return 1800;

                        case FrameRate.fr29_97:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                            {
                                return 4800;
                            }

                            return 1800;
                    }
                    break;

                // 1080p is listed only for 23.97 and 24, with a 24-field limit.
                case VideoFormat.vf1080p:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr23_97:
                        case FrameRate.fr24:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                            {
                                return 4800;
                            }

                            return 1800;
                    }
                    break;

                case VideoFormat.vf720p:
                    // 720p is the only format that tells primary from secondary streams; primary
                    // ones get 4800 within the limit.
                    if (this.isPrimary)
                    {
                        // Primary limits are 60 fields at 59.94, 50 at 50, and 24 at both 23.97
                        // and 24; 59.94 with 61 fields gives 1800.
                        switch (this.FrameRate)
                        {
                            case FrameRate.fr59_94:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                                {
                                    return 4800;
                                }

                                return 1800;

                            case FrameRate.fr50:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                                {
                                    return 4800;
                                }

                                return 1800;

                            case FrameRate.fr23_97:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                                {
                                    return 4800;
                                }

                                return 1800;

                            case FrameRate.fr24:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                                {
                                    return 4800;
                                }

                                return 1800;
                        }
                    }
                    else
                    {
                        // Secondary 720p has a different rate set, 24, 23.97, 29.97 and 25, with
                        // limits of 24, 24, 30 and 25 and 2400 within them, e.g. 29.97 with 30
                        // fields gives 2400 and 31 gives 1800; 59.94 or 50 break to the base
                        // value.
                        switch (this.FrameRate)
                        {
                            case FrameRate.fr24:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                                {
                                    return 2400;
                                }

                                return 1800;

                            case FrameRate.fr23_97:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                                {
                                    return 2400;
                                }

                                return 1800;

                            case FrameRate.fr29_97:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 30)
                                {
                                    return 2400;
                                }

                                return 1800;

                            case FrameRate.fr25:
                                if (this.Getmax_numbers_of_fields_in_GOP() <= 25)
                                {
                                    return 2400;
                                }

                                return 1800;
                        }
                    }
                    break;
            }

            // Reached for any format or frame rate not handled above.
            return base.GetRxMb();
        }
    }
}
