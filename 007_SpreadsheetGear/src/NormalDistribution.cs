/*
 * Computes the standard normal cumulative distribution and its inverse with piecewise rational
 * approximations. NormalCdf picks one of three evaluators by the size of x. Near zero it adds an
 * odd rational to 0.5. In the tails a lower-tail value is used directly for negative x and
 * subtracted from 1 for positive x. Both tail forms scale by ScaledGaussian, which factors
 * exp(-x²/2). NormalInverseCdf mirrors this with a central rational in p - 0.5 and two tail
 * rationals in r = sqrt(-ln(tail probability)). Everything is static and keeps no state.
 */
using System;

internal class NormalDistribution
{
  private const double FarTailLowerLimit = -37.519;

  private const double ExponentSplitScale = 16d;

  private const double MidTailLimit = 5.656854249492381;

  private const double FarTailUpperLimit = 8.572;

  internal static double NormalCdf(double x)
  {
    // A NaN input fails both sign tests and falls through to the final NaN return.
    if (x >= 0d)
    {
      // CentralCdfOffset is odd in x, so the same call serves both signs near zero.
      if (x < 0.66291)
      {
        return 0.5 + CentralCdfOffset(x);
      }

      if (x < 5.656854249492381)
      {
        // MidTail and FarTail depend only on |x| and give the lower-tail probability at -|x|, so
        // positive x uses 1 minus that value by symmetry.
        return 1d - MidTail(x);
      }

      if (x <= 8.572)
      {
        return 1d - FarTail(x);
      }

      if (x < double.PositiveInfinity)
      {
        return 1d;
      }

      return double.PositiveInfinity;
    }

    if (x < 0d)
    {
      if (x > -0.66291)
      {
        return 0.5 + CentralCdfOffset(x);
      }

      if (x > -5.656854249492381)
      {
        return MidTail(x);
      }

      if (x >= -37.519)
      {
        return FarTail(x);
      }

      // Finite inputs below -37.519 return exactly 0.
      if (x > double.NegativeInfinity)
      {
        return 0d;
      }

      return double.NegativeInfinity;
    }

    return double.NaN;
  }

  internal static double NormalInverseCdf(double p)
  {
    if (p < 0.5)
    {
      if (p > 0d)
      {
        // Example: p = 0.1 is at least 0.075, so it goes to InverseCentral(-0.4).
        if (p >= 0.075)
        {
          return InverseCentral(p - 0.5);
        }

        double r = System.Math.Sqrt(-System.Math.Log(p));
        // r ≤ 5 holds when p ≥ e^-25, about 1.4e-11.
        if (r <= 5d)
        {
          return -InverseNearTail(r);
        }

        return -InverseFarTail(r);
      }

      if (p == 0d)
      {
        return double.NegativeInfinity;
      }

      return double.NaN;
    }

    if (p < 1d)
    {
      if (p <= 0.925)
      {
        return InverseCentral(p - 0.5);
      }

      // The upper half uses the tail probability 1 - p and keeps the sign positive.
      double s = System.Math.Sqrt(-System.Math.Log(1d - p));
      if (s <= 5d)
      {
        return InverseNearTail(s);
      }

      return InverseFarTail(s);
    }

    // Values above 1 fall through to NaN. So does NaN, which fails every comparison above.
    if (p == 1d)
    {
      return double.PositiveInfinity;
    }

    return double.NaN;
  }

  private static double ScaledGaussian(double x, double factor)
  {
    // rounded is x floored to a multiple of 1/16. Because rounded² + (x - rounded)(x + rounded) =
    // x², the product equals exp(-x²/2) times factor. Example: for x = 2.3, rounded = 2.25, and
    // 5.0625 + 0.05·4.55 = 5.29.
    double rounded = System.Math.Floor(x * 16d) / 16d;
    return System.Math.Exp(-0.5 * rounded * rounded) * System.Math.Exp(-0.5 * (x - rounded) * (x + rounded)) * factor;
  }

