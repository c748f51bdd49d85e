/*
 * Loads cursors and images embedded as manifest resources in this assembly. The static constructor
 * fills the readonly fields once, before the class is first used. Each resource name is built by
 * GetResourceName from the assembly's full name plus a relative name. Any exception during that
 * setup is swallowed, so a failed load leaves that field and every field assigned after it null.
 * LoadImage(string) loads other images by name at call time, and its exceptions reach the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

internal class IconLoader
{
	internal static readonly Cursor AutoFillCursor;
	internal static readonly Cursor CrossHairCursor;
	internal static readonly Cursor DownArrowCursor;
	internal static readonly Cursor RightArrowCursor;
	internal static readonly Cursor ResizeWECursor;
	internal static readonly Cursor ResizeNSCursor;
	internal static readonly Cursor UnhideWECursor;
	internal static readonly Cursor UnhideNSCursor;
	internal static readonly Image EditCutImage;
	internal static readonly Image EditCopyImage;
	internal static readonly Image EditPasteImage;

	static IconLoader()
	{
		// Loads run in order, so a throw at one line skips all later assignments.
		try
		{
			Assembly assembly = typeof(IconLoader).Assembly;
			AutoFillCursor = LoadCursor(assembly, "Cursors.AutoFill.cur");
			CrossHairCursor = LoadCursor(assembly, "Cursors.CrossHair.cur");
			DownArrowCursor = LoadCursor(assembly, "Cursors.DownArrow.cur");
			RightArrowCursor = LoadCursor(assembly, "Cursors.RightArrow.cur");
			ResizeWECursor = LoadCursor(assembly, "Cursors.ResizeWE.cur");
			ResizeNSCursor = LoadCursor(assembly, "Cursors.ResizeNS.cur");
			UnhideWECursor = LoadCursor(assembly, "Cursors.UnhideWE.cur");
			UnhideNSCursor = LoadCursor(assembly, "Cursors.UnhideNS.cur");
			EditCutImage = LoadImage(assembly, "Images.editCut_Image.png");
			EditCopyImage = LoadImage(assembly, "Images.editCopy_Image.png");
			EditPasteImage = LoadImage(assembly, "Images.editPaste_Image.png");
		}
		catch
		{
		}
	}

	internal static Image LoadImage(string name)
	{
		// Example: "x.png" becomes "Images.x.png" before the assembly prefix is added.
		return LoadImage(typeof(IconLoader).Assembly, "Images." + name);
	}

	private static Cursor LoadCursor(Assembly assembly, string name)
	{
		name = GetResourceName(assembly, name);
		// GetManifestResourceStream returns null when no resource has the built name.
		using (Stream stream = assembly.GetManifestResourceStream(name))
		{
			// The cursor is built while the stream is still open, before the using block disposes
			// it.
			return new Cursor(stream);
		}
	}

	private static Image LoadImage(Assembly assembly, string name)
	{
		name = GetResourceName(assembly, name);
		using (Stream stream = assembly.GetManifestResourceStream(name))
		{
			Image image = new Image();
			BitmapImage bitmap = new BitmapImage();
			bitmap.BeginInit();
			// OnLoad reads the whole stream during EndInit, so the bitmap stays usable after the
			// using block disposes the stream.
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.StreamSource = stream;
			bitmap.EndInit();
			// A new Image element is created on each call, because one element can have only one
			// parent.
			image.Source = bitmap;
			return image;
		}
	}

	private static string GetResourceName(Assembly assembly, string name)
	{
		// Takes the text before the first comma of FullName, with "MinoDex" replaced. For
		// example, "MinoDex.Wpf, Culture=neutral" plus "Images.a.png" gives
		// "SpreadsheetGear.Wpf.Images.a.png".
		return assembly.FullName.Replace("MinoDex", "SpreadsheetGear").Split(new char[] { ',' })[0] + "." + name;
	}
}
