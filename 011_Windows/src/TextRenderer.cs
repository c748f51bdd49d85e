/*
 * Prepares text for drawing in one of two forms and then draws it. SetGlyphs tries to build a
 * glyph run when the format supplies a glyph typeface. Layout builds or reuses a WPF
 * FormattedText, applies styles per run or to the whole text, and stores the measured width and
 * height. Render draws whichever form IsGlyphRun selects and applies brushes with the same run
 * ranges Layout used. SetGlyphs or Layout must run before Render, since Render reads the cached
 * text, format, arrays or FormattedText.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

using System.Windows.Markup;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Charts;
internal class TextRenderer
{
private string text  ;
private TextFormat  format;
private double[] advanceWidths;
private ushort[] glyphIndices;
private double width;
private double height;
private bool isGlyphRun;
private System.Windows.Media.FormattedText formattedText;
/// <summary>
/// Clears the cached text, format, arrays and FormattedText so the next Layout builds a fresh
/// FormattedText; width and height keep their values.
/// </summary>
internal void Reset()
{
text = null;
format = null;
advanceWidths = null;
glyphIndices = null;
formattedText = null;
isGlyphRun = false;
}
internal void Render(ᩁ A_0, DocumentSource A_1, System.Windows.TextAlignment A_2, double A_3, double A_4)
{
System.Windows.Media.DrawingContext hn;
hn = A_0.ᜇ();
ParagraphList hm;
hm = A_1.ᜭ();
if (IsGlyphRun )
{
TextRunWriter hh;
hh = hm.ᜃ();
System.Windows.Media.Brush hi;
hi = A_0.ᜁ( hh ).ᨰ();
TextFormat hj;
hj = format;
System.Windows.Media.GlyphTypeface hk;
hk = hj.ᜋ();
double hl;
hl = hj.ᜅ();
int hg;
hg = text.Length;
if (A_1.__ndd235c913ad50da834ff0bb6())
{
// When this flag is set, the last character is left out, so five characters draw four glyphs.
hg--;
}
// The copies are needed because SetGlyphs only grows the cached arrays, so they can be longer than
// the text.
if (hg != 0)
{
ushort[] hf;
hf = new System.UInt16[hg];
System.Array.Copy(glyphIndices, 0, hf, 0, hg );
double[] he;
he = new System.Double[hg];
System.Array.Copy(advanceWidths, 0, he, 0, hg );
System.Windows.Media.GlyphRun hp;
// GlyphRun places glyphs by their baseline origin, so the format's value is added to the y
// coordinate A_4.
hp = new System.Windows.Media.GlyphRun(hk, 0, false, hj.ᜂ(), hf, new System.Windows.Point(A_3, A_4 + hl), he, null, null, null, null, null, null);
hn.DrawGlyphRun(hi, hp);
}
}
else
{
if (! ReferenceEquals(null, this.formattedText) )
{
System.Windows.Media.FormattedText ho;
ho = this.formattedText;
string hq;
hq = text;
if (hm.ᜄ())
{
bool hx;
hx = A_1.__nd1d331877692f8f41256dc49();
int hs;
hs = hm.ᜁ();
int hu;
hu = 0;
// Foreground ranges are laid end to end with the same length rule as Layout. With hx set, runs of
// lengths 2 and 3 give the ranges [0,4) and [4,9).
for (int ht = 0; ht < hs; ++ht )
{
TextRunWriter hr;
hr = hm.ᜀ( ht );
string hv;
hv = hr.ᜊ();
System.Windows.Media.Brush hw;
hw = A_0.ᜁ( hr ).ᨰ();
int hy;
hy = hv != null ? hv.Length : 0;
if (hx)
{
hy *= 2;
if (ht == hs - 1)
{
hy--;
}
}
SpreadsheetWpfConverter.ApplyFormattedForeground(ho, hw, hu, hy);
hu += hy;
}
}
else
{
TextRunWriter hz;
hz = hm.ᜃ();
System.Windows.Media.Brush ia;
ia = A_0.ᜁ( hz ).ᨰ();
if (A_1.__ndd235c913ad50da834ff0bb6())
{
// A new local FormattedText is built from the shortened text, so the cached one stays unchanged.
hq = hq.Substring(0, hq.Length - 1);
TextFormat ib;
ib = A_0.ᜀ( A_1.ᜭ() ).ᜂ();
ho = new System.Windows.Media.FormattedText(hq, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, ib.ᜀ(), ib.ᜂ(), System.Windows.Media.Brushes.White, null, A_0.ᜆ().ᜃ());
SpreadsheetWpfConverter.ApplyFormattedTextStyle(ho, ib, 0, hq.Length);
}
SpreadsheetWpfConverter.ApplyFormattedForeground(ho, ia, 0, hq.Length);
}
SpreadsheetWpfConverter.SetMaxTextSize(ho, width, height);
SpreadsheetWpfConverter.SetFormattedTextAlignment(ho, A_2);
hn.DrawText(ho, new System.Windows.Point(A_3, A_4));
}
}
}
internal bool IsGlyphRun
{
get
{
return isGlyphRun;
}
}
internal double Width
{
get
{
return width;
}
set
{
width = value;
}
}
internal double Height
{
get
{
return height;
}
set
{
height = value;
}
}
internal void Layout(TextFormatter A_0, ParagraphList A_1, TextFormat.TextFormatList A_2, double A_3, double A_4, bool A_5)
{
TextFormat ht;
ht = A_2.ᜂ();
text = A_1.ᜈ();
if (A_5)
{
text = A_0.ᜀ(text, text.Length, false);
}
// The cached FormattedText is kept when the text is unchanged. With several runs, the size starts
// at 10.0 and each run's style is applied afterwards.
if ( ReferenceEquals(null, this.formattedText) || !string.Equals(text, this.formattedText.Text) )
{
this.formattedText = new System.Windows.Media.FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, ht.ᜀ(), A_1.ᜄ() ? 10.0 : ht.ᜂ(), System.Windows.Media.Brushes.White, null, A_0.ᜃ());
}
if (A_1.ᜄ() )
{
int hq;
hq = A_1.ᜁ();
int hr;
hr = 0;
for (int hp = 0; hp < hq; ++ hp)
{
TextRunWriter hs;
hs = A_1.ᜀ( hp );
TextFormat hu;
hu = A_2.ᜀ( hp );
string hv;
hv = hs.ᜊ();
int hw;
hw = hv != null ? hv.Length : 0;
if (A_5)
{
// Lengths are doubled to match the text produced by A_0.ᜀ, minus one for the final run.
hw *= 2;
if (hp == hq - 1)
{
hw--;
}
}
SpreadsheetWpfConverter.ApplyFormattedTextStyle(this.formattedText, hu, hr, hw);
hr += hw;
}
}
else
{ 
int length;
length = text.Length;
SpreadsheetWpfConverter.ApplyFormattedTextStyle(this.formattedText, ht, 0, length);
}
SpreadsheetWpfConverter.SetFormattedTrimming(this.formattedText, false);
SpreadsheetWpfConverter.SetMaxTextSize(this.formattedText, A_3, A_4);
// These are measured after trimming is turned off and the maximum size is set, so they reflect the
// A_3 by A_4 bounds.
width = this.formattedText.Width;
height = this.formattedText.Height;
isGlyphRun = false;
}
/// <summary>
/// Returns true only when the format yields a glyph run, and it writes width and height through the
/// out parameters. Otherwise Render takes the FormattedText path.
/// </summary>
internal bool SetGlyphs(string A_0, TextFormat A_1, double A_2)
{
text = A_0;
format = A_1;
if (! ReferenceEquals(null, format.ᜋ()) )
{
if (advanceWidths == null || A_0.Length > advanceWidths.Length)
{
advanceWidths = new System.Double[A_0.Length];
glyphIndices = new System.UInt16[A_0.Length];
}
isGlyphRun = A_1.ᜀ(A_0, out width, out height, advanceWidths, glyphIndices, A_2);
}
else
{
isGlyphRun = false;
}
return isGlyphRun;
}
}
