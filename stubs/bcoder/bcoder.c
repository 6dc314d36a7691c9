/*
 * Stand-in for bcoder.dll, the native helper library that the first commit calls through P/Invoke
 * (src/Muxer/TransportStream/MediaStreamToSourcePacketsConverter.cs, src/ObraRel/FormSTMMain.cs)
 * and does not hold. It is not the maker's library: each function is written from its caller and
 * computes the decoder-buffer parameter it is asked for from the T-STD of ISO/IEC 13818-1 and the
 * level limits of the codec standards (ITU-T H.264 Annex A, H.265 Annex A, ISO/IEC 13818-2 8.2,
 * SMPTE 421M Annex D). Rates are returned in Mbit/s (the callers multiply by 1e6), buffer sizes in
 * bytes. SetSerialNumber refuses every key. The build compiles it with gcc into libbcoder.so.
 */
#include <stddef.h>

#define MB_PER_S(w, h, fps) ((double)(((w) + 15) / 16) * (double)(((h) + 15) / 16) * (fps))

/* Disc limits applied on top of the codec levels: the video elementary stream of a disc is at
 * most 40 Mbit/s and its coded picture buffer at most 30 Mbit. */
#define DISC_VIDEO_MAX_MBPS 40.0
#define DISC_CPB_BITS 30000000.0

/* Video format codes of the clip information (video_format) and frame rate codes (frame_rate). */
static int fmt_size(int fmt, int *w, int *h)
{
    switch (fmt)
    {
    case 1: *w = 720; *h = 480; return 1;   /* 480i */
    case 2: *w = 720; *h = 576; return 1;   /* 576i */
    case 3: *w = 720; *h = 480; return 1;   /* 480p */
    case 4: *w = 1920; *h = 1080; return 1; /* 1080i */
    case 5: *w = 1280; *h = 720; return 1;  /* 720p */
    case 6: *w = 1920; *h = 1080; return 1; /* 1080p */
    case 7: *w = 720; *h = 576; return 1;   /* 576p */
    case 8: *w = 3840; *h = 2160; return 1; /* 2160p */
    default: return 0;
    }
}

static double rate_fps(int code)
{
    switch (code)
    {
    case 1: return 24000.0 / 1001.0;
    case 2: return 24.0;
    case 3: return 25.0;
    case 4: return 30000.0 / 1001.0;
    case 6: return 50.0;
    case 7: return 60000.0 / 1001.0;
    default: return 0.0;
    }
}

/* H.264 Table A-1: level_idc, MaxMBPS, MaxFS, MaxBR (1000 bit/s, VCL), MaxCPB (1000 bit). */
static const struct { int level; double mbps, fs, br, cpb; } avc_levels[] = {
    {10, 1485, 99, 64, 175},       {11, 3000, 396, 192, 500},     {12, 6000, 396, 384, 1000},
    {13, 11880, 396, 768, 2000},   {20, 11880, 396, 2000, 2000},  {21, 19800, 792, 4000, 4000},
    {22, 20250, 1620, 4000, 4000}, {30, 40500, 1620, 10000, 10000}, {31, 108000, 3600, 14000, 14000},
    {32, 216000, 5120, 20000, 20000}, {40, 245760, 8192, 20000, 25000}, {41, 245760, 8192, 50000, 62500},
    {42, 522240, 8704, 50000, 62500}, {50, 589824, 22080, 135000, 135000}, {51, 983040, 36864, 240000, 240000},
};

static int avc_level(int level_idc)
{
    for (size_t i = 0; i < sizeof(avc_levels) / sizeof(avc_levels[0]); i++)
        if (avc_levels[i].level == level_idc)
            return (int)i;
    return -1;
}

/* Level check: the picture size and macroblock rate must lie within the level. Interlaced
 * formats are coded as frame pairs of fields, so the frame rate counts. */
