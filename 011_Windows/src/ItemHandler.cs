/// <summary>
/// Adds nothing to ItemBase; its constructor only forwards owner and source.
/// </summary>
internal class ItemHandler : ItemBase {
	internal ItemHandler(Owner owner, Source source) : base(owner, source) { }
} // class ItemHandler
