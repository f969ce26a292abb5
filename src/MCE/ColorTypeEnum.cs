namespace DorveTra.MCE
{
    /// <summary>
    /// R, G, B and Backlight are fine-tune slider channels; None, White and GrayAutoSet are
    /// internal pattern ids.
    /// </summary>
    public enum ColorTypeEnum
    {
        R = 0,
        G = 1,
        B = 2,
        Backlight = 3,
        None = 0,
        White = 4,
        GrayAutoSet = 13
    }
}