static int avc_fits(int i, int fmt, int frameRate, int progressive)
{
    int w, h;
    double fps = rate_fps(frameRate);
    (void)progressive;
    if (i < 0 || !fmt_size(fmt, &w, &h) || fps <= 0.0)
        return 0;
    return MB_PER_S(w, h, 1.0) <= avc_levels[i].fs && MB_PER_S(w, h, fps) <= avc_levels[i].mbps;
}

static double min_d(double a, double b) { return a < b ? a : b; }
static double max_d(double a, double b) { return a > b ? a : b; }

/* 13818-1 2.14.3.1: Rbx = 1200 x MaxBR (NAL bit rate), held to the disc video maximum. */
double Function1(int resolution, int frameRate, int level, int aspectRatio, int progressive)
{
    int i = avc_level(level);
    (void)aspectRatio;
    if (!avc_fits(i, resolution, frameRate, progressive))
        return 0.0;
    return min_d(1200.0 * avc_levels[i].br / 1e6, DISC_VIDEO_MAX_MBPS);
}

/* Rx = 1.2 x Rbx (the transport buffer drains 20 % faster than the stream). */
double Function2(int resolution, int frameRate, int level, int aspectRatio, int progressive)
{
    return 1.2 * Function1(resolution, frameRate, level, aspectRatio, progressive);
}

/* EB = CPB size: 1200 x MaxCPB of level 4 (30 Mbit), the disc's buffer limit. */
int Function3(void)
{
    return (int)(min_d(1200.0 * avc_levels[avc_level(40)].cpb, DISC_CPB_BITS) / 8.0);
}

/* MB = BSmux + BSoh = (0.004 s + 1/750 s) x max(1200 x MaxBR, 2 Mbit/s), for level 4.1. */
int Function4(void)
{
    double r = max_d(1200.0 * avc_levels[avc_level(41)].br, 2e6);
    return (int)((0.004 + 1.0 / 750.0) * r / 8.0 + 0.5);
}

/* Rate check: codingType (0x1B AVC, 0x24 HEVC, 0xEA VC-1, 0x02 MPEG-2), level, rate in Mbit/s. */
static double level_max_mbps(int codingType, int level);
int Function5(int codingType, int level, double mbps)
{
    double max = level_max_mbps(codingType, level);
    return max > 0.0 && mbps <= max;
}

/* Rbx for a stream of known peak rate (Mbit/s): 1.2 x the rate, at least 1 Mbit/s worth. */
double Function6(int mbps)
{
    return 1.2 * (mbps < 1 ? 1 : mbps);
}

double Function7(double rbx)
{
    return 1.2 * rbx;
}

/* H.265 Table A-8 (Main 10, level 5.1): MaxBR 40000 (Main tier) / 160000 (High tier) in units of
 * CpbBrNalFactor = 1100 bit/s; MaxCPB equal to MaxBR. The base layer (PID 0x1011) gets the High
 * tier, an enhancement layer (0x1015) the Main tier. */
static double hevc_nal_br(int pid)
{
    return 1100.0 * (pid == 0x1015 ? 40000.0 : 160000.0);
}

int Function8(int pid)
{
    return (int)((0.004 + 1.0 / 750.0) * max_d(hevc_nal_br(pid), 2e6) / 8.0 + 0.5);
}

int Function9(int pid)
{
    return (int)(hevc_nal_br(pid) / 8.0);
}

double Function10(int pid)
{
    return hevc_nal_br(pid) / 1e6;
}

double Function11(int pid)
{
    return 1.2 * hevc_nal_br(pid) / 1e6;
}

/* SMPTE 421M Advanced profile levels: MaxMBPS, MaxFS and Rmax (kbit/s). */
static const struct { int level; double mbps, fs, rmax; } vc1_levels[] = {
    {0, 11880, 396, 2000}, {1, 48600, 1620, 10000}, {2, 110400, 3680, 20000},
    {3, 245760, 8192, 45000}, {4, 491520, 16384, 135000},
};

