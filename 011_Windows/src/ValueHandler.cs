/// <summary>
/// Adds nothing to ValueBase; its constructor only forwards owner and target.
/// </summary>
internal class ValueHandler : ValueBase {
	internal ValueHandler(Owner owner, Target target) : base(owner, target) { }
} // class ValueHandler
