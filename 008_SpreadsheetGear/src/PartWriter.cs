/*
 * Wraps one package part's XmlWriter and output stream with helpers that emit spreadsheet and
 * drawing markup: elements, typed attributes, colours, cell references and text taken from
 * CharBuffer values. Callers open an element, add its attributes, then write content and close it,
 * because XmlWriter accepts attributes only while a start tag is still open. Relationship ids come
 * from a per-writer counter, and related parts are handed to the Binding context together with a
 * callback that writes their content. The writer owns the XmlWriter and stream and releases both
 * in Dispose.
 */
using System;
using System.IO;
using System.Xml;
using SpreadsheetGear.IO.Packaging;

internal class PartWriter : IDisposable
{
    private readonly Binding context;
    private readonly SpreadsheetGear.IO.Packaging.IPackagePart part;
    private XmlWriter writer;
    private Stream stream;
    /// <summary>
    /// Next number handed out by NextRelationshipId; callers may reset it through SetRelIdCounter.
    /// </summary>
    private int relIdCounter;
    /// <summary>
    /// Scratch buffer reused by WriteRawDoubleElement, which clears it with ᜇ before each use.
    /// </summary>
    private CharBuffer buffer;

    internal PartWriter(Binding context, SpreadsheetGear.IO.Packaging.IPackagePart part, XmlWriter writer, Stream stream, int relIdCounter)
    {
        this.context = context;
        this.part = part;
        this.writer = writer;
        this.stream = stream;
        this.relIdCounter = relIdCounter;
        this.buffer = CharBuffer.ggh;
    }

    internal void SetRelIdCounter(int value)
    {
        this.relIdCounter = value;
    }

    internal CodeMap Kind
    {
        get { return CodeMap.ᝠ; }
    }

    internal Binding OwnerContext()
    {
        return context;
    }

    internal XmlWriter OutputWriter
    {
        get { return writer; }
    }

    internal void WriteBuffer(ref CharBuffer text)
    {
        text.ᜀ(writer);
    }

    internal void WriteBufferRange(ref CharBuffer text, int start, int count)
    {
        text.ᜁ(writer, start, count);
    }

    internal void WriteBuffer(CharBuffer text)
    {
        text.ᜀ(writer);
    }

    /// <summary>
    /// Writes from start through the position given by ᜆ, using ᜆ() - start as the count; goes
    /// through the xml:space check in WriteBufferRange.
    /// </summary>
    internal void WriteBufferFrom(ref CharBuffer text, int start)
    {
        WriteBufferText(ref text, start, text.ᜆ() - start);
    }

    /// <summary>
    /// The string goes through CharBuffer.ᜂ first, and WriteString then applies the writer's own
    /// XML escaping to the result.
    /// </summary>
    internal void WriteEscapedText(string text)
    {
        writer.WriteString(CharBuffer.ᜂ(text));
    }

    internal string NextRelationshipId()
    {
        // Post-increment: with the counter at 3 this returns "rId3" and leaves 4 for the next
        // call.
        return "rId" + relIdCounter++;
    }

    internal void AddRelatedPart(string partName, string contentType, string relationshipType, string relationshipId, Action<PartWriter> writePart)
    {
        context.ᜀ(part, partName, contentType, relationshipType, relationshipId, writePart);
    }

    internal void CreateRelationship(Uri target, string relationshipType, string relationshipId)
    {
        part.CreateRelationship(target, relationshipType, relationshipId);
    }

    /// <summary>
    /// Hex with no padding and the current culture set to null, e.g. 255 gives "FF"; compare
    /// WriteHexAttribute, which pads to six digits.
    /// </summary>
    internal static string FormatHex(int value)
    {
        return string.Format(null, "{0:X}", new object[1]
        {
            value
        });
    }

    internal static string ToFileUri(string path, string basePath)
    {
        if (path.Length >= 2)
        {
            Char ch1 = path[0];
            Char ch2 = path[1];
            if (ch2 == ':' && (ch1 >= 'a' && ch1 <= 'z' || ch1 >= 'A' && ch1 <= 'Z') || ch1 == '\\' && ch2 == '\\')
            {
                if (basePath != null && basePath.Length >= 2 && (ch1 == basePath[0] && ch2 == basePath[1]) && ch2 == ':')
                    path = path.Substring(2).Replace('\\', '/');
                else
                    path = "file:///" + path;
            }
        }
        return path;
    }

