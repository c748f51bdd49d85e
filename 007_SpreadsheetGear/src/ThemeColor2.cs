/*
 * Represents a theme color as a kind tag, which carries either an id or three float components,
 * plus an ordered list of color transforms, and reads, writes and resolves such values. Reading
 * goes from an IAnchorValue through ThemeColorParser's dispatchers into a mutable
 * ThemeColorBuilder, which ToValue freezes into a ThemeColor2. The With... methods go the other
 * way: FromValue, edit, then ToValue. Resolving to a concrete Color picks a base from the kind
 * (preset table, scheme resolver, placeholder, system colors or the stored components), then runs
 * each transform in list order through a ColorAdjuster. ColorXmlWriter emits the same element and
 * attribute names the parser reads, and the static preset tables are filled once by the class
 * constructor.
 */
using SpreadsheetGear;
using SpreadsheetGear.Themes;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Immutable apart from the cached hash: every With... method returns either this instance or a new
/// one built through ThemeColorBuilder. The kind decides how id and the three components are read,
/// so code that touches those fields must switch on kind the way ResolveColor and HasSameValue do.
/// </summary>
internal class ThemeColor2
{
  #region Private Fields

  /// <summary>
  /// Tag that selects the meaning of the other fields: Preset, Scheme and System use id, while
  /// ScRgb, Hsl and Srgb use the three components.
  /// </summary>
  private readonly ColorKind kind;
  /// <summary>
  /// Ordered transforms applied after the base color. It may be null, and null and empty both count
  /// as having no transforms. Each instance owns its own list, because every constructor path that
  /// fills it goes through CopyTransforms.
  /// </summary>
  private readonly List<ColorTransform> transforms;
  /// <summary>
  /// Holds a preset or system id stored through a byte cast, or a ColorSchemeIndex stored as a
  /// short; only read for Preset, Scheme and System kinds.
  /// </summary>
  private readonly short id;
  /// <summary>
  /// Three float channels, aliased by the accessors below: red, green and blue for the Hsl and Srgb
  /// kinds, and hue, saturation and lightness for the ScRgb kind. Values are fractions, with hue
  /// scaled so that a full turn is 1.
  /// </summary>
  private readonly float component1;
  private readonly float component2;
  private readonly float component3;
  /// <summary>
  /// Lazily computed hash in which zero means not yet computed, which is why GetHashCode forces the
  /// low bit on. It is not readonly because GetHashCode writes it on first use.
  /// </summary>
  private short hashCode;
  /// <summary>
  /// Preset name per PresetColorId byte value, used by the writer and filled by the class
  /// constructor.
  /// </summary>
  private static string[] presetNames;
  /// <summary>
  /// Opaque ARGB per PresetColorId byte value, read by ResolveColor for Preset colors.
  /// </summary>
  private static int[] presetArgb;
  /// <summary>
  /// Maps a preset name as it appears in XML back to its id for ParsePresetColorId; lookups use the
  /// default, case-sensitive string comparer.
  /// </summary>
  private static Dictionary<string, PresetColorId> presetIds;

  #endregion Private Fields

  #region Constructors

  /// <summary>
  /// Leaves every field at its default: kind ScRgb (value 0), null transforms, and zero id and
  /// components. ResolveColor would therefore feed hue, saturation and lightness of 0 to the
  /// adjuster.
  /// </summary>
  internal ThemeColor2()
  {
  }
  /// <summary>
  /// The transform list is copied so that later edits to either list cannot reach the other. The
  /// cached hash is carried over because every hashed field is equal.
  /// </summary>
  internal ThemeColor2(ThemeColor2 other)
  {
    this.kind = other.kind;
    this.transforms = CopyTransforms(other.transforms);
    this.id = other.id;
    this.component1 = other.component1;
    this.component2 = other.component2;
    this.component3 = other.component3;
    this.hashCode = other.hashCode;
  }
  /// <summary>
  /// Only path from a builder to a value, used by ToValue and the typed constructors. Deconstruct
  /// hands back a fresh copy of the builder's list, so the builder can keep being edited afterwards
  /// without changing this instance.
  /// </summary>
  private ThemeColor2(ThemeColorBuilder builder)
  {
    List<ColorTransform> transformList = default(List<ColorTransform>);
    ColorKind colorKind = default(ColorKind);
    short colorId = default(short);
    float first = default(float);
    float second = default(float);
    float third = default(float);
    builder.Deconstruct(out colorKind, out transformList, out colorId, out first, out second, out third);
    this.kind = colorKind;
    this.transforms = transformList;
    this.id = colorId;
    this.component1 = first;
    this.component2 = second;
    this.component3 = third;
  }

  /// <summary>
  /// System-kind color with no transforms; the id is stored through a byte cast.
  /// </summary>
  internal ThemeColor2(SystemColorId2 value)
    : this(new ThemeColorBuilder(value))
  {
  }

  /// <summary>
  /// Scheme-kind color with no transforms. ColorSchemeIndex.None makes a placeholder that needs a
  /// base color before it can resolve.
  /// </summary>
  internal ThemeColor2(ColorSchemeIndex value)
    : this(new ThemeColorBuilder(value))
  {
  }

  /// <summary>
  /// Srgb-kind color whose channels are the R, G and B bytes divided by 255; the alpha byte is not
  /// kept.
  /// </summary>
  internal ThemeColor2(Color value)
    : this(new ThemeColorBuilder(value))
  {
  }

  /// <summary>
  /// The builder sets kind Hsl first, but SetArgb goes through SetRgbComponents, which overwrites
  /// the kind with Srgb. The result is an Srgb color from the low 24 bits of value, and the top
  /// byte is dropped. For example, low bits 0xFF8000 give red 1.0, green 128/255 and blue 0.
  /// </summary>
  internal ThemeColor2(int value)
    : this(new ThemeColorBuilder(value))
  {
  }

  #endregion Constructors

  #region Internal Methods

  /// <summary>
  /// Compares kind and base value only, never the transforms; Equals adds the transform check.
  /// Components go through ArrayHelper.CompareRounded, and any nonzero result counts as a
  /// difference, while ids are compared exactly.
  /// </summary>
  internal bool HasSameValue(ThemeColor2 other)
  {
    if (this.kind != other.kind)
      return false;
    switch (this.kind)
    {
    case ColorKind.ScRgb:
    case ColorKind.Srgb:
      // The three results are OR-ed, so the test fails if any channel differs. Scale 255 is used
      // for ScRgb and Srgb, and 100000 for Hsl.
      if ((ArrayHelper.CompareRounded(this.component1, other.component1, 255) | ArrayHelper.CompareRounded(this.component2, other.component2, 255) | ArrayHelper.CompareRounded(this.component3, other.component3, 255)) != 0)
        return false;
      break;
    case ColorKind.Hsl:
      if ((ArrayHelper.CompareRounded(this.component1, other.component1, 100000) | ArrayHelper.CompareRounded(this.component2, other.component2, 100000) | ArrayHelper.CompareRounded(this.component3, other.component3, 100000)) != 0)
        return false;
      break;
    case ColorKind.Preset:
    case ColorKind.Scheme:
    case ColorKind.System:
      if ((int) this.id != (int) other.id)
        return false;
      break;
    // For a kind outside the six tags, HasSameValue returns false even against an identical value.
    default:
      return false;
    }
    return true;
  }

  #endregion Internal Methods

  #region Public Methods

  /// <summary>
  /// Two values are equal when they have the same runtime type, HasSameValue holds, and
  /// ArrayHelper.ListsEqual accepts both transform lists.
  /// </summary>
  public override bool Equals(object obj)
  {
    if ((object) this == obj)
      return true;
    if (obj == null || this.GetType() != obj.GetType())
      return false;
    ThemeColor2 other = (ThemeColor2) obj;
    return this.HasSameValue(other) && ArrayHelper.ListsEqual<ColorTransform>(this.transforms, other.transforms);
  }

  /// <summary>
  /// Sums three things: the kind byte, either the three components times 100 (truncated to short)
  /// or the id, and each transform amount times 100. It then sets the low bit so the cached value
  /// is never 0 and is not recomputed. Example: Srgb (4) with components 1, 0, 0 and one alpha
  /// transform of 0.5 gives 4 + 100 + 50 = 154, and 154 | 1 = 155.
  /// </summary>
  public override int GetHashCode()
  {
    if ((int) this.hashCode == 0)
    {
      this.hashCode = (short) (byte) this.kind;
      switch (this.kind)
      {
      case ColorKind.ScRgb:
      case ColorKind.Hsl:
      case ColorKind.Srgb:
        this.hashCode += (short) ((this.component1 + this.component2 + this.component3) * 100f);
        break;
      case ColorKind.Preset:
      case ColorKind.Scheme:
      case ColorKind.System:
        this.hashCode += this.id;
        break;
      }
      // A null list adds nothing, so null and empty lists hash the same.
      if (this.transforms != null)
      {
        foreach (ColorTransform current in this.transforms)
          this.hashCode += (short) (current.Amount() * 100f);
      }
      this.hashCode |= 1;
    }
    return this.hashCode;
  }

  #endregion Public Methods

  #region Internal Methods

  /// <summary>
  /// Merges a placeholder scheme color (Scheme kind with index None) onto a concrete base. The
  /// result is baseColor with this color's transforms appended after baseColor's own. Any other
  /// color, or a null base, returns this unchanged.
  /// </summary>
  internal ThemeColor2 ApplyTransformsFrom(ThemeColor2 baseColor)
  {
    if (baseColor != null && this.kind == ColorKind.Scheme && this.RawSchemeIndex() == ColorSchemeIndex.None)
    {
      // With nothing to append, the base instance itself is returned rather than a copy.
      if (!this.HasTransforms())
        return baseColor;
      // FromValue copies baseColor's list, so AddTransforms never edits baseColor.
      ThemeColorBuilder builder = ThemeColorBuilder.FromValue(baseColor);
      builder.AddTransforms(this.transforms);
      return builder.ToValue();
    }
    else
      return this;
  }

  /// <summary>
  /// Only a color that already has an Alpha transform is rewritten: SetTransparency(0) replaces its
  /// amount with 1.0. A color without one already reads as transparency 0 and is returned as is.
  /// </summary>
  internal ThemeColor2 WithOpaqueTransparency()
  {
    double transparency;
    if (this.TryGetTransparency(out transparency))
    {
      ThemeColorBuilder builder = ThemeColorBuilder.FromValue(this);
      builder.SetTransparency(0.0);
      return builder.ToValue();
    }
    else
      return this;
  }
  /// <summary>
  /// Copies this color's transparency onto target by setting or replacing target's Alpha transform.
  /// If this color has no Alpha transform, target is returned unchanged rather than made opaque.
  /// </summary>
  internal ThemeColor2 WithTransparencyFrom(ThemeColor2 target)
  {
    double transparency;
    if (this.TryGetTransparency(out transparency))
    {
      ThemeColorBuilder builder = ThemeColorBuilder.FromValue(target);
      builder.SetTransparency(transparency);
      return builder.ToValue();
    }
    else
      return target;
  }
  /// <summary>
  /// Builds a new color only when the requested value differs from the current one. A color without
  /// an Alpha transform reads as 0, so passing 0 returns this. Example: 0.25 on a color with no
  /// Alpha transform appends Alpha with amount 0.75.
  /// </summary>
  internal ThemeColor2 WithTransparency(double transparency)
  {
    if (transparency != this.Transparency())
    {
      ThemeColorBuilder builder = ThemeColorBuilder.FromValue(this);
      builder.SetTransparency(transparency);
      return builder.ToValue();
    }
    else
      return this;
  }

  #endregion Internal Methods

  #region Internal Properties

  internal ColorKind Kind()
  {
    return this.kind;
  }

  internal ColorSchemeIndex SchemeIndex()
  {
    return this.RawSchemeIndex();
  }

  #endregion Internal Properties

  #region Private Methods

