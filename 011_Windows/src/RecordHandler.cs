/// <summary>
/// Adds nothing to RecordBase; its constructor only forwards owner and target.
/// </summary>
internal class RecordHandler : RecordBase {
	internal RecordHandler(Owner owner, Target target) : base(owner, target) { }
} // class RecordHandler
