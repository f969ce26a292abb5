/*
 * Maps each video input source to an explicit numeric code.
 */
namespace DorveTra.Common
{
    public enum VideoInputs
    {
        // Sources
        PC          = 20,
        BNC         = 30,
        /// <summary>
        /// The values are not in declaration order. PC, DVI and DisplayPort1 to 3 share their
        /// numbers with SourceType, but the HDMI codes differ, so SourceType.HDMI1 (26) cast to
        /// VideoInputs matches no named member.
        /// </summary>
        DVI         = 24,

        AV1         = 12,
        AV2         = 13,
        EXT         = 14,
        S_Video     = 4,
        Component   = 8,

        MagicInfo   = 32,
        DVI_VIDEO   = 31,

        RF_TV       = 48,
        TV_DTV      = 64,

        HDMI1       = 33,
        HDMI1_PC    = 34,
        HDMI2       = 35,
        HDMI2_PC    = 36,
        HDMI3       = 49,
        HDMI3_PC    = 50,
        HDMI4       = 51,

        DisplayPort1 = 37,
        DisplayPort2 = 38,
        DisplayPort3 = 39,

        Plug_In_Module = 80,
        Media = 96,


        Intel_Widi = 97,
        HDBT = 85,

        Web_Browser = 101,
    }
}
