/*
 * Holds the criteria kinds an AutoFilter column can carry: custom comparisons with one or two
 * operator/value pairs, cell or font colour filters, and dynamic filters for averages, date
 * periods, quarters and months. The three filter classes derive from AutoFilterCriteria and
 * override its members: per-value-type Matches methods used when testing a cell, FilterOperator
 * and FirstValue/SecondValue for reporting, BindToColumn for attaching to another column, and XML
 * and binary writers. Reading goes through small reader objects whose callbacks are handed to
 * IAnchorValue.ReadAttributes and ReadChildren and which write straight into the owning object's
 * private fields. Custom and dynamic filters keep their values inline, while the colour filter
 * holds a reference-counted DifferentialFormat whose references must be taken and dropped in step
 * with the filter's life.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

partial class Worksheet2
{
	/// <summary>
	/// AutoFilter state of a worksheet. It stores and tracks the state of an
	/// AutoFilter instance associated with a SpreadsheetGear.IWorksheet.
	/// </summary>
    internal partial class AutoFilterState : IAutoFilter
    {
        #region FilterColumn
        /// <summary>
        /// Implementation for SpreadsheetGear.IFilter
        /// </summary>
        internal partial class FilterColumn : IFilter
        {
            #region FilterColumn.CustomCriterion
            /// <summary>
            /// Custom filter.
            /// </summary>
            internal partial class CustomCriterion
            {
                /// <summary>
                /// Write the criterion as XML.
                /// </summary>
                /// <param name="writer">Part writer.</param>
                internal void WriteTo(PartWriter writer)
                {
                    writer.StartElement("customFilter");

                    // The operator attribute is left out for equal, the value a customFilter
                    // element assumes when the attribute is absent; any other operator is written
                    // by name through GetOperatorName.
                    if (criteriaOperator != OutlineLevel2.Level2)
                        writer.WriteStringAttribute("operator", GetOperatorName(criteriaOperator));

                    // The formula buffer belongs to the CalcEngine shared through the writer's
                    // owner context, so it is prepared with ᜇ before this criterion formats its
                    // value into it, and is then consumed by WriteBufferAttribute2.
                    CalcEngine builder = writer.OwnerContext().ᜈ();
                    builder.formulaBuffer.ᜇ();
                    criteriaValue.ᜀ(writer.Kind, ref builder.formulaBuffer, false);
                    // When the formatted value is empty and the operator is equal or notEqual, a
                    // space character is passed to the buffer through Matches before val is
                    // written; other operators write the buffer as it stands.
                    if (builder.formulaBuffer.ᜆ() == 0 && 
                        (criteriaOperator == OutlineLevel2.Level2 || criteriaOperator == OutlineLevel2.Level5))
                        builder.formulaBuffer.Matches(' ');

                    // The val attribute is taken from the shared buffer by reference, so nothing
                    // else may use that buffer between the formatting above and this call.
                    writer.WriteBufferAttribute2("val", ref builder.formulaBuffer);
                    writer.EndElement();
                }

                /// <summary>
                /// Provide a normalized string representing a CustomFilter.
                /// </summary>
                /// <param name="ws">Working string.</param>
                /// <returns>String in the format: op val.</returns>
                internal string BuildCriterionText(CalcEngine ws)
                {
                    string @operator;

                    // Maps the stored operator to its comparison symbol; the default branch yields
                    // "<>" for notEqual and for any operator value not listed, so each of the six
                    // ParseOperator results gets a distinct symbol.
                    switch (criteriaOperator)
                    {
                        case OutlineLevel2.Level2: @operator = "="; break;
                        case OutlineLevel2.Level6: @operator = ">="; break;
                        case OutlineLevel2.Level4: @operator = ">"; break;
                        case OutlineLevel2.Level3: @operator = "<="; break;
                        case OutlineLevel2.Level1: @operator = "<"; break;
                        default: @operator = "<>"; break;
                    }

                    // The value text is formatted into the working CalcEngine's formulaBuffer, and
                    // the ᜀ call with index 0 then places the operator in front of it, giving the
                    // op val form; the result is copied out with ToString because the buffer is
                    // shared with other callers.
                    criteriaValue.ᜂ(ref ws.calcEngine.fjx.fnc, ref ws.formulaBuffer);
                    ws.formulaBuffer.ᜀ(0, @operator);

                    return ws.formulaBuffer.ToString();
                }

                /// <summary>
                /// Converter from string to Op.
                /// </summary>
                /// <param name="reader">Reader when exception is thrown.</param>
                /// <param name="s">String value.</param>
                /// <returns>OutlineLevel2.</returns>
                internal static OutlineLevel2 ParseOperator(IAnchorValue reader, string s)
                {
                    // Accepts the six operator names of the customFilter operator attribute;
                    // string switches compare case-sensitively, so "Equal" falls into the default
                    // branch.
                    switch (s)
                    {
                        case "equal": return OutlineLevel2.Level2;
                        case "lessThan": return OutlineLevel2.Level1;
                        case "lessThanOrEqual": return OutlineLevel2.Level3;
                        case "notEqual": return OutlineLevel2.Level5;
                        case "greaterThanOrEqual": return OutlineLevel2.Level6;
                        case "greaterThan": return OutlineLevel2.Level4;
                        default:
                            // Any other name is reported through the reader's ThrowInvalid; the
                            // Level2 return after it exists for the compiler and is reached only
                            // if ThrowInvalid returns.
                            reader.ThrowInvalid();
                            return OutlineLevel2.Level2;
                    }
                }
                /// <summary>
                /// Inverse of ParseOperator for the six known operators, used by WriteTo; Level4
                /// and any unlisted value both come out as "greaterThan", so an operator outside
                /// the six is written as greaterThan.
                /// </summary>
                internal static string GetOperatorName(OutlineLevel2 op)
                {
                    switch (op)
                    {
                        case OutlineLevel2.Level2: return "equal";
                        case OutlineLevel2.Level1: return "lessThan";
                        case OutlineLevel2.Level3: return "lessThanOrEqual";
                        case OutlineLevel2.Level5: return "notEqual";
                        case OutlineLevel2.Level6: return "greaterThanOrEqual";
                        default: return "greaterThan";
                    }
                }

                /// <summary>
                /// Attribute callback state for reading one customFilter element; Reader is the
                /// source and Owner is the criterion whose fields are assigned directly as each
                /// attribute arrives.
                /// </summary>
                private sealed class CustomCriterionReader
                {
                    public IAnchorValue Reader;
                    public CustomCriterion Owner;

                    internal void ReadElement()
                    {
                        switch (Reader.AttributeName())
                        {
                            case "operator":
                                // The attribute text from bbv goes through ParseOperator, so an
                                // unknown operator name stops the read through ThrowInvalid.
                                Owner.criteriaOperator = CustomCriterion.ParseOperator(Reader, Reader.bbv());
                                return;
                            case "val":
                                // The val attribute is read and converted by AutoFilterCriteria.ᜀ,
                                // whose third argument is true only when the operator is equal, so
                                // the operator attribute has to be handled before val; if val
                                // comes first, the flag is computed from whatever operator the
                                // criterion held at that point.
                                Reader.ReadRange(true);
                                Owner.criteriaValue = AutoFilterCriteria.ᜀ(Reader.GetContext().ᜈ(), ref ((XmlIntReader)Reader).Value,
                                    Owner.criteriaOperator == OutlineLevel2.Level2, false);
                                return;
                            default:
                                Reader.UnknownAttribute();
                                return;
                        }
                    }
                }
            }
            #endregion

            #region FilterColumn.CustomFilter
            /// <summary>
            /// Custom Filters.
            /// </summary>
            internal partial class CustomFilter : AutoFilterCriteria
            {
                #region Constructors
                /// <summary>
                /// Builds a custom filter from criterion text. The first text is required: null or
                /// empty makes CreateCriterion return null and the constructor throws
                /// ArgumentException. The second is optional, and And is kept only when it exists,
                /// so And with an empty second text leaves isAndCombined false and FilterOperator
                /// reports Custom.
                /// </summary>
                internal CustomFilter(FilterColumn parent, AutoFilterOperator andOp,
                    string customFilter1, string customFilter2)
                    : base(parent)
                {
                    var ss = parent.dxw.dxt;
                    firstCriterion = CreateCriterion(ss, customFilter1);
                    if(firstCriterion == null)
                        throw new ArgumentException("Criteria1 is not valid.");
                    secondCriterion = CreateCriterion(ss, customFilter2);
                    isAndCombined = andOp == AutoFilterOperator.And && secondCriterion != null;
                }
                /// <summary>
                /// Builds a custom filter from numeric results and operators; a null result leaves
                /// that criterion null, and unlike the text constructor neither a null first
                /// criterion nor And without a second criterion is rejected here.
                /// </summary>
                internal CustomFilter(FilterColumn parent, bool andOp,
                    BondFunctions.NumericResult customFilter1, OutlineLevel2 op1, BondFunctions.NumericResult customFilter2, OutlineLevel2 op2)
                    : base(parent)
                {
                    isAndCombined = andOp;
                    firstCriterion = CreateCriterion(customFilter1, op1);
                    secondCriterion = CreateCriterion(customFilter2, op2);
                }
                /// <summary>
                /// Treats null and empty text alike as no criterion, so callers only have to test
                /// the result against null.
                /// </summary>
                static private CustomCriterion CreateCriterion(Worksheet2 ss, string str)
                {
                    return (str == null || str.Length == 0)
                        ? null : new CustomCriterion(ss, str);
                }
                /// <summary>
                /// A null value gives no criterion; the operator is kept only alongside a value.
                /// </summary>
                static private CustomCriterion CreateCriterion(BondFunctions.NumericResult val, OutlineLevel2 op)
                {
                    return (val != null) ? new CustomCriterion(val, op) : null;
                }
                /// <summary>
                /// Leaves both criteria null and isAndCombined false; ReadFrom can then fill them
                /// from XML.
                /// </summary>
                internal CustomFilter(FilterColumn parent)
                    : base(parent)
                {
                }
                #endregion

                #region Instance Members

                #region Overrides
                internal override bool IsDynamicFilter
                {
                    get { return false; }
                }
                /// <summary>
                /// Returns the same instance rather than a copy, so one filter object serves both
                /// columns and the parent passed in is ignored; ColorFilter and DynamicFilter build
                /// new objects instead.
                /// </summary>
                internal override AutoFilterCriteria BindToColumn(FilterColumn parent)
                {
                    return this;
                }
                /// <summary>
                /// Replaces the first criterion with a new one prepared by ᜂ; secondCriterion and
                /// isAndCombined are left as they were.
                /// </summary>
                internal void ResetCriteria()
                {
                    firstCriterion = new CustomCriterion();
                    firstCriterion.ᜂ();
                }
                /// <summary>
                /// With a single criterion, ᜃ on that criterion may supply a set of values; when it
                /// does, the filter is replaced by a DateGroupWrapper over those values on the same
                /// parent. With two criteria, or when ᜃ returns null, this filter is returned
                /// unchanged.
                /// </summary>
                internal AutoFilterCriteria SimplifyToValues()
                {
                    if (secondCriterion == null)
                    {
                        var vals = firstCriterion.ᜃ();
                        if(vals != null)
                            return new DateGroupWrapper(dyd, false, vals, null);
                    }
                    return this;
                }
                /// <summary>
                /// Reads a customFilters element in two passes: the and attribute first through
                /// ReadAnd, then each customFilter child through ReadCriterion. CriterionIndex is
                /// set to zero before the children so the first child fills firstCriterion and the
                /// second fills secondCriterion.
                /// </summary>
                internal void ReadFrom(IAnchorValue reader)
                {
                    var parser = new CustomFilterReader();
                    parser.Owner = this;
                    parser.Reader = reader;
                    parser.Reader.ReadAttributes(new ActionHandler(parser.ReadAnd));
                    parser.CriterionIndex = 0;
                    parser.Reader.ReadChildren(new ActionHandler(parser.ReadCriterion));
                }
                /// <summary>
                /// The criterion field is passed by reference so the new object lands directly in
                /// firstCriterion or secondCriterion; the new criterion reads its own element
                /// through ᜀ.
                /// </summary>
                private void ReadCriterion(IAnchorValue reader, ref CustomCriterion cf)
                {
                    cf = new CustomCriterion();
                    cf.ᜀ(reader);
                }
                /// <summary>
                /// Binary layout: two flag bytes are reserved first and patched once the criteria
                /// have been written, then each present criterion writes its part through
                /// FilterColumn.ᜀ, each missing slot is padded with ten bytes, and a second pass
                /// writes the trailing data per criterion.
                /// </summary>
                internal override void WriteBinaryCustom(RecordWriter w)
                {
                    int cn = (secondCriterion == null) ? 1 : 2;
                    // Bit 0 of flags marks an Or join and is set only when two criteria exist and
                    // isAndCombined is false; a single criterion or an And join leaves it clear.
                    int flags = (cn < 2 || isAndCombined) ? 0 : 1;
                    // n marks where the reserved flag bytes begin so they can be overwritten after
                    // the loop.
                    int n = w.ᜏ();
                    w.eur(2);
                    var cf = firstCriterion;
                    for (int i = 0; i < cn; i++)
                    {
                        // Bits 2 and 3 are set per criterion when the FilterColumn.ᜀ call returns
                        // true, by shifting 4 left by the criterion index. Example: two criteria
                        // joined by Or, both returning true, give 1 | 4 | 8 = 13, written as bytes
                        // 13 and 0.
                        if (FilterColumn.ᜀ(w, cf.ᜀ(), cf.ᜁ(), false))
                            flags |= 4 << i;
                        // cf moves to the second criterion after the first pass; the loop bound cn
                        // keeps a null secondCriterion from being used.
                        cf = secondCriterion;
                    }
                    ((IFormulaReader)w).Attach(n, (byte)flags);
                    ((IFormulaReader)w).Attach(n + 1, (byte)(flags >> 8));
                    // With one criterion cn is 1, so one ten-byte block fills the second slot and
                    // the trailing data starts at the same position as with two criteria.
                    for (int i = cn; i < 2; i++)
                        w.eur(10);
                    cf = firstCriterion;
                    // The second loop writes the remaining per-criterion data in the same order as
                    // the first, after both fixed-size slots.
                    for (int i = 0; i < cn; i++)
                    {
                        FilterColumn.ᜀ(w, cf.ᜀ());
                        cf = secondCriterion;
                    }
                }
                /// <summary>
                /// One criterion reports Custom; two report And or Or from isAndCombined.
                /// </summary>
                internal override AutoFilterOperator FilterOperator
                {
                    get
                    {
                        if (secondCriterion != null)
                            return isAndCombined ? AutoFilterOperator.And : AutoFilterOperator.Or;

                        return AutoFilterOperator.Custom;
                    }
                }
                internal override object FirstValue()
                {
                    // The text comes from BuildCriterionText with the CalcEngine at
                    // dyd.dxw.dxt.ajb as working space; an absent criterion gives null.
                    return firstCriterion == null ? null : firstCriterion.BuildCriterionText(dyd.dxw.dxt.ajb);
                }
                internal override object SecondValue()
                {
                    return secondCriterion != null ? secondCriterion.BuildCriterionText(dyd.dxw.dxt.ajb) : null;
                }
                /// <summary>
                /// Combines the two criteria with short-circuit logic: when the first result
                /// differs from isAndCombined it decides alone (false under And, true under Or);
                /// otherwise the second criterion decides, and a missing second criterion counts as
                /// false. Example under Or: first false, second true gives true; under And: first
                /// true, second missing gives false.
                /// </summary>
                internal override bool MatchesNumber(int r, int c, double valDbl)
                {
                    var ss = dyd.dxw.dxt;
                    bool v1 = firstCriterion != null && firstCriterion.ᜀ(ss, r, c, valDbl);
                    if (v1 != isAndCombined)
                        return v1;
                    return secondCriterion != null && secondCriterion.ᜀ(ss, r, c, valDbl);
                }
                /// <summary>
                /// Same And/Or short-circuit as MatchesNumber, applied to a character-buffer cell
                /// value.
                /// </summary>
                internal override bool MatchesCellValue(int r, int c, CharBuffer valDT)
                {
                    var ss = dyd.dxw.dxt;
                    bool v1 = firstCriterion != null && firstCriterion.ᜀ(ss, r, c, valDT);
                    if (v1 != isAndCombined)
                        return v1;
                    return secondCriterion != null && secondCriterion.ᜀ(ss, r, c, valDT);
                }
                /// <summary>
                /// Same And/Or combination for a boolean cell value.
                /// </summary>
                internal override bool MatchesBoolean(int r, int c, bool valB)
                {
                    var ss = dyd.dxw.dxt;
                    bool v1 = firstCriterion != null && firstCriterion.ᜀ(ss, r, c, valB);
                    if (v1 != isAndCombined)
                        return v1;
                    return secondCriterion != null && secondCriterion.ᜀ(ss, r, c, valB);
                }
                /// <summary>
                /// Same And/Or combination for an error cell value.
                /// </summary>
                internal override bool MatchesError(int r, int c, ValueError valErr)
                {
                    var ss = dyd.dxw.dxt;
                    bool v1 = firstCriterion != null && firstCriterion.ᜀ(ss, r, c, valErr);
                    if (v1 != isAndCombined)
                        return v1;
                    return secondCriterion != null && secondCriterion.ᜀ(ss, r, c, valErr);
                }
                /// <summary>
                /// Blank cells are tested through ᜄ on each criterion with the same And/Or
                /// combination; the row and column are not used.
                /// </summary>
                internal override bool MatchesBlank(int r, int c)
                {
                    bool v1 = firstCriterion != null && firstCriterion.ᜄ();
                    if (v1 != isAndCombined)
                        return v1;
                    return secondCriterion != null && secondCriterion.ᜄ();
                }
                internal override void WriteXmlCustom(PartWriter writer)
                {
                    // This form applies only to a single criterion; with two criteria the
                    // customFilters form is written even when one of them satisfies ᜅ.
                    if(secondCriterion == null && firstCriterion.ᜅ())
                    {
                        // Handle "Is Blank".
                        writer.StartElement("filters");
                        writer.WriteBoolAttribute("blank", true);
                        writer.EndElement();
                    }
                    else
                    {
                        writer.StartElement("customFilters");
                        // The and attribute appears only when true, so an absent attribute reads
                        // back as an Or join: ReadAnd is never called and isAndCombined keeps its
                        // false default.
                        writer.WriteBoolAttributeIfTrue("and", isAndCombined);
                        firstCriterion.WriteTo(writer);
                        if(secondCriterion != null)
                            secondCriterion.WriteTo(writer);
                        writer.EndElement();
                    }
                }
                #endregion

                #region Privates
                /// <summary>
                /// Callback state for ReadFrom: Reader is the XML source, Owner receives the
                /// fields, and CriterionIndex counts the customFilter children seen so far.
                /// </summary>
                private sealed class CustomFilterReader
                {
                    public IAnchorValue Reader;
                    public int CriterionIndex;
                    public CustomFilter Owner;

                    /// <summary>
                    /// Any attribute other than and goes to UnknownAttribute; for and, the value
                    /// from bbo is stored as isAndCombined.
                    /// </summary>
                    internal void ReadAnd()
                    {
                        string attrib = Reader.AttributeName();
                        if (attrib == "and")
                        {
                            Owner.isAndCombined = Reader.bbo();
                            return;
                        }
                        Reader.UnknownAttribute();
                    }

                    internal void ReadCriterion()
                    {
                        // A third customFilter child hits ThrowInvalid, since a custom filter
                        // holds at most two criteria; elements with other names go to
                        // UnknownElement.
                        string nextChild = Reader.ElementName();
                        if (nextChild == "customFilter")
                        {
                            switch (CriterionIndex)
                            {
                                case 0: Owner.ReadCriterion(Reader, ref Owner.firstCriterion); break;
                                case 1: Owner.ReadCriterion(Reader, ref Owner.secondCriterion); break;
                                default: Reader.ThrowInvalid(); break;
                            }
                            CriterionIndex++;
                            return;
                        }
                        Reader.UnknownElement();
                    }
                }
                #endregion
                #endregion
                #region Instance Data
                /// <summary>
                /// True for an And join; the text constructor sets it only when a second criterion
                /// exists.
                /// </summary>
                private bool isAndCombined;
                /// <summary>
                /// First operator/value pair; the text constructor guarantees it is set.
                /// </summary>
                private CustomCriterion firstCriterion;
                /// <summary>
                /// Optional second pair; null means the filter has one criterion and FilterOperator
                /// reports Custom.
                /// </summary>
                private CustomCriterion secondCriterion;
                #endregion
            }
            #endregion

            #region FilterColumn.ColorFilter
            /// <summary>
            /// Color Filter.
            /// </summary>
            internal class ColorFilter : AutoFilterCriteria
            {
                #region Constructors
                /// <summary>
                /// Builds the filter's DifferentialFormat from the operator: NoFill gets pattern
                /// None and no colour, AutomaticFontColor uses ColorValue.fgo in place of the given
                /// colour, FontColor sets the font colour, and other operators set a solid pattern
                /// with the fill colour. The second argument to ColorValue.ᜀ is true only for
                /// FontColor.
                /// </summary>
                internal ColorFilter(FilterColumn parent, AutoFilterOperator op,
                    Color color)
                    : base(parent)
                {
                    colorOperator = op;
                    var cxf = new DifferentialFormat();
                    if (colorOperator != AutoFilterOperator.NoFill)
                    {
                        ColorValue value = colorOperator == AutoFilterOperator.AutomaticFontColor
                                        ? ColorValue.fgo : ColorValue.ᜀ(color, 
                                        colorOperator == AutoFilterOperator.FontColor);
                        if (IsFontColor)
                            cxf.SetFontColor(value);
                        else
                        {
                            cxf.SetPattern(Pattern.Solid);
                            cxf.SetFillColor(value);
                        }
                    }
                    else
                        cxf.SetPattern(Pattern.None);
                    // styleHandle holds the style. Release and Restore act on it for the life of
                    // this filter.
                    styleHandle = cxf;
                    styleHandle.AddRef();
                }
                /// <summary>
                /// Leaves styleHandle null and colorOperator at its default; LoadFromBinary or
                /// ReadFrom fill both.
                /// </summary>
                internal ColorFilter(FilterColumn parent)
                    : base(parent)
                {
                }
                #endregion

                #region Instance Members

                #region Overrides
                /// <summary>
                /// Drops this filter's reference on styleHandle; Restore adds it back, so the two
                /// calls must stay balanced.
                /// </summary>
                internal override void Release()
                {
                    styleHandle.Release();
                }
                /// <summary>
                /// Creates a separate filter for the new column from the same operator and the
                /// colour resolved through GetColor, so the copy gets its own DifferentialFormat
                /// and reference instead of sharing styleHandle.
                /// </summary>
                internal override AutoFilterCriteria BindToColumn(FilterColumn parent)
                {
                    return new ColorFilter(parent, colorOperator, this.GetColor());
                }
                internal override void Restore()
                {
                    styleHandle.AddRef();
                }
                /// <summary>
                /// Reads a DifferentialFormat from a binary record and takes a reference on it;
                /// fillColor chooses whether the operator is derived from the fill part or the font
                /// part.
                /// </summary>
                internal void LoadFromBinary(RecordWriter w, bool fillColor)
                {
                    styleHandle = new DifferentialFormat();
                    styleHandle.ReadBiff(w);
                    styleHandle.AddRef();
                    var cxf = styleHandle;
                    if (fillColor)
                    {
                        // A fill filter counts as CellColor only when the pattern is solid and a
                        // fill colour is defined; anything else becomes NoFill.
                        bool solidFill = cxf != null &&
                            cxf.Pattern() == Pattern.Solid && cxf.IsDefined(DifferentialFormat.Parts.FillColor);
                        colorOperator = solidFill 
                            ? AutoFilterOperator.CellColor : AutoFilterOperator.NoFill;
                    }
                    else
                    {
                        // A font filter becomes AutomaticFontColor when the format has no font
                        // colour or its font colour is automatic; otherwise FontColor.
                        bool automatic = cxf == null ||
                            !cxf.IsDefined(DifferentialFormat.Parts.FontColor) || cxf.FontColor().IsAutomatic();
                        colorOperator = automatic
                            ? AutoFilterOperator.AutomaticFontColor
                            : AutoFilterOperator.FontColor;
                    }
                }
                /// <summary>
                /// Reads a colorFilter element. colorOperator starts as CellColor so a missing
                /// cellColor attribute means a cell colour filter; the attributes then set
                /// styleHandle from dxfId and may switch the operator to FontColor.
                /// </summary>
                internal void ReadFrom(IAnchorValue reader)
                {
                    var parser = new ColorFilterReader();
                    parser.Owner = this;
                    parser.Reader = reader;
                    colorOperator = AutoFilterOperator.CellColor;
                    parser.Reader.ReadAttributes(new ActionHandler(parser.ReadElement));
                    // Without a dxfId the element is invalid, since every later step needs the
                    // format.
                    if(styleHandle == null)
                        parser.Reader.ThrowInvalid();
                    var cxf = styleHandle;
                    // The format comes from the stylesheet's shared collection, so this filter
                    // takes its own reference on it.
                    styleHandle.AddRef();
                    // Refines the operator read from XML: a font filter without a concrete font
                    // colour becomes AutomaticFontColor, and a cell filter whose format has
                    // pattern None becomes NoFill.
                    if (colorOperator == AutoFilterOperator.FontColor)
                    {
                        if (!cxf.IsDefined(DifferentialFormat.Parts.FontColor) || cxf.FontColor().IsAutomatic())
                            colorOperator = AutoFilterOperator.AutomaticFontColor;
                    }
                    else
                    {
                        if (cxf.Pattern() == Pattern.None)
                            colorOperator = AutoFilterOperator.NoFill;
                    }
                    parser.Reader.ᜱ();
                }
                internal override AutoFilterOperator FilterOperator
                {
                    get { return colorOperator; }
                }
                /// <summary>
                /// Font-based modes compare the font colour; every other mode compares the fill.
                /// </summary>
                private bool IsFontColor
                {
                    get
                    {
                        return colorOperator == AutoFilterOperator.FontColor
                            || colorOperator == AutoFilterOperator.AutomaticFontColor;
                    }
                }
                /// <summary>
                /// Resolves the stored colour using dyd.dxw.dxt.dir; the second argument tells
                /// ToColor whether it is a font colour.
                /// </summary>
                private Color GetColor()
                {
                    return (IsFontColor ? styleHandle.FontColor() : styleHandle.FillColor()).ToColor(
                        dyd.dxw.dxt.dir, IsFontColor);
                }
                internal override object FirstValue()
                {
                    return GetColor();
                }
                /// <summary>
                /// Each Matches override ignores the cell value and tests the colour of the cell at
                /// (r, c), so blank cells are matched by colour as well.
                /// </summary>
                internal override bool MatchesBlank(int r, int c)
                {
                    return MatchesCellColor(r, c);
                }
                internal override bool MatchesCellValue(int r, int c, CharBuffer valDT)
                {
                    return MatchesCellColor(r, c);
                }
                internal override bool MatchesNumber(int r, int c, double valDbl)
                {
                    return MatchesCellColor(r, c);
                }
                internal override bool MatchesBoolean(int r, int c, bool valB)
                {
                    return MatchesCellColor(r, c);
                }
                internal override bool MatchesError(int r, int c, ValueError valErr)
                {
                    return MatchesCellColor(r, c);
                }

                /// <summary>
                /// Picks the cell's font colour or fill colour depending on the mode and resolves
                /// it with the same settings GetColor uses, so both sides of the comparison are
                /// computed alike.
                /// </summary>
                private bool MatchesCellColor(int r, int c)
                {
                    var ss = dyd.dxw.dxt;
                    var cell = ss.GetCell(r, c);
                    bool sfc = IsFontColor;
                    var effCs = sfc 
                        ? cell.ᜂ().hsh() : cell.GetFill().ᜃ();
                    var c2 = effCs.ToColor(ss.dir, sfc);
                    switch (colorOperator)
                    {
                        case AutoFilterOperator.AutomaticFontColor:
                            // The automatic colour matches only when the font colour is automatic
                            // and resolves to the window text colour.
                            return effCs.IsAutomatic() && c2 == effCs.ToColor(null, true);
                        // NoFill tests the cell's fill pattern rather than any colour.
                        case AutoFilterOperator.NoFill:
                            return cell.GetFill().ᜂ() == Pattern.None;
                        default:
                            // FontColor and CellColor compare resolved ARGB values rather than the
                            // stored colour descriptions.
                            return this.GetColor().ToArgb() == c2.ToArgb();
                    }
                }
                /// <summary>
                /// Writes a fixed header whose first field is 2 for font filters and 1 for fill
                /// filters, followed by the DifferentialFormat serialised by WriteBiff with the
                /// settings from dyd.dxw.dxt.dir.
                /// </summary>
                internal override void WriteBinaryColor(RecordWriter w)
                {
                    int dxfLen = IsFontColor ? 2 : 1;
                    w.eun(dxfLen);
                    w.eun(0);
                    w.eun(0);
                    w.eun(0);
                    w.eum(8);
                    w.eun(0);
                    ((IFormulaReader)w).ᜁ(0xFFFFFFFF);
                    w.eur(16);
                    styleHandle.WriteBiff(w, dyd.dxw.dxt.dir);
                }
                /// <summary>
                /// dxfId is the index the owner context returns when styleHandle is added to its
                /// differential formats; cellColor is written only when false, that is for the font
                /// modes, since the reader assumes true when it is missing.
                /// </summary>
                internal override void WriteXmlCustom(PartWriter writer)
                {
                    writer.StartElement("colorFilter");
                    writer.WriteIntAttribute("dxfId", writer.OwnerContext().AddDifferentialFormat(styleHandle));
                    writer.WriteBoolAttributeIfFalse("cellColor", colorOperator == AutoFilterOperator.CellColor
                        || colorOperator == AutoFilterOperator.NoFill);
                    writer.EndElement();
                }
                #endregion

                /// <summary>
                /// Attribute callback for ColorFilter.ReadFrom; it assigns styleHandle and
                /// colorOperator on Owner directly.
                /// </summary>
                private sealed class ColorFilterReader
                {
                    public IAnchorValue Reader;
                    public ColorFilter Owner;

                    internal void ReadElement()
                    {
                        switch (Reader.AttributeName())
                        {
                            case "dxfId":
                                // dxfId is an index into the stylesheet's differential formats;
                                // the lookup result is stored without taking a reference, which
                                // ReadFrom takes afterwards.
                                Owner.styleHandle = Reader.GetContext().StyleSheet.DifferentialFormats.ᜀ(Reader.ReadInt());
                                return;
                            case "cellColor":
                                // cellColor false gives FontColor, which ReadFrom may later change
                                // to AutomaticFontColor.
                                Owner.colorOperator = Reader.bbo()
                                    ? AutoFilterOperator.CellColor : AutoFilterOperator.FontColor;
                                return;
                            default:
                                Reader.UnknownAttribute();
                                return;
                        }
                    }
                }
                #endregion
                #region Instance Data
                /// <summary>
                /// Decides which colour is compared, matched and written; IsFontColor separates the
                /// two font modes from the rest.
                /// </summary>
                private AutoFilterOperator colorOperator;
                /// <summary>
                /// Reference-counted format holding the colour; each path that assigns it,
                /// constructor, LoadFromBinary or ReadFrom, takes one reference.
                /// </summary>
                private DifferentialFormat styleHandle;
                #endregion
            }
            #endregion

            #region FilterColumn.DynamicFilter
            /// <summary>
            /// Dynamic Filters.
            /// </summary>
            internal partial class DynamicFilter : AutoFilterCriteria
            {
                #region Constructors
                /// <summary>
                /// Leaves criteria at its default and both bounds at 0.0 rather than NaN; ReadFrom
                /// fills them.
                /// </summary>
                internal DynamicFilter(FilterColumn parent)
                    : base(parent)
                {
                }
                /// <summary>
                /// Both bounds start as NaN, and any comparison with NaN is false, so average and
                /// period criteria match no number until real bounds are supplied.
                /// </summary>
                internal DynamicFilter(FilterColumn parent,
                    DynamicFilterCriteria criteria)
                    : base(parent)
                {
                    this.criteria = criteria;
                    startValue = endValue = double.NaN;
                }
                /// <summary>
                /// Each bound is taken through ᜰ only from a non-null result for which ᜪ returns
                /// true; otherwise it stays NaN.
                /// </summary>
                internal DynamicFilter(FilterColumn parent,
                    DynamicFilterCriteria criteria, BondFunctions.NumericResult val,
                    BondFunctions.NumericResult val2)
                    : this(parent, criteria)
                {
                    if (val != null && val.ᜪ())
                        startValue = val.ᜰ();
                    if (val2 != null && val2.ᜪ())
                        endValue = val2.ᜰ();
                }
                #endregion

                #region Instance Members

                #region Overrides
                /// <summary>
                /// Copies criteria and both bounds into a new filter for the new parent, so a
                /// stored period or average moves unchanged rather than being recomputed.
                /// </summary>
                internal override AutoFilterCriteria BindToColumn(FilterColumn parent)
                {
                    return new DynamicFilter(parent, criteria)
                    {
                        startValue = startValue,
                        endValue = endValue
                    };
                }
                /// <summary>
                /// Reads the dynamicFilter attributes through DynamicFilterParser into this filter.
                /// </summary>
                internal void ReadFrom(IAnchorValue reader)
                {
                    var parser = new DynamicFilterParser();
                    parser.Owner = this;
                    parser.Reader = reader;
                    parser.Reader.ReadAttributes(new ActionHandler(parser.Parse));
                    parser.Reader.ᜱ();
                }
                internal override bool IsDynamicFilter
                {
                    get { return true; }
                }
                internal override AutoFilterOperator FilterOperator
                {
                    get { return AutoFilterOperator.Dynamic; }
                }
                /// <summary>
                /// Reports the criteria value itself, not the bounds.
                /// </summary>
                internal override object FirstValue()
                {
                    return criteria;
                }
                /// <summary>
                /// The criteria decides how many comparison values follow: above and below average
                /// write one value from startValue, each period criteria writes two, startValue
                /// then endValue with their own operators, and every other criteria writes none.
                /// </summary>
                internal override void WriteBinaryColor(RecordWriter w)
                {
                    int nVals = 0;
                    OptionLevel op1 = OptionLevel.Level2, op2 = OptionLevel.Level2;
                    switch (criteria)
                    {
                        case DynamicFilterCriteria.AboveAverage:
                            op1 = OptionLevel.Level4;
                            nVals = 1;
                            break;
                        case DynamicFilterCriteria.BelowAverage:
                            op1 = OptionLevel.Level1;
                            nVals = 1;
                            break;
                        case DynamicFilterCriteria.Today:
                        case DynamicFilterCriteria.Yesterday:
                        case DynamicFilterCriteria.Tomorrow:
                        case DynamicFilterCriteria.ThisWeek:
                        case DynamicFilterCriteria.LastWeek:
                        case DynamicFilterCriteria.NextWeek:
                        case DynamicFilterCriteria.ThisMonth:
                        case DynamicFilterCriteria.LastMonth:
                        case DynamicFilterCriteria.NextMonth:
                        case DynamicFilterCriteria.ThisQuarter:
                        case DynamicFilterCriteria.LastQuarter:
                        case DynamicFilterCriteria.NextQuarter:
                        case DynamicFilterCriteria.ThisYear:
                        case DynamicFilterCriteria.LastYear:
                        case DynamicFilterCriteria.NextYear:
                        case DynamicFilterCriteria.YearToDate:
                            op1 = OptionLevel.Level6;
                            op2 = OptionLevel.Level3;
                            nVals = 2;
                            break;
                    }

                    // The header carries the criteria code from AutoFilterState.ᜀ and the count
                    // nVals, which also bounds the loop below, so the count and the records stay
                    // in step.
                    w.eun(0);
                    w.eun(AutoFilterState.ᜀ(criteria));
                    w.eun(nVals);
                    w.eun(0);
                    w.eum(8);
                    w.eun(0);
                    ((IFormulaReader)w).ᜁ(0xFFFFFFFF);
                    w.eur(16);

                    // Each value record is written with fields taken from dyd.dxw.dxu, then the
                    // operator opC and the bound; i selects start or end.
                    for (int i = 0; i < nVals; i++)
                    {
                        w.ᜊ();
                        w.ᜀ(RecordWriterMode.ᜇ);
                        w.euq(2175);
                        w.euq(1);
                        w.euq(dyd.dxw.dxu.ᜋ());
                        w.euq(dyd.dxw.dxu.ᜌ());
                        w.euq(dyd.dxw.dxu.ᜃ());
                        w.euq(dyd.dxw.dxu.ᜄ());
                        double val = (i == 0 ? startValue : endValue);
                        OptionLevel opC = (i == 0 ? op1 : op2);
                        w.eul(4);
                        w.eul((int)opC);
                        ((IFormulaReader)w).Attach(val);
                    }
                }
                /// <summary>
                /// AboveAverage and BelowAverage compare strictly against startValue and return at
                /// once. Period criteria test the half-open range from startValue up to endValue:
                /// with bounds 45000 and 45001, 45000.5 matches and 45001 does not.
                /// </summary>
                internal override bool MatchesNumber(int r, int c, double valDbl)
                {
                    bool v = false;
                    switch (criteria)
                    {
                        case DynamicFilterCriteria.AboveAverage:
                            return valDbl > startValue;
                        case DynamicFilterCriteria.BelowAverage:
                            return valDbl < startValue;
                        // Criteria value 0 matches every number and skips the final cell test.
                        case 0:
                            return true;
                        case DynamicFilterCriteria.Today:
                        case DynamicFilterCriteria.Yesterday:
                        case DynamicFilterCriteria.Tomorrow:
                        case DynamicFilterCriteria.ThisWeek:
                        case DynamicFilterCriteria.LastWeek:
                        case DynamicFilterCriteria.NextWeek:
                        case DynamicFilterCriteria.ThisMonth:
                        case DynamicFilterCriteria.LastMonth:
                        case DynamicFilterCriteria.NextMonth:
                        case DynamicFilterCriteria.ThisQuarter:
                        case DynamicFilterCriteria.LastQuarter:
                        case DynamicFilterCriteria.NextQuarter:
                        case DynamicFilterCriteria.ThisYear:
                        case DynamicFilterCriteria.LastYear:
                        case DynamicFilterCriteria.NextYear:
                        case DynamicFilterCriteria.YearToDate:
                            v = valDbl >= startValue && valDbl < endValue;
                            break;
                        // The quarter is the criteria's offset from AllDatesInPeriodQuarter1 plus
                        // one, so Quarter3 needs dt.Quarter == 3; this relies on the four quarter
                        // members being consecutive in the enum. Numbers outside the date range of
                        // the 1900 or 1904 system never match.
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                            {
                                bool date1904 = dyd.dxw.dxt.dir.Date1904;
                                if (DateValue.IsInDateRange(valDbl, date1904))
                                {
                                    DateValue dt = new DateValue();
                                    dt.AssignDays(valDbl, date1904);
                                    v = dt.Quarter == (int)criteria - (int)DynamicFilterCriteria.AllDatesInPeriodQuarter1 + 1;
                                }
                                break;
                            }
                        // Months use the same offset rule from AllDatesInPeriodJanuary, so
                        // AllDatesInPeriodMarch needs month 3, with the same date range check.
                        case DynamicFilterCriteria.AllDatesInPeriodJanuary:
                        case DynamicFilterCriteria.AllDatesInPeriodFebruary:
                        case DynamicFilterCriteria.AllDatesInPeriodMarch:
                        case DynamicFilterCriteria.AllDatesInPeriodApril:
                        case DynamicFilterCriteria.AllDatesInPeriodMay:
                        case DynamicFilterCriteria.AllDatesInPeriodJune:
                        case DynamicFilterCriteria.AllDatesInPeriodJuly:
                        case DynamicFilterCriteria.AllDatesInPeriodAugust:
                        case DynamicFilterCriteria.AllDatesInPeriodSeptember:
                        case DynamicFilterCriteria.AllDatesInPeriodOctober:
                        case DynamicFilterCriteria.AllDatesInPeriodNovember:
                        case DynamicFilterCriteria.AllDatesInPeriodDecember:
                            {
                                bool date1904 = dyd.dxw.dxt.dir.Date1904;
                                if (DateValue.IsInDateRange(valDbl, date1904))
                                {
                                    DateValue dt = new DateValue();
                                    dt.AssignDays(valDbl, date1904);
                                    v = dt.Month == (int)criteria - (int)DynamicFilterCriteria.AllDatesInPeriodJanuary + 1;
                                }
                                break;
                            }
                    }
                    // Criteria not listed leave v false. Cases that reach here must also pass ᜏ(r,
                    // c).ᜈ() on the cell; the average and zero cases return before this test.
                    return v && dyd.dxw.dxt.ᜏ(r, c).ᜈ();
                }
                /// <summary>
                /// Converts to a serial date in the workbook's 1900 or 1904 system and floors it,
                /// so a time of 18:00, which adds 0.75, is dropped and the start of that day
                /// remains.
                /// </summary>
                private double ToSerialDate(DateTime dt)
                {
                    var date1904 = dyd.dxw.dxt.dir.Date1904;
                    return Math.Floor(DateValue.FromTicks(dt.Ticks, date1904));
                }
                private double ToFirstOfMonthSerial(DateTime dt)
                {
                    var days = DateValue.GetDaysInMonth(dt.Month - 1, dt.Year);
                    dt = dt.AddDays(days - dt.Day);
                    return ToSerialDate(dt);
                }
                /// <summary>
                /// Sets startValue and endValue to a half-open serial range around the current
                /// local date, with count as the offset in periods (0 current, -1 previous, 1
                /// next). The time of day is dropped by ToSerialDate, and the year branch also
                /// handles any Period value not listed.
                /// </summary>
                private void SetPeriod(Period type, int count)
                {
                    DateTime now = DateTime.Now;
                    switch (type)
                    {
                        case Period.Day:
                            startValue = ToSerialDate(now.AddDays(count));
                            endValue = startValue + 1.0;
                            break;
                        case Period.Week:
                            // Weeks start on Sunday: on a Wednesday (3) with count 0 the start
                            // moves back three days to Sunday; with count -1 it moves back 7 + 3 =
                            // 10 days to the Sunday before. On a Sunday no shift is needed.
                            int dayOfWeek = (int)now.DayOfWeek;
                            count *= 7;
                            if (dayOfWeek != 0)
                                count = count - dayOfWeek;
                            startValue = ToSerialDate(now.AddDays(count));
                            endValue = startValue + 7;
                            break;
                        case Period.Month:
                            // Moves to the first of the current month before adding months: on the
                            // 15th with count 1 the range runs from the first of next month to the
                            // first of the month after.
                            int day = now.Day - 1;
                            if (day != 0)
                                now = now.AddDays(-day);
                            now = now.AddMonths(count);
                            startValue = ToSerialDate(now);
                            endValue = ToSerialDate(now.AddMonths(1));
                            break;
                        case Period.Quarter:
                            day = now.Day - 1;
                            if (day != 0)
                                now = now.AddDays(-day);
                            // Moves back to the first month of the current quarter and then by
                            // whole quarters: on 20 May with count 0, the first of the month is 1
                            // May, (5 - 1) % 3 = 1, so count becomes -1 and the range is 1 April
                            // to 1 July.
                            count *= 3;
                            count -= ((now.Month - 1) % 3);
                            now = now.AddMonths(count);
                            startValue = ToSerialDate(now);
                            endValue = ToSerialDate(now.AddMonths(3));
                            break;
                        default:
                            // Year ranges run from 1 January of the offset year to 1 January of
                            // the next.
                            int year = now.Year + count;
                            startValue = ToSerialDate(new DateTime(year, 1, 1));
                            endValue = ToSerialDate(new DateTime(year + 1, 1, 1));
                            break;
                    }
                }
                #endregion
                #endregion
                #region Instance Data
                /// <summary>
                /// Dynamic criteria kind; it selects the branch taken in MatchesNumber and
                /// WriteBinaryColor.
                /// </summary>
                private DynamicFilterCriteria criteria;
                /// <summary>
                /// Lower and upper bound of the matched values.
                /// </summary>
                private double startValue, endValue;
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
