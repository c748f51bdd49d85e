using SpreadsheetGear;
using System;

/// <summary>
/// A colour as red, green and blue channels from 0 to 1, the RGB form a ColorAdjuster works on.
/// </summary>
internal struct RgbColor
{
  private double red;
  private double green;
  private double blue;

  internal double Red() { return this.red; }
  internal double Green() { return this.green; }
  internal double Blue() { return this.blue; }
  internal void SetRed(double value) { this.red = value; }
  internal void SetGreen(double value) { this.green = value; }
  internal void SetBlue(double value) { this.blue = value; }

  /// <summary>
  /// Takes the channels of a packed ARGB value; its alpha byte is not kept.
  /// </summary>
  internal void SetArgb(int argb)
  {
    this.red = ((argb >> 16) & 255) / 255.0;
    this.green = ((argb >> 8) & 255) / 255.0;
    this.blue = (argb & 255) / 255.0;
  }

  internal Color ToColor(double alpha)
  {
    return Color.FromArgb(ToByte(alpha), ToByte(this.red), ToByte(this.green), ToByte(this.blue));
  }

  /// <summary>
  /// Hue as a fraction of a full turn, saturation and lightness from 0 to 1. For example, pure
  /// red (1, 0, 0) gives hue 0, saturation 1 and lightness 0.5.
  /// </summary>
  internal HslColor ToHsl()
  {
    double max = Math.Max(this.red, Math.Max(this.green, this.blue));
    double min = Math.Min(this.red, Math.Min(this.green, this.blue));
    double lightness = (max + min) / 2.0;
    double hue = 0.0;
    double saturation = 0.0;
    double delta = max - min;
    if (delta != 0.0)
    {
      saturation = lightness <= 0.5 ? delta / (max + min) : delta / (2.0 - max - min);
      if (max == this.red)
        hue = (this.green - this.blue) / delta;
      else if (max == this.green)
        hue = 2.0 + (this.blue - this.red) / delta;
      else
        hue = 4.0 + (this.red - this.green) / delta;
      hue /= 6.0;
      if (hue < 0.0)
        hue += 1.0;
    }
    HslColor hsl = new HslColor();
    hsl.SetHue(hue);
    hsl.SetSaturation(saturation);
    hsl.SetLightness(lightness);
    return hsl;
  }

  /// <summary>
  /// A channel from 0 to 1 as a byte, clamped and rounded: 0.5 gives 128.
  /// </summary>
  internal static int ToByte(double value)
  {
    if (value <= 0.0)
      return 0;
    if (value >= 1.0)
      return 255;
    return (int)Math.Round(value * 255.0, MidpointRounding.AwayFromZero);
  }
}

/// <summary>
/// A colour as hue (a fraction of a full turn), saturation and lightness from 0 to 1, the HSL
/// form a ColorAdjuster works on.
/// </summary>
internal struct HslColor
{
  private double hue;
  private double saturation;
  private double lightness;

  internal double Hue() { return this.hue; }
  internal double Saturation() { return this.saturation; }
  internal double Lightness() { return this.lightness; }
  internal void SetHue(double value) { this.hue = value; }
  internal void SetSaturation(double value) { this.saturation = value; }
  internal void SetLightness(double value) { this.lightness = value; }

  internal Color ToColor(double alpha)
  {
    return this.ToRgb().ToColor(alpha);
  }

  internal RgbColor ToRgb()
  {
    RgbColor rgb = new RgbColor();
    double hue = this.hue - Math.Floor(this.hue);
    if (this.saturation == 0.0)
    {
      rgb.SetRed(this.lightness);
      rgb.SetGreen(this.lightness);
      rgb.SetBlue(this.lightness);
      return rgb;
    }
    double q = this.lightness < 0.5 ? this.lightness * (1.0 + this.saturation) : this.lightness + this.saturation - this.lightness * this.saturation;
    double p = 2.0 * this.lightness - q;
    rgb.SetRed(Channel(p, q, hue + 1.0 / 3.0));
    rgb.SetGreen(Channel(p, q, hue));
    rgb.SetBlue(Channel(p, q, hue - 1.0 / 3.0));
    return rgb;
  }

  private static double Channel(double p, double q, double t)
  {
    if (t < 0.0)
      t += 1.0;
    if (t > 1.0)
      t -= 1.0;
    if (t < 1.0 / 6.0)
      return p + (q - p) * 6.0 * t;
    if (t < 0.5)
      return q;
    if (t < 2.0 / 3.0)
      return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
    return p;
  }
}
