/*
 * Internal enumerations: plain option sets, bit sets marked [Flags] whose members combine with |,
 * and several sets where two names share one value. Most members are named only by number, so code
 * refers to them by value. Each alias and named combination below equals the exact value or bits
 * of the members it shares.
 */
using System;

/// <summary>
/// Values rise unevenly, with gaps of 7, 8, 8, 6, 7 and 6, so no member's value can be computed
/// from its position.
/// </summary>
internal enum SegmentOffset
{
  Option0 = 0,
  Option1 = 7,
  Option2 = 15,
  Option3 = 23,
  Option4 = 29,
  Option5 = 36,
  Option6 = 42,
}

internal enum ItemState
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum ChannelIndex
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
  Option8 = 8,
  Option9 = 9,
  Option10 = 10,
  Option11 = 11,
  Option12 = 12,
  Option13 = 13,
  Option14 = 14,
  Option15 = 15,
}

/// <summary>
/// Values step by 32 from 0 to 96. Option96Alias is also 96, so the two names compare equal and
/// ToString may return either one.
/// </summary>
internal enum ColorChannelStep
{
  Option0 = 0,
  Option32 = 32,
  Option64 = 64,
  Option96 = 96,
  Option96Alias = 96,
}

internal enum ShapeAction
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
  Option8 = 8,
  Option9 = 9,
}

internal enum SheetOperation
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
}

internal enum WorkbookOperation
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
}

internal enum WorkbookMode
{
  Default = 0,
}

/// <summary>
/// Members are declared out of order and leave 6, 7 and 20 to 27 unnamed; casting such an integer
/// still gives a ChartElementKind, whose ToString prints the number. Option3Alt and Option3Alt2 are
/// both 3.
/// </summary>
internal enum ChartElementKind
{
  Option0 = 0,
  Option5 = 5,
  Option9 = 9,
  Option10 = 10,
  Option11 = 11,
  Option13 = 13,
  Option14 = 14,
  Option15 = 15,
  Option17 = 17,
  Option18 = 18,
  Option19 = 19,
  Option1Alt = 1,
  Option2Alt = 2,
  Option3Alt = 3,
  Option3Alt2 = 3,
  Option4Alt = 4,
  Option8 = 8,
  Option12 = 12,
  Option16 = 16,
  Option28 = 28,
}

internal enum ArrowKind
{
  /// <summary>
  /// Each numbered member equals the line-cap name with the same value, so either name compares
  /// equal to the other.
  /// </summary>
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  // The line cap each value stands for, as the renderers map them (011 names them).
  Round = 0,
  Square = 1,
  Flat = 2,
}

internal enum FlipKind
{
  /// <summary>
  /// As in ArrowKind, each numbered member equals the join name with the same value.
  /// </summary>
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  // The line join each value stands for, as the renderers map them (011 names them).
  Miter = 0,
  Bevel = 1,
  Round = 2,
}

/// <summary>
/// Stored in one byte; Changed is another name for Option1, value 1.
/// </summary>
internal enum ScopeKind : byte
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Changed = Option1,
}

internal enum AlignmentKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum DirectionKind2
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum OrientationKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

/// <summary>
/// None is -1, so a default or zero-initialised ChartTypeKind is Option0, not None; to mean no
/// type, None must be set explicitly.
/// </summary>
internal enum ChartTypeKind
{
  None = -1,
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
}

internal enum PatternKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

internal enum ValueKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
  Option8 = 8,
  Option9 = 9,
  Option10 = 10,
  Option11 = 11,
  Option12 = 12,
  Option13 = 13,
  Option14 = 14,
  Option15 = 15,
  Option16 = 16,
  Option17 = 17,
}
/// <summary>
/// Fourteen single bits, from Flag0 = 1 to Flag13 = 8192, so any mix fits in the low 14 bits; None
/// is the empty set.
/// </summary>
[Flags]
internal enum ObjectFlags
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  Flag8 = 256,
  Flag9 = 512,
  Flag10 = 1024,
  Flag11 = 2048,
  Flag12 = 4096,
  Flag13 = 8192,
}

[Flags]
internal enum ExportFlags2
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
}

internal enum ExportFormat
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
}

[Flags]
internal enum ReadFlags2
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  Flag8 = 256,
  Flag9 = 512,
  Flag10 = 1024,
  Flag11 = 2048,
  Flag12 = 4096,
  Flag13 = 8192,
  Flag14 = 16384,
  Flag15 = 32768,
  Flag16 = 65536,
  Flag17 = 131072,
  Flag18 = 262144,
  Flag19 = 524288,
  Flag20 = 1048576,
  /// <summary>
  /// CombinedFlagsA (378) is Flag1|Flag3|Flag4|Flag5|Flag6|Flag8. CombinedFlagsB (24576) is
  /// Flag13|Flag14. CombinedFlagsC (51201) is Flag0|Flag11|Flag14|Flag15, so B and C share Flag14.
  /// </summary>
  CombinedFlagsA = 378,
  CombinedFlagsB = 24576,
  CombinedFlagsC = 51201,
}

