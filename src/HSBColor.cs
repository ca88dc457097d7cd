/*
 * Holds a colour as hue, saturation, brightness and alpha, each normally in 0 to 1, and converts
 * it to and from Unity's Color through FromColor and ToColor, which the Color constructor and the
 * instance ToColor route through. Lerp blends two such colours, turning hue the short way round
 * and borrowing hue or saturation from the other end when one end is black or grey.
 */
using UnityEngine;

public struct HSBColor
{
  /* <summary>
   * <para> This structure stores a colour as hue, saturation, brightness and alpha, and converts it
   * to and from Unity colours.
   * </para>
   */

    public float h;                                //Hue, from 0 to 1.
    public float s;                                //Saturation, from 0 to 1.
    public float b;                                //Brightness, from 0 to 1.
    public float a;                                //Alpha, from 0 to 1.

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(float h, float s, float b)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = 1f;
    }

    public HSBColor(Color col)
    {
        HSBColor converted = FromColor(col);
        h = converted.h;
        s = converted.s;
        b = converted.b;
        a = converted.a;
    }

  /* <summary>
   * <para> Converts a Unity colour into its hue, saturation and brightness form.
   * </para>
   */

    public static HSBColor FromColor(Color color)
    {
        HSBColor result = new HSBColor(0f, 0f, 0f, color.a);

        float red = color.r;
        float green = color.g;
        float blue = color.b;

        float max = Mathf.Max(red, Mathf.Max(green, blue));

        // Black has no hue or saturation, so it returns 0, 0, 0 with the original alpha, which
        // also avoids dividing by a zero max below.
        if (max <= 0f)
        {
            return result;
        }

        float min = Mathf.Min(red, Mathf.Min(green, blue));
        float range = max - min;

        if (max > min)
        {
            // Ties favour green, then blue: yellow (1, 1, 0) gives (0 - 1) * 60 + 120 = 60
            // degrees.
            if (green == max)
            {
                result.h = (blue - red) / range * 60f + 120f;
            }
            else if (blue == max)
            {
                result.h = (red - green) / range * 60f + 240f;
            }
            else if (blue > green)
            {
                // Red is largest here; (1, 0, 0.5) gives -0.5 * 60 + 360 = 330 degrees, stored as
                // about 0.917.
                result.h = (green - blue) / range * 60f + 360f;
            }
            else
            {
                result.h = (green - blue) / range * 60f;
            }

            if (result.h < 0f)
            {
                result.h += 360f;
            }
        }
        else
        {
            result.h = 0f;
        }

        result.h *= 1f / 360f;
        // Saturation is the channel spread over the largest channel, so (1, 0, 0.5) has s = 1 and
        // b = 1.
        result.s = (range / max) * 1f;
        result.b = max;

        return result;
    }

  /* <summary>
   * <para> Converts a hue, saturation and brightness colour back into a Unity colour.
   * </para>
   */

    public static Color ToColor(HSBColor hsbColor)
    {
        float red = hsbColor.b;
        float green = hsbColor.b;
        float blue = hsbColor.b;

        if (hsbColor.s != 0f)
        {
            float max = hsbColor.b;
            // Each 60-degree sector ramps one channel between min = b * (1 - s) and max = b; h =
            // 0.5 with s = b = 1 gives 180 degrees, lands in the fourth branch and yields cyan (0,
            // 1, 1).
            float range = hsbColor.b * hsbColor.s;
            float min = hsbColor.b - range;
            float hue = hsbColor.h * 360f;

            if (hue < 60f)
            {
                red = max;
                green = hue * range / 60f + min;
                blue = min;
            }
            else if (hue < 120f)
            {
                red = -(hue - 120f) * range / 60f + min;
                green = max;
                blue = min;
            }
            else if (hue < 180f)
            {
                red = min;
                green = max;
                blue = (hue - 120f) * range / 60f + min;
            }
            else if (hue < 240f)
            {
                red = min;
                green = -(hue - 240f) * range / 60f + min;
                blue = max;
            }
            else if (hue < 300f)
            {
                red = (hue - 240f) * range / 60f + min;
                green = min;
                blue = max;
            }
            else if (hue <= 360f)
            {
                red = max;
                green = min;
                blue = -(hue - 360f) * range / 60f + min;
            }
            else
            {
                // An h above 1 gives black, keeping alpha.
                red = 0f;
                green = 0f;
                blue = 0f;
            }
        }

        // Clamping keeps every channel in 0 to 1 whatever values went in.
        return new Color(Mathf.Clamp01(red), Mathf.Clamp01(green), Mathf.Clamp01(blue), hsbColor.a);
    }

    public Color ToColor()
    {
        return ToColor(this);
    }

    public override string ToString()
    {
        return "H:" + h + " S:" + s + " B:" + b;
    }

  /* <summary>
   * <para> Interpolates between two colours, taking the shortest way around the hue circle.
   * </para>
   */

    public static HSBColor Lerp(HSBColor a, HSBColor b, float t)
    {
        float hue;
        float saturation;

        // A black end has no usable hue or saturation, so both come from the other colour.
        if (a.b == 0f)
        {
            hue = b.h;
            saturation = b.s;
        }
        else if (b.b == 0f)
        {
            hue = a.h;
            saturation = a.s;
        }
        else
        {
            // A grey end likewise borrows the other colour's hue, while saturation still blends
            // below.
            if (a.s == 0f)
            {
                hue = b.h;
            }
            else if (b.s == 0f)
            {
                hue = a.h;
            }
            else
            {
                // LerpAngle takes the shorter arc: 0.9 (324 degrees) to 0.1 (36 degrees) at t =
                // 0.5 moves 36 degrees forward to 360, giving hue 1.0, not 0.5.
                float angle = Mathf.LerpAngle(a.h * 360f, b.h * 360f, t);

                while (angle < 0f)
                {
                    angle += 360f;
                }

                while (angle > 360f)
                {
                    angle -= 360f;
                }

                hue = angle / 360f;
            }

            saturation = Mathf.Lerp(a.s, b.s, t);
        }

        // Brightness and alpha always blend linearly.
        return new HSBColor(hue, saturation, Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));
    }
}
