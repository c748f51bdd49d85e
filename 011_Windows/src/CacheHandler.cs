/// <summary>
/// Adds nothing to BaseHandler; its constructor only forwards host and options.
/// </summary>
internal class CacheHandler : BaseHandler {
	internal CacheHandler(Host host, Options options) : base(host, options) { }
} // class CacheHandler