  /// <summary>
  /// Transparency is the complement of the first Alpha transform's amount; when none exists, the
  /// lookup default of 1.0 yields 0. Example: Alpha 0.6 gives transparency 0.4 and returns true.
  /// </summary>
  private static bool TryGetTransparency(List<ColorTransform> transformList, out double transparency)
  {
    bool found = TryFindTransform(transformList, ColorTransform.TransformKind.Alpha, 1.0, out transparency);
    transparency = 1.0 - transparency;
    return found;
  }
  /// <summary>
  /// Same as above but drops the found flag, so a missing Alpha transform reads as 0.
  /// </summary>
  private static double GetTransparency(List<ColorTransform> transformList)
  {
    double transparency;
    TryGetTransparency(transformList, out transparency);
    return transparency;
  }
  #endregion Private Methods

  #region Internal Properties

  internal double Transparency()
  {
    return GetTransparency(this.transforms);
  }

  #endregion Internal Properties

  #region Internal Methods

  internal bool TryGetTransparency(out double transparency)
  {
    return TryGetTransparency(this.transforms, out transparency);
  }

  #endregion Internal Methods

  #region Private Methods

  /// <summary>
  /// Turns the first Shade or Tint in the list into a signed shift. Shade a gives a - 1 (negative,
  /// darker), and Tint a gives 1 - a (positive, lighter); later entries of either kind are ignored.
  /// Example: Shade 0.75 gives -0.25, and Tint 0.6 gives 0.4. No list, or neither kind, gives 0.
  /// ThemeColorBuilder.ApplyLightnessShift is the inverse.
  /// </summary>
  private static double GetLightnessShift(List<ColorTransform> transformList)
  {
    if (transformList != null)
    {
      for (int index = 0; index < transformList.Count; ++index)
      {
        ColorTransform transform = transformList[index];
        switch (transform.Kind())
        {
        case ColorTransform.TransformKind.Shade:
          return transform.Amount() - 1.0;
        case ColorTransform.TransformKind.Tint:
          return 1.0 - transform.Amount();
        }
      }
    }
    return 0.0;
  }

  #endregion Private Methods

  #region Internal Properties

  internal double LightnessShift()
  {
    return GetLightnessShift(this.transforms);
  }

  #endregion Internal Properties

  #region Private Methods

  /// <summary>
  /// Linear scan for the first transform of the given kind. A null list or no match writes
  /// defaultValue and returns false.
  /// </summary>
  private static bool TryFindTransform(List<ColorTransform> transformList, ColorTransform.TransformKind transformKind, double defaultValue, out double amount)
  {
    if (transformList != null)
    {
      for (int index = 0; index < transformList.Count; ++index)
      {
        ColorTransform transform = transformList[index];
        if (transform.Kind() == transformKind)
        {
          amount = transform.Amount();
          return true;
        }
      }
    }
    amount = defaultValue;
    return false;
  }
  /// <summary>
  /// A color is unresolved only when it is a Scheme kind whose index is None, that is, a
  /// placeholder that needs another color before it can be turned into ARGB.
  /// </summary>
  private static bool IsUnresolved(ColorKind colorKind, ColorSchemeIndex schemeIndex)
  {
    if (colorKind == ColorKind.Scheme)
      return schemeIndex == ColorSchemeIndex.None;
    else
      return false;
  }

  #endregion Private Methods

  #region Internal Properties

  internal bool IsUnresolved()
  {
    return IsUnresolved(this.kind, this.RawSchemeIndex());
  }

  #endregion Internal Properties

  #region Internal Methods

  /// <summary>
  /// Maps to a ColorValue. Scheme colors keep their index and system colors map to the Window or
  /// WindowText value, both without evaluating transforms. Every other kind is resolved through
  /// resolver and made opaque. Any system id other than Window maps to WindowText.
  /// </summary>
  internal ColorValue ToColorType(IColorScheme resolver)
  {
    switch (this.kind)
    {
    case ColorKind.Scheme:
      // The transforms are not carried into the result here.
      return ColorValue.FromScheme(this.RawSchemeIndex(), 0);
    case ColorKind.System:
      return (this.SystemId() == SystemColorId2.Window ? ColorValue.Window : ColorValue.WindowText);
    default:
      return ColorValue.FromColor(this.ToOpaqueColor(resolver), true);
    }
  }

  /// <summary>
  /// Resolves through ToColor and, when the alpha byte is below 255, rebuilds the color from only
  /// its R, G and B. Any transparency produced by Alpha transforms is therefore dropped.
  /// </summary>
  internal Color ToOpaqueColor(IColorScheme resolver)
  {
    Color color = this.ToColor(resolver);
    if (color.A == (byte) 255)
      return color;
    else
      return Color.FromArgb(color.R, color.G, color.B);
  }

  /// <summary>
  /// Resolution with no placeholder, so a placeholder scheme color resolves to Colors.Empty.
  /// </summary>
  internal Color ToColor(IColorScheme resolver)
  {
    return this.ResolveColor(resolver, null);
  }

  /// <summary>
  /// Picks a starting point from the kind, then replays the transforms in list order on a
  /// ColorAdjuster. Kinds other than ScRgb return early when there are no transforms, so the
  /// adjuster is used only when it has work to do. ScRgb always goes through it because its
  /// components are hue, saturation and lightness. placeholder supplies the base for a Scheme color
  /// whose index is None.
  /// </summary>
  internal Color ResolveColor(IColorScheme resolver, ThemeColor2 placeholder)
  {
    ColorAdjuster adjuster;
    // Every path that reaches ToColor below first calls SetHsl, SetRgb or SetArgb, which also set
    // alpha to 1.0; a default adjuster would otherwise carry alpha 0.
    adjuster = default(ColorAdjuster);
    bool hasTransforms = this.HasTransforms();
    switch (this.kind)
    {
    case ColorKind.ScRgb:
      // For this kind, the three components are treated as hue, saturation and lightness.
      adjuster.SetHsl((double) this.Hue(), (double) this.Saturation(), (double) this.Lightness());
      break;
    case ColorKind.Preset:
      if (!hasTransforms)
        return Color.FromArgb(presetArgb[(int) (byte) this.PresetId()]);
      adjuster.SetArgb(presetArgb[(int) (byte) this.PresetId()]);
      break;
    case ColorKind.Hsl:
    case ColorKind.Srgb:
      if (!hasTransforms)
        return Color.FromArgb((int) Math.Round(this.Red() * 255.0), (int) Math.Round(this.Green() * 255.0), (int) Math.Round(this.Blue() * 255.0));
      adjuster.SetRgb((double) this.Red(), (double) this.Green(), (double) this.Blue());
      break;
    case ColorKind.Scheme:
      Color schemeColor;
      // Placeholder scheme color. Without a placeholder, the result is Colors.Empty even if
      // transforms exist. With one, the placeholder is resolved with a null placeholder of its
      // own, so substitution goes only one level deep, and its transforms run before this color's.
      if (this.RawSchemeIndex() == ColorSchemeIndex.None)
      {
        if (placeholder == null)
          return Colors.Empty;
        schemeColor = placeholder.ResolveColor(resolver, null);
      }
      else
        schemeColor = resolver[this.RawSchemeIndex()].RGB;
      if (!hasTransforms)
        return schemeColor;
      // The adjuster's alpha starts at 1.0 here, whatever alpha byte the scheme color has.
      adjuster.SetArgb(schemeColor.ToArgb());
      break;
    // The only remaining named kind is System, and any id other than Window is treated as
    // WindowText.
    default:
      if (this.SystemId() == SystemColorId2.Window)
      {
        if (!hasTransforms)
          return SystemColors.Window;
        else
          adjuster.SetArgb(SystemColors.Window.ToArgb());
      }
      else
      {
        if (!hasTransforms)
          return SystemColors.WindowText;
        else
          adjuster.SetArgb(SystemColors.WindowText.ToArgb());
      }
      break;
    }
    // Transforms are applied strictly in list order. The adjuster converts between RGB and HSL as
    // each transform needs, so reordering transforms changes the result.
    if (hasTransforms)
    {
      for (int index = 0; index < this.transforms.Count; ++index)
        this.transforms[index].ApplyTo(ref adjuster);
    }
    return adjuster.ToColor();
  }

  #endregion Internal Methods

  #region Internal Properties

  internal bool HasTransforms()
  {
    if (this.transforms != null)
      return this.transforms.Count != 0;
    else
      return false;
  }
  internal int TransformCount()
  {
    if (this.transforms != null)
      return this.transforms.Count;
    else
      return 0;
  }

  #endregion Internal Properties

  #region Internal Methods

  /// <summary>
  /// No bounds check: index must be below TransformCount().
  /// </summary>
  internal ColorTransform.TransformKind GetTransformKind(int index)
  {
    return this.transforms[index].Kind();
  }

  internal float GetTransformAmount(int index)
  {
    return this.transforms[index].Amount();
  }

  /// <summary>
  /// True when three things hold. This Srgb color equals other's base value, it starts with exactly
  /// other's transforms, and after them it adds only Gamma or InvGamma entries plus exactly one
  /// Shade or Tint. Example: other [Alpha 0.5] and this [Alpha 0.5, Gamma, Shade 0.75, InvGamma]
  /// match, but [Alpha 0.5, Shade 0.75, Tint 0.6] and [Alpha 0.5, Gamma] do not. Equal transform
  /// lists also count as a match.
  /// </summary>
  internal bool IsShadedVariantOf(ThemeColor2 other)
  {
    // HasSameValue also requires other to be Srgb, and a list shorter than other's can never
    // extend it.
    if (this.kind != ColorKind.Srgb || !this.HasSameValue(other) || this.TransformCount() < other.TransformCount())
      return false;
    // Prefix check: transforms must agree position by position in kind and exact amount.
    for (int index = 0; index < other.TransformCount(); ++index)
    {
      if (!this.transforms[index].IsSameAs(other.transforms[index]))
        return false;
    }
    if (this.TransformCount() == other.TransformCount())
      return true;
    bool found = false;
    for (int index = other.TransformCount(); index < this.TransformCount(); ++index)
    {
      ColorTransform.TransformKind transformKind;
      transformKind = this.transforms[index].Kind();
      switch (transformKind)
      {
      case ColorTransform.TransformKind.Gamma:
      case ColorTransform.TransformKind.InvGamma:
        continue;
      case ColorTransform.TransformKind.Shade:
      case ColorTransform.TransformKind.Tint:
        // A second Shade or Tint in the tail fails the match, as does any kind other than Gamma or
        // InvGamma.
        if (found)
          return false;
        found = true;
        continue;
      default:
        return false;
      }
    }
    return found;
  }

  #endregion Internal Methods

  #region Private Properties

  /// <summary>
  /// The id field is read through a byte cast for preset and system ids, while RawSchemeIndex below
  /// reads the full short.
  /// </summary>
  private PresetColorId PresetId()
  {
    return (PresetColorId) (byte) this.id;
  }
  private SystemColorId2 SystemId()
  {
    return (SystemColorId2) (byte) this.id;
  }
  /// <summary>
  /// Red/Green/Blue and Hue/Saturation/Lightness read the same three fields, so which trio applies
  /// depends on kind.
  /// </summary>
  private float Red()
  {
    return this.component1;
  }
  private float Green()
  {
    return this.component2;
  }
  private float Blue()
  {
    return this.component3;
  }
  private float Hue()
  {
    return this.component1;
  }
  private float Saturation()
  {
    return this.component2;
  }
  private float Lightness()
  {
    return this.component3;
  }
  private ColorSchemeIndex RawSchemeIndex()
  {
    return (ColorSchemeIndex) this.id;
  }

  #endregion Private Properties

  #region Private Methods

  /// <summary>
  /// Fills all three lookup tables for one preset: the name and the opaque ARGB at the id's byte
  /// index, plus the reverse name-to-id entry. Example: red 0, green 0xff and blue 0xff pack to
  /// 0xFF00FFFF.
  /// </summary>
  private static void RegisterPreset(string name, int red, int green, int blue, PresetColorId presetId)
  {
    presetNames[(int) (byte) presetId] = name;
    presetArgb[(int) (byte) presetId] = unchecked ((int) 0xff000000 | red << 16 | green << 8 | blue);
    presetIds[name] = presetId;
  }

  #endregion Private Methods

  #region Class Constructors

