/// <summary>
/// Adds nothing to StoreBase; its constructor only forwards host and target.
/// </summary>
internal class StoreHandler : StoreBase {
	internal StoreHandler(Host host, Target target) : base(host, target) { }
} // class StoreHandler