    internal void CreateExternalRelationship(string target, string relationshipType, string relationshipId)
    {
        part.CreateExternalRelationship(target, relationshipType, relationshipId);
    }

    /// <summary>
    /// These overloads attach the part to sourcePart, yet they take the id from this writer's
    /// counter, so each call advances it.
    /// </summary>
    internal void AddRelatedPart(SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, string partName, string contentType, string relationshipType, Action<PartWriter> writePart)
    {
        context.ᜀ(sourcePart, partName, contentType, relationshipType, NextRelationshipId(), writePart);
    }

    internal void AddRelatedPart(SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, string partName, string contentType, string relationshipType, Action<Stream> writePart)
    {
        context.ᜀ(sourcePart, partName, contentType, relationshipType, NextRelationshipId(), writePart);
    }

    internal void WriteBoolAttribute(string name, bool value)
    {
        writer.WriteAttributeString(name, value ? "1" : "0");
    }

    /// <summary>
    /// Writes val="0" only when value is false and writes nothing when it is true;
    /// WriteBoolAttributeIfTrue is the mirror image.
    /// </summary>
    internal void WriteBoolAttributeIfFalse(string name, bool value)
    {
        if (value)
            return;
        writer.WriteAttributeString(name, "0");
    }

    internal void WriteBoolAttributeIfTrue(string name, bool value)
    {
        if (!value)
            return;
        writer.WriteAttributeString(name, "1");
    }

    /// <summary>
    /// Multiplies by 60000 and rounds, the DrawingML angle unit, so 45.0 degrees becomes 2700000.
    /// </summary>
    internal void WriteAngleAttribute(string name, double value)
    {
        WriteIntAttribute(name, (int)Math.Round(value * 60000.0));
    }

    /// <summary>
    /// Multiplies by 100000 and rounds, so the fraction 0.5 becomes 50000, meaning 50%.
    /// </summary>
    internal void WritePercentAttribute(string name, double value)
    {
        WriteIntAttribute(name, (int)Math.Round(value * 100000.0));
    }

    /// <summary>
    /// The attribute writers of the drawing markup: a fraction as a percentage, an RGB value in
    /// hex, text as it is.
    /// </summary>
    internal void WriteAttribute(string name, double value)
    {
        WritePercentAttribute(name, value);
    }

    internal void WriteAttribute(string name, int value)
    {
        WriteHexAttribute(name, value);
    }

    internal void WriteAttribute(string name, string value)
    {
        WriteStringAttribute(name, value);
    }