  /// <summary>
  /// Runs once before the class is first used and fills the preset tables. The 140 calls cover ids
  /// 0 through 139 in enum order, so every id the parser can return has a name and an ARGB value.
  /// </summary>
  static ThemeColor2()
  {
    // Array and dictionary sizes match the 140 registrations; PresetColorId.Reserved (140) has no
    // slot.
    presetNames = new string[140];
    presetArgb = new int[140];
    presetIds = new Dictionary<string, PresetColorId>(140);
    RegisterPreset("aliceBlue", 0xf0, 0xf8, 0xff, PresetColorId.AliceBlue);
    RegisterPreset("antiqueWhite", 0xfa, 0xeb, 0xd7, PresetColorId.AntiqueWhite);
    RegisterPreset("aqua", 0, 0xff, 0xff, PresetColorId.Aqua);
    RegisterPreset("aquamarine", 0x7f, 0xff, 0xd4, PresetColorId.Aquamarine);
    RegisterPreset("azure", 0xf0, 0xff, 0xff, PresetColorId.Azure);
    RegisterPreset("beige", 0xf5, 0xf5, 0xdc, PresetColorId.Beige);
    RegisterPreset("bisque", 0xff, 0xe4, 0xc4, PresetColorId.Bisque);
    RegisterPreset("black", 0, 0, 0, PresetColorId.Black);
    RegisterPreset("blanchedAlmond", 0xff, 0xeb, 0xcd, PresetColorId.BlanchedAlmond);
    RegisterPreset("blue", 0, 0, 0xff, PresetColorId.Blue);
    RegisterPreset("blueViolet", 0x8a, 0x2b, 0xe2, PresetColorId.BlueViolet);
    RegisterPreset("brown", 0xa5, 0x2a, 0x2a, PresetColorId.Brown);
    RegisterPreset("burlyWood", 0xde, 0xb8, 0x87, PresetColorId.BurlyWood);
    RegisterPreset("cadetBlue", 0x5f, 0x9e, 0xa0, PresetColorId.CadetBlue);
    RegisterPreset("chartreuse", 0x7f, 0xff, 0, PresetColorId.Chartreuse);
    RegisterPreset("chocolate", 0xd2, 0x69, 0x1e, PresetColorId.Chocolate);
    RegisterPreset("coral", 0xff, 0x7f, 0x50, PresetColorId.Coral);
    RegisterPreset("cornflowerBlue", 0x64, 0x95, 0xed, PresetColorId.CornflowerBlue);
    RegisterPreset("cornsilk", 0xff, 0xf8, 0xdc, PresetColorId.Cornsilk);
    RegisterPreset("crimson", 0xdc, 0x14, 0x3c, PresetColorId.Crimson);
    RegisterPreset("cyan", 0, 0xff, 0xff, PresetColorId.Cyan);
    RegisterPreset("deepPink", 0xff, 0x14, 0x93, PresetColorId.DeepPink);
    RegisterPreset("deepSkyBlue", 0, 0xbf, 0xff, PresetColorId.DeepSkyBlue);
    RegisterPreset("dimGray", 0x69, 0x69, 0x69, PresetColorId.DimGray);
    RegisterPreset("dkBlue", 0, 0, 0x8b, PresetColorId.DkBlue);
    RegisterPreset("dkCyan", 0, 0x8b, 0x8b, PresetColorId.DkCyan);
    RegisterPreset("dkGoldenrod", 0xb8, 0x86, 0xb, PresetColorId.DkGoldenrod);
    RegisterPreset("dkGray", 0xa9, 0xa9, 0xa9, PresetColorId.DkGray);
    RegisterPreset("dkGreen", 0, 0x64, 0, PresetColorId.DkGreen);
    RegisterPreset("dkKhaki", 0xbd, 0xb7, 0x6b, PresetColorId.DkKhaki);
    RegisterPreset("dkMagenta", 0x8b, 0, 0x8b, PresetColorId.DkMagenta);
    RegisterPreset("dkOliveGreen", 0x55, 0x6b, 0x2f, PresetColorId.DkOliveGreen);
    RegisterPreset("dkOrange", 0xff, 0x8c, 0, PresetColorId.DkOrange);
    RegisterPreset("dkOrchid", 0x99, 0x32, 0xcc, PresetColorId.DkOrchid);
    RegisterPreset("dkRed", 0x8b, 0, 0, PresetColorId.DkRed);
    RegisterPreset("dkSalmon", 0xe9, 0x96, 0x7a, PresetColorId.DkSalmon);
    RegisterPreset("dkSeaGreen", 0x8f, 0xbc, 0x8b, PresetColorId.DkSeaGreen);
    RegisterPreset("dkSlateBlue", 0x48, 0x3d, 0x8b, PresetColorId.DkSlateBlue);
    RegisterPreset("dkSlateGray", 0x2f, 0x4f, 0x4f, PresetColorId.DkSlateGray);
    RegisterPreset("dkTurquoise", 0, 0xce, 0xd1, PresetColorId.DkTurquoise);
    RegisterPreset("dkViolet", 0x94, 0, 0xd3, PresetColorId.DkViolet);
    RegisterPreset("dodgerBlue", 0x1e, 0x90, 0xff, PresetColorId.DodgerBlue);
    RegisterPreset("firebrick", 0xb2, 0x22, 0x22, PresetColorId.Firebrick);
    RegisterPreset("floralWhite", 0xff, 0xfa, 0xf0, PresetColorId.FloralWhite);
    RegisterPreset("forestGreen", 0x22, 0x8b, 0x22, PresetColorId.ForestGreen);
    RegisterPreset("fuchsia", 0xff, 0, 0xff, PresetColorId.Fuchsia);
    RegisterPreset("gainsboro", 0xdc, 0xdc, 0xdc, PresetColorId.Gainsboro);
    RegisterPreset("ghostWhite", 0xf8, 0xf8, 0xff, PresetColorId.GhostWhite);
    RegisterPreset("gold", 0xff, 0xd7, 0, PresetColorId.Gold);
    RegisterPreset("goldenrod", 0xda, 0xa5, 0x20, PresetColorId.Goldenrod);
    RegisterPreset("gray", 0x80, 0x80, 0x80, PresetColorId.Gray);
    RegisterPreset("green", 0, 0x80, 0, PresetColorId.Green);
    RegisterPreset("greenYellow", 0xad, 0xff, 0x2f, PresetColorId.GreenYellow);
    RegisterPreset("honeydew", 0xf0, 0xff, 0xf0, PresetColorId.Honeydew);
    RegisterPreset("hotPink", 0xff, 0x69, 0xb4, PresetColorId.HotPink);
    RegisterPreset("indianRed", 0xcd, 0x5c, 0x5c, PresetColorId.IndianRed);
    RegisterPreset("indigo", 0x4b, 0, 0x82, PresetColorId.Indigo);
    RegisterPreset("ivory", 0xff, 0xff, 0xf0, PresetColorId.Ivory);
    RegisterPreset("khaki", 0xf0, 0xe6, 0x8c, PresetColorId.Khaki);
    RegisterPreset("lavender", 0xe6, 0xe6, 0xfa, PresetColorId.Lavender);
    RegisterPreset("lavenderBlush", 0xff, 0xf0, 0xf5, PresetColorId.LavenderBlush);
    RegisterPreset("lawnGreen", 0x7c, 0xfc, 0, PresetColorId.LawnGreen);
    RegisterPreset("lemonChiffon", 0xff, 0xfa, 0xcd, PresetColorId.LemonChiffon);
    RegisterPreset("lime", 0, 0xff, 0, PresetColorId.Lime);
    RegisterPreset("limeGreen", 0x32, 0xcd, 0x32, PresetColorId.LimeGreen);
    RegisterPreset("linen", 0xfa, 0xf0, 0xe6, PresetColorId.Linen);
    RegisterPreset("ltBlue", 0xad, 0xd8, 0xe6, PresetColorId.LtBlue);
    RegisterPreset("ltCoral", 0xf0, 0x80, 0x80, PresetColorId.LtCoral);
    RegisterPreset("ltCyan", 0xe0, 0xff, 0xff, PresetColorId.LtCyan);
    RegisterPreset("ltGoldenrodYellow", 0xfa, 0xfa, 0xd2, PresetColorId.LtGoldenrodYellow);
    RegisterPreset("ltGray", 0xd3, 0xd3, 0xd3, PresetColorId.LtGray);
    RegisterPreset("ltGreen", 0x90, 0xee, 0x90, PresetColorId.LtGreen);
    RegisterPreset("ltPink", 0xff, 0xb6, 0xc1, PresetColorId.LtPink);
    RegisterPreset("ltSalmon", 0xff, 0xa0, 0x7a, PresetColorId.LtSalmon);
    RegisterPreset("ltSeaGreen", 0x20, 0xb2, 170, PresetColorId.LtSeaGreen);
    RegisterPreset("ltSkyBlue", 0x87, 0xce, 0xfa, PresetColorId.LtSkyBlue);
    RegisterPreset("ltSlateGray", 0x77, 0x88, 0x99, PresetColorId.LtSlateGray);
    RegisterPreset("ltSteelBlue", 0xb0, 0xc4, 0xde, PresetColorId.LtSteelBlue);
    RegisterPreset("ltYellow", 0xff, 0xff, 0xe0, PresetColorId.LtYellow);
    RegisterPreset("magenta", 0xff, 0, 0xff, PresetColorId.Magenta);
    RegisterPreset("maroon", 0x80, 0, 0, PresetColorId.Maroon);
    RegisterPreset("medAquamarine", 0x66, 0xcd, 170, PresetColorId.MedAquamarine);
    RegisterPreset("medBlue", 0, 0, 0xcd, PresetColorId.MedBlue);
    RegisterPreset("medOrchid", 0xba, 0x55, 0xd3, PresetColorId.MedOrchid);
    RegisterPreset("medPurple", 0x93, 0x70, 0xdb, PresetColorId.MedPurple);
    RegisterPreset("medSeaGreen", 0x3c, 0xb3, 0x71, PresetColorId.MedSeaGreen);
    RegisterPreset("medSlateBlue", 0x7b, 0x68, 0xee, PresetColorId.MedSlateBlue);
    RegisterPreset("medSpringGreen", 0, 0xfa, 0x9a, PresetColorId.MedSpringGreen);
    RegisterPreset("medTurquoise", 0x48, 0xd1, 0xcc, PresetColorId.MedTurquoise);
    RegisterPreset("medVioletRed", 0xc7, 0x15, 0x85, PresetColorId.MedVioletRed);
    RegisterPreset("midnightBlue", 0x19, 0x19, 0x70, PresetColorId.MidnightBlue);
    RegisterPreset("mintCream", 0xf5, 0xff, 0xfa, PresetColorId.MintCream);
    RegisterPreset("mistyRose", 0xff, 0xe4, 0xe1, PresetColorId.MistyRose);
    RegisterPreset("moccasin", 0xff, 0xe4, 0xb5, PresetColorId.Moccasin);
    RegisterPreset("navajoWhite", 0xff, 0xde, 0xad, PresetColorId.NavajoWhite);
    RegisterPreset("navy", 0, 0, 0x80, PresetColorId.Navy);
    RegisterPreset("oldLace", 0xfd, 0xf5, 0xe6, PresetColorId.OldLace);
    RegisterPreset("olive", 0x80, 0x80, 0, PresetColorId.Olive);
    RegisterPreset("oliveDrab", 0x6b, 0x8e, 0x23, PresetColorId.OliveDrab);
    RegisterPreset("orange", 0xff, 0xa5, 0, PresetColorId.Orange);
    RegisterPreset("orangeRed", 0xff, 0x45, 0, PresetColorId.OrangeRed);
    RegisterPreset("orchid", 0xda, 0x70, 0xd6, PresetColorId.Orchid);
    RegisterPreset("paleGoldenrod", 0xee, 0xe8, 170, PresetColorId.PaleGoldenrod);
    RegisterPreset("paleGreen", 0x98, 0xfb, 0x98, PresetColorId.PaleGreen);
    RegisterPreset("paleTurquoise", 0xaf, 0xee, 0xee, PresetColorId.PaleTurquoise);
    RegisterPreset("paleVioletRed", 0xdb, 0x70, 0x93, PresetColorId.PaleVioletRed);
    RegisterPreset("papayaWhip", 0xff, 0xef, 0xd5, PresetColorId.PapayaWhip);
    RegisterPreset("peachPuff", 0xff, 0xda, 0xb9, PresetColorId.PeachPuff);
    RegisterPreset("peru", 0xcd, 0x85, 0x3f, PresetColorId.Peru);
    RegisterPreset("pink", 0xff, 0xc0, 0xcb, PresetColorId.Pink);
    RegisterPreset("plum", 0xdd, 0xa0, 0xdd, PresetColorId.Plum);
    RegisterPreset("powderBlue", 0xb0, 0xe0, 0xe6, PresetColorId.PowderBlue);
    RegisterPreset("purple", 0x80, 0, 0x80, PresetColorId.Purple);
    RegisterPreset("red", 0xff, 0, 0, PresetColorId.Red);
    RegisterPreset("rosyBrown", 0xbc, 0x8f, 0x8f, PresetColorId.RosyBrown);
    RegisterPreset("royalBlue", 0x41, 0x69, 0xe1, PresetColorId.RoyalBlue);
    RegisterPreset("saddleBrown", 0x8b, 0x45, 0x13, PresetColorId.SaddleBrown);
    RegisterPreset("salmon", 0xfa, 0x80, 0x72, PresetColorId.Salmon);
    RegisterPreset("sandyBrown", 0xf4, 0xa4, 0x60, PresetColorId.SandyBrown);
    RegisterPreset("seaGreen", 0x2e, 0x8b, 0x57, PresetColorId.SeaGreen);
    RegisterPreset("seaShell", 0xff, 0xf5, 0xee, PresetColorId.SeaShell);
    RegisterPreset("sienna", 0xa0, 0x52, 0x2d, PresetColorId.Sienna);
    RegisterPreset("silver", 0xc0, 0xc0, 0xc0, PresetColorId.Silver);
    RegisterPreset("skyBlue", 0x87, 0xce, 0xeb, PresetColorId.SkyBlue);
    RegisterPreset("slateBlue", 0x6a, 0x5a, 0xcd, PresetColorId.SlateBlue);
    RegisterPreset("slateGray", 0x70, 0x80, 0x90, PresetColorId.SlateGray);
    RegisterPreset("snow", 0xff, 0xfa, 0xfa, PresetColorId.Snow);
    RegisterPreset("springGreen", 0, 0xff, 0x7f, PresetColorId.SpringGreen);
    RegisterPreset("steelBlue", 0x46, 0x82, 0xb4, PresetColorId.SteelBlue);
    RegisterPreset("tan", 0xd2, 0xb4, 0x8c, PresetColorId.Tan);
    RegisterPreset("teal", 0, 0x80, 0x80, PresetColorId.Teal);
    RegisterPreset("thistle", 0xd8, 0xbf, 0xd8, PresetColorId.Thistle);
    RegisterPreset("tomato", 0xff, 0x63, 0x47, PresetColorId.Tomato);
    RegisterPreset("turquoise", 0x40, 0xe0, 0xd0, PresetColorId.Turquoise);
    RegisterPreset("violet", 0xee, 130, 0xee, PresetColorId.Violet);
    RegisterPreset("wheat", 0xf5, 0xde, 0xb3, PresetColorId.Wheat);
    RegisterPreset("white", 0xff, 0xff, 0xff, PresetColorId.White);
    RegisterPreset("whiteSmoke", 0xf5, 0xf5, 0xf5, PresetColorId.WhiteSmoke);
    RegisterPreset("yellow", 0xff, 0xff, 0, PresetColorId.Yellow);
    RegisterPreset("yellowGreen", 0x9a, 0xcd, 0x32, PresetColorId.YellowGreen);
  }

