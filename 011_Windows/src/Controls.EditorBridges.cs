/// <summary>
/// Thin subclasses that pass their constructor arguments unchanged to a base class and add no
/// behaviour of their own. The keyboard-driven editors take keyboard state, and the pointer-driven
/// ones take pointer state. Each also takes a range anchor or an editor where its base needs one.
/// </summary>
internal class RangeAnchoredEditor : RangeAnchoredEditorBase
{
	internal RangeAnchoredEditor(KeyboardState keyboardState, RangeAnchor anchor) : base(keyboardState, anchor)
	{
	}
}

internal class SimpleEditorBridge : SimpleEditorBridgeBase
{
	internal SimpleEditorBridge(KeyboardState keyboardState) : base(keyboardState)
	{
	}
}

internal class RangeSelectionEditor : RangeSelectionEditorBase
{
	internal RangeSelectionEditor(KeyboardState keyboardState, IEditor editor) : base(keyboardState, editor)
	{
	}
}

internal class RangeDragEditor : RangeDragEditorBase
{
	internal RangeDragEditor(PointerState pointerState, RangeAnchor anchor) : base(pointerState, anchor)
	{
	}
}

internal class CaretEditorBridge : CaretEditorBridgeBase
{
	internal CaretEditorBridge(PointerState pointerState) : base(pointerState)
	{
	}
}

internal class OffsetEditorBridge : OffsetEditorBridgeBase
{
	internal OffsetEditorBridge(PointerState pointerState, IEditor editor) : base(pointerState, editor)
	{
	}
}

internal class ScrollableEditorBridge : ScrollableEditorBridgeBase
{
	internal ScrollableEditorBridge(PointerState pointerState, IEditor editor) : base(pointerState, editor)
	{
	}
}
