/// <summary>
/// What a tool over a chart shown in a window reaches: the chart's tool state, its renderer (for
/// hit tests), and the mapping of window positions to the chart's own.
/// </summary>
internal interface HostContext
{
	ISessionState ᜃ();

	ChartRenderer ᜄ();

	InputEventArgs ᜀ(InputEventArgs position);
}