static int vc1_level_for(int fmt, int frameRate)
{
    int w, h;
    double fps = rate_fps(frameRate);
    if (!fmt_size(fmt, &w, &h) || fps <= 0.0)
        return -1;
    for (int i = 0; i < 5; i++)
        if (MB_PER_S(w, h, 1.0) <= vc1_levels[i].fs && MB_PER_S(w, h, fps) <= vc1_levels[i].mbps)
            return i;
    return -1;
}

/* Rbx = Rmax of the lowest level that holds the format, held to the disc video maximum. */
double Function12(int resolution, int frameRate, int progressive)
{
    int i = vc1_level_for(resolution, frameRate);
    (void)progressive;
    if (i < 0)
        return 0.0;
    return min_d(vc1_levels[i].rmax / 1000.0, DISC_VIDEO_MAX_MBPS);
}

/* MPEG-2 (13818-2 Table 8-13, Main profile): level nibble, Rmax (Mbit/s), VBV max (bits). */
static const struct { int level; double rmax, vbv; } m2v_levels[] = {
    {10, 4.0, 475136}, {8, 15.0, 1835008}, {6, 60.0, 7340032}, {4, 80.0, 9781248},
};

/* profile_and_level_indication: profile in bits 6..4 (4 Main), level in bits 3..0; a value
 * below 16 is taken as the level alone, Main profile. */
static int m2v_level(int pl)
{
    int profile = pl < 16 ? 4 : (pl >> 4) & 7;
    int level = pl & 15;
    if (profile != 4)
        return -1;
    for (int i = 0; i < 4; i++)
        if (m2v_levels[i].level == level)
            return i;
    return -1;
}

/* Stream check: coding type and level known to the tables above. */
int Function14(int codingType, int level)
{
    return level_max_mbps(codingType, level) > 0.0;
}

static double level_max_mbps(int codingType, int level)
{
    int i;
    switch (codingType)
    {
    case 0x1B:
        i = avc_level(level);
        return i < 0 ? 0.0 : 1200.0 * avc_levels[i].br / 1e6;
    case 0x24:
        return level <= 153 ? hevc_nal_br(0x1011) / 1e6 : 0.0;
    case 0xEA:
        return level >= 0 && level <= 4 ? vc1_levels[level].rmax / 1000.0 : 0.0;
    case 0x02:
        i = m2v_level(level);
        return i < 0 ? 0.0 : m2v_levels[i].rmax;
    default:
        return 0.0;
    }
}

/* VC-1: MB = (0.004 s + 1/750 s) x Rmax of level 3; EB = the disc's 30 Mbit buffer. */
int Function15(void)
{
    return (int)((0.004 + 1.0 / 750.0) * vc1_levels[3].rmax * 1000.0 / 8.0 + 0.5);
}

int Function16(void)
{
    return (int)(DISC_CPB_BITS / 8.0);
}

/* Transport buffer TBn: 512 bytes for every elementary stream. */
int Function17(void)
{
    return 512;
}

/* 13818-1 2.4.2.3 leak method: MB = BSmux + BSoh = (0.004 s + 1/750 s) x Rmax, EB = VBV max,
 * Rx = 1.2 x Rmax, Rbx = Rmax. */
int Function18(int pl)
{
    int i = m2v_level(pl);
    return i < 0 ? 0 : (int)((0.004 + 1.0 / 750.0) * m2v_levels[i].rmax * 1e6 / 8.0 + 0.5);
}

int Function19(int pl)
{
    int i = m2v_level(pl);
    return i < 0 ? 0 : (int)(m2v_levels[i].vbv / 8.0);
}

double Function20(int pl)
{
    int i = m2v_level(pl);
    return i < 0 ? 0.0 : 1.2 * m2v_levels[i].rmax;
}

double Function21(int pl)
{
    int i = m2v_level(pl);
    return i < 0 ? 0.0 : m2v_levels[i].rmax;
}

/* A disc carries Main profile at Main, High-1440 or High level. */
int Function22(int pl)
{
    int i = m2v_level(pl);
    return i >= 1;
}

/* No key is accepted here: the licence stays in force. 0 means refused. */
int SetSerialNumber(const unsigned char *key)
{
    (void)key;
    return 0;
}
