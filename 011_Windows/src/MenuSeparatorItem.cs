using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;


/// <summary>
/// Separator which can be placed among menu items.
/// </summary>
internal class MenuSeparatorItem : Separator
  , CheckableItem
{
  object CheckableItem.Icon
  {
    get
    {
      return null;
    }

    // Writes are discarded, so the getter always returns null whatever a caller assigns.
    set
    {
    }
  }

  bool CheckableItem.IsChecked
  {
    get
    {
      return false;
    }

    set
    {
    }
  }

  bool CheckableItem.IsEnabled
  {
    get
    {
      return this.IsEnabled;
    }

    // Assigning through the interface leaves the control's own IsEnabled unchanged.
    set
    {
    }
  }

  bool CheckableItem.IsVisible
  {
    get
    {
      return SpreadsheetWpfConverter.IsVisible( this );
    }
  }

  /// <summary>
  /// Visibility is read and written only through SpreadsheetWpfConverter, so both directions stay in step.
  /// </summary>
  [SpecialName]
  void CheckableItem.Hidden( bool hidden )
  {
    SpreadsheetWpfConverter.SetVisible( this, !hidden );
  }

  string CheckableItem.Name
  {
    get
    {
      return this.Name;
    }

    set
    {
    }
  }

  object CheckableItem.Tag
  {
    get
    {
      return this.Tag;
    }

    set
    {
    }
  }

  string CheckableItem.Text
  {
    get
    {
      return null;
    }

    set
    {
    }
  }

  /// <summary>
  /// A separator has no children; any items passed are ignored.
  /// </summary>
  void CheckableItem.AddSubItems( CheckableItem[] items )
  {
  }
} // End of MenuSeparatorItem
