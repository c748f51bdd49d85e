using System;

// The argument types of the integration contracts (IWindow, IFormControlHost, IEditorControl and
// IntegrationFactory, whose implementation lives in the separate integration assembly the factory
// loads). No code of this assembly reads their members.

/// <summary>
/// Where a window stands on its owner (IWindow.Placement).
/// </summary>
internal partial class dt
{
}

/// <summary>
/// Arguments of IWindow.Attach.
/// </summary>
internal sealed class ឬ : EventArgs
{
}

/// <summary>
/// Arguments of IWindow.Detach and IEditorControl.Bind.
/// </summary>
internal sealed class ឯ : EventArgs
{
}

/// <summary>
/// The control IFormControlHost.FindControl looks for.
/// </summary>
internal sealed class co
{
}

/// <summary>
/// The control IFormControlHost.ExportControl writes to a file.
/// </summary>
internal sealed class cr
{
}

/// <summary>
/// The host whose selection a view opened through IntegrationFactory shows.
/// </summary>
internal sealed class SelectionHost
{
}

/// <summary>
/// What IntegrationFactory.GetProxy makes a proxy for.
/// </summary>
internal sealed class ProxySource
{
}

/// <summary>
/// Where IntegrationFactory.LoadComponent loads a component from.
/// </summary>
internal sealed class ComponentSource
{
}

// The types of window state IWorkbookWindow and IApplicationWindow expose (ViewType/ActiveState,
// Selection, UpdateState, Helper, GetContext). WorkbookView keeps them in fields; no code of this
// assembly reads their members.

/// <summary>
/// A window's view type (IWorkbookWindow.ViewType, IApplicationWindow.ActiveState).
/// </summary>
internal sealed class ControlViewType
{
}

/// <summary>
/// A window's selection state (IWorkbookWindow.Selection).
/// </summary>
internal sealed class gn
{
}

/// <summary>
/// A window's update state (IWorkbookWindow.UpdateState).
/// </summary>
internal sealed class go
{
}

/// <summary>
/// A window's helper (IWorkbookWindow.Helper).
/// </summary>
internal sealed class ឌ
{
}

/// <summary>
/// A window's context (IWorkbookWindow.GetContext).
/// </summary>
internal sealed class gq
{
}

/// <summary>
/// An application window's options (IApplicationWindow.Options).
/// </summary>
internal sealed class ex
{
}