[Flags]
internal enum DisplayFlags
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  /// <summary>
  /// All is 15, the four bits Flag0 to Flag3 together.
  /// </summary>
  All = 15,
}

internal enum LayerKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum RoleKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum ModeKind
{
  Option0 = 0,
  Option1 = 1,
}

internal enum StageKind
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

/// <summary>
/// Under [Flags] these sequential values overlap: Option3 (3) is Option1|Option2 (1|2) and Option0
/// is the empty set. As a result, HasFlag(Option1) is true for Option3 as well.
/// </summary>
[Flags]

internal enum Priority
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

internal enum ToggleKind2 : byte
{
  Option0 = 0,
  Option1 = 1,
}

internal enum Phase : byte
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

[Flags]
internal enum Options
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
}

internal enum Placement
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

internal enum Unit
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
}

[Flags]
internal enum Edges
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
}

internal enum Sort
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum Severity
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

[Flags]
internal enum Decoration
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  Flag8 = 256,
  Flag9 = 512,
  Flag10 = 1024,
  Flag11 = 2048,
}

[Flags]
internal enum Features
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  Flag8 = 256,
  Flag9 = 512,
  Flag10 = 1024,
  Flag11 = 2048,
  Flag12 = 4096,
  Flag13 = 8192,
  Flag14 = 16384,
  Flag15 = 32768,
  Flag16 = 65536,
  Flag17 = 131072,
  Flag18 = 262144,
  Flag19 = 524288,
  Flag20 = 1048576,
  Flag21 = 2097152,
  Flag22 = 4194304,
  Flag23 = 8388608,
  /// <summary>
  /// UpDownBars and VaryColors are other names for Flag13 (8192) and Flag14 (16384).
  /// </summary>
  UpDownBars = Flag13,
  VaryColors = Flag14,
}

internal enum Tier
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum Level
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
  Option5 = 5,
  Option6 = 6,
  Option7 = 7,
}

[Flags]
internal enum Behaviors
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  Flag8 = 256,
  Flag9 = 512,
  Flag10 = 1024,
  Flag11 = 2048,
  Flag12 = 4096,
}

internal enum Choice
{
  Option0 = 0,
  Option1 = 1,
}

internal enum Step
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

/// <summary>
/// Numbering starts at 1, so default(Rank) is 0 and matches no member.
/// </summary>
internal enum Rank
{
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
}

/// <summary>
/// Only 0 and 4 are named; the values between them have no name.
/// </summary>
internal enum Visibility
{
  Option0 = 0,
  Option4 = 4,
}

/// <summary>
/// No zero member: an unset Access is 0 with no name, and Option1|Option2 is 3.
/// </summary>
[Flags]
internal enum Access
{
  Option1 = 1,
  Option2 = 2,
}

internal enum Axis
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

[Flags]
internal enum Section
{
  None = 0,
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
}

internal enum Scale
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
}

internal enum Switch
{
  Off = 0,
  On = 1,
}

internal enum Grade
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
}

/// <summary>
/// No zero member; the single bits run from 1 to 16384, except that 256, 512 and 1024 are named
/// only through Flags8to10.
/// </summary>
[Flags]
internal enum Anchors
{
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag3 = 8,
  Flag4 = 16,
  Flag5 = 32,
  Flag6 = 64,
  Flag7 = 128,
  /// <summary>
  /// Flags8to10 is 1792, which is 256 + 512 + 1024 as one member, so HasFlag(Flags8to10) is true
  /// only when all three bits are set.
  /// </summary>
  Flags8to10 = 1792,
  Flag11 = 2048,
  Flag12 = 4096,
  Flag13 = 8192,
  Flag14 = 16384,
}

/// <summary>
/// Only All (15) is named, so under [Flags] formatting any value that is neither 0 nor 15 prints as
/// a number.
/// </summary>
[Flags]
internal enum Mask
{
  All = 15,
}

/// <summary>
/// Bit 8 has no member, so the named bits are 1, 2, 4, 16 and 32.
/// </summary>
[Flags]
internal enum Capabilities
{
  Flag0 = 1,
  Flag1 = 2,
  Flag2 = 4,
  Flag4 = 16,
  Flag5 = 32,
}

internal enum Density
{
  Option0 = 0,
  Option1 = 1,
  Option2 = 2,
  Option3 = 3,
  Option4 = 4,
}
