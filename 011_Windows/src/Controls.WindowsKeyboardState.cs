/*
 * Answers modifier key and scroll lock queries from WPF's global Keyboard state.
 */
using System.Windows.Input;

internal class WindowsKeyboardState : KeyboardState
{
	internal WindowsKeyboardState(IHostView hostView) : base(hostView)
	{
	}

	internal override bool IsAltDown()
	{
		// Each modifier test masks Keyboard.Modifiers, so it holds regardless of which other
		// modifiers are down.
		return (Keyboard.Modifiers & ModifierKeys.Alt) != 0;
	}

	internal override bool IsControlDown()
	{
		return (Keyboard.Modifiers & ModifierKeys.Control) != 0;
	}

	internal override bool IsScrollLockOn()
	{
		// Reports whether scroll lock is toggled on, not whether the key is held.
		return Keyboard.IsKeyToggled(Key.Scroll);
	}

	internal override bool IsShiftDown()
	{
		return (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
	}
}
