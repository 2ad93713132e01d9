using UnityEngine;

public static class ColorUtils
{
    [System.Serializable]
    public class ColorGradient
    {
        /// <summary>
        /// Both ends default to opaque black.
        /// </summary>
        public Color StartColor = new Color(0, 0, 0, 1.0f);
        public Color EndColor = new Color(0, 0, 0, 1.0f);

        public ColorGradient()
        {
        }

        public ColorGradient( Color startColor , Color endColor)
        {
            StartColor = startColor;
            EndColor = endColor;
        }
    }

    /**
     * Converts four integers to an alpha representation color and performs a check to make sure
     * that all values are between 0-255.
     * 
     * @param		alpha		The alpha channel that we use as the basis for the color
     * @param		red			The red channel that will be applied to the color
     * @param		green		The green channel that will be applied to the color
     * @param		blue		The blue channel that will be applied to the color
     */
    public static Color ColorFromIntArgb( int alpha, int red, int green, int blue ) 
    {
            
            
        // Out-of-range values are only logged, not clamped. For example, 300 still yields a
        // component of about 1.18.
        if ( alpha < 0 || alpha > 255 || red < 0 || red > 255 || green < 0 || green > 255 || blue < 0 || blue > 255 ) 
        {
            PSLog.LogError("ColorUtils::ColorFromIntArgb() - One of the color values isn't between 0 and 255!");
        }
        
        // Color takes r, g, b, a, so alpha goes last here even though it is the first argument.
        // For example, 128 maps to about 0.502.
        return new Color( red / 255.0F, green / 255.0F, blue / 255.0F, alpha / 255.0F);
    }
    
    /**
     * Converts three integers to an alpha representation color utilizing 
     * a default alpha value, as well s performing a check to make sure
     * that all values are between 0-255.
     * 
     * @param		red			The red channel that will be applied to the color
     * @param		green		The green channel that will be applied to the color
     * @param		blue		The blue channel that will be applied to the color
     */ 
    public static Color ColorFromIntRgb (int red, int green, int blue) 
    {
        
        
        if (red < 0 || red > 255 || green < 0 || green > 255 || blue < 0 || blue > 255) 
        {
            PSLog.LogError("ColorUtils::ColorFromIntRgb() - One of the color values isn't between 0 and 255!");
        }
        
        // Alpha is always fully opaque.
        return new Color( red / 255.0F, green / 255.0F, blue / 255.0F, 1.0F);
    }
}
