/*
 * Turns a 0xRRGGBB value or hex string into an opaque Color.
 */
using System;
using UnityEngine;

/**
 * Color Util
 **/
public class OBMEREX_ColorUtility
{
    public static Color ToRGB(uint value)
    {
        var rgb = 1.0f/255.0f;
        Color c= Color.black;
        // Each byte is scaled by 1/255: 0xFF8000 gives r 1, g about 0.502, b 0; any byte above
        // these three is ignored.
        c.r = rgb * (255 & (value >> (8 * 2)));
        c.g = rgb * (255 & (value >> (8 * 1)));
        c.b = rgb * (255 & (value >> (8 * 0)));
        c.a = 1.0f;

        return c;
    }
    
    public static Color ToRGB(String stringValue)
    {
        var intValue = Convert.ToInt32(stringValue, 16);
        return ToRGB((uint)intValue);
    }
}