    /// <summary>
    /// WriteValue formats the number with XmlConvert rather than the current culture; int callers
    /// widen to long here.
    /// </summary>
    internal void WriteIntAttribute(string name, long value)
    {
        writer.WriteStartAttribute(name);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Pads to at least six hex digits, so 255 becomes "0000FF"; a negative int prints all eight
    /// digits.
    /// </summary>
    internal void WriteHexAttribute(string name, int value)
    {
        WriteStringAttribute(name, string.Format("{0:X6}", new object[1]
        {
            value
        }));
    }

    /// <summary>
    /// XmlConvert formatting keeps "." as the decimal separator whatever the culture.
    /// </summary>
    internal void WriteDoubleAttribute(string name, double value)
    {
        writer.WriteStartAttribute(name);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// Builds the A1 text of the range into the engine's shared gli buffer, after calling ᜅ(0) on
    /// it, and writes it out as the attribute value.
    /// </summary>
    internal void WriteRangeAttribute(string name, ref Range2 range)
    {
        CalcEngine info = OwnerContext().ᜈ();
        info.gli.ᜅ(0);
        info.AppendAreaReference(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn(), 0, 0, false, false, false, false, false, true, SpreadsheetGear.ReferenceStyle.A1, ref info.gli);
        WriteBufferAttribute2(name, ref info.gli);
    }

    internal void WriteAddressAttribute(string name, Cell cell)
    {
        CalcEngine info = OwnerContext().ᜈ();
        info.gli.ᜅ(0);
        info.AppendReference(cell, 0, 0, false, false, false, false, SpreadsheetGear.ReferenceStyle.A1, ref info.gli);
        WriteBufferAttribute2(name, ref info.gli);
    }

    internal void WriteBufferAttribute(string name, ref CharBuffer value)
    {
        writer.WriteStartAttribute(name);
        value.ᜀ(writer);
        writer.WriteEndAttribute();
    }

    internal void WriteBufferAttribute(string name, CharBuffer value)
    {
        writer.WriteStartAttribute(name);
        value.ᜀ(writer);
        writer.WriteEndAttribute();
    }

    internal void WriteStringAttribute(string name, string value)
    {
        writer.WriteAttributeString(name, value);
    }

    internal void WriteEscapedAttribute(string name, string value)
    {
        writer.WriteAttributeString(name, CharBuffer.ᜂ(value));
    }

    internal void WriteBufferAttribute2(string name, CharBuffer value)
    {
        WriteBufferAttribute2(name, ref value);
    }

    /// <summary>
    /// Starts and ends the attribute itself, so call this only while a start tag is open and before
    /// any content is written.
    /// </summary>
    internal void WriteBufferAttribute2(string name, ref CharBuffer value)
    {
        writer.WriteStartAttribute(name);
        value.ᜀ(writer, 0, value.ᜆ());
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// When value is true the element is written with no val attribute and relies on val defaulting
    /// to true in the markup; only false is spelled out as val="0".
    /// </summary>
    internal void WriteBoolElement(string name, bool value)
    {
        StartElement(name);
        if (!value)
            WriteBoolAttribute("val", false);
        EndElement();
    }

    internal void WriteBoolElement(string prefix, string localName, bool value)
    {
        StartElement(prefix, localName);
        if (!value)
            WriteBoolAttribute("val", false);
        EndElement();
    }

    /// <summary>
    /// Unlike WriteBoolElement, writes val every time, "1" or "0".
    /// </summary>
    internal void WriteBoolElement2(string prefix, string localName, bool value)
    {
        StartElement(prefix, localName);
        WriteBoolAttribute("val", value);
        EndElement();
    }

    internal void WriteThemeFontScheme(SpreadsheetGear.Themes.ThemeFont font)
    {
        writer.WriteStartElement("scheme");
        writer.WriteAttributeString("val", ThemeMapper.ᜀ(font));
        writer.WriteEndElement();
    }

    internal void WriteColorElement(string name, ColorValue color, bool themeOption, bool swapIndexed)
    {
        // The attribute written depends on the colour kind: auto, indexed, rgb, or theme with an
        // optional tint.
        writer.WriteStartElement(name);
        switch (color.ᜊ())
        {
            case ColorValue.ColorKind.ᜀ:
                WriteBoolAttribute("auto", true);
                break;
            case ColorValue.ColorKind.ᜁ:
                int num = color.ᜍ();
                // Indexes 64 and 65 are swapped when swapIndexed is set, for example 64 is written
                // as 65; 82 is written as 0, and every other index is written unchanged.
                switch (num)
                {
                    case 64:
                        num = !swapIndexed ? 64 : 65;
                        break;
                    case 65:
                        num = !swapIndexed ? 65 : 64;
                        break;
                    case 82:
                        num = 0;
                        break;
                }
                WriteIntAttribute("indexed", num);
                break;
            case ColorValue.ColorKind.ᜂ:
                WriteHexAttribute("rgb", color.ᜎ());
                break;
            case ColorValue.ColorKind.ᜃ:
                SpreadsheetGear.Themes.ColorSchemeIndex colorSchemeIndex = color.ᜀ(themeOption);
                // The scheme index is remapped in place by ThemeMapper before it is written.
                ThemeMapper.ᜀ(ref colorSchemeIndex);
                WriteIntAttribute("theme", (int)colorSchemeIndex);
                double num1 = color.ᜂ();
                // A tint of exactly 0 is left out, so only nonzero tints appear.
                if (num1 != 0.0)
                {
                    WriteDoubleAttribute("tint", num1);
                    break;
                }
                break;
        }
        writer.WriteEndElement();
    }

    internal void WriteColor(SpreadsheetGear.Color color)
    {
        // Masking with 0xFFFFFF drops the alpha byte, so ARGB FF112233 becomes "112233".
        string str = string.Format("{0:X6}", new object[1]
        {
            (color.ToArgb() & 16777215)
        });
        // Only the WindowText and Window system colours become sysClr, with the current RGB as
        // lastClr; every other colour, system or not, is written as srgbClr.
        if (color.IsSystemColor)
        {
            bool flag = color == SpreadsheetGear.SystemColors.WindowText;
            if (flag || color == SpreadsheetGear.SystemColors.Window)
            {
                StartElement("a", "sysClr");
                WriteStringAttribute("val", flag ? "windowText" : "window");
                WriteStringAttribute("lastClr", str);
                EndElement();
                return;
            }
        }
        StartElement("a", "srgbClr");
        WriteStringAttribute("val", str);
        EndElement();
    }

    /// <summary>
    /// Any style not listed, like None, maps to "none".
    /// </summary>
    internal static string GetUnderlineValue(SpreadsheetGear.UnderlineStyle style)
    {
        switch (style)
        {
            case SpreadsheetGear.UnderlineStyle.Single:
                return "single";
            case SpreadsheetGear.UnderlineStyle.Double:
                return "double";
            case SpreadsheetGear.UnderlineStyle.SingleAccounting:
                return "singleAccounting";
            case SpreadsheetGear.UnderlineStyle.DoubleAccounting:
                return "doubleAccounting";
            case SpreadsheetGear.UnderlineStyle.None:
                return "none";
            default:
                return "none";
        }
    }

    internal void WriteIntElement(string prefix, string localName, int value)
    {
        StartElement(prefix, localName);
        WriteIntAttribute("val", value);
        EndElement();
    }

    internal void WriteDoubleElement(string prefix, string localName, double value)
    {
        StartElement(prefix, localName);
        WriteDoubleAttribute("val", value);
        EndElement();
    }

    internal void WriteIntElement(string name, int value)
    {
        StartElement(name);
        WriteIntAttribute("val", value);
        EndElement();
    }

    internal void WriteIntElement2(string prefix, string localName, int value)
    {
        StartElement(prefix, localName);
        WriteIntAttribute("val", value);
        EndElement();
    }

    internal void WriteIntElement3(string prefix, string localName, int value)
    {
        StartElement(prefix, localName);
        WriteIntAttribute("val", value);
        EndElement();
    }

    internal void WriteIntElement4(string prefix, string localName, int value)
    {
        StartElement(prefix, localName);
        WriteIntAttribute("val", value);
        EndElement();
    }

    /// <summary>
    /// Single is written as a bare &lt;u/&gt;, relying on the element's default val of single;
    /// every other style gets an explicit val.
    /// </summary>
    internal void WriteUnderline(SpreadsheetGear.UnderlineStyle style)
    {
        StartElement("u");
        if (style != SpreadsheetGear.UnderlineStyle.Single)
            WriteStringAttribute("val", GetUnderlineValue(style));
        EndElement();
    }

    /// <summary>
    /// The value goes through WriteEscapedAttribute here, while the prefixed overload below writes
    /// it directly.
    /// </summary>
    internal void WriteStringElement(string name, string value)
    {
        StartElement(name);
        WriteEscapedAttribute("val", value);
        EndElement();
    }

    internal void WriteSize(double size)
    {
        StartElement("sz");
        WriteDoubleAttribute("val", size);
        EndElement();
    }

    internal void StartElement(string name)
    {
        writer.WriteStartElement(name);
    }

    internal void StartElement(string prefix, string localName)
    {
        // A null namespace makes XmlWriter resolve the prefix from the namespaces already declared
        // in scope, so the prefix must be bound before this call.
        writer.WriteStartElement(prefix, localName, null);
    }

    /// <summary>
    /// Falls back to an unprefixed start tag when prefix is null.
    /// </summary>
    internal void StartElement2(string prefix, string localName)
    {
        if (prefix != null)
            writer.WriteStartElement(prefix, localName, null);
        else
            writer.WriteStartElement(localName);
    }

    internal void StartElement(string prefix, string localName, string ns)
    {
        writer.WriteStartElement(prefix, localName, ns);
    }

    internal void WriteTextElement(string name, string text)
    {
        StartElement(name);
        writer.WriteValue(text);
        EndElement();
    }

    internal void WriteTextElement(string prefix, string localName, string text)
    {
        StartElement(prefix, localName);
        writer.WriteValue(text);
        EndElement();
    }

    internal void WriteBufferElement(string name, ref CharBuffer text)
    {
        StartElement(name);
        WriteBuffer2(ref text);
        EndElement();
    }

    internal void WriteBufferElement(string name, ref CharBuffer text, int start, int count)
    {
        StartElement(name);
        WriteBufferText(ref text, start, count);
        EndElement();
    }

    internal void WriteBuffer2(ref CharBuffer text)
    {
        WriteBufferText(ref text, 0, text.ᜆ());
    }

    internal void WriteBufferText(ref CharBuffer text, int start, int count)
    {
        WriteBufferRange(ref text, start, count, true);
    }

    /// <summary>
    /// A count of 0 writes nothing at all, not even the xml:space attribute.
    /// </summary>
    internal void WriteBufferRange(ref CharBuffer text, int start, int count, bool preserveSpace)
    {
        if (count == 0)
            return;
        // xml:space="preserve" is added when bbk holds for the first or the last position of the
        // range. It has to come before the text, since XmlWriter refuses attributes once content
        // has started.
        if (preserveSpace && (XmlIntReader.bbk(text.ᜄ(start)) || XmlIntReader.bbk(text.ᜄ(start + count - 1))))
            writer.WriteAttributeString("xml", "space", null, "preserve");
        text.ᜀ(writer, start, count);
    }

    /// <summary>
    /// Emits "&lt;name&gt;value&lt;/name&gt;" through WriteRaw, which skips the writer's escaping
    /// and well-formedness checks, so name must already be a valid element name.
    /// </summary>
    internal void WriteRawDoubleElement(string name, double value)
    {
        buffer.ᜇ();
        buffer.ᜃ('<');
        buffer.ᜄ(name);
        buffer.ᜃ('>');
        buffer.ᜀ(value);
        buffer.ᜄ("</");
        buffer.ᜄ(name);
        buffer.ᜃ('>');
        writer.WriteRaw(buffer.ᜂ(), 1, buffer.ᜆ());
    }

    internal void WriteStringElement(string prefix, string localName, string value)
    {
        StartElement(prefix, localName);
        writer.WriteAttributeString("val", value);
        EndElement();
    }

    internal void EndElement()
    {
        writer.WriteEndElement();
    }

    /// <summary>
    /// A rectangle of fractions (fillToRect, tileRect): the four sides as percentages.
    /// </summary>
    internal void WriteRect(GradientRect rect)
    {
        WritePercentAttribute("l", (double)rect.Left);
        WritePercentAttribute("t", (double)rect.Top);
        WritePercentAttribute("r", (double)rect.Right);
        WritePercentAttribute("b", (double)rect.Bottom);
    }

    /// <summary>
    /// The names the drawing and chart writers call the writers above by.
    /// </summary>
    internal XmlWriter Writer()
    {
        return writer;
    }

    /// <summary>
    /// WriteStart and this ᜄ overload both open a prefixed element, and the two parameterless forms
    /// close it.
    /// </summary>
    internal void WriteStart(string prefix, string localName)
    {
        StartElement(prefix, localName);
    }

    internal void ᜄ(string prefix, string localName)
    {
        StartElement(prefix, localName);
    }

    internal void WriteEnd()
    {
        EndElement();
    }

    internal void ᜄ()
    {
        EndElement();
    }

    internal void WriteAttribute(string name, bool value)
    {
        WriteBoolAttribute(name, value);
    }

    internal void ᜀ(string name, bool value)
    {
        WriteBoolAttribute(name, value);
    }

    /// <summary>
    /// Unlike ᜀ(string, bool), writes the attribute only when value is true.
    /// </summary>
    internal void ᜂ(string name, bool value)
    {
        WriteBoolAttributeIfTrue(name, value);
    }

    internal void ᜀ(string name, int value)
    {
        WriteIntAttribute(name, value);
    }

    internal void ᜁ(string name, string value)
    {
        WriteStringAttribute(name, value);
    }

    internal void WriteAngle(string name, double value)
    {
        WriteAngleAttribute(name, value);
    }

    internal void WritePercent(string name, double value)
    {
        WritePercentAttribute(name, value);
    }

    internal void ᜀ(string prefix, string localName, double value)
    {
        WriteDoubleElement(prefix, localName, value);
    }

    internal void ᜀ(string prefix, string localName, int value)
    {
        WriteIntElement(prefix, localName, value);
    }

    internal void ᜂ(string prefix, string localName, int value)
    {
        WriteIntElement(prefix, localName, value);
    }

    /// <summary>
    /// Always writes val through WriteBoolElement2, even when true.
    /// </summary>
    internal void ᜁ(string prefix, string localName, bool value)
    {
        WriteBoolElement2(prefix, localName, value);
    }

    internal void ᜃ(string prefix, string localName, string value)
    {
        WriteStringElement(prefix, localName, value);
    }

    /// <summary>
    /// Disposes the writer before closing the stream so that its pending output is flushed first;
    /// both fields are set to null, so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (writer != null)
        {
            ((IDisposable)writer).Dispose();
            writer = null;
        }
        if (stream == null)
            return;
        stream.Close();
        stream = null;
    }
}