  #endregion Class Constructors

  #region Private Methods
  /// <summary>
  /// Returns a new list with the same elements, or null for null. ColorTransform is a struct, so
  /// the copy shares no mutable state with the source.
  /// </summary>
  private static List<ColorTransform> CopyTransforms(List<ColorTransform> transformList)
  {
    if (transformList == null)
      return null;
    List<ColorTransform> copy = new List<ColorTransform>(transformList.Count);
    copy.AddRange(transformList);
    return copy;
  }
  #endregion Private Methods

  #region Internal Nested Types

  /// <summary>
  /// Mutable counterpart of ThemeColor2, used to parse and edit colors before freezing them with
  /// ToValue. As a struct, assigning a builder copies its fields but shares the transform list
  /// reference. A copy that must be edited independently has to go through the copy constructor,
  /// which clones the list.
  /// </summary>
  internal struct ThemeColorBuilder
  {
    #region Private Fields

    private ColorKind kind;
    private List<ColorTransform> transforms;
    private short id;
    private float component1;
    private float component2;
    private float component3;

    #endregion Private Fields

    #region Internal Constructors

    /// <summary>
    /// Starts from an existing value with its own copy of the transforms, so edits never reach the
    /// source color.
    /// </summary>
    internal ThemeColorBuilder(ThemeColor2 value)
    {
      this.kind = value.kind;
      this.transforms = ThemeColor2.CopyTransforms(value.transforms);
      this.id = value.id;
      this.component1 = value.component1;
      this.component2 = value.component2;
      this.component3 = value.component3;
    }

    public static ThemeColorBuilder FromValue(ThemeColor2 value)
    {
      return new ThemeColorBuilder(value);
    }

    /// <summary>
    /// Goes through the Color constructor, giving an Srgb builder with no transforms.
    /// </summary>
    public static ThemeColorBuilder FromRgbColor(Color value)
    {
      return new ThemeColorBuilder(value);
    }

    /// <summary>
    /// Each typed constructor assigns every field first and then lets the setter store the value.
    /// </summary>
    internal ThemeColorBuilder(SystemColorId2 value)
    {
      this.kind = ColorKind.System;
      this.transforms = null;
      this.id = 0;
      this.component1 = this.component2 = this.component3 = 0.0f;
      this.SetSystemId(value);
    }

    internal ThemeColorBuilder(ColorSchemeIndex value)
    {
      this.kind = ColorKind.Scheme;
      this.transforms = null;
      this.id = 0;
      this.component1 = this.component2 = this.component3 = 0.0f;
      this.SetRawSchemeIndex(value);
    }

    internal ThemeColorBuilder(Color value)
    {
      this.kind = ColorKind.Srgb;
      this.transforms = null;
      this.id = 0;
      this.component1 = this.component2 = this.component3 = 0.0f;
      this.SetColor(value);
    }

    /// <summary>
    /// Kind is set to Hsl here, but SetArgb replaces it with Srgb through SetRgbComponents.
    /// </summary>
    internal ThemeColorBuilder(int value)
    {
      this.kind = ColorKind.Hsl;
      this.transforms = null;
      this.id = 0;
      this.component1 = this.component2 = this.component3 = 0.0f;
      this.SetArgb(value);
    }

    /// <summary>
    /// Clones the transform list so that the two builders can be edited independently.
    /// </summary>
    internal ThemeColorBuilder(ThemeColorBuilder other)
    {
      this.kind = other.kind;
      this.id = other.id;
      this.component1 = other.component1;
      this.component2 = other.component2;
      this.component3 = other.component3;
      this.transforms = ThemeColor2.CopyTransforms(other.transforms);
    }

    #endregion Internal Constructors

    #region Internal Methods

    /// <summary>
    /// Freezes the current state. The new value gets its own copy of the list, so this builder
    /// stays reusable.
    /// </summary>
    internal ThemeColor2 ToValue()
    {
      return new ThemeColor2(this);
    }

    /// <summary>
    /// Feeds the private ThemeColor2 constructor; the list is handed out as a copy, not shared.
    /// </summary>
    internal void Deconstruct(out ColorKind colorKind, out List<ColorTransform> transformList, out short colorId, out float first, out float second, out float third)
    {
      colorKind = this.kind;
      transformList = ThemeColor2.CopyTransforms(this.transforms);
      colorId = this.id;
      first = this.component1;
      second = this.component2;
      third = this.component3;
    }

    #endregion Internal Methods

    #region Internal Properties

    internal ColorKind Kind()
    {
      return this.kind;
    }
    internal ColorSchemeIndex SchemeIndex()
    {
      return this.RawSchemeIndex();
    }
    internal double Transparency()
    {
      return ThemeColor2.GetTransparency(this.transforms);
    }

    #endregion Internal Properties

    #region Internal Methods

    /// <summary>
    /// Stores transparency as an Alpha transform of 1 - transparency, replacing the first existing
    /// Alpha or appending one. Example: 0.3 gives Alpha 0.7.
    /// </summary>
    internal void SetTransparency(double transparency)
    {
      this.SetTransform(ColorTransform.TransformKind.Alpha, 1.0 - transparency);
    }
    internal bool TryGetTransparency(out double transparency)
    {
      return ThemeColor2.TryGetTransparency(this.transforms, out transparency);
    }

    #endregion Internal Methods

    #region Internal Properties

    internal double LightnessShift()
    {
      return ThemeColor2.GetLightnessShift(this.transforms);
    }

    #endregion Internal Properties

    #region Internal Methods

    /// <summary>
    /// Rewrites shade and tint so that LightnessShift afterwards returns shift. A negative shift
    /// keeps one Shade of 1 + shift, a positive one keeps one Tint of 1 - shift, and zero keeps
    /// neither. The first entry of the needed kind is replaced in place, every other Shade or Tint
    /// is removed, and if none existed the replacement is appended. Example: shift -0.25 on [Tint
    /// 0.6, Alpha 0.5] leaves [Alpha 0.5, Shade 0.75].
    /// </summary>
    internal void ApplyLightnessShift(double shift)
    {
      // Edits the builder's list in place. Builders from FromValue or the copy constructor own
      // their list, but a plain struct copy would see the same edits.
      List<ColorTransform> list = this.transforms;
      bool lighten = shift > 0.0;
      bool darken = shift < 0.0;
      ColorTransform replacement = default(ColorTransform);
      // replacement stays at its default when shift is 0, and it is then never used because both
      // flags are false.
      if (darken)
        replacement = new ColorTransform(ColorTransform.TransformKind.Shade, (float) (1.0 + shift));
      else if (lighten)
        replacement = new ColorTransform(ColorTransform.TransformKind.Tint, (float) (1.0 - shift));
      if (list != null)
      {
        for (int i = 0; i < list.Count; i++)
        {
          ColorTransform transform = list[i];
          switch (transform.Kind())
          {
          case ColorTransform.TransformKind.Shade:
            // Clearing the flag sends any later Shade to the removal branch. RemoveAt(i--) steps
            // the index back so that the element sliding into slot i is still examined.
            if (darken)
            {
              list[i] = replacement;
              darken = false;
            }
            else
              list.RemoveAt(i--);
            break;

          case ColorTransform.TransformKind.Tint:
            if (lighten)
            {
              list[i] = replacement;
              lighten = false;
            }
            else
              list.RemoveAt(i--);
            break;
          }
        }
      }
      if (lighten || darken)
        this.AddTransform(replacement);
    }
    /// <summary>
    /// Replaces the amount of the first transform of this kind, keeping its position, or appends a
    /// new one; later entries of the same kind are left as they are.
    /// </summary>
    internal void SetTransform(ColorTransform.TransformKind transformKind, double amount)
    {
      List<ColorTransform> list = this.transforms;
      if (list != null)
      {
        for (int i = 0; i < list.Count; i++)
        {
          if (list[i].Kind() == transformKind)
          {
            list[i] = new ColorTransform(transformKind, (float) amount);
            return;
          }
        }
      }
      this.AddTransform(new ColorTransform(transformKind, (float) amount));
    }

    /// <summary>
    /// Appends after any existing transforms, creating the list on first use.
    /// </summary>
    internal void AddTransform(ColorTransform transform)
    {
      this.GetOrCreateTransforms().Add(transform);
    }
    /// <summary>
    /// Copies the elements in with AddRange; a null argument makes List.AddRange throw
    /// ArgumentNullException.
    /// </summary>
    internal void AddTransforms(List<ColorTransform> transformList)
    {
      this.GetOrCreateTransforms().AddRange(transformList);
    }

