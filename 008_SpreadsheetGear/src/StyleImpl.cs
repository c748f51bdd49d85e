using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// A named cell style: a cell format that cells based on the style take the groups they do not
/// set themselves from.
/// </summary>
internal sealed class StyleImpl : IStyle
{
	private readonly StyleCollection owner;
	private readonly string name;
	private readonly bool builtIn;
	private CellRecord format;

	internal StyleImpl(StyleCollection owner, string name, bool builtIn, CellRecord format)
	{
		this.owner = owner;
		this.name = name;
		this.builtIn = builtIn;
		this.format = format;
	}

	internal string Name()
	{
		return name;
	}

	internal bool IsBuiltIn()
	{
		return builtIn;
	}

	internal CellRecord GetFormat()
	{
		return format;
	}

	internal void SetFormat(CellRecord value)
	{
		format = value;
	}

	/// <summary>
	/// The style's position in the workbook's styles; Normal is 0.
	/// </summary>
	internal int Index()
	{
		return owner.IndexOf(this);
	}

	public override string ToString()
	{
		return name;
	}
}

/// <summary>
/// The workbook's styles, Normal first.
/// </summary>
internal sealed class StyleCollection : IStyles
{
	private readonly EvaluationContext workbook;
	private readonly List<StyleImpl> styles = new List<StyleImpl>();

	internal StyleCollection(EvaluationContext workbook, CellRecord normalFormat)
	{
		this.workbook = workbook;
		styles.Add(new StyleImpl(this, "Normal", true, normalFormat));
	}

	internal StyleImpl Normal()
	{
		return styles[0];
	}

	internal int IndexOf(StyleImpl style)
	{
		return styles.IndexOf(style);
	}

	internal StyleImpl Find(string name)
	{
		foreach (StyleImpl style in styles)
		{
			if (string.Compare(style.Name(), name, StringComparison.OrdinalIgnoreCase) == 0)
				return style;
		}
		return null;
	}

	/// <summary>
	/// The style of this workbook a style of another workbook corresponds to: the one of the same
	/// name, added as a copy when there is none.
	/// </summary>
	internal StyleImpl Map(StyleImpl style)
	{
		if (style == null || styles.Contains(style))
			return style;
		StyleImpl found = Find(style.Name());
		if (found != null)
			return found;
		StyleImpl added = new StyleImpl(this, style.Name(), style.IsBuiltIn(), workbook.GetFormatTable().Import(style.GetFormat()));
		styles.Add(added);
		return added;
	}

	public IStyle this[int index]
	{
		get
		{
			workbook.workbookSet.RequireLock();
			return index >= 0 && index < styles.Count ? styles[index] : null;
		}
	}

	public IStyle this[string index]
	{
		get
		{
			workbook.workbookSet.RequireLock();
			return Find(index);
		}
	}

	public int Count
	{
		get
		{
			workbook.workbookSet.RequireLock();
			return styles.Count;
		}
	}

	/// <summary>
	/// A new style with the Normal style's format.
	/// </summary>
	public IStyle Add(string name)
	{
		workbook.workbookSet.RequireLock();
		if (name == null || name.Length == 0)
			throw new ArgumentException("A style needs a name.", "name");
		if (Find(name) != null)
			throw new InvalidOperationException("A style named '" + name + "' already exists.");
		StyleImpl style = new StyleImpl(this, name, false, styles[0].GetFormat());
		styles.Add(style);
		workbook.MarkDirty();
		return style;
	}

	public IEnumerator GetEnumerator()
	{
		workbook.workbookSet.RequireLock();
		return styles.GetEnumerator();
	}
}
