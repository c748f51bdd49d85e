/// <summary>
/// Adds nothing to BaseNode; its constructor only forwards owner and options.
/// </summary>
internal class NodeHandler : BaseNode { 
	internal NodeHandler(Owner owner, Options options) : base(owner, options) { }
} // class NodeHandler
