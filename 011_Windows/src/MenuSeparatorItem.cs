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
  , IMenuItem
{
  object IMenuItem.Icon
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

  bool IMenuItem.IsChecked
  {
    get
    {
      return false;
    }

    set
    {
    }
  }

  bool IMenuItem.IsEnabled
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

  bool IMenuItem.IsVisible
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
  void IMenuItem.SetIsVisible( bool value )
  {
    SpreadsheetWpfConverter.SetVisible( this, value );
  }

  string IMenuItem.Name
  {
    get
    {
      return this.Name;
    }

    set
    {
    }
  }

  object IMenuItem.Tag
  {
    get
    {
      return this.Tag;
    }

    set
    {
    }
  }

  string IMenuItem.Text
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
  void IMenuItem.SetItems( IMenuItem[] items )
  {
  }
} // End of MenuSeparatorItem