    #endregion Internal Methods

    #region Internal Properties

    internal bool IsUnresolvedScheme()
    {
      return ThemeColor2.IsUnresolved(this.kind, this.RawSchemeIndex());
    }

    #endregion Internal Properties

    #region Internal Methods

    /// <summary>
    /// Switches to a scheme color and drops all transforms. Components are left untouched but are
    /// not read for the Scheme kind.
    /// </summary>
    internal void SetSchemeKind(ColorSchemeIndex schemeIndex)
    {
      this.kind = ColorKind.Scheme;
      this.SetRawSchemeIndex(schemeIndex);
      this.transforms = null;
    }
    internal void SetColor(Color color)
    {
      this.SetRgbComponents(color.R, color.G, color.B);
    }

    /// <summary>
    /// Takes red, green and blue from bits 16–23, 8–15 and 0–7 and ignores the alpha byte. Example:
    /// 0x00FF8000 gives 255, 128 and 0.
    /// </summary>
    internal void SetArgb(int argb)
    {
      this.SetRgbComponents(argb >> 16 & byte.MaxValue, argb >> 8 & byte.MaxValue, argb & byte.MaxValue);
    }
    /// <summary>
    /// Sets kind to Srgb, stores each byte times 1/255 as a fraction (255 gives 1.0, 128 about
    /// 0.502) and clears the transforms. It must therefore run before any AddTransform calls whose
    /// results should survive.
    /// </summary>
    internal void SetRgbComponents(int red, int green, int blue)
    {
      this.kind = ColorKind.Srgb;
      this.SetRed(red * 0.003921569f);
      this.SetGreen(green * 0.003921569f);
      this.SetBlue(blue * 0.003921569f);
      this.transforms = null;
    }

    #endregion Internal Methods

    #region Internal Properties

    internal bool HasTransforms()
    {
      if (this.transforms != null)
        return this.transforms.Count != 0;
      else
        return false;
    }

    #endregion Internal Properties

    #region Private Properties

    private PresetColorId PresetId()
    {
      return (PresetColorId) (byte) this.id;
    }
    private void SetPresetId(PresetColorId presetId)
    {
      this.id = (short) (byte) presetId;
    }
    private SystemColorId2 SystemId()
    {
      return (SystemColorId2) (byte) this.id;
    }
    private void SetSystemId(SystemColorId2 systemId)
    {
      this.id = (short) (byte) systemId;
    }
    private float Red()
    {
      return this.component1;
    }
    private void SetRed(float value)
    {
      this.component1 = value;
    }
    private float Green()
    {
      return this.component2;
    }
    private void SetGreen(float value)
    {
      this.component2 = value;
    }
    private float Blue()
    {
      return this.component3;
    }
    private void SetBlue(float value)
    {
      this.component3 = value;
    }
    private float Hue()
    {
      return this.component1;
    }
    private void SetHue(float value)
    {
      this.component1 = value;
    }
    private float Saturation()
    {
      return this.component2;
    }
    private void SetSaturation(float value)
    {
      this.component2 = value;
    }
    private float Lightness()
    {
      return this.component3;
    }
    private void SetLightness(float value)
    {
      this.component3 = value;
    }
    private ColorSchemeIndex RawSchemeIndex()
    {
      return (ColorSchemeIndex) this.id;
    }
    private void SetRawSchemeIndex(ColorSchemeIndex schemeIndex)
    {
      this.id = (short) schemeIndex;
    }

    #endregion Private Properties

    #region Private Methods

    /// <summary>
    /// Creates the list on first use and stores it in the field, so later calls append to the same
    /// list. Callers that reach this through a field, rather than a local copy of the struct, keep
    /// the change.
    /// </summary>
    private List<ColorTransform> GetOrCreateTransforms()
    {
      if (this.transforms != null)
        return this.transforms;
      else
        return this.transforms = new List<ColorTransform>();
    }

    #endregion Private Methods

    #region Internal Nested Types

    /// <summary>
    /// Static entry points that read one color element into a builder. Each Read... method puts a
    /// builder in a small dispatcher object whose Dispatch callback the reader invokes for each
    /// attribute or child element. Keeping the struct in a class field lets the callbacks mutate a
    /// single builder, which is then returned by value.
    /// </summary>
    internal class ThemeColorParser
    {
      #region Internal Methods

      /// <summary>
      /// Reads the children of a color-holding element and returns the builder for the recognised
      /// color child. If several appear, the last one wins. If none appears, the result is the
      /// default builder (ScRgb kind, zero components, no transforms).
      /// </summary>
      internal static ThemeColorBuilder ReadColor(IAnchorValue reader, bool allowSystem)
      {
        ColorElementDispatcher dispatcher = new ColorElementDispatcher();
        dispatcher.reader = reader;
        dispatcher.allowSystem = allowSystem;
        dispatcher.result = new ThemeColorBuilder();
        dispatcher.reader.ReadChildElements(new ActionHandler(dispatcher.Dispatch));
        return dispatcher.result;
      }
      /// <summary>
      /// Handles scrgbClr. The r, g and b percentages go into the red, green and blue slots under
      /// the Hsl kind tag, which ResolveColor reads back as RGB and WriteColor writes back as
      /// scrgbClr. Attributes are read first, then the child transforms.
      /// </summary>
      internal static ThemeColorBuilder ReadScRgbColor(IAnchorValue reader)
      {
        RgbChannelDispatcher dispatcher = new RgbChannelDispatcher();
        dispatcher.reader = reader;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.Hsl;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }
      /// <summary>
      /// Reads the current element's children as transforms onto a copy of builder and returns that
      /// copy, so the caller must use the return value. Any child element, even an unrecognised
      /// one, makes a transform list exist, possibly an empty one.
      /// </summary>
      internal static ThemeColorBuilder ReadTransforms(ThemeColorBuilder builder, IAnchorValue reader)
      {
        TransformDispatcher dispatcher = new TransformDispatcher();
        dispatcher.target = builder;
        dispatcher.reader = reader;
        dispatcher.reader.ReadChildElements(new ActionHandler(dispatcher.Dispatch));
        return dispatcher.target;
      }
      /// <summary>
      /// Handles srgbClr: the hex val attribute becomes three fractional channels under the Srgb
      /// kind.
      /// </summary>
      internal static ThemeColorBuilder ReadSrgbColor(IAnchorValue reader)
      {
        HexValueDispatcher dispatcher = new HexValueDispatcher();
        dispatcher.reader = reader;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.Srgb;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }
      /// <summary>
      /// Handles hslClr. Hue (an angle scaled by 1/360), sat and lum go into the three component
      /// slots under the ScRgb kind tag, which ResolveColor feeds to SetHsl and WriteColor writes
      /// back as hslClr.
      /// </summary>
      internal static ThemeColorBuilder ReadHslColor(IAnchorValue reader)
      {
        HslDispatcher dispatcher = new HslDispatcher();
        dispatcher.reader = reader;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.ScRgb;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }
      /// <summary>
      /// Maps window and windowText directly. Any other value becomes Window when allowSystem is
      /// false and WindowText when it is true.
      /// </summary>
      internal static SystemColorId2 ParseSystemColorId(IAnchorValue reader, string value, bool allowSystem)
      {
        switch (value)
        {
        case "window":
          return SystemColorId2.Window;
        case "windowText":
          return SystemColorId2.WindowText;
        default:
          if (!allowSystem)
            return SystemColorId2.Window;
          return SystemColorId2.WindowText;
        }
      }
      internal static ThemeColorBuilder ReadSystemColor(IAnchorValue reader, bool allowSystem)
      {
        SystemValueDispatcher dispatcher = new SystemValueDispatcher();
        dispatcher.reader = reader;
        dispatcher.allowSystem = allowSystem;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.System;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }
      /// <summary>
      /// Accepts both the bg/tx and the lt/dk spellings for the first four slots. phClr and any
      /// unrecognised name give None, the placeholder index. SchemeName writes the lt/dk forms
      /// back.
      /// </summary>
      internal static ColorSchemeIndex ParseSchemeIndex(string value)
      {
        switch (value)
        {
        case "bg1":
        case "lt1":
          return ColorSchemeIndex.Background1;
        case "bg2":
        case "lt2":
          return ColorSchemeIndex.Background2;
        case "tx1":
        case "dk1":
          return ColorSchemeIndex.Text1;
        case "tx2":
        case "dk2":
          return ColorSchemeIndex.Text2;
        case "accent1":
          return ColorSchemeIndex.Accent1;
        case "accent2":
          return ColorSchemeIndex.Accent2;
        case "accent3":
          return ColorSchemeIndex.Accent3;
        case "accent4":
          return ColorSchemeIndex.Accent4;
        case "accent5":
          return ColorSchemeIndex.Accent5;
        case "accent6":
          return ColorSchemeIndex.Accent6;
        case "hlink":
          return ColorSchemeIndex.Hyperlink;
        case "folHlink":
          return ColorSchemeIndex.FollowedHyperlink;
        case "phClr":
          return ColorSchemeIndex.None;
        default:
          return ColorSchemeIndex.None;
        }
      }
      internal static ThemeColorBuilder ReadSchemeColor(IAnchorValue reader)
      {
        SchemeValueDispatcher dispatcher = new SchemeValueDispatcher();
        dispatcher.reader = reader;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.Scheme;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }
      /// <summary>
      /// Exact, case-sensitive dictionary lookup; an unknown name throws KeyNotFoundException,
      /// which propagates out of the read.
      /// </summary>
      internal static PresetColorId ParsePresetColorId(string value)
      {
        return ThemeColor2.presetIds[value];
      }

      internal static ThemeColorBuilder ReadPresetColor(IAnchorValue reader)
      {
        PresetValueDispatcher dispatcher = new PresetValueDispatcher();
        dispatcher.reader = reader;
        dispatcher.target = new ThemeColorBuilder();
        dispatcher.target.kind = ColorKind.Preset;
        dispatcher.reader.ReadAttributes(new ActionHandler(dispatcher.Dispatch));
        return ReadTransforms(dispatcher.target, dispatcher.reader);
      }

      #endregion Internal Methods

      #region Private Nested Types

      /// <summary>
      /// Dispatch runs once per child element. Each recognised name replaces result wholesale, and
      /// any other element is skipped so the reader can move on.
      /// </summary>
      private sealed class ColorElementDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder result;
        public bool allowSystem;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.LocalName();
          if (name == "scrgbClr")
            this.result = ReadScRgbColor(this.reader);
          else if (name == "srgbClr")
            this.result = ReadSrgbColor(this.reader);
          else if (name == "hslClr")
            this.result = ReadHslColor(this.reader);
          else if (name == "sysClr")
            this.result = ReadSystemColor(this.reader, this.allowSystem);
          else if (name == "schemeClr")
            this.result = ReadSchemeColor(this.reader);
          else if (name == "prstClr")
            this.result = ReadPresetColor(this.reader);
          else
            this.reader.SkipElement();
        }

        #endregion Internal Methods
      }
      /// <summary>
      /// Reads r, g and b as percentages into the builder's red, green and blue slots; other
      /// attributes are skipped.
      /// </summary>
      private sealed class RgbChannelDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          if (name == "r")
            this.target.SetRed(this.reader.ReadPercentValue());
          else if (name == "g")
            this.target.SetGreen(this.reader.ReadPercentValue());
          else if (name == "b")
            this.target.SetBlue(this.reader.ReadPercentValue());
          else
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      /// <summary>
      /// Maps each child element name to a TransformKind and appends it in document order, which is
      /// the order ResolveColor applies them. comp, gamma, gray, inv and invGamma carry no value.
      /// hue is an angle scaled by 1/360, so 180 becomes 0.5. Every other recognised element reads
      /// its val attribute as a percentage.
      /// </summary>
      private sealed class TransformDispatcher
      {
        #region Public Fields

