namespace Mobile.Core.Views.Materials
{
    /// <summary>
    /// Material palette colours numbered in palette order (16 hues of 14 shades, then Brown, Grey and
    /// BlueGrey of 10 shades). Only the colours the views use are named; the extras follow the palette.
    /// </summary>
    public enum MaterialColorEnum
    {
        Red500 = 5,
        Blue50 = 70,
        Blue200 = 72,
        Blue300 = 73,
        Blue500 = 75,
        Blue700 = 77,
        Blue900 = 79,
        Green500 = 131,
        LightGreen700 = 147,
        Orange500 = 201,
        Grey300 = 237,
        Grey400 = 238,
        Grey500 = 239,
        Grey600 = 240,
        BLUE_GREY_200 = 246,
        BLUE_GREY_300 = 247,
        BLUE_GREY_400 = 248,
        BLUE_GREY_500 = 249,
        Black = 254,
        White = 255,
        Ice = 256,
        Metal = 257,
        Shade300 = 258,
        Green = Green500,
        Red = Red500
    }
}
