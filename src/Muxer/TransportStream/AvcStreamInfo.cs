/*
 * Describes an AVC video stream, adding an AVC video descriptor for primary streams and choosing
 * the value GetRxMb reports from level, video format, frame rate and the maximum number of fields
 * per GOP. GetRxMb computes the value once and caches it in CbrMbFromLevel. Primary streams use
 * the full table in GetCbrMbForPrimaryStream, while secondary streams only use it at levels 40 and
 * 41. Any combination the table does not list falls back to the base VideoStreamInfo value.
 */
using System;
using Muxer.ClipInfo;
using static Muxer.ClipInfo.StreamCodingInfo;

namespace Muxer.TransportStream
{
    public class AvcStreamInfo : VideoStreamInfo
    {
        /// <summary>
        /// Cache for GetRxMb; -1 marks not yet computed. Once set it is returned as is, so later
        /// changes in what MesReader reports are not seen.
        /// </summary>
        int CbrMbFromLevel = -1;

        public AvcStreamInfo(MesReader mes, bool isPrimary)
            : base(mes, isPrimary)
        {
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            // Starts from the base video descriptors. Only a primary stream whose stream_type
            // reads as 1 or 2 gets the extra AVC descriptor, and every other stream returns the
            // base array as is.
            HDMV_descriptor[] values = base.GetHDMVDescriptors();

            if (isPrimary)
            {
                int streamType = this.MesReader.GetInt("stream_type");
                if (streamType == 1 || streamType == 2)
                {
                    AVC_video_descriptor avcVideoDescriptor = new AVC_video_descriptor(
                        this.GetProfile(),
                        this.GetLevel(),
                        this.GetConstraintSet0Flag(),
                        this.GetConstraintSet1Flag(),
                        this.GetConstraintSet2Flag(),
                        this.GetConstraintSet3Flag()
                    );

                    // If the base returns null there is nothing to extend, so the AVC descriptor
                    // is dropped and null is returned.
                    if (values != null)
                    {
                        // Array.Resize copies into a new array one slot longer, so values then
                        // refers to a different array from the one the base returned.
                        Array.Resize(ref values, values.Length + 1);
                        values[values.Length - 1] = avcVideoDescriptor;
                    }
                }

            }

            return values;
        }

        /// <summary>
        /// Walks a table keyed first on level, then video format, frame rate and GOP field count.
        /// Whenever an inner switch has no matching case it breaks out to the base value, e.g.
        /// 1080i at 25 with 50 fields and level 32 gets base.GetRxMb(), not a table entry.
        /// </summary>
        private int GetCbrMbForPrimaryStream()
        {
            // Levels above 41 take the top rate of 4800 before any format is looked at, so the
            // per-format branches never see them.
            if (this.GetLevel() > 41)
            {
                return 4800;
            }

            switch (this.VideoFormat)
            {
                // 480i only counts at 29.97; other frame rates break to the base value.
                case VideoFormat.vf480i:
                    if (this.FrameRate == FrameRate.fr29_97)
                    {
                        // More than 60 fields per GOP takes the else branch.
                        if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                        {
                            // With at most 60 fields, levels 30, 31, 32, 40 and 41 map to 1440,
                            // 2016, 2880, 2880 and 4800; any other level falls through the break
                            // to the base value.
                            switch (this.GetLevel())
                            {
                                case 32:
                                    return 2880;
                                case 31:
                                    return 2016;
                                case 30:
                                    return 1440;
                                case 40:
                                    return 2880;
                                case 41:
                                    return 4800;
                            }
                        }
                        else
                        {
                            // Past the field limit, level 30 stays 1440 and every other level gets
                            // 1800, e.g. level 41 with 61 fields gives 1800, not 4800.
                            if (this.GetLevel() == 30)
                            {
                                return 1440;
                            }

                            return 1800;
                        }
                    }
                    break;

                // 576i mirrors 480i with 25 in place of 29.97 and a 50-field limit.
                case VideoFormat.vf576i:
                    if (this.FrameRate == FrameRate.fr25)
                    {
                        if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                        {
                            switch (this.GetLevel())
                            {
                                case 32:
                                    return 2880;
                                case 31:
                                    return 2016;
                                case 30:
                                    return 1440;
                                case 40:
                                    return 2880;
                                case 41:
                                    return 4800;
                            }
                        }
                        else
                        {
                            if (this.GetLevel() == 30)
                            {
                                return 1440;
                            }

                            return 1800;
                        }
                    }
                    break;

                // 1080i only has entries at levels 40 and 41 within the field limit, which is 50
                // fields at 25 and 60 at 29.97. Over the limit it is 1800 at any level.
                case VideoFormat.vf1080i:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr25:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;

                        case FrameRate.fr29_97:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;
                    }
                    break;

                case VideoFormat.vf1080p:
                    // 1080p checks the field count before the frame rate: at 24 or fewer fields,
                    // only 23.97 and 24 with level 40 or 41 have entries.
                    if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                    {
                        switch (this.FrameRate)
                        {
                            case FrameRate.fr23_97:
                            case FrameRate.fr24:
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Over 24 fields, film rates always give 1800; other rates give 1800 up to
                        // 48 fields and 2880 above, e.g. 49 fields at 25 gives 2880.
                        switch (this.FrameRate)
                        {
                            case FrameRate.fr23_97:
                            case FrameRate.fr24:
                                return 1800;
                        }

                        if (this.Getmax_numbers_of_fields_in_GOP() <= 48)
                        {
                            return 1800;
                        }

                        return 2880;
                    }
                    break;

                // 720p field limits are 60 at 59.94, 50 at 50, and 24 at both 23.97 and 24. Within
                // the limit, level 40 gives 2880 and 41 gives 4800; beyond it the result is 1800.
                case VideoFormat.vf720p:
                    switch (this.FrameRate)
                    {
                        case FrameRate.fr59_94:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 60)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;

                        case FrameRate.fr50:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 50)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;

                        case FrameRate.fr23_97:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;

                        case FrameRate.fr24:
                            if (this.Getmax_numbers_of_fields_in_GOP() <= 24)
                            {
                                switch (this.GetLevel())
                                {
                                    case 40:
                                        return 2880;
                                    case 41:
                                        return 4800;
                                }
                            }
                            else
                            {
                                return 1800;
                            }
                            break;
                    }
                    break;
            }

            return base.GetRxMb();
        }

        /// <summary>
        /// Returns the cached value when present; otherwise computes it once, stores it through the
        /// assignment inside the return, and returns it.
        /// </summary>
        public override int GetRxMb()
        {
            if (CbrMbFromLevel != -1)
            {
                return CbrMbFromLevel;
            }

            if (this.isPrimary)
            {
                return CbrMbFromLevel = this.GetCbrMbForPrimaryStream();
            }
            else
            {
                // Secondary streams use a short list: level 32 gives 960, levels 40 and 41 share
                // the primary table, and any other level stores the base value, e.g. a secondary
                // level 31 stream caches base.GetRxMb().
                switch (this.GetLevel())
                {
                    case 32:
                        return CbrMbFromLevel = 960;
                    case 40:
                    case 41:
                        return CbrMbFromLevel = this.GetCbrMbForPrimaryStream();
                    default:
                        return CbrMbFromLevel = base.GetRxMb();
                }
            }
        }
    }
}