        public ThemeColorBuilder target;
        public IAnchorValue reader;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          // The list is created before the name is checked, so unrecognised children also leave a
          // list behind.
          List<ColorTransform> list = this.target.GetOrCreateTransforms();
          string name = this.reader.LocalName();
          if (name == "alpha")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Alpha, this.reader.GetPercentAttribute("val")));
          else if (name == "alphaMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.AlphaMod, this.reader.GetPercentAttribute("val")));
          else if (name == "alphaOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.AlphaOff, this.reader.GetPercentAttribute("val")));
          else if (name == "blue")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Blue, this.reader.GetPercentAttribute("val")));
          else if (name == "blueMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.BlueMod, this.reader.GetPercentAttribute("val")));
          else if (name == "blueOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.BlueOff, this.reader.GetPercentAttribute("val")));
          else if (name == "comp")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Comp));
          else if (name == "gamma")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Gamma));
          else if (name == "gray")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Gray));
          else if (name == "green")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Green, this.reader.GetPercentAttribute("val")));
          else if (name == "greenMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.GreenMod, this.reader.GetPercentAttribute("val")));
          else if (name == "greenOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.GreenOff, this.reader.GetPercentAttribute("val")));
          else if (name == "hue")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Hue, (float) (this.reader.GetAngleAttribute("val") * 0.002777777777777778)));
          else if (name == "hueMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.HueMod, this.reader.GetPercentAttribute("val")));
          else if (name == "hueOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.HueOff, this.reader.GetPercentAttribute("val")));
          else if (name == "inv")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Inv));
          else if (name == "invGamma")
            list.Add(new ColorTransform(ColorTransform.TransformKind.InvGamma));
          else if (name == "lum")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Lum, this.reader.GetPercentAttribute("val")));
          else if (name == "lumMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.LumMod, this.reader.GetPercentAttribute("val")));
          else if (name == "lumOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.LumOff, this.reader.GetPercentAttribute("val")));
          else if (name == "red")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Red, this.reader.GetPercentAttribute("val")));
          else if (name == "redMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.RedMod, this.reader.GetPercentAttribute("val")));
          else if (name == "redOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.RedOff, this.reader.GetPercentAttribute("val")));
          else if (name == "sat")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Sat, this.reader.GetPercentAttribute("val")));
          else if (name == "satMod")
            list.Add(new ColorTransform(ColorTransform.TransformKind.SatMod, this.reader.GetPercentAttribute("val")));
          else if (name == "satOff")
            list.Add(new ColorTransform(ColorTransform.TransformKind.SatOff, this.reader.GetPercentAttribute("val")));
          else if (name == "shade")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Shade, this.reader.GetPercentAttribute("val")));
          else if (name == "tint")
            list.Add(new ColorTransform(ColorTransform.TransformKind.Tint, this.reader.GetPercentAttribute("val")));
          else
            this.reader.SkipElement();
        }

        #endregion Internal Methods
      }
      private sealed class HexValueDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          if (name == "val")
          {
            // Parses val as hex and forces the top byte to 0xff; only the low 24 bits are used
            // afterwards. For example, "FF8000" gives red 1.0, green 128/255 and blue 0.
            // uint.Parse throws on text that is not hexadecimal or does not fit in 32 bits.
            uint argb = uint.Parse(this.reader.CurrentAttribute().Value, NumberStyles.HexNumber) | 0xff000000;
            this.target.SetRed((float) ((argb >> 16 & 255U) * 0.00392156862745098));
            this.target.SetGreen((float) ((argb >> 8 & 255U) * 0.00392156862745098));
            this.target.SetBlue((float) ((argb & 255U) * 0.00392156862745098));
          }
          else
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      /// <summary>
      /// Stores hue as a fraction of a full turn (angle times 1/360), and sat and lum as
      /// percentages, in component slots 1 to 3.
      /// </summary>
      private sealed class HslDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          if (name == "hue")
            this.target.SetHue((float) (this.reader.ReadAngleValue() * 0.002777777777777778));
          else if (name == "sat")
            this.target.SetSaturation(this.reader.ReadPercentValue());
          else if (name == "lum")
            this.target.SetLightness(this.reader.ReadPercentValue());
          else
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      private sealed class SystemValueDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;
        public bool allowSystem;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          // val is resolved through ParseSystemColorId, lastClr gets neither a read nor a skip
          // call, and any other attribute is skipped.
          if (name == "val")
            this.target.SetSystemId(ParseSystemColorId(this.reader, this.reader.CurrentAttribute().Value, this.allowSystem));
          else if (name != "lastClr")
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      /// <summary>
      /// val becomes the raw scheme index, and unknown names turn into the None placeholder.
      /// </summary>
      private sealed class SchemeValueDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          if (name == "val")
            this.target.SetRawSchemeIndex(ParseSchemeIndex(this.reader.CurrentAttribute().Value));
          else
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      /// <summary>
      /// val is looked up in the preset table, so an unknown preset name stops the read with an
      /// exception.
      /// </summary>
      private sealed class PresetValueDispatcher
      {
        #region Public Fields

        public IAnchorValue reader;
        public ThemeColorBuilder target;

        #endregion Public Fields

        #region Internal Methods

        internal void Dispatch()
        {
          string name = this.reader.AttributeName();
          if (name == "val")
            this.target.SetPresetId(ParsePresetColorId(this.reader.CurrentAttribute().Value));
          else
            this.reader.SkipAttribute();
        }

        #endregion Internal Methods
      }
      #endregion Private Nested Types
    }

    #endregion Internal Nested Types
  }

  /// <summary>
  /// Handles both directions at the value level. ReadColor freezes the parser's builder, and the
  /// Write methods emit one a: element per color with its transforms as child elements. They use
  /// the names that ParseSchemeIndex, ParsePresetColorId and TransformDispatcher accept.
  /// </summary>
  internal class ColorXmlWriter
  {
    #region Internal Methods

    internal static ThemeColor2 ReadColor(IAnchorValue reader, bool allowSystem)
    {
      return ThemeColorBuilder.ThemeColorParser.ReadColor(reader, allowSystem).ToValue();
    }

    /// <summary>
    /// Each kind goes back to the element it was read from: Hsl to scrgbClr and ScRgb to hslClr,
    /// matching the tags set by ReadScRgbColor and ReadHslColor. A kind outside the six writes
    /// nothing.
    /// </summary>
    internal static void WriteColor(ThemeColor2 value, PartWriter writer)
    {
      switch (value.kind)
      {
      case ColorKind.Hsl:
        WriteScRgb(value, writer);
        break;
      case ColorKind.Srgb:
        WriteSrgb(value, writer);
        break;
      case ColorKind.ScRgb:
        WriteHsl(value, writer);
        break;
      case ColorKind.System:
        WriteSystem(value, writer);
        break;
      case ColorKind.Scheme:
        WriteScheme(value, writer);
        break;
      case ColorKind.Preset:
        WritePreset(value, writer);
        break;
      }
    }

    /// <summary>
    /// Writes the components as the r, g and b attributes, then the transform children, before
    /// closing the element.
    /// </summary>
    internal static void WriteScRgb(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "scrgbClr");
      writer.WriteAttribute("r", (double) value.Red());
      writer.WriteAttribute("g", (double) value.Green());
      writer.WriteAttribute("b", (double) value.Blue());
      WriteTransforms(value, writer);
      writer.EndElement();
    }
    /// <summary>
    /// Transforms are written in list order, so re-reading rebuilds the same sequence.
    /// </summary>
    internal static void WriteTransforms(ThemeColor2 value, PartWriter writer)
    {
      if (value.transforms != null)
      {
        for (int i = 0; i < value.transforms.Count; i++)
          ColorTransform.ColorTransformWriter.WriteTransform(value.transforms[i], writer);
      }
    }

    internal static void WriteSrgb(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "srgbClr");
      // Packs the rounded channel bytes into a 24-bit value. Math.Round rounds halves to even, so
      // 0.5 gives 127.5 and then 128. Example: channels 1.0, 0.5 and 0 pack to 0xFF8000.
      int rgb = (int) Math.Round((double) (value.Red() * 255f)) << 16 | (int) Math.Round((double) (value.Green() * 255f)) << 8 | (int) Math.Round((double) (value.Blue() * 255f));
      writer.WriteAttribute("val", rgb);
      WriteTransforms(value, writer);
      writer.EndElement();
    }

    internal static void WriteHsl(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "hslClr");
      // Hue is stored as a fraction of a turn, so it is multiplied by 360 to give the angle that
      // the parser divides back out.
      writer.WriteAngleAttribute("hue", value.Hue() * 360.0);
      writer.WriteAttribute("sat", (double) value.Saturation());
      writer.WriteAttribute("lum", (double) value.Lightness());
      WriteTransforms(value, writer);
      writer.EndElement();
    }

    internal static void WriteSystem(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "sysClr");
      writer.WriteAttribute("val", SystemColorName(value.SystemId()));
      WriteTransforms(value, writer);
      writer.EndElement();
    }

    /// <summary>
    /// Any id other than WindowText is written as window.
    /// </summary>
    internal static string SystemColorName(SystemColorId2 systemId)
    {
      switch (systemId)
      {
      case SystemColorId2.WindowText:
        return "windowText";
      default:
        return "window";
      }
    }

    /// <summary>
    /// Writes the lt and dk spellings for the first four slots. None and any value not listed
    /// become phClr, which parses back to None.
    /// </summary>
    internal static string SchemeName(ColorSchemeIndex schemeIndex)
    {
      switch (schemeIndex)
      {
      case ColorSchemeIndex.Background1:
        return "lt1";
      case ColorSchemeIndex.Background2:
        return "lt2";
      case ColorSchemeIndex.Text1:
        return "dk1";
      case ColorSchemeIndex.Text2:
        return "dk2";
      case ColorSchemeIndex.Accent1:
        return "accent1";
      case ColorSchemeIndex.Accent2:
        return "accent2";
      case ColorSchemeIndex.Accent3:
        return "accent3";
      case ColorSchemeIndex.Accent4:
        return "accent4";
      case ColorSchemeIndex.Accent5:
        return "accent5";
      case ColorSchemeIndex.Accent6:
        return "accent6";
      case ColorSchemeIndex.Hyperlink:
        return "hlink";
      case ColorSchemeIndex.FollowedHyperlink:
        return "folHlink";
      case ColorSchemeIndex.None:
        return "phClr";
      default:
        return "phClr";
      }
    }

    internal static void WriteScheme(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "schemeClr");
      writer.WriteAttribute("val", SchemeName(value.RawSchemeIndex()));
      WriteTransforms(value, writer);
      writer.EndElement();
    }

    /// <summary>
    /// Indexes the name table by the id's byte value; an id of 140 or more is past the end of the
    /// 140-slot table and throws IndexOutOfRangeException.
    /// </summary>
    internal static string PresetName(PresetColorId presetId)
    {
      return ThemeColor2.presetNames[(byte) presetId];
    }

    internal static void WritePreset(ThemeColor2 value, PartWriter writer)
    {
      writer.StartElement2("a", "prstClr");
      writer.WriteAttribute("val", PresetName(value.PresetId()));
      WriteTransforms(value, writer);
      writer.EndElement();
    }

    #endregion Internal Methods
  }

  /// <summary>
  /// One step in a color's transform chain: a kind plus a single float amount. Because it is a
  /// value type, copying a list of them copies the steps.
  /// </summary>
  internal struct ColorTransform
  {
    #region Private Fields

    private TransformKind kind;
    private float amount;

    #endregion Private Fields

    #region Internal Methods

    /// <summary>
    /// Exact comparison of kind and amount, with no tolerance.
    /// </summary>
    internal bool IsSameAs(ColorTransform other)
    {
      if ((int) this.kind == (int) other.kind)
        return (double) this.amount == (double) other.amount;
      else
        return false;
    }

    #endregion Internal Methods

    #region Internal Constructors

    internal ColorTransform(TransformKind transformKind, float value)
    {
      this.kind = transformKind;
      this.amount = value;
    }

    /// <summary>
    /// For kinds with no value: the amount is stored as 0 and is neither applied nor written.
    /// </summary>
    internal ColorTransform(TransformKind transformKind)
    {
      this.kind = transformKind;
      this.amount = 0.0f;
    }

    #endregion Internal Constructors

    #region Internal Properties

    internal TransformKind Kind()
    {
      return this.kind;
    }
    internal float Amount()
    {
      return this.amount;
    }

    /// <summary>
    /// Calling this on an element read from a List&lt;ColorTransform&gt; changes only that copy,
    /// since the indexer returns the struct by value; the transform must be written back to persist
    /// the change.
    /// </summary>
    internal void SetAmount(float value)
    {
      this.amount = value;
    }

    #endregion Internal Properties

    #region Internal Methods

    /// <summary>
    /// Maps the kind onto the matching ColorAdjuster operation: plain kinds set a channel, Mod
    /// kinds multiply and Off kinds add, with the adjuster handling clamping and RGB/HSL
    /// conversion. Alpha works on the separate alpha value and never forces a color-space change.
    /// </summary>
    internal void ApplyTo(ref ColorAdjuster adjuster)
    {
      switch (this.kind)
      {
      case TransformKind.Alpha:
        adjuster.SetAlpha(this.amount);
        break;
      case TransformKind.AlphaMod:
        adjuster.MultiplyAlpha(this.amount);
        break;
      case TransformKind.AlphaOff:
        adjuster.OffsetAlpha(this.amount);
        break;
      case TransformKind.Blue:
        adjuster.SetBlue(this.amount);
        break;
      case TransformKind.BlueMod:
        adjuster.MultiplyBlue(this.amount);
        break;
      case TransformKind.BlueOff:
        adjuster.OffsetBlue(this.amount);
        break;
      case TransformKind.Comp:
        adjuster.InvertAroundMidpoint();
        break;
      case TransformKind.Gamma:
        adjuster.EncodeGamma();
        break;
      case TransformKind.Gray:
        adjuster.ToGrayscale();
        break;
      case TransformKind.Green:
        adjuster.SetGreen(this.amount);
        break;
      case TransformKind.GreenMod:
        adjuster.MultiplyGreen(this.amount);
        break;
      case TransformKind.GreenOff:
        adjuster.OffsetGreen(this.amount);
        break;
      case TransformKind.Hue:
        adjuster.SetHue(this.amount);
        break;
      case TransformKind.HueMod:
        adjuster.MultiplyHue(this.amount);
        break;
      case TransformKind.HueOff:
        adjuster.OffsetHue(this.amount);
        break;
      case TransformKind.Inv:
        adjuster.InvertRgb();
        break;
      case TransformKind.InvGamma:
        adjuster.DecodeGamma();
        break;
      case TransformKind.Lum:
        adjuster.SetLightness(this.amount);
        break;
      case TransformKind.LumMod:
        adjuster.MultiplyLightness(this.amount);
        break;
      case TransformKind.LumOff:
        adjuster.OffsetLightness(this.amount);
        break;
      case TransformKind.Red:
        adjuster.SetRed(this.amount);
        break;
      case TransformKind.RedMod:
        adjuster.MultiplyRed(this.amount);
        break;
      case TransformKind.RedOff:
        adjuster.OffsetRed(this.amount);
        break;
      case TransformKind.Sat:
        adjuster.SetSaturation(this.amount);
        break;
      case TransformKind.SatMod:
        adjuster.MultiplySaturation(this.amount);
        break;
      case TransformKind.SatOff:
        adjuster.OffsetSaturation(this.amount);
        break;
      case TransformKind.Shade:
        adjuster.ApplyShade(this.amount);
        break;
      // Tint, and any other value past Shade, falls through to ApplyTint.
      default:
        adjuster.ApplyTint(this.amount);
        break;
      }
    }

    #endregion Internal Methods

    #region Internal Nested Types

    /// <summary>
    /// Writes one transform as an a: element. Kinds with a value get a val attribute holding the
    /// amount; kinds without one get an empty element.
    /// </summary>
    internal class ColorTransformWriter
    {
      #region Internal Methods

      internal static void WriteNamedTransform(ColorTransform transform, PartWriter writer, string name)
      {
        writer.StartElement2("a", name);
        writer.WriteAttribute("val", transform.amount);
        writer.EndElement();
      }
      internal static void WriteTransform(ColorTransform transform, PartWriter writer)
      {
        switch (transform.kind)
        {
        case TransformKind.Alpha:
          WriteNamedTransform(transform, writer, "alpha");
          break;
        case TransformKind.AlphaMod:
          WriteNamedTransform(transform, writer, "alphaMod");
          break;
        case TransformKind.AlphaOff:
          WriteNamedTransform(transform, writer, "alphaOff");
          break;
        case TransformKind.Blue:
          WriteNamedTransform(transform, writer, "blue");
          break;
        case TransformKind.BlueMod:
          WriteNamedTransform(transform, writer, "blueMod");
          break;
        case TransformKind.BlueOff:
          WriteNamedTransform(transform, writer, "blueOff");
          break;
        case TransformKind.Comp:
          writer.StartElement2("a", "comp");
          writer.EndElement();
          break;
        case TransformKind.Gamma:
          writer.StartElement2("a", "gamma");
          writer.EndElement();
          break;
        case TransformKind.Gray:
          writer.StartElement2("a", "gray");
          writer.EndElement();
          break;
        case TransformKind.Green:
          WriteNamedTransform(transform, writer, "green");
          break;
        case TransformKind.GreenMod:
          WriteNamedTransform(transform, writer, "greenMod");
          break;
        case TransformKind.GreenOff:
          WriteNamedTransform(transform, writer, "greenOff");
          break;
        // Hue amounts are fractions of a turn and are multiplied by 360 back into an angle.
        case TransformKind.Hue:
          writer.StartElement2("a", "hue");
          writer.WriteAngleAttribute("val", transform.amount * 360.0);
          writer.EndElement();
          break;
        case TransformKind.HueMod:
          WriteNamedTransform(transform, writer, "hueMod");
          break;
        case TransformKind.HueOff:
          WriteNamedTransform(transform, writer, "hueOff");
          break;
        case TransformKind.Inv:
          writer.StartElement2("a", "inv");
          writer.EndElement();
          break;
        case TransformKind.InvGamma:
          writer.StartElement2("a", "invGamma");
          writer.EndElement();
          break;
        case TransformKind.Lum:
          WriteNamedTransform(transform, writer, "lum");
          break;
        case TransformKind.LumMod:
          WriteNamedTransform(transform, writer, "lumMod");
          break;
        case TransformKind.LumOff:
          WriteNamedTransform(transform, writer, "lumOff");
          break;
        case TransformKind.Red:
          WriteNamedTransform(transform, writer, "red");
          break;
        case TransformKind.RedMod:
          WriteNamedTransform(transform, writer, "redMod");
          break;
        case TransformKind.RedOff:
          WriteNamedTransform(transform, writer, "redOff");
          break;
        case TransformKind.Sat:
          WriteNamedTransform(transform, writer, "sat");
          break;
        case TransformKind.SatMod:
          WriteNamedTransform(transform, writer, "satMod");
          break;
        case TransformKind.SatOff:
          WriteNamedTransform(transform, writer, "satOff");
          break;
        case TransformKind.Shade:
          WriteNamedTransform(transform, writer, "shade");
          break;
        // Tint, and any kind value past Shade, is written as tint.
        default:
          WriteNamedTransform(transform, writer, "tint");
          break;
        }
      }
      #endregion Internal Methods
    }

    /// <summary>
    /// Values 0 to 27; ApplyTo and WriteTransform treat anything after Shade as Tint.
    /// </summary>
    internal enum TransformKind
    {
      Alpha = 0,
      AlphaMod = 1,
      AlphaOff = 2,
      Blue = 3,
      BlueMod = 4,
      BlueOff = 5,
      Comp = 6,
      Gamma = 7,
      Gray = 8,
      Green = 9,
      GreenMod = 10,
      GreenOff = 11,
      Hue = 12,
      HueMod = 13,
      HueOff = 14,
      Inv = 15,
      InvGamma = 16,
      Lum = 17,
      LumMod = 18,
      LumOff = 19,
      Red = 20,
      RedMod = 21,
      RedOff = 22,
      Sat = 23,
      SatMod = 24,
      SatOff = 25,
      Shade = 26,
      Tint = 27
    }

    #endregion Internal Nested Types
  }

  /// <summary>
  /// Working color for replaying transforms. It keeps either an RGB or an HSL form active, flagged
  /// by isRgb, plus an alpha kept apart from both. Each operation first converts to the space it
  /// needs through EnsureRgb or EnsureHsl, so a chain that alternates channel and HSL transforms
  /// converts back and forth at each step.
  /// </summary>
  internal struct ColorAdjuster
  {
    // Fields
    private bool isRgb;
    /// <summary>
    /// Alpha as a fraction. It becomes 1.0 once any Set... loader runs and is passed to the active
    /// form's ToColor at the end.
    /// </summary>
    private double alpha;
    private HslColor hsl;
    private RgbColor rgb;

    // Methods
    internal void SetRgb(double red, double green, double blue)
    {
      // Loading a base marks which form is active and resets alpha to fully opaque.
      this.isRgb = true;
      this.rgb.SetRed(red);
      this.rgb.SetGreen(green);
      this.rgb.SetBlue(blue);
      this.alpha = 1.0;
    }

    internal void SetHsl(double hue, double saturation, double lightness)
    {
      this.isRgb = false;
      this.hsl.SetHue(hue);
      this.hsl.SetSaturation(saturation);
      this.hsl.SetLightness(lightness);
      this.alpha = 1.0;
    }

    internal void SetArgb(int argb)
    {
      this.isRgb = true;
      this.rgb.SetArgb(argb);
      this.alpha = 1.0;
    }

    /// <summary>
    /// Only the active form is converted; the inactive one may hold an older value.
    /// </summary>
    internal Color ToColor()
    {
      if (this.isRgb)
        return this.rgb.ToColor(this.alpha);
      else
        return this.hsl.ToColor(this.alpha);
    }

    /// <summary>
    /// Like the other plain Set... channel operations, this stores the value as given without
    /// clamping, unlike the Multiply and Offset variants.
    /// </summary>
    internal void SetAlpha(double value)
    {
      this.alpha = value;
    }

    /// <summary>
    /// Clamped only at the top, so 0.8 times 1.5 gives 1.0.
    /// </summary>
    internal void MultiplyAlpha(double value)
    {
      this.alpha = MultiplyClamped(this.alpha, value);
    }

    internal void OffsetAlpha(double value)
    {
      this.alpha = AddClamped(this.alpha, value);
    }

    internal void SetBlue(double value)
    {
      this.EnsureRgb();
      this.rgb.SetBlue(value);
    }

    internal void MultiplyBlue(double value)
    {
      this.EnsureRgb();
      this.rgb.SetBlue(MultiplyClamped(this.rgb.Blue(), value));
    }

    internal void OffsetBlue(double value)
    {
      this.EnsureRgb();
      this.rgb.SetBlue(AddClamped(this.rgb.Blue(), value));
    }

    /// <summary>
    /// Replaces each channel with min + max - channel, which swaps the largest and smallest.
    /// Example: (0.2, 0.5, 0.9) has min 0.2 and max 0.9, sum 1.1, giving (0.9, 0.6, 0.2).
    /// </summary>
    internal void InvertAroundMidpoint()
    {
      this.EnsureRgb();
      double min = this.rgb.Red();
      double max = min;
      double item = this.rgb.Green();
      if (item < min)
        min = item;
      else if (item > max)
        max = item;
      item = this.rgb.Blue();
      if (item < min)
        min = item;
      else if (item > max)
        max = item;
      item = min + max;
      this.rgb.SetRed(item - this.rgb.Red());
      this.rgb.SetGreen(item - this.rgb.Green());
      this.rgb.SetBlue(item - this.rgb.Blue());
    }

    internal void EncodeGamma()
    {
      this.EnsureRgb();
      this.rgb.SetRed(LinearToSrgb(this.rgb.Red()));
      this.rgb.SetGreen(LinearToSrgb(this.rgb.Green()));
      this.rgb.SetBlue(LinearToSrgb(this.rgb.Blue()));
    }

    internal void ToGrayscale()
    {
      this.EnsureRgb();
      // Weighted luma with weights 0.3, 0.59 and 0.11 summing to 1, so white stays white and pure
      // red becomes 0.3 in all three channels.
      double gray = (this.rgb.Red() * 0.3) + (this.rgb.Green() * 0.59) + (this.rgb.Blue() * 0.11);
      this.rgb.SetRed(gray);
      this.rgb.SetGreen(gray);
      this.rgb.SetBlue(gray);
    }

    internal void SetGreen(double value)
    {
      this.EnsureRgb();
      this.rgb.SetGreen(value);
    }

    internal void MultiplyGreen(double value)
    {
      this.EnsureRgb();
      this.rgb.SetGreen(MultiplyClamped(this.rgb.Green(), value));
    }

    internal void OffsetGreen(double value)
    {
      this.EnsureRgb();
      this.rgb.SetGreen(AddClamped(this.rgb.Green(), value));
    }

    /// <summary>
    /// Hue is a fraction of a turn. MultiplyHue caps it at 1.0 and OffsetHue clamps it into 0..1,
    /// as for the other channels.
    /// </summary>
    internal void SetHue(double value)
    {
      this.EnsureHsl();
      this.hsl.SetHue(value);
    }

    internal void MultiplyHue(double value)
    {
      this.EnsureHsl();
      this.hsl.SetHue(MultiplyClamped(this.hsl.Hue(), value));
    }

    internal void OffsetHue(double value)
    {
      this.EnsureHsl();
      this.hsl.SetHue(AddClamped(this.hsl.Hue(), value));
    }

    /// <summary>
    /// Each channel becomes 1 - channel, so (0.2, 0.5, 0.9) gives (0.8, 0.5, 0.1).
    /// </summary>
    internal void InvertRgb()
    {
      this.EnsureRgb();
      this.rgb.SetRed(Complement(this.rgb.Red()));
      this.rgb.SetGreen(Complement(this.rgb.Green()));
      this.rgb.SetBlue(Complement(this.rgb.Blue()));
    }

    internal void DecodeGamma()
    {
      this.EnsureRgb();
      this.rgb.SetRed(SrgbToLinear(this.rgb.Red()));
      this.rgb.SetGreen(SrgbToLinear(this.rgb.Green()));
      this.rgb.SetBlue(SrgbToLinear(this.rgb.Blue()));
    }

    internal void SetLightness(double value)
    {
      this.EnsureHsl();
      this.hsl.SetLightness(value);
    }

    /// <summary>
    /// Example: lightness 0.6 with lumMod 0.75 gives 0.45, and a following lumOff 0.2 gives 0.65.
    /// </summary>
    internal void MultiplyLightness(double value)
    {
      this.EnsureHsl();
      this.hsl.SetLightness(MultiplyClamped(this.hsl.Lightness(), value));
    }

    internal void OffsetLightness(double value)
    {
      this.EnsureHsl();
      this.hsl.SetLightness(AddClamped(this.hsl.Lightness(), value));
    }

    internal void SetRed(double value)
    {
      this.EnsureRgb();
      this.rgb.SetRed(value);
    }

    internal void MultiplyRed(double value)
    {
      this.EnsureRgb();
      this.rgb.SetRed(MultiplyClamped(this.rgb.Red(), value));
    }

    internal void OffsetRed(double value)
    {
      this.EnsureRgb();
      this.rgb.SetRed(AddClamped(this.rgb.Red(), value));
    }

    internal void SetSaturation(double value)
    {
      this.EnsureHsl();
      this.hsl.SetSaturation(value);
    }

    internal void MultiplySaturation(double value)
    {
      this.EnsureHsl();
      this.hsl.SetSaturation(MultiplyClamped(this.hsl.Saturation(), value));
    }

    internal void OffsetSaturation(double value)
    {
      this.EnsureHsl();
      this.hsl.SetSaturation(AddClamped(this.hsl.Saturation(), value));
    }

    /// <summary>
    /// Darkens in linear light: each channel is decoded with SrgbToLinear, scaled by value and
    /// re-encoded. Example: channel 1.0 with shade 0.5 becomes linear 0.5, which re-encodes to
    /// about 0.735.
    /// </summary>
    internal void ApplyShade(double value)
    {
      this.EnsureRgb();
      double red = SrgbToLinear(this.rgb.Red()) * value;
      double green = SrgbToLinear(this.rgb.Green()) * value;
      double blue = SrgbToLinear(this.rgb.Blue()) * value;
      this.rgb.SetRed(LinearToSrgb(red));
      this.rgb.SetGreen(LinearToSrgb(green));
      this.rgb.SetBlue(LinearToSrgb(blue));
    }

    /// <summary>
    /// Lightens in linear light by blending toward 1: the linear channel times value, plus 1 -
    /// value, then re-encoded. Example: channel 0 with tint 0.6 becomes linear 0.4, which
    /// re-encodes to about 0.665.
    /// </summary>
    internal void ApplyTint(double value)
    {
      this.EnsureRgb();
      double offset = 1.0 - value;
      double red = (SrgbToLinear(this.rgb.Red()) * value) + offset;
      double green = (SrgbToLinear(this.rgb.Green()) * value) + offset;
      double blue = (SrgbToLinear(this.rgb.Blue()) * value) + offset;
      this.rgb.SetRed(LinearToSrgb(red));
      this.rgb.SetGreen(LinearToSrgb(green));
      this.rgb.SetBlue(LinearToSrgb(blue));
    }

    /// <summary>
    /// sRGB encoding: values at or below 0.0031308 are multiplied by 12.92, otherwise the result is
    /// 1.055 times value to the power 1/2.4, minus 0.055.
    /// </summary>
    internal static double LinearToSrgb(double value)
    {
      if (value > 0.0031308)
        return (1.055 * Math.Pow(value, 0.4166666666666667)) - 0.055;
      else
        return value * 12.92;
    }

    internal static double Complement(double value)
    {
      return 1.0 - value;
    }

    /// <summary>
    /// sRGB decoding: values at or below 0.04045 are divided by 12.92, otherwise the result is
    /// ((value + 0.055) / 1.055) to the power 2.4. For example, 0.5 decodes to about 0.214.
    /// </summary>
    internal static double SrgbToLinear(double value)
    {
      if (value > 0.04045)
        return Math.Pow((value + 0.055) * 0.9478672985781991, 2.4);
      else
        return value * 0.07739938080495357;
    }

    /// <summary>
    /// Converts from HSL only when HSL is active, so calling it twice in a row converts once.
    /// </summary>
    internal void EnsureRgb()
    {
      if (!this.isRgb)
      {
        this.rgb = this.hsl.ToRgb();
        this.isRgb = true;
      }
    }

    /// <summary>
    /// Converts from RGB only when RGB is active, so repeated calls convert once.
    /// </summary>
    internal void EnsureHsl()
    {
      if (this.isRgb)
      {
        this.hsl = this.rgb.ToHsl();
        this.isRgb = false;
      }
    }

    /// <summary>
    /// Multiplies and caps at 1.0 with no lower bound, so a negative factor gives a negative
    /// result.
    /// </summary>
    private static double MultiplyClamped(double value, double factor)
    {
      value *= factor;
      if (value > 1.0)
        return 1.0;
      else
        return value;
    }

    /// <summary>
    /// Adds and clamps into 0..1: 0.9 plus 0.2 gives 1.0, and 0.1 minus 0.3 gives 0.
    /// </summary>
    private static double AddClamped(double value, double offset)
    {
      value += offset;
      if (value < 0.0)
        return 0.0;
      else if (value > 1.0)
        return 1.0;
      else
        return value;
    }
  }

  /// <summary>
  /// The byte value feeds GetHashCode directly. The default value, ScRgb, is what a default builder
  /// or the parameterless constructor carries.
  /// </summary>
  internal enum ColorKind : byte
  {
    ScRgb = 0,
    Preset = 1,
    Scheme = 2,
    Hsl = 3,
    Srgb = 4,
    System = 5
  }
  /// <summary>
  /// Stored in the id field through a byte cast.
  /// </summary>
  internal enum SystemColorId2 : byte
  {
    Window = 0,
    WindowText = 1
  }
  /// <summary>
  /// Values 0 to 139 index the preset tables filled by the class constructor; Reserved (140) lies
  /// outside them.
  /// </summary>
  internal enum PresetColorId : byte
  {
    AliceBlue = 0,
    AntiqueWhite = 1,
    Aqua = 2,
    Aquamarine = 3,
    Azure = 4,
    Beige = 5,
    Bisque = 6,
    Black = 7,
    BlanchedAlmond = 8,
    Blue = 9,
    BlueViolet = 10,
    Brown = 11,
    BurlyWood = 12,
    CadetBlue = 13,
    Chartreuse = 14,
    Chocolate = 15,
    Coral = 16,
    CornflowerBlue = 17,
    Cornsilk = 18,
    Crimson = 19,
    Cyan = 20,
    DeepPink = 21,
    DeepSkyBlue = 22,
    DimGray = 23,
    DkBlue = 24,
    DkCyan = 25,
    DkGoldenrod = 26,
    DkGray = 27,
    DkGreen = 28,
    DkKhaki = 29,
    DkMagenta = 30,
    DkOliveGreen = 31,
    DkOrange = 32,
    DkOrchid = 33,
    DkRed = 34,
    DkSalmon = 35,
    DkSeaGreen = 36,
    DkSlateBlue = 37,
    DkSlateGray = 38,
    DkTurquoise = 39,
    DkViolet = 40,
    DodgerBlue = 41,
    Firebrick = 42,
    FloralWhite = 43,
    ForestGreen = 44,
    Fuchsia = 45,
    Gainsboro = 46,
    GhostWhite = 47,
    Gold = 48,
    Goldenrod = 49,
    Gray = 50,
    Green = 51,
    GreenYellow = 52,
    Honeydew = 53,
    HotPink = 54,
    IndianRed = 55,
    Indigo = 56,
    Ivory = 57,
    Khaki = 58,
    Lavender = 59,
    LavenderBlush = 60,
    LawnGreen = 61,
    LemonChiffon = 62,
    Lime = 63,
    LimeGreen = 64,
    Linen = 65,
    LtBlue = 66,
    LtCoral = 67,
    LtCyan = 68,
    LtGoldenrodYellow = 69,
    LtGray = 70,
    LtGreen = 71,
    LtPink = 72,
    LtSalmon = 73,
    LtSeaGreen = 74,
    LtSkyBlue = 75,
    LtSlateGray = 76,
    LtSteelBlue = 77,
    LtYellow = 78,
    Magenta = 79,
    Maroon = 80,
    MedAquamarine = 81,
    MedBlue = 82,
    MedOrchid = 83,
    MedPurple = 84,
    MedSeaGreen = 85,
    MedSlateBlue = 86,
    MedSpringGreen = 87,
    MedTurquoise = 88,
    MedVioletRed = 89,
    MidnightBlue = 90,
    MintCream = 91,
    MistyRose = 92,
    Moccasin = 93,
    NavajoWhite = 94,
    Navy = 95,
    OldLace = 96,
    Olive = 97,
    OliveDrab = 98,
    Orange = 99,
    OrangeRed = 100,
    Orchid = 101,
    PaleGoldenrod = 102,
    PaleGreen = 103,
    PaleTurquoise = 104,
    PaleVioletRed = 105,
    PapayaWhip = 106,
    PeachPuff = 107,
    Peru = 108,
    Pink = 109,
    Plum = 110,
    PowderBlue = 111,
    Purple = 112,
    Red = 113,
    RosyBrown = 114,
    RoyalBlue = 115,
    SaddleBrown = 116,
    Salmon = 117,
    SandyBrown = 118,
    SeaGreen = 119,
    SeaShell = 120,
    Sienna = 121,
    Silver = 122,
    SkyBlue = 123,
    SlateBlue = 124,
    SlateGray = 125,
    Snow = 126,
    SpringGreen = 127,
    SteelBlue = 128,
    Tan = 129,
    Teal = 130,
    Thistle = 131,
    Tomato = 132,
    Turquoise = 133,
    Violet = 134,
    Wheat = 135,
    White = 136,
    WhiteSmoke = 137,
    Yellow = 138,
    YellowGreen = 139,
    Reserved = 140
  }

  #endregion Internal Nested Types
}