  private static double MidTail(double x)
  {
    double y = System.Math.Abs(x);
    return ScaledGaussian(x, ((((((((1.0765576773720192e-08 * y + 0.39894151208813466) * y + 8.883149794388377) * y + 93.50665613217785) * y + 597.2702763948002) * y + 2494.5375852903726) * y + 6848.190450536283) * y + 11602.65143764735) * y + 9842.714838383978) / ((((((((y + 22.266688044328117) * y + 235.387901782625) * y + 1519.3775994075547) * y + 6485.558298266761) * y + 18615.571640885097) * y + 34900.95272114598) * y + 38912.00328609327) * y + 19685.429676859992));
  }

  private static double InverseNearTail(double r)
  {
    double t = r - 1.6;
    return (t * (t * (t * (t * (t * (t * (t * 0.0007745450142783414 + 0.022723844989269184) + 0.2417807251774506) + 1.2704582524523684) + 3.6478483247632045) + 5.769497221460691) + 4.630337846156546) + 1.4234371107496835) / (t * (t * (t * (t * (t * (t * (t * 1.0507500716444169e-09 + 0.0005475938084995345) + 0.015198666563616457) + 0.14810397642748008) + 0.6897673349851) + 1.6763848301838038) + 2.053191626637759) + 1d);
  }

  private static double FarTail(double x)
  {
    double y = System.Math.Abs(x);
    // The rational is in z = 1/x² and the result is divided by |x|, so the value falls off like
    // exp(-x²/2)/|x|.
    double z = 1d / (x * x);
    return ScaledGaussian(x, (0.3989422804014327 - z * (((((0.023073441764940174 * z + 0.215898534057957) * z + 0.12740116116024736) * z + 0.022235277870649807) * z + 0.0014216191932278934) * z + 2.9112874951168793e-05) / (((((z + 1.284260096144911) * z + 0.4682382124808651) * z + 0.06598813786892856) * z + 0.0037823963320275824) * z + 7.297515550839662e-05)) / y);
  }

  private static double InverseFarTail(double r)
  {
    double t = r - 5d;
    return (t * (t * (t * (t * (t * (t * (t * 2.0103343992922881e-07 + 2.7115555687434876e-05) + 0.0012426609473880784) + 0.026532189526576124) + 0.29656057182850487) + 1.7848265399172913) + 5.463784911164114) + 6.657904643501103) / (t * (t * (t * (t * (t * (t * (t * 2.0442631033899397e-15 + 1.421511758316446e-07) + 1.8463183175100548e-05) + 0.0007868691311456133) + 0.014875361290850615) + 0.1369298809227358) + 0.599832206555888) + 1d);
  }

  private static double CentralCdfOffset(double x)
  {
    // A rational in x² times x makes CentralCdfOffset(-x) equal -CentralCdfOffset(x).
    double y = x * x;
    return x * ((((0.06568233791820745 * y + 2.2352520354606837) * y + 161.02823106855587) * y + 1067.6894854603709) * y + 18154.98125334356) / ((((y + 47.202581904688245) * y + 976.0985517377767) * y + 10260.932208618979) * y + 45507.78933502673);
  }

  private static double InverseCentral(double q)
  {
    // Callers pass q = p - 0.5 with p between 0.075 and 0.925, so |q| ≤ 0.425. The result is q
    // times a rational in t, which makes it odd in q.
    double t = 0.180625 - q * q;
    return q * ((t * (t * (t * (t * (t * (t * (t * 2509.0809287301227 + 33430.57558358813) + 67265.7709270087) + 45921.95393154987) + 13731.69376550946) + 1971.5909503065513) + 133.14166789178438) + 3.3871328727963665) / (t * (t * (t * (t * (t * (t * (t * 5226.495278852854 + 28729.085735721943) + 39307.89580009271) + 21213.794301586597) + 5394.196021424751) + 687.1870074920579) + 42.31333070160091) + 1d));
  }
}
