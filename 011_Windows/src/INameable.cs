/// <summary>
/// An element that can be found by its name.
/// </summary>
internal interface INameable
{
	string Name { get; set; }
}
